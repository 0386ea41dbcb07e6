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

    // Scene 0: camera with TitleCameraScript, the Canvas with the menus,
    // UIManager (MenuCreation + ControlScheme), AudioManager, MapOptions and EveryWallMesh.
    public static void Title()
    {
        GameObject cam = MainCamera();
        cam.AddComponent<TitleCameraScript>();
        cam.transform.position = new Vector3(0, 5, -10);

        Transform canvas = World.NewCanvas().transform;

        // ControlScheme writes the gamepad line here every frame.
        Text controlSchemeText = World.Label("ControlScheme", canvas, "", 0, -480, 800, 100);

        // MenuCreation.ShowCursor switches this Image (the "Cursor" option).
        World.Ui("Cursor", canvas, 32, 32).AddComponent<Image>();

        World.UIManager(canvas, controlSchemeText);
        World.AudioManager();
        World.MapOptions();
    }

    // Scene 3, loaded by the end card's Proceed after a victory: no code reads it, so it stays
    // blank.
    public static void Proceed()
    {
        MainCamera();
    }

    static GameObject MainCamera()
    {
        GameObject cam = World.Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        return cam;
    }
}
