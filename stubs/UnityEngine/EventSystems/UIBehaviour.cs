// Stand-in for Unity: UIBehaviour, the base of the UI components (in EventSystems, as in Unity).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
