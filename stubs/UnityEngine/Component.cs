// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour, coroutines (Coroutine, WaitForSeconds)
// and the serialization attributes (SerializeField, HideInInspector, UnityEngine.Serialization.FormerlySerializedAs).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs the routine up to its first yield now, then once per frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            co.Step();
            if (!co.done) Engine.Coroutines.Add(co);
            return co;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal bool done;
        internal float resumeTime;       // scaled Time.time at which a WaitForSeconds ends
        internal int resumeFrame;        // first frame in which it may go on
        internal Coroutine waitingFor;   // a nested Coroutine it yielded

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal bool Ready => Engine.Frame >= resumeFrame && Time.time >= resumeTime && (waitingFor is null || waitingFor.done);

        // Advances the routine to its next yield: null waits a frame, WaitForSeconds scaled time,
        // an IEnumerator runs nested, a Coroutine is waited for.
        internal void Step()
        {
            waitingFor = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) when (!(e is PrefabFileException)) { Engine.LogException(e, owner, "coroutine"); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                resumeFrame = Engine.Frame + 1;
                switch (top.Current)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: resumeTime = Time.time + w.seconds; return;
                    case Coroutine c: waitingFor = c; return;
                    default: return;
                }
            }
            done = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
