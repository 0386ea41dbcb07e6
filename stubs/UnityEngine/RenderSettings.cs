// Stand-in for Unity: RenderSettings; the values are only kept.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static float fogEndDistance { get; set; } = 300f;
    }
}
