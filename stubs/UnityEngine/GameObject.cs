// Stand-in for Unity's GameObject: name, tag, layer, activation and component lookups.
// Not Unity's code; written from what the game's scripts and the example call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool _activeSelf = true;

        public string tag = "Untagged";
        public int layer;

        /// <summary>
        /// A RectTransform among the types makes the object's transform a RectTransform; the other
        /// types are added as components.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var rect = components.Contains(typeof(RectTransform));
            var t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            this.components.Add(t);
            Engine.Register(this, t);
            foreach (var type in components)
                if (type != typeof(RectTransform) && type != typeof(Transform))
                    AddComponent(type);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (!t.gameObject._activeSelf)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            var was = activeInHierarchy;
            _activeSelf = value;
            Engine.ActiveChanged(this, was);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds the components it requires first, gives the serialized fields their loaded defaults,
        /// and runs Awake when the object is active.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.type) == null)
                    AddComponent(req.type);

            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Serializer.ApplyDefaults(c);
            components.Add(c);
            Engine.Register(this, c);
            Engine.AwakeIfActive(c);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();

        /// <summary>Depth first, this object first; inactive objects only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(transform, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
                return;
            result.AddRange(t.gameObject.GetComponents<T>());
            for (int i = 0; i < t.childCount; i++)
                Collect(t.GetChild(i), includeInactive, result);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }
}
