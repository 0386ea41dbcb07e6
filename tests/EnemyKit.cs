using System;
using System.Linq;
using UnityEngine;

// Steps the enemy, player-damage and ability tests share: a seeded dream grown to its halt, the
// dream's own enemy prefabs (MapData tables, MinibossList, the mimic of the chest prefab), put
// where the player meets them, and the developer console.
static class EnemyKit
{
    // Starts the dream and runs frames until the labyrinth has halted and filled itself. With
    // alone, the enemies the generator scattered over the labyrinth go, so only the one a test
    // brings meets the player (the Terror, in its pit, stays).
    public static GameHost Dream(int seed = 3, bool alone = true)
    {
        var host = new GameHost(seed);
        host.Start(2);
        for (int i = 0; i < 600 && !GenerateMap.haltAllGeneration; i++) host.Run("wait 1");
        host.Run("wait 5");
        if (alone)
        {
            foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy"))
                if (e.transform.position.y > -100f && e.GetComponent<AITerror>() == null && e.transform.parent == null)
                    UnityEngine.Object.Destroy(e);
            host.Run("wait 1");
        }
        return host;
    }

    public static GameObject PlayerObject { get { return GameHost.FindByName("Player"); } }
    public static PlayerStats Stats { get { return PlayerObject.GetComponent<PlayerStats>(); } }
    public static int Health { get { return Stats.final[1]; } }
    public static MapData Map { get { return UnityEngine.Object.FindObjectOfType<MapData>(); } }

    // The enemy prefab of the dream's tables that carries T (and whose name fits, if given).
    public static GameObject Prefab<T>(string inGameName = null) where T : Component
    {
        return Map.commonEnemies.Concat(Map.eliteEnemies).Select(o => o.obj)
            .First(o => o.GetComponent<T>() != null && (inGameName == null || o.GetComponent<Enemy>().inGameName == inGameName));
    }

    // The floor piece at (x, 0, z).
    public static GeneratedPieceData Piece(float x, float z)
    {
        return GameObject.FindGameObjectsWithTag("Mappiece").Select(p => p.GetComponent<GeneratedPieceData>())
            .First(p => p != null && Math.Abs(p.transform.position.x - x) < 1f && Math.Abs(p.transform.position.z - z) < 1f
                && Math.Abs(p.transform.position.y) < 1f);
    }

    // Spawns the prefab on the piece south of the centre, where the player (at the centre,
    // facing north) meets it, the way the generator fills a piece; runs its first frame.
    public static T Meet<T>(GameHost host, GameObject prefab) where T : Component
    {
        Piece(0f, -10f).SpawnEnemy(prefab);
        host.Run("wait 1");
        return UnityEngine.Object.FindObjectsOfType<T>().Single();
    }

    // Puts the player there, at rest.
    public static void Put(Vector3 at)
    {
        PlayerObject.transform.position = at;
        PlayerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    // Turns the player's view to the point with one frame of mouse movement, as a player would.
    public static string LookAt(GameHost host, Vector3 target)
    {
        Player p = PlayerObject.GetComponent<Player>();
        Vector3 d = target - p.cam.transform.position;
        float yaw = (float)(Math.Atan2(d.x, d.z) * 180.0 / Math.PI);
        float pitch = (float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180.0 / Math.PI);
        float dx = Signed(yaw - p.cam.transform.eulerAngles.y) / p.mouseSensitivity;
        float dy = Signed(pitch - p.cam.transform.eulerAngles.x) / p.mouseSensitivity;
        Input.SetAxis("Mouse X", dx);
        Input.SetAxis("Mouse Y", dy);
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
    public static bool RunUntil(GameHost host, Func<bool> done, int max, int step = 5, string command = "wait")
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
}
