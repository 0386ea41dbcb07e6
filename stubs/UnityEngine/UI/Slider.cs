// Stand-in for Unity: UI Slider; the value is kept within its range, 0 to 1.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] float m_Value;

        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }
}
