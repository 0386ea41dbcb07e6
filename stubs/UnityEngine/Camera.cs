// Stand-in for Unity: Camera; nothing is rendered, the values are only kept.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }
}
