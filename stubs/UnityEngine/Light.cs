// Stand-in for Unity: Light and LightType; the values are only kept.
namespace UnityEngine
{
    public enum LightType { Spot, Directional, Point, Area, Disc }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
    }
}
