// Stand-in for Unity's UnityEngine.Object: instance ids, destroyed-object checks, Destroy,
// Instantiate and FindObjectsOfType. Not Unity's code; written from what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;

        private readonly int _instanceId = ++s_nextId;
        private string _name;
        internal bool destroyed;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        public int GetInstanceID() => _instanceId;

        public override string ToString() => name;

        public override int GetHashCode() => _instanceId;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
                Engine.DeferDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
                Engine.DestroyNow(obj);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static Object Instantiate(Object original)
        {
            switch (original)
            {
                case GameObject go:
                    return Cloner.CloneGameObject(go);
                case Component c:
                    Cloner.CloneGameObject(c.gameObject, out var map);
                    return map[c];
                // Only GameObjects and Components can be copied in this stub; any other Object
                // throws here, while Unity also instantiates other Object types such as
                // ScriptableObjects.
                default:
                    throw new ArgumentException("The Object to instantiate is null or not supported.");
            }
        }

        /// <summary>Components of that type on active objects of the scene.</summary>
        public static Object[] FindObjectsOfType(Type type) =>
            Engine.Components.Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).Cast<Object>().ToArray();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    }
}
