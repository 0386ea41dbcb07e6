using UnityEngine;

// Small builders shared by the dream's files: prefab and scene objects, blank art (a cube mesh,
// plain materials, particle systems that only count as playing) and colliders. UI objects and
// clips come from World.Ui and World.Clip.
internal static class DreamKit
{
    public const int IgnoreRaycast = 2;   // trigger volumes
    public const int EnemyLayer = 9;      // golem sight ray skips it (AIGolem.cs:128)
    public const int WispLayer = 14;      // wisp sight ray skips it (AIWisp.cs:310)

    static Mesh cube;

    // A prefab object: not found, not run, until Instantiate copies it.
    public static GameObject Prefab(string name, GameObject parent = null)
    {
        GameObject go = Engine.NewPrefab(name);
        go.name = name;
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    // A scene object.
    public static GameObject Scene(string name, GameObject parent = null)
    {
        GameObject go = new GameObject();
        go.name = name;
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static GameObject At(this GameObject go, Vector3 localPosition)
    {
        go.transform.localPosition = localPosition;
        return go;
    }

    public static GameObject Scaled(this GameObject go, Vector3 localScale)
    {
        go.transform.localScale = localScale;
        return go;
    }

    public static GameObject Tagged(this GameObject go, string tag, int layer = 0)
    {
        go.tag = tag;
        go.layer = layer;
        return go;
    }

    // A unit cube mesh shared by every placeholder, with a renderer of its own colour.
    public static GameObject Visual(this GameObject go, Color color)
    {
        go.AddComponent<MeshFilter>().sharedMesh = Cube();
        go.AddComponent<MeshRenderer>().sharedMaterial = Mat(color);
        return go;
    }

    public static BoxCollider Box(this GameObject go, Vector3 size, Vector3 center = default(Vector3), bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
        box.isTrigger = trigger;
        return box;
    }

    public static SphereCollider Ball(this GameObject go, float radius, bool trigger = false)
    {
        SphereCollider ball = go.AddComponent<SphereCollider>();
        ball.radius = radius;
        ball.isTrigger = trigger;
        return ball;
    }

    public static Rigidbody Body(this GameObject go, bool gravity, bool kinematic = false, float mass = 1f)
    {
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.useGravity = gravity;
        rb.isKinematic = kinematic;
        rb.mass = mass;
        return rb;
    }

    public static ParticleSystem Particles(this GameObject go, bool loop = false, float duration = 1f)
    {
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        ParticleSystem.MainModule main = ps.main;
        main.loop = loop;
        main.duration = duration;
        main.startLifetime = new ParticleSystem.MinMaxCurve(1f);
        return ps;
    }

    // A one-shot particle effect prefab that destroys itself (AutoDestroy) after lifetime seconds.
    public static GameObject Effect(string name, float lifetime = 1f)
    {
        GameObject go = Prefab(name);
        go.Particles(false, lifetime);
        go.DiesAfter(lifetime);
        return go;
    }

    public static AutoDestroy DiesAfter(this GameObject go, float seconds)
    {
        AutoDestroy ad = go.AddComponent<AutoDestroy>();
        ad.time = seconds;
        return ad;
    }

    public static Material Mat(Color color, string name = "Blank")
    {
        Material m = new Material();
        m.name = name;
        m.color = color;
        return m;
    }

    static Mesh Cube()
    {
        if (cube != null) return cube;
        Vector3[] v =
        {
            new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, -0.5f), new Vector3(-0.5f, 0.5f, -0.5f),
            new Vector3(-0.5f, -0.5f, 0.5f), new Vector3(0.5f, -0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f), new Vector3(-0.5f, 0.5f, 0.5f),
        };
        int[] t =
        {
            0, 3, 2, 0, 2, 1,  5, 6, 7, 5, 7, 4,  4, 7, 3, 4, 3, 0,
            1, 2, 6, 1, 6, 5,  3, 7, 6, 3, 6, 2,  4, 0, 1, 4, 1, 5,
        };
        cube = new Mesh();
        cube.name = "PlaceholderCube";
        cube.vertices = v;
        cube.triangles = t;
        return cube;
    }

    // Called at the start of each dream build: Engine.Reset clears every object, the shared cube too.
    public static void Reset()
    {
        cube = null;
    }
}
