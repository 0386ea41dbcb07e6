using UnityEngine;
using UnityEngine.UI;

// Scene 2, the dream: everything shared with the town (World.Common), then the
// timer, the "Falling asleep" caption, two pots, the labyrinth generator's prefabs and enemy
// tables, the death trigger below and the Terror's pit with its boss.
public static class Dream
{
    // The labyrinth: cells of RoomScale on a grid; growth stops at MapSize from the origin, so
    // about pi * (MapSize / RoomScale)^2 cells grow (some 300 here).
    public const float RoomScale = 10f;
    // A chamber's ladder ends three quarters of a storey above its floor; at 9 a standing jump
    // still reaches it.
    public const float StoreyHeight = 9f;
    public const float MapSize = 100f;
    public const float WallThickness = 1f;

    // MainControl's "TransportPlayer LabyrinthCenter" puts the player at (0, 4, 0).
    public static readonly Vector3 PlayerStart = new Vector3(0f, 3f, 0f);

    // The room of the labyrinth where the serpents lie.
    public static readonly Vector3 SerpentRoom = new Vector3(30f, 1f, 30f);

    public static void Build()
    {
        DreamKit.Reset();
        World.Parts parts = World.Common(PlayerStart);

        Caption(parts);
        DreamTimer(parts);
        DreamLight();
        // Two pots in the first cell's corners behind where the player lands.
        World.Pot(new Vector3(4f, 0.375f, -4f));
        World.Pot(new Vector3(-4f, 0.375f, -4f));

        DreamEnemies enemies = DreamEnemies.Make(parts);
        DreamPrefabs.Fill(parts, enemies);
        DreamTerror.Build(parts, enemies);
        enemies.Serpents(SerpentRoom);
    }

    // "Loading" (an Image) and its sibling caption with GeneratingText, both direct children of
    // the Canvas (GeneratingText.cs:15); they hide themselves once generation halts.
    static void Caption(World.Parts parts)
    {
        GameObject loading = World.Ui("Loading", parts.canvas.transform, 1920, 1080);
        loading.AddComponent<Image>().color = Color.black;

        GameObject caption = World.Ui("GeneratingText", parts.canvas.transform, 800, 80, 0, -400);
        Text text = caption.AddComponent<Text>();
        text.text = "Falling asleep";
        text.alignment = TextAnchor.MiddleCenter;
        caption.AddComponent<GeneratingText>();
    }

    // The pale light over the labyrinth, slowly brightening and dimming (LightGradual).
    static void DreamLight()
    {
        GameObject go = DreamKit.Scene("Dream Light").At(new Vector3(0f, 50f, 0f));
        go.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
        Light light = go.AddComponent<Light>();
        light.type = LightType.Directional;
        light.color = new Color(0.6f, 0.65f, 0.9f);
        LightGradual pulse = go.AddComponent<LightGradual>();
        pulse.min = 0.2f;
        pulse.max = 0.6f;
        pulse.speed = 0.25f;
    }

    // Timer on MainControl (Timer.cs:75 finds it there) with its text on the player's HUD.
    static void DreamTimer(World.Parts parts)
    {
        Timer timer = parts.mainControl.GetComponent<Timer>();
        if (timer == null) timer = parts.mainControl.AddComponent<Timer>();
        if (timer.timerText == null)
        {
            GameObject go = World.Ui("TimerText", parts.playerHud, 600, 60, 0, 500);
            Text text = go.AddComponent<Text>();
            text.alignment = TextAnchor.MiddleCenter;
            timer.timerText = text;
        }
    }
}
