// Stand-in for Unity's UnityEngine.RectTransform (the engine is not rebuilt here): the layout fields kept plainly, rect from sizeDelta and anchors.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 _anchoredPosition;

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        /// <summary>Moving the anchored position moves the local position by as much.</summary>
        public Vector2 anchoredPosition
        {
            get { return _anchoredPosition; }
            set
            {
                Vector3 p = localPosition;
                localPosition = new Vector3(p.x + value.x - _anchoredPosition.x, p.y + value.y - _anchoredPosition.y, p.z);
                _anchoredPosition = value;
            }
        }

        /// <summary>The lower left corner relative to the anchors.</summary>
        public Vector2 offsetMin
        {
            get { return new Vector2(_anchoredPosition.x - sizeDelta.x * pivot.x, _anchoredPosition.y - sizeDelta.y * pivot.y); }
            set
            {
                Vector2 max = offsetMax;
                SetOffsets(value, max);
            }
        }

        /// <summary>The upper right corner relative to the anchors.</summary>
        public Vector2 offsetMax
        {
            get { return new Vector2(_anchoredPosition.x + sizeDelta.x * (1f - pivot.x), _anchoredPosition.y + sizeDelta.y * (1f - pivot.y)); }
            set
            {
                Vector2 min = offsetMin;
                SetOffsets(min, value);
            }
        }

        private void SetOffsets(Vector2 min, Vector2 max)
        {
            sizeDelta = new Vector2(max.x - min.x, max.y - min.y);
            anchoredPosition = new Vector2(min.x + sizeDelta.x * pivot.x, min.y + sizeDelta.y * pivot.y);
        }

        /// <summary>The rectangle around the pivot: sizeDelta plus the anchors' share of the parent's rect.</summary>
        public Rect rect
        {
            get
            {
                RectTransform p = parent as RectTransform;
                Vector2 size = sizeDelta;
                if (p != null)
                {
                    Rect pr = p.rect;
                    size = new Vector2(size.x + (anchorMax.x - anchorMin.x) * pr.width, size.y + (anchorMax.y - anchorMin.y) * pr.height);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
