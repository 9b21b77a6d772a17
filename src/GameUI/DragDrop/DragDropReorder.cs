/*
 * Lets an item be dragged into a new place among its siblings. At drag start it caches the
 * positions of the enabled drop targets under dragContentRoot, lifts the item out to
 * dragDropParent and puts the emptyPlace placeholder where the item was. During the drag the
 * placeholder moves to the target nearest the item along x. At the end the item takes the
 * placeholder's sibling index, each reorder client under dragContentRoot gets its new order, and
 * this item's client is told the order changed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameUI.DragDrop
{
    [RequireComponent(typeof(DragDropItem))]
    public class DragDropReorder : MonoBehaviour
    {
        public Transform dragDropParent;
        public RectTransform emptyPlace;
        public Transform dragContentRoot;
        private Transform _originEmptyParent;
        private Transform _originParent;
        /// <summary>
        /// One slot per child of dragContentRoot; null marks a child that is not an enabled drop
        /// target.
        /// </summary>
        private Vector3? [ ] _dropPlaces;
        private Transform _transform;
        private DragDropItem _dragDropItem;
        private IDragDropReorderClient[ ] _reorderClients;
        private IDragDropReorderClient _reorderClient;
        private int _dropIndex;

        private void Awake()
        {
            // The placeholder stays hidden until a drag begins; its original parent is saved so it
            // can be returned there after each drop.
            emptyPlace.gameObject.SetActive(false);
            _transform = GetComponent<Transform>();
            _dragDropItem = GetComponent<DragDropItem>();
            _reorderClient = GetComponent<IDragDropReorderClient>();
            _dragDropItem.onBeginDrag += DragDropItemOnBeginDrag;
            _dragDropItem.onEndDrag += DragDropItemOnEndDrag;
            _dragDropItem.onDrag += DragDropItemOnDrag;
            _originEmptyParent = emptyPlace.parent;
        }

        

        private void DragDropItemOnBeginDrag(PointerEventData e)
        {
            // Positions are taken before the item is lifted out, so the item's own slot is among
            // them.
            _dropPlaces = GetDropPlaces();
            _originParent = _transform.parent;
            _dropIndex = _transform.GetSiblingIndex();
            _transform.SetParent(dragDropParent);
            emptyPlace.SetParent(_originParent);
            emptyPlace.SetSiblingIndex(_dropIndex);
            emptyPlace.gameObject.SetActive(true);
        }

        private Vector3?[] GetDropPlaces()
        {
            Vector3?[] dropPlaces = new Vector3?[dragContentRoot.childCount];
            for (int i = 0; i < dropPlaces.Length; i++)
            {
                var dragTarget = dragContentRoot.GetChild(i).GetComponent<IDragDropTarget>();
                if (dragTarget == null || !dragTarget.dragTargetEnabled)
                {
                    continue;
                }
                dropPlaces[i] = dragContentRoot.GetChild(i).position;
            }
            return dropPlaces;
        }

        

        private void DragDropItemOnEndDrag(PointerEventData obj)
        {
            // The placeholder's index is read before it is moved back, because that move changes
            // sibling indices.
            var index = emptyPlace.GetSiblingIndex();
            emptyPlace.SetParent(_originEmptyParent);
            _transform.SetParent(_originParent);
            _transform.SetSiblingIndex(index);
            emptyPlace.gameObject.SetActive(false);
            // устанавливаем порядок отображения
            var clients = dragContentRoot.GetComponentsInChildren<IDragDropReorderClient>();
            for (int i = 0; i < clients.Length; i++)
            {
                clients[i].SetOrder(i);
            }
            if (_reorderClient != null)
            {
                _reorderClient.ReportOrderChanged();
            }
        }

        private void DragDropItemOnDrag(PointerEventData obj)
        {
            var minDist = float.MaxValue;
            var minDistIndex = -1;
            for (int i = 0; i < _dropPlaces.Length; i++)
            {
                if (_dropPlaces[i] == null)
                {
                    continue;
                }
                // Only horizontal distance counts: with targets at x 0, 100 and 200 and the item
                // at x 130, index 1 wins. With no enabled targets the previous index is kept.
                var dist = Mathf.Abs(_dropPlaces[i].Value.x - _transform.position.x);
                if (dist < minDist)
                {
                    minDist = dist;
                    minDistIndex = i;
                }
            }
            if (minDistIndex >= 0)
            {
                _dropIndex = minDistIndex;
            }
            emptyPlace.SetSiblingIndex(_dropIndex);
        }
    }
}
