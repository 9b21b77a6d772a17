// Stand-in for Unity's Component, Behaviour and MonoBehaviour, with coroutines and their yield
// instructions. Not Unity's code; written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject != null ? gameObject.name : base.name;
            set
            {
                if (gameObject != null)
                    gameObject.name = value;
                else
                    base.name = value;
            }
        }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get => m_Enabled;
            // Changing the flag sends no OnEnable or OnDisable message in this stub, unlike Unity,
            // which calls them on a behaviour whose object is active; only OnEnabledChanged runs.
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                OnEnabledChanged();
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;

        internal virtual void OnEnabledChanged()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine to its first yield at once; on an inactive object it is refused, as in
        /// Unity.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Engine.coroutines)
                if (co.owner == this)
                    co.done = true;
            Engine.coroutines.RemoveAll(co => co.done);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A running routine: a stack of enumerators, where a yielded IEnumerator runs to its end before
    /// the one that yielded it goes on.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame = -1;
        internal double resumeTime = -1;
        internal bool resumeAtEndOfFrame;
        internal Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done)
                return false;
            if (endOfFrame)
                return resumeAtEndOfFrame;
            if (waitFor != null)
                return waitFor.done;
            if (resumeTime >= 0)
                return Engine.time >= resumeTime - 1e-6;
            return resumeFrame >= 0 && Engine.frameCount >= resumeFrame;
        }

        internal void Advance()
        {
            resumeFrame = -1;
            resumeTime = -1;
            resumeAtEndOfFrame = false;
            waitFor = null;
            while (!done)
            {
                if (_stack.Count == 0)
                {
                    done = true;
                    return;
                }
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (done)
                    return;
                if (!moved)
                {
                    _stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        resumeTime = Engine.time + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        resumeAtEndOfFrame = true;
                        return;
                    case IEnumerator nested:
                        _stack.Push(nested);
                        continue;
                    case Coroutine other:
                        if (other.done)
                            continue;
                        waitFor = other;
                        return;
                    default:
                        resumeFrame = Engine.frameCount + 1;
                        return;
                }
            }
        }
    }
}
