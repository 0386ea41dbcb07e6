using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The build order the scripts imply, and the builders of the title and the ending scene.
// Town (World.Town) and the dream (Dream.Build) are built by their own files.
public static class Scenes
{
    public const string TitleName = "Title";
    public const string TownName = "Town";
    public const string DreamName = "Dream";
    public const string ProceedName = "Proceed";

    // Counts every builder run, so the host can report a reload of the same scene.
    public static int Loads { get; private set; }

    public static void Register()
    {
        Add(0, TitleName, Title);
        Add(1, TownName, World.Town);
        Add(2, DreamName, Dream.Build);
        Add(3, ProceedName, Proceed);
    }

    static void Add(int index, string name, Action build)
    {
        SceneManager.RegisterScene(index, name, () =>
        {
            Loads++;
            build();
        });
    }

    // Scene 0 (scene-needs 2.0): camera with TitleCameraScript, the Canvas with the menus,
    // UIManager (MenuCreation + ControlScheme), AudioManager, MapOptions and EveryWallMesh.
    public static void Title()
    {
        GameObject cam = New("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<TitleCameraScript>();
        cam.transform.position = new Vector3(0, 5, -10);

        GameObject canvas = NewCanvas();

        // ControlScheme writes the gamepad line here every frame.
        Text controlSchemeText = NewText("ControlScheme", canvas.transform, "", new Vector2(0, -480));

        // MenuCreation.ShowCursor switches this Image (the "Cursor" option).
        GameObject cursor = New("Cursor");
        cursor.transform.SetParent(canvas.transform, false);
        cursor.AddComponent<RectTransform>().sizeDelta = new Vector2(32, 32);
        cursor.AddComponent<Image>();

        World.UIManager(canvas.transform, controlSchemeText);
        World.AudioManager();
        World.MapOptions();
    }

    // Scene 3, loaded by the end card's Proceed after a victory: no code reads it.
    public static void Proceed()
    {
        GameObject cam = New("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();

        GameObject canvas = NewCanvas();
        NewText("EndingText", canvas.transform, "You wake up. The terror is gone.", Vector2.zero);
    }

    static GameObject New(string name)
    {
        GameObject go = new GameObject();
        go.name = name;
        return go;
    }

    static GameObject NewCanvas()
    {
        GameObject canvas = New("Canvas");
        RectTransform rt = canvas.AddComponent<RectTransform>();
        rt.sizeDelta = new Vector2(1920, 1080);
        rt.position = new Vector3(960, 540, 0);
        return canvas;
    }

    static Text NewText(string name, Transform parent, string text, Vector2 at)
    {
        GameObject go = New(name);
        go.transform.SetParent(parent, false);
        RectTransform rt = go.AddComponent<RectTransform>();
        rt.sizeDelta = new Vector2(800, 100);
        rt.localPosition = new Vector3(at.x, at.y, 0);
        Text t = go.AddComponent<Text>();
        t.text = text;
        return t;
    }
}
