// Stand-in for Unity: Selectable and Button, UI controls that can be selected.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // There is no EventSystem here; selecting has no effect.
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
    }
}
