// Stand-in for Unity's Transform and RectTransform: hierarchy, sibling order, local and world pose.
// A RectTransform's anchored position is its local position and its rect comes from sizeDelta,
// centred on the pivot. Not Unity's code; written from what the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => _parent == null ? m_LocalPosition : _parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? m_LocalRotation : _parent.rotation * m_LocalRotation;
            set => m_LocalRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent == null ? m_LocalScale : Vector3.Scale(_parent.lossyScale, m_LocalScale);

        public Vector3 right => rotation * Vector3.right;

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
            return _parent == null ? p : _parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = _parent == null ? point : _parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
        }

        private static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent)
                return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            var wasActive = gameObject.activeInHierarchy;

            Siblings(_parent).Remove(this);
            _parent = parent;
            Siblings(_parent).Add(this);

            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.ActiveChanged(gameObject, wasActive);
        }

        private static List<Transform> Siblings(Transform parent) => parent == null ? Engine.roots : parent.children;

        public int GetSiblingIndex() => Siblings(_parent).IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            var list = Siblings(_parent);
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        [SerializeField] private Vector2 m_SizeDelta;
        /// <summary>
        /// Anchors and offsets are only stored and move or size nothing; in Unity, setting
        /// offsetMin or offsetMax changes sizeDelta and anchoredPosition, and the anchors place the
        /// rect within its parent's rect.
        /// </summary>
        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_OffsetMin;
        [SerializeField] private Vector2 m_OffsetMax;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set => m_SizeDelta = value;
        }

        public Vector2 anchorMin
        {
            get => m_AnchorMin;
            set => m_AnchorMin = value;
        }

        public Vector2 anchorMax
        {
            get => m_AnchorMax;
            set => m_AnchorMax = value;
        }

        public Vector2 offsetMin
        {
            get => m_OffsetMin;
            set => m_OffsetMin = value;
        }

        public Vector2 offsetMax
        {
            get => m_OffsetMax;
            set => m_OffsetMax = value;
        }

        public Rect rect => new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y);

        /// <summary>Whether a screen point lies inside the rect as placed in the world.</summary>
        internal bool Contains(Vector2 point)
        {
            var s = lossyScale;
            var p = position;
            return Mathf.Abs(point.x - p.x) < Mathf.Abs(m_SizeDelta.x * s.x) / 2 &&
                   Mathf.Abs(point.y - p.y) < Mathf.Abs(m_SizeDelta.y * s.y) / 2;
        }
    }
}
