// Stand-in for Unity: Graphic and MaskableGraphic, UI parts with a colour on a RectTransform.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        /// <summary>
        /// Unlike Unity, whose setter also marks the graphic for redrawing, this setter only stores
        /// the colour.
        /// </summary>
        public Color color { get { return m_Color; } set { m_Color = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        internal override void EngineAwake()
        {
            base.EngineAwake();
            if (!(transform is RectTransform)) gameObject.AddComponent<RectTransform>();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
