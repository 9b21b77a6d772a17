/*
 * Enlarges the item while a drag is in progress, by listening to the begin and end events of the
 * DragDropItem on the same object.
 */
using UnityEngine;

namespace GameUI.DragDrop
{
    [RequireComponent(typeof(DragDropItem))]
    public class DragDropAnmator: MonoBehaviour
    {
        private Transform _transform;
        private DragDropItem _dragDropItem;
        public float scaleFactor = 1.2f;
        private Vector3 _originScale;

        private void Awake()
        {
            _dragDropItem = GetComponent<DragDropItem>();
            _transform = GetComponent<Transform>();
            _originScale = _transform.localScale;
            _dragDropItem.onBeginDrag += DragDropItemOnBeginDrag;
            _dragDropItem.onEndDrag += DragDropItemOnEndDrag;
        }

        private void DragDropItemOnBeginDrag(UnityEngine.EventSystems.PointerEventData obj)
        {
            // Scales from the size captured in Awake, not the current size, so with factor 1.2 a
            // scale of 1 becomes 1.2 and repeated begins do not compound.
            _transform.localScale = _originScale*scaleFactor;
        }

        private void DragDropItemOnEndDrag(UnityEngine.EventSystems.PointerEventData obj)
        {
            _transform.localScale = _originScale;
        }
    }
}
