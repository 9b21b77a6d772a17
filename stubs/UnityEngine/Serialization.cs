// Stand-in for Unity's serializer: which fields are serialized, the defaults the loader gives them,
// the copy Instantiate makes, and the serialization attributes. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Nested serializable classes get default instances only down to this depth here; Unity's
        /// own limit is 10 levels.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField] instance fields of a serializable type, base classes too.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out var fields))
                return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
                                (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) &&
                                IsSerializable(f.FieldType)));
            }
            return s_fields[type] = list.ToArray();
        }

        private static bool IsSerializable(Type t)
        {
            // Every value type counts here, including structs without [Serializable]; Unity
            // serializes only primitives, enums, its built-in structs and structs marked
            // [Serializable].
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
                typeof(UnityEventBase).IsAssignableFrom(t) || t == typeof(AnimationCurve))
                return true;
            // Arrays or lists of arrays or lists pass here by recursion; Unity does not serialize
            // nested arrays or lists.
            if (t.IsArray)
                return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(t.GetGenericArguments()[0]);
            return IsPlainSerializable(t);
        }

        private static bool IsPlainSerializable(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) &&
            !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        /// <summary>Null strings, lists, serializable classes and events get what Unity's loader gives them.</summary>
        internal static void ApplyDefaults(object obj, int depth = 0)
        {
            foreach (var f in Fields(obj.GetType()))
            {
                if (f.GetValue(obj) != null)
                    continue;
                var t = f.FieldType;
                object value = null;
                if (t == typeof(string))
                    value = "";
                else if (t.IsArray)
                    value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t == typeof(AnimationCurve) ||
                         typeof(UnityEventBase).IsAssignableFrom(t))
                    value = Activator.CreateInstance(t, true);
                else if (IsPlainSerializable(t) && depth < MaxDepth)
                {
                    value = Activator.CreateInstance(t, true);
                    ApplyDefaults(value, depth + 1);
                }
                if (value != null)
                    f.SetValue(obj, value);
            }
        }

        /// <summary>Copies serialized fields; references to objects in the map point to their copies.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                // The clone shares the original's AnimationCurve object; Unity's Instantiate gives
                // the copy a curve of its own.
                case AnimationCurve _:
                    return value;
                case UnityEventBase e:
                    return e.CopyPersistent(map);
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        copy.Add(CopyValue(item, map));
                    return copy;
            }
            if (value.GetType().IsValueType)
                return value;
            var clone = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, clone, map);
            return clone;
        }
    }

    /// <summary>What Instantiate does: the whole hierarchy, its components and their serialized fields.</summary>
    internal static class Cloner
    {
        internal static GameObject CloneGameObject(GameObject original) => CloneGameObject(original, out _);

        internal static GameObject CloneGameObject(GameObject original, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject root;
            Engine.suspendAwake++;
            try
            {
                root = CreateTree(original, null, map, pairs);
                root.name = original.name + "(Clone)";
                foreach (var (from, to) in pairs)
                    Serializer.CopyFields(from, to, map);
            }
            finally
            {
                Engine.suspendAwake--;
            }
            Engine.AwakeTree(root.transform);
            return root;
        }

        private static GameObject CreateTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = src.tag;
            go.layer = src.layer;
            go.SetActive(src.activeSelf);
            if (parent != null)
                go.transform.SetParent(parent, false);
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.components.Add(nc);
                Engine.Register(go, nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            for (int i = 0; i < src.transform.childCount; i++)
                CreateTree(src.transform.GetChild(i).gameObject, go.transform, map, pairs);
            return go;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped and nothing clamps the field; Unity's RangeAttribute keeps them
        /// as fields, though only its Inspector uses them.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// oldName is dropped here; Unity keeps it and uses it to load data saved under that old
        /// field name.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
