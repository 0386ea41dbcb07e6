using UnityEngine;
using UnityEngine.UI;

// The Canvas tree of scenes 1 and 2 and the UIManager with its menu prefabs.
public static partial class World
{
    // The parts of the Canvas that other builders wire into scripts.
    internal class CanvasParts
    {
        public GameObject root;
        public Transform playerHud;
        public Transform pauseMenu;
        public GameObject dialogue, notification, inventory;
        public Image inventoryBoxTemplate, endCard;
        public Image healthBarMask, healthBarDamage, healthBarTop, healthImage;
        public Text healthText;
    }

    // Order of MenuCreation.menuParentObjects = menuButton.menuOccupy.
    static readonly string[] menuNames =
    {
        "TitleMenu", "PauseMenu", "OptionsMenu", "QuitMenu", "VisualsMenu", "ControlsMenu",
        "AudioMenu", "ScoringWinMenu", "ScoringLoseMenu", "MovementMenu", "SupportMenu",
    };

    internal static CanvasParts BuildCanvas()
    {
        CanvasParts c = new CanvasParts();
        c.root = NewCanvas();
        Transform t = c.root.transform;

        // The stat box (Player.Start) and its mirror with the weapon details (MainControl).
        GameObject hud = Ui("Hud", t, 400, 600, -1100, 0);
        Text stats = Label("Text", hud.transform, "-Player Stats-", 0, 100, 300, 200);
        Label("Text Percents", stats.transform, "-Items-", 200, 0, 100, 200);
        GameObject abilityBox = Ui("StatBox (1)", hud.transform, 300, 300, 0, -200);
        Label("Ability Text", abilityBox.transform, "-Abilities-", 0, 0, 300, 300);

        GameObject hudMirrored = Ui("Hud Mirrored", t, 400, 600, 1100, 0);
        GameObject statBox = Ui("StatBox", hudMirrored.transform, 300, 300);
        Label("Weapon Name", statBox.transform, "None", 0, 100);
        Text details = Label("Weapon Details", statBox.transform, "", 0, 0, 300, 150);
        Img("Weapon Image", details.transform, 100, 100, 0, -120).sprite = null;

        // The crosshair; Player switches its "Enabled" bool when it points at something.
        Img("Cursor", t, 32, 32).gameObject.AddComponent<Animator>();

        Image crit = Img("CritFlash", t, 1920, 1080);
        crit.color = new Color(1, 0, 0, 0);

        // PlayerHud: hidden in the Town by MainControl, shown in the dream.
        GameObject playerHud = Ui("PlayerHud", t, 1920, 1080);
        c.playerHud = playerHud.transform;
        Transform ph = playerHud.transform;
        Label("StatTip", ph, "Tab: Stats", -800, -480, 300, 40);
        Label("InventoryTip", ph, "Q: Equipment  ", -500, -480, 300, 40);
        c.healthText = Label("HealthText", ph, "Health: 100 / 100", -700, 440, 400, 40);
        c.healthText.gameObject.AddComponent<Outline>().effectColor = Color.black;
        Ui("Slider", ph, 300, 30, -700, 400).AddComponent<Slider>();
        c.healthBarMask = Img("HealthBarMask", ph, 300, 30, -700, 480);
        c.healthBarDamage = Img("HealthBarDamage", c.healthBarMask.transform, 300, 30);
        c.healthBarDamage.color = Color.red;
        c.healthBarTop = Img("HealthBarTop", c.healthBarMask.transform, 300, 30);
        c.healthBarTop.color = Color.green;
        c.healthImage = Img("HealthImage", ph, 64, 64, -890, 480);
        GameObject inspect = Ui("InspectBox", ph, 400, 300, 700, -300);
        inspect.AddComponent<Animator>();
        Label("Inspect Name", inspect.transform, "", 0, 120);
        Img("Inspect Image", inspect.transform, 64, 64, 0, 60).sprite = null;
        Label("Inspect Description", inspect.transform, "", 0, -60, 380, 160);

        // The interact prompt lives outside PlayerHud, which the Town hides.
        Label("InteractText", t, "", 0, -100, 800, 40);

        // MainControl.DialogueObject / NotificationObject / InventoryObject.
        c.dialogue = Img("DialogueBox", t, 1200, 250, 0, -380).gameObject;
        Label("Name", c.dialogue.transform, "", -450, 90, 300, 40);
        Label("Conversation", c.dialogue.transform, "", 0, -10, 1100, 160);

        c.notification = Ui("NotificationBox", t, 800, 200, 0, 300);
        Img("Image", c.notification.transform, 800, 200);
        Label("Notification", c.notification.transform, "", 0, 40, 780, 50);
        Label("Tooltip", c.notification.transform, "", 0, -30, 780, 80);

        // Only the boxes (added by MainControl) and the selector may carry an Image here.
        c.inventory = Ui("Inventory", t, 1920, 1080, -960, 540);
        Img("ControllerSelector", c.inventory.transform, 320, 270);
        GameObject tooltip = Ui("TooltipParent", c.inventory.transform, 400, 200);
        Label("Tooltip Name", tooltip.transform, "", 0, 60, 380, 40);
        Label("Tooltip Description", tooltip.transform, "", 0, -20, 380, 120);
        Label("Title Inventory", c.inventory.transform, "-Equipment-", 960, 0, 400, 60);

        // The box template MainControl clones 24 times (active, outside the inventory).
        c.inventoryBoxTemplate = Img("InventoryBoxTemplate", t, 200, 200, 0, -2000);
        Label("Quantity", c.inventoryBoxTemplate.transform, "", 60, -70, 100, 40);

        // The pause menu holds the menu parents, the selection image and the sub text (UIManager).
        c.pauseMenu = Ui("Entire Pause Menu", t, 1920, 1080).transform;

        // DreamStatistics.endCard: a direct child of the Canvas.
        c.endCard = Img("EndCard", t, 1920, 1080);
        c.endCard.color = new Color(0, 0, 0, 0);
        Label("EndText", c.endCard.transform, "", 0, 150, 1400, 500);
        Label("TipText", c.endCard.transform, "", 0, -300, 1400, 100);
        GameObject buttons = Ui("Buttons", c.endCard.transform, 800, 100, 0, -420);
        EndButton("RealWorld", buttons.transform, "Real World", -200);
        EndButton("Restart", buttons.transform, "Restart", 200);
        GameObject buttonsWin = Ui("ButtonsWin", c.endCard.transform, 800, 100, 0, -420);
        EndButton("Proceed", buttonsWin.transform, "Proceed", 0);

        // Last sibling: the fade to black of the bed.
        Image overlay = Img("FullScreenOverlay", t, 1920, 1080);
        overlay.color = new Color(0, 0, 0, 0);
        overlay.gameObject.AddComponent<OverlayImageController>();
        return c;
    }

    // A Canvas of 1920 x 1080 whose centre is at (960, 540).
    internal static GameObject NewCanvas()
    {
        GameObject root = Ui("Canvas", null, 1920, 1080);
        root.transform.position = new Vector3(960, 540, 0);
        return root;
    }

    static void EndButton(string name, Transform parent, string text, float x)
    {
        Image img = Img(name, parent, 300, 80, x, 0);
        img.gameObject.AddComponent<Button>();
        Label("Text", img.transform, text, 0, 0, 300, 80);
    }

    // "UIManager": MenuCreation (its 5 prefabs, the 11 menu parents under menuRoot, the selection
    // image, the sub text, the clips) and ControlScheme. controlSchemeText is the title's gamepad
    // line (null in scenes 1 and 2).
    public static GameObject UIManager(Transform menuRoot, Text controlSchemeText)
    {
        GameObject[] parents = new GameObject[menuNames.Length];
        for (int i = 0; i < parents.Length; i++)
            parents[i] = Ui(menuNames[i], menuRoot, 680, 340);

        GameObject selection = Img("SelectionImage", menuRoot, 700, 50).gameObject;
        selection.GetComponent<Image>().color = new Color(1, 1, 1, 0.25f);
        GameObject subText = Ui("SubText", menuRoot, 900, 60, 0, -400);
        Label("SubTextLabel", subText.transform, "", 0, 0, 900, 60);

        GameObject go = Obj("UIManager");
        // MenuCreation's Update fills the bound actions that the other scripts read in theirs.
        Engine.updateFirst.Add(typeof(MenuCreation));
        MenuCreation mc = go.AddComponent<MenuCreation>();
        mc.buttonTextObject = ButtonPrefab("MenuButton", 680, "Text");
        mc.buttonTextObject.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        mc.toggleBoxObject = CheckboxPrefab();
        mc.sliderBoxObject = ArrowsPrefab("SliderBox");
        mc.multipleOptionsBoxObject = ArrowsPrefab("MultipleOptionsBox");
        mc.keybindingBoxObject = ButtonPrefab("KeybindBox", 160, "Key");
        mc.selectionImage = selection;
        mc.subText = subText;
        mc.menuParentObjects = parents;
        mc.hover = Clip("Menu Hover", 0.1f);
        mc.buttonClick = Clip("Menu Click", 0.1f);
        mc.buttonClickVariation = Clip("Menu Click Back", 0.1f);
        mc.buttonSplitDistance = 60f;

        ControlScheme cs = go.AddComponent<ControlScheme>();
        cs.controlSchemeTextMenu = controlSchemeText;
        return go;
    }

    // A menu row or a key slot: Image, Button, child 0 a Text named label.
    static GameObject ButtonPrefab(string name, float w, string label)
    {
        GameObject p = Prefab(name);
        p.AddComponent<RectTransform>().sizeDelta = new Vector2(w, 50);
        p.AddComponent<Image>();
        p.AddComponent<Button>();
        Label(label, p.transform, "", 0, 0, w, 50);
        return p;
    }

    // Renamed "Checkbox" by MenuCreation.
    static GameObject CheckboxPrefab()
    {
        GameObject p = Prefab("Checkbox");
        p.AddComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
        p.AddComponent<Image>();
        p.AddComponent<Toggle>();
        return p;
    }

    // Slider and multiple-options box: child 0 "Display", 1 "Left", 2 "Right".
    static GameObject ArrowsPrefab(string name)
    {
        GameObject p = Prefab(name);
        p.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 50);
        Label("Display", p.transform, "", 0, 0, 200, 50);
        Img("Left", p.transform, 40, 40, -130, 0).gameObject.AddComponent<Button>();
        Img("Right", p.transform, 40, 40, 130, 0).gameObject.AddComponent<Button>();
        return p;
    }
}
