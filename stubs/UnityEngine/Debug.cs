// Stand-in for Unity: Debug; Log prints, drawing does nothing.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { System.Console.WriteLine("[Log] " + (message ?? "Null")); }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
