// The inspector's part of the host: sets the serialized fields that the scene would hold and adds
// the scene's wiring as persistent listeners.
using System;
using System.Reflection;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Inspector
    {
        private static FieldInfo Field(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                    return f;
            }
            throw new MissingFieldException(type.Name, name);
        }

        /// <summary>Sets a field, private ones too, and gives the object back.</summary>
        public static T Set<T>(this T target, string field, object value)
        {
            Field(target.GetType(), field).SetValue(target, value);
            return target;
        }

        public static object Get(this object target, string field) => Field(target.GetType(), field).GetValue(target);

        public static TValue Get<TValue>(this object target, string field) => (TValue)target.Get(field);

        /// <summary>A persistent listener: the event calls that method on the target.</summary>
        public static void Wire(this UnityEventBase evt, Object target, string method, params object[] fixedArgument) =>
            evt.AddPersistentListener(target, method, fixedArgument);

        /// <summary>A persistent listener on the event held in the source's field.</summary>
        public static void Wire(this object source, string eventField, Object target, string method, params object[] fixedArgument) =>
            source.Get<UnityEventBase>(eventField).Wire(target, method, fixedArgument);
    }
}
