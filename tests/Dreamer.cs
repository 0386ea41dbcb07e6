using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Steps the dream tests share: start a seeded dream and let the labyrinth grow, bring the dream's
// own enemy prefabs (MapData tables, the mimic of the chest prefab) where the player meets them,
// stand the player somewhere and turn its view (mouse movement, as a player would), read the
// screen, use the developer console.
static class Dreamer
{
    // A labyrinth grows and fills in some 75 frames; then generation halts.
    public const int GrowFrames = 100;

    // A player standing on a floor has its centre this far above the piece it stands on
    // (the floor is 0.375 thick above the piece, the body reaches 1 below its centre).
    public const float Standing = 1.4f;

    // Starts the dream and lets the labyrinth grow. With alone, the enemies the generator
    // scattered over the labyrinth go, so only the one a test brings meets the player (the
    // Terror, in its pit, stays).
    public static GameHost Dream(int seed = 9, bool alone = true)
    {
        var host = new GameHost(seed);
        host.Start(2);
        host.Run("wait " + GrowFrames);
        if (alone)
        {
            foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy"))
                if (e.transform.position.y > -100f && e.GetComponent<AITerror>() == null && e.transform.parent == null)
                    Object.Destroy(e);
            host.Run("wait 1");
        }
        return host;
    }

    public static GameObject PlayerObject { get { return GameHost.FindByName("Player"); } }
    public static Player PlayerScript { get { return PlayerObject.GetComponent<Player>(); } }
    public static PlayerStats Stats { get { return PlayerObject.GetComponent<PlayerStats>(); } }
    public static int Health { get { return Stats.final[1]; } }
    public static MapData Map { get { return Object.FindObjectOfType<MapData>(); } }
    public static GenerateMap Generator { get { return Object.FindObjectOfType<GenerateMap>(); } }

    public static string Shown(string name) { return GameHost.FindByName(name).GetComponent<Text>().text; }

    // The enemy prefab of the dream's tables that carries T (and whose name fits, if given).
    public static GameObject Prefab<T>(string inGameName = null) where T : Component
    {
        return Map.commonEnemies.Concat(Map.eliteEnemies).Select(o => o.obj)
            .First(o => o.GetComponent<T>() != null && (inGameName == null || o.GetComponent<Enemy>().inGameName == inGameName));
    }

    // The floor piece at (x, 0, z).
    public static GeneratedPieceData Piece(float x, float z)
    {
        return Generator.allPieces.Select(p => p.GetComponent<GeneratedPieceData>())
            .First(p => (p.transform.position - new Vector3(x, 0f, z)).magnitude < 1f);
    }

    // Spawns the prefab on the piece south of the centre, where the player (at the centre,
    // facing north) meets it, the way the generator fills a piece; runs its first frame.
    public static T Meet<T>(GameHost host, GameObject prefab) where T : Component
    {
        Piece(0f, -10f).SpawnEnemy(prefab);
        host.Run("wait 1");
        return Object.FindObjectsOfType<T>().Single();
    }

    // Puts the player there, at rest.
    public static void Put(Vector3 at)
    {
        PlayerObject.transform.position = at;
        PlayerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    // Stands the player on the floor of height floorY, distance before target along facing (a
    // horizontal direction), looking along it with that pitch (positive looks down); returns
    // what the turn printed.
    public static string Face(GameHost host, Vector3 target, Vector3 facing, float distance, float floorY, float pitch = 0f)
    {
        facing.y = 0f;
        facing = facing.normalized;
        Vector3 at = target - facing * distance;
        at.y = floorY + Standing;
        Put(at);
        return LookAt(host, PlayerScript.cam.transform.position + facing + Vector3.down * (float)System.Math.Tan(pitch * System.Math.PI / 180.0));
    }

    // Turns the view to the point with one frame of mouse movement, as a player would.
    public static string LookAt(GameHost host, Vector3 target)
    {
        Player p = PlayerScript;
        Vector3 d = target - p.cam.transform.position;
        float yaw = (float)(System.Math.Atan2(d.x, d.z) * 180.0 / System.Math.PI);
        float pitch = (float)(-System.Math.Atan2(d.y, System.Math.Sqrt(d.x * d.x + d.z * d.z)) * 180.0 / System.Math.PI);
        Input.SetAxis("Mouse X", Signed(yaw - p.cam.transform.eulerAngles.y) / p.mouseSensitivity);
        Input.SetAxis("Mouse Y", Signed(p.cam.transform.eulerAngles.x - pitch) / p.mouseSensitivity);
        try { return host.Run("wait 1"); }
        finally
        {
            Input.SetAxis("Mouse X", 0f);
            Input.SetAxis("Mouse Y", 0f);
        }
    }

    static float Signed(float angle) { return ((angle % 360f) + 540f) % 360f - 180f; }

    // Runs frames, step at a time, until the condition holds or max frames have run; each step
    // is a "wait", or another frame-running command such as "key W".
    public static bool RunUntil(GameHost host, System.Func<bool> done, int max, int step = 5, string command = "wait")
    {
        for (int i = 0; i < max; i += step)
        {
            if (done()) return true;
            host.Run(command + " " + step);
        }
        return done();
    }

    // Types a developer console command, submits it and closes the console.
    public static string Console(GameHost host, string command)
    {
        return host.Run("key BackQuote") + host.Run("type " + command) + host.Run("key Return") + host.Run("key BackQuote");
    }

    public static List<GameObject> Named(string name)
    {
        return Engine.AllObjects().Where(go => go != null && go.name == name).ToList();
    }
}
