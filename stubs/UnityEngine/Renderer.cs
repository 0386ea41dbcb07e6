// Stand-in for Unity: Renderer and MeshRenderer. Nothing is drawn; material is the renderer's own
// copy of the shared material, made on first use.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        Material shared;
        [System.NonSerialized] bool ownsMaterial;

        public Material sharedMaterial
        {
            get { return shared; }
            internal set { shared = value; ownsMaterial = false; }
        }

        public Material material
        {
            get
            {
                if (!ownsMaterial || shared == null)
                {
                    shared = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material();
                    ownsMaterial = true;
                }
                return shared;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
