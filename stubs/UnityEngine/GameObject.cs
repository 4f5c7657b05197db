// Stand-in for the Unity engine (UnityEngine): GameObject (components, active flags, layer; placeholder prefabs).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool _active = true;
        internal bool isAsset;        // a prefab kept by Resources (with its children): not in the scene
        internal bool isPlaceholder;  // made from a blank prefab: Find and GetComponent create what is missing

        public int layer { get; set; }
        public Transform transform { get; }

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var type in components) AddComponent(type);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transform = new Transform();
            Attach(transform);
            Engine.Objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c._gameObject = this;
            components.Add(c);
        }

        /// <summary>True when the root of this object's hierarchy is a scene object (not a prefab asset).</summary>
        internal bool InScene => !transform.root.gameObject.isAsset;

        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform._parent is null || transform._parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool wasActive = activeInHierarchy;
            _active = value;
            if (!wasActive && activeInHierarchy) Engine.AwakeTree(this);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            var found = FindComponent(type);
            if (found is null && isPlaceholder && !_destroyed)
            {
                var concrete = ConcreteType(type);
                if (concrete != null) found = AddComponent(concrete);
            }
            return found;
        }

        internal Component FindComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c._destroyed) return c;
            return null;
        }

        // The component type a placeholder adds when asked for `type`; null when none is known.
        static Type ConcreteType(Type type)
        {
            if (type == typeof(Collider2D)) return typeof(BoxCollider2D);
            if (type == typeof(Renderer)) return typeof(MeshRenderer);
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) return null;
            return type;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component; Awake is sent at once when the object is active in a scene.</summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            InitializeSerializedFields(c);
            if (isPlaceholder) PrefabFile.ApplyDefaults(c);
            Attach(c);
            if (c is TextMesh && FindComponent(typeof(MeshRenderer)) is null) Attach(new MeshRenderer()); // TextMesh requires a MeshRenderer
            if (c is MonoBehaviour mb && InScene && activeInHierarchy) Engine.Awake(mb);
            return c;
        }

        // As Unity's serializer does for a new script: its null serialized arrays, lists and strings become empty.
        static void InitializeSerializedFields(Component c)
        {
            for (var t = c.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.GetValue(c) != null) continue;
                    if (f.FieldType == typeof(string)) f.SetValue(c, "");
                    else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
        }
    }
}
