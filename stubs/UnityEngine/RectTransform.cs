// Stand-in for Unity: RectTransform, a Transform with anchors and a size; rect comes from sizeDelta and the parent's rect.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        internal RectTransform() { }

        // Size = the parent's size times the anchors' spread, plus sizeDelta (as Unity lays it out).
        public Rect rect
        {
            get
            {
                float w = sizeDelta.x, h = sizeDelta.y;
                if (parent is RectTransform p)
                {
                    Rect pr = p.rect;
                    w += pr.width * (anchorMax.x - anchorMin.x);
                    h += pr.height * (anchorMax.y - anchorMin.y);
                }
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }
    }
}
