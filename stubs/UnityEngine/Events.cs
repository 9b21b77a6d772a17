// Stand-in for Unity's UnityEngine.Events: UnityAction and UnityEvent with 0 to 3 arguments.
// Persistent listeners are the scene's wiring: the host adds them, they survive RemoveAllListeners
// and Instantiate copies them, pointing into the copy where their target was copied. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        private sealed class PersistentCall
        {
            public Object target;
            public MethodInfo method;
            public object[] fixedArguments;
        }

        private readonly List<PersistentCall> _persistentCalls = new List<PersistentCall>();
        private readonly List<Delegate> _runtimeCalls = new List<Delegate>();

        private Type[] ArgumentTypes
        {
            get
            {
                for (var t = GetType(); t != typeof(UnityEventBase); t = t.BaseType)
                    if (t.IsGenericType)
                        return t.GetGenericArguments();
                return Type.EmptyTypes;
            }
        }

        /// <summary>
        /// The scene's wiring: calls the public method of that name on the target, with the event's
        /// arguments, or with the one fixed argument given here; a method without parameters also fits.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, params object[] fixedArgument)
        {
            var methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == methodName).ToArray();
            var types = fixedArgument.Length > 0 ? fixedArgument.Select(a => a?.GetType()).ToArray() : ArgumentTypes;
            var method = methods.FirstOrDefault(m => Fits(m, types)) ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (method == null)
                throw new ArgumentException($"{target.GetType().Name} has no method {methodName} that fits {GetType().Name}");
            _persistentCalls.Add(new PersistentCall
            {
                target = target,
                method = method,
                fixedArguments = fixedArgument.Length > 0 && method.GetParameters().Length > 0 ? fixedArgument : null
            });
        }

        private static bool Fits(MethodInfo m, Type[] types)
        {
            var ps = m.GetParameters();
            if (ps.Length != types.Length)
                return false;
            for (int i = 0; i < ps.Length; i++)
                if (types[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsAssignableFrom(types[i]))
                    return false;
            return true;
        }

        internal UnityEventBase CopyPersistent(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var call in _persistentCalls)
            {
                copy._persistentCalls.Add(new PersistentCall
                {
                    target = map.TryGetValue(call.target, out var mapped) ? mapped : call.target,
                    method = call.method,
                    fixedArguments = call.fixedArguments
                });
            }
            return copy;
        }

        protected void AddCall(Delegate call) => _runtimeCalls.Add(call);

        /// <summary>
        /// Only the first matching entry is removed, so a listener added twice still runs once
        /// after one removal, whereas Unity's RemoveListener removes every runtime entry with the
        /// same target and method.
        /// </summary>
        protected void RemoveCall(Delegate call) => _runtimeCalls.Remove(call);

        /// <summary>Removes the listeners added in code; the scene's persistent ones stay.</summary>
        public void RemoveAllListeners() => _runtimeCalls.Clear();

        /// <summary>Persistent listeners first, then the runtime ones, each in the order added.</summary>
        protected void InvokeAll(object[] args)
        {
            foreach (var call in _persistentCalls.ToArray())
            {
                if (!call.target)
                    continue;
                Call(() => call.method.Invoke(call.target, call.fixedArguments ?? (call.method.GetParameters().Length == 0 ? null : args)));
            }
            foreach (var call in _runtimeCalls.ToArray())
                Call(() => call.DynamicInvoke(args));
        }

        private static void Call(Action call)
        {
            try
            {
                call();
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeAll(new object[0]);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 });
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(new object[] { arg0, arg1, arg2 });
    }
}
