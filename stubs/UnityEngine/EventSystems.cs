// Stand-in for Unity's event system. The host sends pointer events to objects: a click bubbles up to
// the nearest object with a click handler; enter and exit follow the hovered chain; a drag begins,
// moves in steps and ends. Handlers run only on active, enabled components. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
    }

    public class BaseRaycaster : UIBehaviour
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public GameObject pointerEnter;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : UIBehaviour
    {
        private readonly List<GameObject> _hovered = new List<GameObject>();

        /// <summary>Runs the handlers of that kind on the object; an exception is logged, as in Unity.</summary>
        private static void Execute<T>(GameObject go, Action<T> handle)
        {
            foreach (var h in Handlers<T>(go).ToArray())
            {
                try
                {
                    handle(h);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static IEnumerable<T> Handlers<T>(GameObject go) =>
            go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled);

        private static GameObject HandlerAbove<T>(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any())
                    return t.gameObject;
            return null;
        }

        private PointerEventData Data(GameObject go) =>
            new PointerEventData(this) { position = go.transform.position, pointerEnter = go };

        /// <summary>A click on the object, handled by the nearest object up from it that takes clicks.</summary>
        public void Click(GameObject go)
        {
            var data = Data(go);
            var target = HandlerAbove<IPointerClickHandler>(go);
            if (target != null)
                Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        /// <summary>The pointer moves onto the object: what it left gets exit, what it entered gets enter.</summary>
        public void Enter(GameObject go) => Hover(go);

        /// <summary>The pointer leaves the object for its parent.</summary>
        public void Exit(GameObject go) => Hover(go.transform.parent?.gameObject, go);

        private void Hover(GameObject go, GameObject left = null)
        {
            var chain = new List<GameObject>();
            for (var t = go?.transform; t != null; t = t.parent)
                chain.Add(t.gameObject);
            var data = Data(go ?? left);
            foreach (var old in _hovered.Where(o => o && !chain.Contains(o)).ToArray())
                Execute<IPointerExitHandler>(old, h => h.OnPointerExit(data));
            var entered = chain.Where(o => !_hovered.Contains(o)).Reverse().ToArray();
            _hovered.Clear();
            _hovered.AddRange(chain);
            foreach (var o in entered)
                Execute<IPointerEnterHandler>(o, h => h.OnPointerEnter(data));
        }

        /// <summary>
        /// Drags the object that takes drags, from the object's position to the point, in steps; the
        /// host's action runs after the begin and after each step.
        /// </summary>
        public void Drag(GameObject go, Vector2 to, int steps, Action afterStep)
        {
            var target = HandlerAbove<IDragHandler>(go);
            if (target == null)
                return;
            var from = (Vector2)go.transform.position;
            var data = Data(go);
            Execute<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
            afterStep?.Invoke();
            for (int i = 1; i <= steps; i++)
            {
                data.position = from + (to - from) * ((float)i / steps);
                Execute<IDragHandler>(target, h => h.OnDrag(data));
                afterStep?.Invoke();
            }
            Execute<IEndDragHandler>(target, h => h.OnEndDrag(data));
        }
    }
}
