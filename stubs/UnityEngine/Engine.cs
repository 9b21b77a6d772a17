// Stand-in for the Unity player: the scene's objects, the Awake/Start/Update messages, coroutines,
// deferred destroys and the frame loop. The host (the example) drives it through this class, which
// has no counterpart in Unity. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        private static readonly List<Component> s_components = new List<Component>();
        private static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> s_pendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool s_loading;
        internal static int suspendAwake;

        internal static double time;
        internal static float deltaTime;
        internal static int frameCount;
        internal static Vector3 mousePosition;
        internal static bool mouseDown;

        /// <summary>Where Debug, sounds, URLs and quit are printed.</summary>
        public static TextWriter Output = Console.Out;

        /// <summary>Errors and exceptions logged since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        public static string Url { get; set; }

        public static IReadOnlyList<Transform> Roots => roots;

        internal static IEnumerable<Component> Components => s_components.Where(c => !c.destroyed);

        /// <summary>Drops the whole scene and starts time from zero.</summary>
        public static void Reset()
        {
            foreach (var c in s_components)
            {
                c.destroyed = true;
                c.gameObject.destroyed = true;
            }
            roots.Clear();
            s_components.Clear();
            s_behaviours.Clear();
            coroutines.Clear();
            s_pendingDestroy.Clear();
            Errors.Clear();
            time = 0;
            deltaTime = 0;
            frameCount = 0;
            mousePosition = Vector3.zero;
            mouseDown = false;
            QuitRequested = false;
            Url = null;
            s_loading = false;
        }

        /// <summary>While the scene is built, Awake waits, as it does while Unity loads a scene.</summary>
        public static void BeginLoad() => s_loading = true;

        public static void EndLoad()
        {
            s_loading = false;
            foreach (var root in roots.ToArray())
                AwakeTree(root);
        }

        public static void SetMouse(Vector3 position, bool buttonDown)
        {
            mousePosition = position;
            mouseDown = buttonDown;
        }

        /// <summary>One frame: Start, Update, coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void Step(float dt)
        {
            frameCount++;
            time += dt;
            deltaTime = dt;

            var behaviours = s_behaviours.ToArray();
            foreach (var b in behaviours)
            {
                if (!b.destroyed && b.awoken && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (var b in behaviours)
                if (!b.destroyed && b.started && b.isActiveAndEnabled)
                    Send(b, "Update");
            foreach (var co in coroutines.ToArray())
                if (co.Ready(false))
                    co.Advance();
            foreach (var b in s_behaviours.ToArray())
                if (!b.destroyed && b.started && b.isActiveAndEnabled)
                    Send(b, "LateUpdate");
            foreach (var co in coroutines.ToArray())
                if (co.Ready(true))
                    co.Advance();
            coroutines.RemoveAll(co => co.done);

            var pending = s_pendingDestroy.ToArray();
            s_pendingDestroy.Clear();
            foreach (var o in pending)
                DestroyNow(o);
            mouseDown = false;
        }

        internal static void Register(GameObject go, Component c)
        {
            if (c is Transform t)
                roots.Add(t);
            s_components.Add(c);
            if (c is Behaviour b)
                s_behaviours.Add(b);
        }

        internal static void AwakeIfActive(Component c)
        {
            if (s_loading || suspendAwake > 0 || !(c is Behaviour b) || b.awoken || b.destroyed || !b.gameObject.activeInHierarchy)
                return;
            b.awoken = true;
            Send(b, "Awake");
        }

        internal static void AwakeTree(Transform t)
        {
            if (s_loading || suspendAwake > 0 || t.destroyed || !t.gameObject.activeInHierarchy)
                return;
            foreach (var c in t.gameObject.components.ToArray())
                AwakeIfActive(c);
            foreach (var child in t.children.ToArray())
                AwakeTree(child);
        }

        /// <summary>
        /// An object that went inactive stops the coroutines below it; one that became active
        /// wakes what has not woken yet.
        /// </summary>
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            // No OnEnable or OnDisable message is sent when activity changes in this stub, unlike
            // Unity, which sends them to the enabled behaviours below the object.
            var now = go.activeInHierarchy;
            if (wasActive && !now)
            {
                foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                    mb.StopAllCoroutines();
            }
            else if (!wasActive && now)
            {
                AwakeTree(go.transform);
            }
        }

        internal static void DeferDestroy(Object o)
        {
            if (!s_pendingDestroy.Contains(o))
                s_pendingDestroy.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            switch (o)
            {
                case GameObject go:
                    foreach (var child in go.transform.children.ToArray())
                        DestroyNow(child.gameObject);
                    foreach (var c in go.components)
                        Forget(c);
                    go.transform.parent?.children.Remove(go.transform);
                    roots.Remove(go.transform);
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    return;
                case Component c:
                    c.gameObject.components.Remove(c);
                    Forget(c);
                    break;
            }
            o.destroyed = true;
        }

        /// <summary>
        /// No OnDestroy message is sent here, unlike Unity, which calls OnDestroy on a destroyed
        /// behaviour that had been active.
        /// </summary>
        private static void Forget(Component c)
        {
            if (c is MonoBehaviour mb)
                mb.StopAllCoroutines();
            c.destroyed = true;
            s_components.Remove(c);
            if (c is Behaviour b)
                s_behaviours.Remove(b);
        }

        /// <summary>
        /// Calls a message declared on the most derived class that has it, private ones too; an
        /// exception is logged and the frame goes on, as in Unity.
        /// </summary>
        internal static void Send(Behaviour b, string message)
        {
            var type = b.GetType();
            if (!s_messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != typeof(Behaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                        null, Type.EmptyTypes, null);
                    // A message that returns a value, such as an IEnumerator Start, is not found
                    // and never runs in this stub, unlike Unity, which runs an IEnumerator Start
                    // as a coroutine.
                    if (method != null && method.ReturnType != typeof(void))
                        method = null;
                }
                s_messages[(type, message)] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
