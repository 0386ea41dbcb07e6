using UnityEngine;
using UnityEngine.UI;

// The objects the scripts expect in the Town and the dream, built in code. This file: the shared
// pieces and small builders. WorldUi.cs: the Canvas tree and the UIManager; WorldPlayer.cs: the
// Player rig, its weapons and prefabs, MainControl; WorldTown.cs: the Town scene.
public static partial class World
{
    // What World.Common built, for the scene builders that add to it.
    public class Parts
    {
        public GameObject player;
        public GameObject mainControl;
        public GameObject canvas;
        public Transform playerHud;
        public GenerateMap generateMap;
        public MapData mapData;
        public WeaponDatabase weaponDatabase;
        public GameObject itemPrefab;
    }

    // Everything scenes 1 and 2 share. The order is the order the scripts'
    // Start methods run in: the status overlay must start before Player (Player.Start hides it).
    public static Parts Common(Vector3 playerStart)
    {
        Parts parts = new Parts();

        GameObject mapOptions = MapOptions();
        parts.generateMap = mapOptions.GetComponent<GenerateMap>();
        parts.mapData = mapOptions.GetComponent<MapData>();
        AudioManager();

        CanvasParts canvas = BuildCanvas();
        parts.canvas = canvas.root;
        parts.playerHud = canvas.playerHud;

        parts.itemPrefab = ItemPrefab();
        parts.player = BuildPlayer(playerStart, canvas);
        parts.weaponDatabase = parts.player.transform.Find("PlayerCam").Find("WeaponCam").Find("Weapon Placement")
            .GetComponent<WeaponDatabase>();
        LadderHands(playerStart);
        parts.mainControl = BuildMainControl(canvas, parts.itemPrefab);

        UIManager(canvas.pauseMenu, null);
        return parts;
    }

    // "MapOptions" with GenerateMap and MapData, and the "EveryWallMesh" merge target. No cell
    // prefab is set, so GenerateMap does not generate (the dream builder sets one).
    public static GameObject MapOptions()
    {
        GameObject go = Obj("MapOptions");
        go.AddComponent<GenerateMap>();
        go.AddComponent<MapData>();

        GameObject walls = Obj("EveryWallMesh");
        Visual(walls);
        return go;
    }

    public static GameObject AudioManager()
    {
        GameObject go = Obj("AudioManager");
        AudioManagerScript am = go.AddComponent<AudioManagerScript>();
        am.music = Clip("Town Music", 60f);
        am.BossMusic = Clip("Boss Music", 60f);
        am.poisoned = Clip("Poisoned");
        am.frozenSlow = Clip("Frozen");
        am.burned = Clip("Burned");
        am.webbed = Clip("Webbed");
        am.shadowed = Clip("Shadowed");
        am.journalFlip = Clip("Journal Flip");
        return go;
    }

    // ---- small builders ----

    internal static GameObject Obj(string name, Transform parent = null)
    {
        GameObject go = new GameObject();
        go.name = name;
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    internal static GameObject Obj(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = Obj(name, parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    // A prefab: made outside the scene, copied in by Instantiate.
    internal static GameObject Prefab(string name)
    {
        GameObject go = Engine.NewPrefab(name);
        go.name = name;
        return go;
    }

    // A blank mesh and a material, so scripts that set material colours find one.
    internal static Renderer Visual(GameObject go)
    {
        go.AddComponent<MeshFilter>().mesh = new Mesh();
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        r.material = Mat(go.name);
        return r;
    }

    // A solid box in world space (scale 1, the size on the collider).
    internal static GameObject Box(string name, Vector3 center, Vector3 size, Transform parent = null)
    {
        GameObject go = Obj(name, parent);
        go.transform.position = center;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    internal static AudioClip Clip(string name, float length = 0.5f) { return new AudioClip(name, length); }

    internal static AudioClip[] Clips(string name, int n)
    {
        AudioClip[] clips = new AudioClip[n];
        for (int i = 0; i < n; i++) clips[i] = Clip(name + " " + (i + 1));
        return clips;
    }

    internal static Sprite Sprite(string name) { return new Sprite(name); }

    internal static Material Mat(string name)
    {
        Material m = new Material();
        m.name = name;
        return m;
    }

    internal static Font font = new Font("Placeholder Font");

    // A UI object: a RectTransform of the given size under parent, at a local position.
    internal static GameObject Ui(string name, Transform parent, float w, float h, float x = 0, float y = 0)
    {
        GameObject go = Obj(name, parent);
        RectTransform rt = go.AddComponent<RectTransform>();
        rt.sizeDelta = new Vector2(w, h);
        rt.localPosition = new Vector3(x, y, 0);
        return go;
    }

    internal static Text Label(string name, Transform parent, string text, float x = 0, float y = 0, float w = 400, float h = 40)
    {
        Text t = Ui(name, parent, w, h, x, y).AddComponent<Text>();
        t.text = text;
        t.font = font;
        return t;
    }

    internal static Image Img(string name, Transform parent, float w, float h, float x = 0, float y = 0)
    {
        Image img = Ui(name, parent, w, h, x, y).AddComponent<Image>();
        img.sprite = Sprite(name);
        return img;
    }

    internal static ParticleSystem Particles(GameObject go, bool loop = false, float duration = 1f)
    {
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        ParticleSystem.MainModule main = ps.main;
        main.loop = loop;
        main.duration = duration;
        return ps;
    }
}
