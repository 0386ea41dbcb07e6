// Stand-in for Unity: Material; the colours and texture offset are only kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Vector2 mainTextureOffset;

        // Host-facing: Unity makes materials from shaders; here a plain white one.
        public Material() { color = Color.white; }

        internal Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            mainTextureOffset = source.mainTextureOffset;
        }

        // The main colour is the shader property "_Color".
        public Color color { get { return GetColor("_Color"); } set { colors["_Color"] = value; } }

        public void SetColor(string name, Color value) { colors[name] = value; }

        internal Color GetColor(string name)
        {
            Color c;
            return colors.TryGetValue(name, out c) ? c : Color.white;
        }
    }
}
