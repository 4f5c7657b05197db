// Stand-in for the Unity engine (UnityEngine): Object (fake null, Instantiate, Destroy, FindObjectsOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        string _name = "";

        // A Component's name is its GameObject's name, as in Unity.
        public string name
        {
            get => this is Component c && !(c._gameObject is null) ? c._gameObject.name : _name;
            set { if (this is Component c && !(c._gameObject is null)) c._gameObject.name = value; else _name = value; }
        }

        internal static bool Alive(Object o) => !(o is null) && !o._destroyed;

        // Unity's "fake null": a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = Alive(a), aliveB = Alive(b);
            return aliveA && aliveB ? ReferenceEquals(a, b) : aliveA == aliveB;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && _destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => (_destroyed ? "null" : name) + " (" + GetType().Name + ")";

        /// <summary>Destroys a GameObject (with its children) or a Component at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (Alive(obj)) Engine.PendingDestroy.Add(obj);
        }

        public static Object Instantiate(Object original) => Clone(original);

        /// <summary>The live components of type T on active scene objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (var go in Engine.Objects.ToArray())
                if (Alive(go) && go.InScene && go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T t && !c._destroyed) result.Add(t);
            return result.ToArray();
        }

        // Instantiate: copies the hierarchy of the original (a GameObject or a Component's GameObject),
        // each component's fields (containers copied, references into the hierarchy re-pointed), then sends Awake.
        static Object Clone(Object original)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject or a Component can be cloned here, and any other Object, such as a
            // ScriptableObject, throws NotSupportedException; Unity's Instantiate copies those
            // too.
            var src = original as GameObject ?? (original as Component)?.gameObject
                ?? throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(src, null, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.name = src.name + "(Clone)";
            copy.transform.localPosition = src.transform.position;
            copy.transform.localRotation = src.transform.rotation;
            if (copy.activeInHierarchy) Engine.AwakeTree(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false) { _active = src._active, layer = src.layer, isPlaceholder = src.isPlaceholder };
            var t = go.transform;
            map[src] = go;
            map[src.transform] = t;
            t._localPosition = src.transform._localPosition;
            t._localRotation = src.transform._localRotation;
            t._localScale = src.transform._localScale;
            if (!(parent is null)) { t._parent = parent; parent.children.Add(t); }
            foreach (var c in src.components)
            {
                if (c is Transform || c._destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in src.transform.children)
                if (!child._destroyed) CopyTree(child.gameObject, t, map);
            return go;
        }

        /// <summary>
        /// Every instance field declared below MonoBehaviour, Behaviour or Component is copied,
        /// private and non-serialized ones included, and a plain class instance held in a field
        /// ends up shared by the original and the clone; Unity copies only serialized fields and
        /// gives serializable nested classes their own copies.
        /// </summary>
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (var type = src.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
        }

        // Arrays and lists become new containers (shallow); references into the copied hierarchy are re-pointed.
        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Repoint(array.GetValue(i), map), i);
                return copy;
            }
            var type = value?.GetType();
            if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) copy.Add(Repoint(item, map));
                return copy;
            }
            return Repoint(value, map);
        }

        static object Repoint(object value, Dictionary<object, object> map) =>
            value is Object && map.TryGetValue(value, out var mapped) ? mapped : value;
    }
}
