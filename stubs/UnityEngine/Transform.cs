// Stand-in for the engine (Unity): Transform (the parent/child hierarchy and its positions) and RectTransform.
using System.Collections;
using System.Collections.Generic;
using EngineHost;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale relative to the parent. World values compose down the hierarchy:
    /// world position = parent position + parent rotation * (parent lossy scale * local position).
    /// Enumerating a Transform gives its children.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        public virtual Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = value;
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        public Vector3 position
        {
            get => parentValue is null ? localPosition : parentValue.TransformPoint(localPosition);
            set => localPosition = parentValue is null ? value : parentValue.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentValue is null ? _localRotation : parentValue.rotation * _localRotation;
            set => _localRotation = parentValue is null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentValue is null) return _localScale;
                Vector3 p = parentValue.lossyScale;
                return new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z);
            }
        }

        /// <summary>
        /// A point in this transform's space, in world space.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 local)
        {
            Vector3 s = lossyScale;
            return position + rotation * new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
        }

        /// <summary>
        /// A world point in this transform's space; a zero scale axis gives 0 on that axis.
        /// </summary>
        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 s = lossyScale;
            Vector3 d = Quaternion.Inverse(rotation) * (world - position);
            return new Vector3(Divide(d.x, s.x), Divide(d.y, s.y), Divide(d.z, s.z));
        }

        private static float Divide(float value, float scale) => scale == 0f ? 0f : value / scale;

        public Transform parent
        {
            get => parentValue;
            set => SetParent(value, true);
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// Moves this transform under the new parent (last among its children). With worldPositionStays the
        /// world position, rotation and scale are kept, else the local ones. A change of the object's active
        /// state in the hierarchy wakes or disables its behaviours.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentValue)) return;
            for (Transform t = parent; t is not null; t = t.parentValue)
            {
                if (ReferenceEquals(t, this)) return;
            }

            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;

            parentValue?.children.Remove(this);
            parentValue = parent is null || parent.destroyed ? null : parent;
            parentValue?.children.Add(this);

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 p = parentValue is null ? new Vector3(1f, 1f, 1f) : parentValue.lossyScale;
                _localScale = new Vector3(Divide(worldScale.x, p.x), Divide(worldScale.y, p.y), Divide(worldScale.z, p.z));
            }

            if (wasActive != gameObject.activeInHierarchy) Host.ActiveChanged(gameObject, !wasActive);
        }

        /// <summary>
        /// The descendant at a path of child names separated by '/', inactive ones included; null if none.
        /// </summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next is null) return null;
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    /// <summary>
    /// The transform of a UI element: a rectangle placed by anchors (fractions of the parent's rectangle),
    /// a pivot, an anchored position and a size delta. The local position follows from these.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        private Vector2 _anchoredPosition;
        private float _z;
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get => _anchoredPosition;
            set => _anchoredPosition = value;
        }

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set => _sizeDelta = value;
        }

        /// <summary>
        /// The parent's rectangle, when the parent is a RectTransform.
        /// </summary>
        private Rect? ParentRect => parentValue is RectTransform p ? p.rect : (Rect?)null;

        /// <summary>
        /// Size: the span between the anchors in the parent's rectangle, plus sizeDelta.
        /// </summary>
        private Vector2 Size
        {
            get
            {
                Rect? parentRect = ParentRect;
                if (parentRect == null) return _sizeDelta;
                Rect pr = parentRect.Value;
                return new Vector2(pr.width * (anchorMax.x - anchorMin.x) + _sizeDelta.x,
                                   pr.height * (anchorMax.y - anchorMin.y) + _sizeDelta.y);
            }
        }

        /// <summary>
        /// Where, in the parent's space, the anchored position is measured from: the point between the
        /// anchors at the pivot's fraction.
        /// </summary>
        private Vector2 AnchorReference
        {
            get
            {
                Rect? parentRect = ParentRect;
                if (parentRect == null) return new Vector2(0f, 0f);
                Rect pr = parentRect.Value;
                float ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x;
                float ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
                return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 reference = AnchorReference;
                return new Vector3(reference.x + _anchoredPosition.x, reference.y + _anchoredPosition.y, _z);
            }
            set
            {
                Vector2 reference = AnchorReference;
                _anchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
                _z = value.z;
            }
        }

        /// <summary>
        /// The rectangle in local space, around the pivot.
        /// </summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Size;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>
        /// Lower-left corner relative to the lower-left anchor; setting it keeps the upper-right corner.
        /// </summary>
        public Vector2 offsetMin
        {
            get => new Vector2(_anchoredPosition.x - _sizeDelta.x * pivot.x, _anchoredPosition.y - _sizeDelta.y * pivot.y);
            set
            {
                Vector2 current = offsetMin;
                float dx = value.x - current.x, dy = value.y - current.y;
                _sizeDelta = new Vector2(_sizeDelta.x - dx, _sizeDelta.y - dy);
                _anchoredPosition = new Vector2(_anchoredPosition.x + dx * (1f - pivot.x), _anchoredPosition.y + dy * (1f - pivot.y));
            }
        }

        /// <summary>
        /// Upper-right corner relative to the upper-right anchor; setting it keeps the lower-left corner.
        /// </summary>
        public Vector2 offsetMax
        {
            get => new Vector2(_anchoredPosition.x + _sizeDelta.x * (1f - pivot.x), _anchoredPosition.y + _sizeDelta.y * (1f - pivot.y));
            set
            {
                Vector2 current = offsetMax;
                float dx = value.x - current.x, dy = value.y - current.y;
                _sizeDelta = new Vector2(_sizeDelta.x + dx, _sizeDelta.y + dy);
                _anchoredPosition = new Vector2(_anchoredPosition.x + dx * pivot.x, _anchoredPosition.y + dy * pivot.y);
            }
        }

        /// <summary>
        /// Takes the rectangle's own values (anchors, pivot, anchored position, size, depth) from another.
        /// </summary>
        internal void CopyRectFrom(RectTransform other)
        {
            anchorMin = other.anchorMin;
            anchorMax = other.anchorMax;
            pivot = other.pivot;
            _anchoredPosition = other._anchoredPosition;
            _sizeDelta = other._sizeDelta;
            _z = other._z;
        }
    }
}
