// Stand-in for the Unity engine's 2D physics (UnityEngine): Physics2D, Rigidbody2D, Collider2D, BoxCollider2D, CircleCollider2D.
// Bodies move by their velocity; overlapping colliders send OnTriggerEnter2D / OnTriggerStay2D / OnTriggerExit2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        // Pairs that overlapped in the last step, in the order they began (the older collider first in each pair).
        internal static readonly List<(Collider2D a, Collider2D b)> Contacts = new List<(Collider2D, Collider2D)>();

        static bool InWorld(Component c) => !c._destroyed && !(c.gameObject is null) && c.gameObject.activeInHierarchy && c.gameObject.InScene;

        internal static void Step(float dt)
        {
            Rigidbody2D.All.RemoveAll(r => r._destroyed);
            foreach (var body in Rigidbody2D.All.ToArray())
                if (InWorld(body)) body.transform.position += new Vector3(body.velocity.x * dt, body.velocity.y * dt, 0f);

            Collider2D.All.RemoveAll(c => c._destroyed);
            var colliders = Collider2D.All.FindAll(c => c.enabled && InWorld(c));
            var now = new List<(Collider2D, Collider2D)>();
            // Every overlapping pair of enabled colliders gets trigger messages, with no isTrigger
            // flag or Rigidbody2D needed; Unity sends OnTrigger messages only when one collider is
            // a trigger and a Rigidbody2D is involved.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (ReferenceEquals(a.gameObject, b.gameObject) || !Overlap(a, b)) continue;
                    now.Add((a, b)); // All keeps creation order, so a pair always comes in the same order
                }

            var before = new HashSet<(Collider2D, Collider2D)>(Contacts);
            var current = new HashSet<(Collider2D, Collider2D)>(now);
            var ended = Contacts.FindAll(p => !current.Contains(p));
            Contacts.RemoveAll(p => !current.Contains(p));
            foreach (var p in now) if (!before.Contains(p)) Contacts.Add(p);

            foreach (var (a, b) in ended) Notify(a, b, "OnTriggerExit2D");
            foreach (var p in now) Notify(p.Item1, p.Item2, before.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
        }

        // Both objects' running behaviours get the message, each with the other collider.
        static void Notify(Collider2D a, Collider2D b, string message)
        {
            Send(a, b, message);
            Send(b, a, message);
        }

        static void Send(Collider2D to, Collider2D other, string message)
        {
            if (to.gameObject is null) return;
            foreach (var c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && mb.started && Engine.Runs(mb)) Engine.Send(mb, message, other);
        }

        // World shapes: the offset and size scaled by the object's world scale; boxes stay axis-aligned.
        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D && b is BoxCollider2D) (a, b) = (b, a);
            Vector2 ca = a.WorldCenter, cb = b.WorldCenter;
            // The box's rotation is ignored, so a rotated box is tested as its unrotated extent,
            // unlike Unity.
            if (a is BoxCollider2D boxA && b is BoxCollider2D boxB)
            {
                Vector2 ha = boxA.WorldHalfSize, hb = boxB.WorldHalfSize;
                return Math.Abs(ca.x - cb.x) < ha.x + hb.x && Math.Abs(ca.y - cb.y) < ha.y + hb.y;
            }
            var circleB = (CircleCollider2D)b;
            if (a is CircleCollider2D circleA)
                return (ca - cb).sqrMagnitude < (circleA.WorldRadius + circleB.WorldRadius) * (circleA.WorldRadius + circleB.WorldRadius);
            Vector2 h = ((BoxCollider2D)a).WorldHalfSize;
            var nearest = new Vector2(Mathf.Clamp(cb.x, ca.x - h.x, ca.x + h.x), Mathf.Clamp(cb.y, ca.y - h.y, ca.y + h.y));
            return (nearest - cb).sqrMagnitude < circleB.WorldRadius * circleB.WorldRadius;
        }
    }

    public sealed class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> All = new List<Rigidbody2D>();
        public Rigidbody2D() { All.Add(this); }
        public Vector2 velocity { get; set; }
    }

    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> All = new List<Collider2D>();
        protected Collider2D() { All.Add(this); }

        public Vector2 offset { get; set; }

        internal Vector2 WorldCenter
        {
            get
            {
                var t = transform;
                return t.position + t.rotation * Vector3.Scale(offset, t.lossyScale);
            }
        }
        internal Vector2 WorldScale { get { var s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal Vector2 WorldHalfSize => new Vector2(Math.Abs(size.x) * WorldScale.x / 2f, Math.Abs(size.y) * WorldScale.y / 2f);
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius => radius * Math.Max(WorldScale.x, WorldScale.y);
    }
}
