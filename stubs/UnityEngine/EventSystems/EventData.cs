// Stand-in for Unity: BaseEventData and PointerEventData, passed to the pointer handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        // Host-facing: Unity's constructor takes an EventSystem; there is none here.
        public PointerEventData() { }
    }
}
