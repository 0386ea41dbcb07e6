// Stand-in for Unity: UI Toggle; isOn is kept.
namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;

        public bool isOn { get { return m_IsOn; } set { m_IsOn = value; } }
    }
}
