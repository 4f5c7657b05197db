// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy, local and world position, rotation, scale, Find).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent/child tree with local position, rotation and scale, and derives world values
    /// recursively through the parent chain; reparenting with worldPositionStays recomputes the
    /// local values so the world values are kept.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        // World = parent's world transform applied to the local values (rotation and per-axis scale).
        public Vector3 position
        {
            get => _parent is null ? _localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, _localPosition);
            set => _localPosition = _parent is null ? value : Divide(Quaternion.Inverse(_parent.rotation) * (value - _parent.position), _parent.lossyScale);
        }

        public Quaternion rotation
        {
            get => _parent is null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent is null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        static Vector3 Divide(Vector3 v, Vector3 s) =>
            new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);

        /// <summary>Rotates by Euler angles (degrees) in local space.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        /// <summary>Rotates by `angle` degrees about `axis` in local space.</summary>
        public void Rotate(Vector3 axis, float angle)
        {
            var n = axis.normalized;
            float h = angle * Mathf.Deg2Rad / 2f, s = Mathf.Sin(h);
            _localRotation = _localRotation * new Quaternion(n.x * s, n.y * s, n.z * s, Mathf.Cos(h));
        }

        public Transform parent { get => _parent; set => SetParent(value, true); }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, _parent)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                _localScale = newParent is null ? scale : Divide(scale, newParent.lossyScale);
            }
            if (!wasActive && gameObject.activeInHierarchy) Engine.AwakeTree(gameObject);
        }

        public Transform root => _parent is null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// <summary>Finds a descendant by a path of names ("a/b"); on a placeholder a missing child is created.</summary>
        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                var next = current.children.Find(c => c.name == part && !c._destroyed);
                if (next is null)
                {
                    var owner = current.gameObject;
                    // Unity's Find returns null for any missing child, but this stub does so only
                    // when the current object is not a placeholder or is destroyed; otherwise it
                    // creates a placeholder child with that name.
                    if (!owner.isPlaceholder || owner._destroyed) return null;
                    var go = new GameObject(part, owner.isAsset) { isPlaceholder = true };
                    next = go.transform;
                    next._parent = current;
                    current.children.Add(next);
                }
                current = next;
            }
            return current;
        }
    }
}
