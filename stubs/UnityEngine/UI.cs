// Stand-in for Unity's UI: Canvas, CanvasGroup, graphics, buttons, sliders, scrollbars, layout
// groups and the graphic raycaster. Nothing is drawn; a graphic counts as visible when it is active,
// enabled and no CanvasGroup above it has alpha 0. Not Unity's code.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public float scaleFactor = 1;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        internal static IEnumerable<CanvasGroup> Above(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled)
                        yield return g;
        }

        /// <summary>Active, and no CanvasGroup from here up has alpha 0.</summary>
        public static bool IsVisible(GameObject go) => go.activeInHierarchy && Above(go).All(g => g.alpha > 0);

        /// <summary>Every CanvasGroup from here up lets input through.</summary>
        internal static bool TakesInput(GameObject go) => Above(go).All(g => g.interactable && g.blocksRaycasts);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => transform as RectTransform;

        public bool IsVisible() => enabled && CanvasGroup.IsVisible(gameObject);
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        /// <summary>Sizes the rect to the sprite's pixels.</summary>
        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null)
                rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;

        public Image image => targetGraphic as Image;

        /// <summary>Interactable, and so is every CanvasGroup above it.</summary>
        public bool IsInteractable() => interactable && CanvasGroup.Above(gameObject).All(g => g.interactable);

        /// <summary>Active, enabled and interactable, and every CanvasGroup above it lets input through.</summary>
        public bool IsClickable() => isActiveAndEnabled && IsInteractable() && CanvasGroup.TakesInput(gameObject);
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsClickable())
                onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_Value;
        public float minValue;
        public float maxValue = 1;

        public float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, minValue, maxValue);
        }
    }

    public class Scrollbar : Selectable
    {
        [System.Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_Value;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp01(value);
        }
    }

    public class ScrollRect : UIBehaviour
    {
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        internal virtual void Layout()
        {
        }

        private void LateUpdate() => Layout();
    }

    /// <summary>Lays its active children out in cells, row by row from its top left, as many a row as fit its width.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);

        internal override void Layout()
        {
            var size = (transform as RectTransform).sizeDelta;
            var columns = cellSize.x > 0 && size.x >= cellSize.x ? (int)(size.x / cellSize.x) : 1;
            var cell = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                if (!child.gameObject.activeSelf)
                    continue;
                child.localPosition = new Vector3(-size.x / 2 + (cell % columns + 0.5f) * cellSize.x,
                    size.y / 2 - (cell / columns + 0.5f) * cellSize.y, child.localPosition.z);
                cell++;
            }
        }
    }

    /// <summary>Lays its active children out left to right from its left edge, each by its width.</summary>
    public class HorizontalLayoutGroup : LayoutGroup
    {
        public float spacing;

        internal override void Layout()
        {
            var x = -(transform as RectTransform).sizeDelta.x / 2;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i) is RectTransform child && child.gameObject.activeSelf)
                {
                    var w = child.sizeDelta.x * child.localScale.x;
                    child.localPosition = new Vector3(x + w / 2, 0, child.localPosition.z);
                    x += w + spacing;
                }
            }
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            foreach (var group in layoutRoot.gameObject.GetComponents<LayoutGroup>())
                group.Layout();
        }
    }

    /// <summary>Finds the visible raycast-target graphics under its canvas whose rect holds the pointer.</summary>
    public class GraphicRaycaster : BaseRaycaster
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            foreach (var g in GetComponentsInChildren<Graphic>())
            {
                if (g.raycastTarget && g.IsVisible() && CanvasGroup.Above(g.gameObject).All(c => c.blocksRaycasts) &&
                    g.rectTransform != null && g.rectTransform.Contains(eventData.position))
                    resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }
    }
}
