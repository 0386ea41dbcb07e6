// Stand-in for Unity: Scene and SceneManager; the host registers each scene's builder, LoadScene applies next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;           // 0: not a loaded scene; a new value at every load
        int index;
        string sceneName;

        internal Scene(int handle, int index, string name)
        {
            this.handle = handle;
            this.index = index;
            sceneName = name;
        }

        public int buildIndex { get { return handle == 0 ? -1 : index; } }

        public string name { get { return sceneName; } }

        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }

        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }

        public override bool Equals(object other) { return other is Scene s && s.handle == handle; }

        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        sealed class Entry
        {
            public int index;
            public string name;
            public Action build;
        }

        static readonly Dictionary<int, Entry> scenes = new Dictionary<int, Entry>();
        static Scene active;
        static int loads;
        static Entry pending;

        // Host-facing: a scene's build index, name and the builder that makes its objects.
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = new Entry { index = buildIndex, name = name, build = build };
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Entry e;
            if (scenes.TryGetValue(sceneBuildIndex, out e)) pending = e;
            else Console.WriteLine("[Error] Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
        }

        public static void LoadScene(string sceneName)
        {
            foreach (Entry e in scenes.Values)
                if (e.name == sceneName) { pending = e; return; }
            Console.WriteLine("[Error] Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
        }

        public static Scene GetActiveScene() { return active; }

        // Only the loaded scene is found, as in Unity; otherwise an invalid Scene.
        public static Scene GetSceneByName(string name) { return active.name == name ? active : default(Scene); }

        public static Scene GetSceneByBuildIndex(int buildIndex) { return active.buildIndex == buildIndex ? active : default(Scene); }

        // Step 1 of a frame: the old scene's objects go, the builder makes the new ones, then they wake.
        internal static void ApplyPending()
        {
            if (pending == null) return;
            Entry e = pending;
            pending = null;
            Engine.ClearScene();
            active = new Scene(++loads, e.index, e.name);
            Engine.BuildScene(e.build);
        }

        internal static void Reset()
        {
            scenes.Clear();
            active = default(Scene);
            pending = null;
        }
    }
}
