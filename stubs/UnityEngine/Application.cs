// Stand-in for Unity: Application; Quit and OpenURL are reported to the host.
namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying { get { return true; } }

        // Host-facing: set once Quit was called; the host ends its run.
        public static bool quitRequested { get; set; }

        public static void Quit()
        {
            quitRequested = true;
            System.Console.WriteLine("[Quit]");
        }

        public static void OpenURL(string url) { System.Console.WriteLine("[OpenURL] " + url); }
    }
}
