/*
 * Turns pointer drag events into movement of the item's RectTransform, gated by an
 * IDragDropItemClient on the same object that can disallow dragging. It records the anchored
 * position and the cursor at the start, moves the item by the cursor offset during the drag, and
 * returns it to the start position at the end. Other components hook the begin, drag and end
 * events to animate or reorder the item.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Utils;

namespace GameUI.DragDrop
{
    public class DragDropItem : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public event Action<PointerEventData> onBeginDrag = null;
        public event Action<PointerEventData> onDrag = null;
        public event Action<PointerEventData> onEndDrag = null;
        private IDragDropItemClient _client;
        private RectTransform _clientTransform;
        private Canvas _canvas;
        private Vector2 _startPosition;
        private Vector2 _startCursor;
        /// <summary>
        /// True from an allowed begin until the end handler runs.
        /// </summary>
        private bool _drag;

        public bool drag
        {
            get
            {
                return _drag;
            }
        }

        private float scaleFactor
        {
            get
            {
                // Looks up the nearest parent Canvas on first use and caches it; without a canvas
                // the scale is 1.
                if (_canvas == null)
                {
                    _canvas = ComponentsHelper.FindComponentInParents<Canvas>(_clientTransform);
                }
                if (_canvas == null)
                {
                    return 1.0f;
                }
                return _canvas.scaleFactor;
            }
        }

        private void Awake()
        {
            // Both components are required on the same object; a missing IDragDropItemClient makes
            // the begin and drag handlers throw.
            _client = gameObject.GetComponent<IDragDropItemClient>();
            _clientTransform = gameObject.GetComponent<RectTransform>();
        }

        #region IBeginDragHandler implementation
        
        public void OnBeginDrag(PointerEventData e)
        {
            if (!_client.allowDragDrop)
            {
                _drag = false;
                return;
            }
            _drag = true;

            if (onBeginDrag != null)
            {
                onBeginDrag(e);
            }
            // Listeners run before the start position is recorded, so a listener that reparents
            // the item changes what anchoredPosition reports here.
            _startPosition = _clientTransform.anchoredPosition;
            _startCursor = e.position;
        }
        
        #endregion
        
        #region IEndDragHandler implementation
        
        public void OnEndDrag(PointerEventData e)
        {
            // Skips an end that has no matching begin. A drag that has begun always ends, even when
            // dragging was disallowed midway.
            if (!_drag)
            {
                return;
            }
            // The item is put back at its start position before the end listeners run; any lasting
            // move, such as a reorder, comes from those listeners.
            _clientTransform.anchoredPosition = _startPosition;
            if (onEndDrag != null)
            {
                onEndDrag(e);
            }
            _drag = false;
        }
        
        #endregion
        
        #region IDragHandler implementation
        
        public void OnDrag(PointerEventData e)
        {
            // While dragging is disallowed the item stays put, and the drag still ends in OnEndDrag.
            if (!_client.allowDragDrop)
            {
                return;
            }
            if (!_drag)
            {
                return;
            }
            var delta = (e.position - _startCursor);
            // The screen offset is divided by the canvas scale: a 200-pixel cursor move on a
            // canvas scaled by 2 moves the item 100 units.
            _clientTransform.anchoredPosition = (_startPosition + (delta/scaleFactor));
            if (onDrag != null)
            {
                onDrag(e);
            }
        }
        
        #endregion
    }
}
