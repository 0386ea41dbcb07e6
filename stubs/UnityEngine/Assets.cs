// Stand-in for Unity: Font, Sprite and CanvasRenderer, kept only as references.
namespace UnityEngine
{
    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        // Host-facing: Unity makes sprites from textures; here a name is enough.
        public Sprite(string name) { this.name = name; }
    }

    public class CanvasRenderer : Component
    {
    }
}
