using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// Steps the dream tests share: start a seeded dream and let the labyrinth grow, stand the player
// somewhere and turn its view (one frame of mouse movement, as a player would), read the screen.
static class Dreamer
{
    // A labyrinth grows and fills in some 70 frames; then generation halts.
    public const int GrowFrames = 100;

    // A player standing on a floor has its centre this far above the piece it stands on
    // (the floor is 0.375 thick above the piece, the body reaches 1 below its centre).
    public const float Standing = 1.4f;

    public static GameHost Dream(int seed)
    {
        var host = new GameHost(seed);
        host.Start(2);
        host.Run("wait " + GrowFrames);
        return host;
    }

    public static GameObject PlayerObject { get { return GameHost.FindByName("Player"); } }
    public static Player PlayerScript { get { return PlayerObject.GetComponent<Player>(); } }
    public static PlayerStats Stats { get { return PlayerObject.GetComponent<PlayerStats>(); } }
    public static MapData Map { get { return Object.FindObjectOfType<MapData>(); } }
    public static GenerateMap Generator { get { return Object.FindObjectOfType<GenerateMap>(); } }

    public static string Shown(string name) { return GameHost.FindByName(name).GetComponent<Text>().text; }

    // Puts the player there, at rest.
    public static void Put(Vector3 at)
    {
        PlayerObject.transform.position = at;
        PlayerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    // Stands the player on the floor of height floorY, distance before target along facing (a
    // horizontal direction), looking along it with that pitch (positive looks down); runs the
    // frame of the turn and returns what it printed.
    public static string Face(GameHost host, Vector3 target, Vector3 facing, float distance, float floorY, float pitch = 0f)
    {
        facing.y = 0f;
        facing = facing.normalized;
        Vector3 at = target - facing * distance;
        at.y = floorY + Standing;
        Put(at);
        float yaw = (float)System.Math.Atan2(facing.x, facing.z) * Mathf.Rad2Deg;
        return Look(host, yaw, pitch);
    }

    // Turns the view to that yaw and pitch (degrees) with one frame of mouse movement.
    public static string Look(GameHost host, float yaw, float pitch = 0f)
    {
        Player p = PlayerScript;
        float sensitivity = p.mouseSensitivity;
        float dx = Signed(yaw - PlayerObject.transform.eulerAngles.y);
        float dy = Signed(pitch - p.cam.transform.eulerAngles.x);
        return host.Run("axis Mouse_X " + F(dx / sensitivity) + " 1")
            + host.Run("axis Mouse_Y " + F(dy / sensitivity) + " 1");
    }

    // Types a developer console command and submits it, then closes the console.
    public static string Console(GameHost host, string command)
    {
        return host.Run("key BackQuote") + host.Run("type " + command) + host.Run("key Return") + host.Run("key BackQuote");
    }

    public static List<GameObject> Named(string name)
    {
        var list = new List<GameObject>();
        foreach (GameObject go in Engine.AllObjects())
            if (go != null && go.name == name) list.Add(go);
        return list;
    }

    static float Signed(float angle) { return ((angle % 360f) + 540f) % 360f - 180f; }

    static string F(float v) { return v.ToString(CultureInfo.InvariantCulture); }
}
