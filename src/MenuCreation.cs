/*
 * Builds every menu of the game (title, pause, options, visuals, controls, audio, quit
 * confirmation, score screens and support links) in Awake by instantiating prefab rows under
 * per-menu parent objects, then runs them while the scene plays. Each row gets a buttonValues
 * component holding its type, menu and default bindings. ExecuteButtonByName dispatches a click
 * first by the row's lowercase label, then by its type to the toggle, option-cycling or
 * key-binding handlers. Key bindings live in static dictionaries that outlive the component, and
 * Update rebuilds controlDictionary from them every frame so other code can read action states by
 * name. Bind mode starts in KeyBind, which stores the slot in currentkey; OnGUI then captures the
 * next key, mouse button, gamepad button or axis after a frame delay. Many methods read fields
 * through the MenuCreation on the object named "UIManager", so that object must carry this
 * component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;

public class MenuCreation : MonoBehaviour
{
    /// <summary>
    /// Maps an action name, which is the row's label such as "Jump", to its primary KeyCode.
    /// KeyCode.Caret here marks "no key": the label and the binding then come from kbAxis under the
    /// same name. Being static, the map keeps rebinds across scene loads.
    /// </summary>
    public static Dictionary<string, KeyCode> kbKey = new Dictionary<string, KeyCode>();
    /// <summary>
    /// Primary axis binding per action, written as an axis name plus a sign suffix such as "Axis
    /// 2+" or "Mouse Y-", or empty when the primary slot is bound to a key. UpdateAxisDictionaries
    /// reads the suffix to choose the direction.
    /// </summary>
    public static Dictionary<string, string> kbAxis = new Dictionary<string, string>();

    /// <summary>
    /// Alternate-slot bindings, shown in the "AltControlBinding" box of each keybind row; they
    /// follow the same Caret and empty-string rules as the primary maps.
    /// </summary>
    public static Dictionary<string, KeyCode> kbKeyAlt = new Dictionary<string, KeyCode>();
    public static Dictionary<string, string> kbAxisAlt = new Dictionary<string, string>();

    /// <summary>
    /// Per-frame state of each action, rebuilt every Update by UpdateControlDictionary. An entry is
    /// true when the bound key is held (or, for four actions, pressed this frame) or when a bound
    /// axis is past its threshold.
    /// </summary>
    public static Dictionary<string, bool> controlDictionary = new Dictionary<string, bool>();
    /// <summary>
    /// Strength of each action this frame: 1 for a pressed key, the absolute axis value when an
    /// axis binding fires, otherwise 0.
    /// </summary>
    public static Dictionary<string, float> controlDictionaryAxisValues = new Dictionary<string, float>();

    #region Inspector Variables
    //Inspector Variables
    public GameObject buttonTextObject;
    /// <summary>
    /// Toggle, slider, option and keybind prefabs are instantiated as children of a row and shifted
    /// right. The slider and option prefabs need the left arrow at child index 1, the right arrow
    /// at index 2, and a child named "Display".
    /// </summary>
    public GameObject toggleBoxObject;
    public GameObject sliderBoxObject;
    public GameObject multipleOptionsBoxObject;
    /// <summary>
    /// Keybind box prefab: its child 0 holds the Text label, and its root Image is tinted while the
    /// box waits for a new binding.
    /// </summary>
    public GameObject keybindingBoxObject;

    /// <summary>
    /// Scene objects shared by every menu: selectionImage jumps onto the hovered row and subText
    /// shows that row's description.
    /// </summary>
    [Header("Manually Placed in Canvas")]
    public GameObject selectionImage;
    public GameObject subText;
    public GameObject screenDimmer;
    /// <summary>
    /// Indexed by the integer value of menuOccupy. ShowMenu and ExitAll loop over every entry, so
    /// each slot has to be assigned in the inspector.
    /// </summary>
    public GameObject[] menuParentObjects = new GameObject[9];

    /// <summary>
    /// Clips played through AudioManagerScript: hover on highlighting a row, buttonClick by default
    /// on activation, and buttonClickVariation for back navigation.
    /// </summary>
    [Header("SFX")]
    public AudioClip hover;
    public AudioClip buttonClick;
    public AudioClip buttonClickVariation;

    [Header("Etc")]
    public float buttonSplitDistance;
    #endregion

    #region Class Variables
    /// <summary>
    /// Row that was most recently highlighted by HoverEnter.
    /// </summary>
    private GameObject selection;
    /// <summary>
    /// Keybind box that is waiting for input. While it is set, OnGUI captures input, and Update
    /// skips controller confirm and vertical navigation.
    /// </summary>
    private GameObject currentkey;
    /// <summary>
    /// Running count of rows across all menus. It is stored as buttonOrderID and grows together
    /// with listOfButtons, so it equals the row's index there.
    /// </summary>
    private int totalcount;
    /// <summary>
    /// Index into listOfButtons of the row highlighted by controller navigation.
    /// </summary>
    private int currentButtonID;
    /// <summary>
    /// Counts Update frames. KeyBind, AssignBind and AssignBindViaAxis reset it to 0, and input is
    /// only captured once it passes 15.
    /// </summary>
    private int bindStartUpTime; // Used to make sure key is not registered on jist applicaiton
                                 //button counter that increments for each enumeration of that button in particular menu

    private int[] buttonCountForEachMenu = new int[100];
    /// <summary>
    /// Every created row in creation order. Controller navigation moves by plus or minus one index,
    /// so a menu's rows sit next to each other here because each menu is built in one block.
    /// </summary>
    private List<GameObject> listOfButtons = new List<GameObject>();
    /// <summary>
    /// Stick latches, vertical at index 0 and horizontal at index 1. A latch is true once the stick
    /// has dropped below the threshold, so one tilt moves exactly one step instead of one step per
    /// frame.
    /// </summary>
    private bool[] controllerVerHor = new bool[2];
    private List<GameObject> listOfHands = new List<GameObject>();
    #endregion

    //Extra
    private GameObject cursorObj = null;
    /// <summary>
    /// Ladder hand objects found by name in Awake; HandRenderFunction shows or hides their first
    /// child.
    /// </summary>
    private GameObject ladderHandL;
    private GameObject ladderHandR;
    [SerializeField] public Text debugTextObj;

    private int breakSpots;

    /// <summary>
    /// Creates every row in a fixed order, and that order sets each row's vertical slot and its
    /// index in listOfButtons. Some rows depend on the active scene's name. It ends by showing the
    /// title menu, or by building the pause menu and hiding it.
    /// </summary>
    private void Awake()
    {
        ladderHandL = GameObject.Find("LadderHandL");
        ladderHandR = GameObject.Find("LadderHandR");

        // Time.timeScale is global and survives scene loads, so this restores normal speed
        // whenever this component wakes.
        Time.timeScale = 1.0f;

        // This array is indexed by menuOccupy, so it needs one slot per menu.
        buttonCountForEachMenu = new int[(int)menuButton.menuOccupy.numberOfRealTypes];
        #region Title Menu

        // Labels double as identifiers: ExecuteButtonByName switches on their lowercase text, and
        // toggle and keybind rows use them as PlayerPrefs and dictionary keys. Renaming a label
        // therefore changes behaviour.
        NewButton(menuButton.menuOccupy.titleMenu, "Play", "Overcome your terror.", menuButton.buttonTypes.singleAction, 0);
        NewButton(menuButton.menuOccupy.titleMenu, "Options", "Edit default game settings.", menuButton.buttonTypes.singleAction, 1);
        NewButton(menuButton.menuOccupy.titleMenu, "Official Discord", "Join the official discord", menuButton.buttonTypes.singleAction, 1);
        NewButton(menuButton.menuOccupy.titleMenu, "Support Development", "Donate to help development of Oneiro", menuButton.buttonTypes.singleAction, 1);
        NewButton(menuButton.menuOccupy.titleMenu, "Quit", "Quit Oneiro.", menuButton.buttonTypes.singleAction, 2);

        #endregion Title Menu

        #region Pause Menu and Misc.
        NewButton(menuButton.menuOccupy.pauseMenu, "Resume", "Continue the nightmare", menuButton.buttonTypes.singleAction, 0);
        NewButton(menuButton.menuOccupy.pauseMenu, "Options", "Edit default game settings.", menuButton.buttonTypes.singleAction, 0);
       
        // Outside scenes whose name contains "Town" the third pause row is "Pinch Yourself",
        // otherwise "Quit". Both open the quit confirmation.
        if(!SceneManager.GetActiveScene().name.Contains("Town"))
            NewButton(menuButton.menuOccupy.pauseMenu, "Pinch Yourself", "Force yourself to wake up.", menuButton.buttonTypes.singleAction, 0);
        else
            NewButton(menuButton.menuOccupy.pauseMenu, "Quit", "Quit to the title screen", menuButton.buttonTypes.singleAction, 0);

        #endregion

        #region Options Menu

        NewButton(menuButton.menuOccupy.options, "Back to top menu", "Back to main menu.", menuButton.buttonTypes.singleAction, 0);
        NewButton(menuButton.menuOccupy.options, "Visuals/Game", "Graphics, Visual/Game Preferences", menuButton.buttonTypes.singleAction, 0);
        NewButton(menuButton.menuOccupy.options, "Controls", "Keyboard and gamepad bindings", menuButton.buttonTypes.singleAction, 0);
        NewButton(menuButton.menuOccupy.options, "Audio", "Music and SFX volume", menuButton.buttonTypes.singleAction, 0);

        #endregion Options Menu

        #region Quit Menu

        // Only the wording of Yes/No changes with the scene name; what Yes does is chosen by build
        // index in ExecuteButtonByName.
        if (SceneManager.GetActiveScene().name.Contains("Title"))
        {
            NewButton(menuButton.menuOccupy.quitConfirmation, "Yes", "Quit Game to desktop.", menuButton.buttonTypes.singleAction, 0);
            NewButton(menuButton.menuOccupy.quitConfirmation, "No", "Return to menu.", menuButton.buttonTypes.singleAction, 1);
        }
        else if (SceneManager.GetActiveScene().name.Contains("Town"))
        {
            NewButton(menuButton.menuOccupy.quitConfirmation, "Yes", "Quit to main menu.", menuButton.buttonTypes.singleAction, 0);
            NewButton(menuButton.menuOccupy.quitConfirmation, "No", "Return to menu.", menuButton.buttonTypes.singleAction, 1);
        }
        else
        {
            NewButton(menuButton.menuOccupy.quitConfirmation, "Yes", "Wake up from the nightmare.", menuButton.buttonTypes.singleAction, 0);
            NewButton(menuButton.menuOccupy.quitConfirmation, "No", "Return to the nightmare.", menuButton.buttonTypes.singleAction, 1);
        }
        #endregion Quit Menu

        #region Visual region of options
        //Visuals
        NewButton(menuButton.menuOccupy.visuals, "Back to Options", "Back to Options.", menuButton.buttonTypes.singleAction, 0);
        // The sensitivity slider passes no range; its 1 to 8 clamp is in IncrementalSlider.
        NewButton(menuButton.menuOccupy.visuals, "Sensitivity", "Determines how quick the player looks", menuButton.buttonTypes.slider, 0);
        NewButton(menuButton.menuOccupy.visuals, "Quality", "Affects lighting and graphical detail.", menuButton.buttonTypes.multipleOptions, 0);
        NewButton(menuButton.menuOccupy.visuals, "Skin Tone", "Changes your characters skin tone", menuButton.buttonTypes.multipleOptions, 0);
        // Toggle rows restore their saved state from PlayerPrefs under their label, defaulting to
        // 1 (on), and apply it while the row is being created.
        NewButton(menuButton.menuOccupy.visuals, "Hand Rendering", "Does the game render the players hands?", menuButton.buttonTypes.toggle, 1);
        NewButton(menuButton.menuOccupy.visuals, "Waterfall Walls", "Do the walls have animated textures?", menuButton.buttonTypes.toggle, 1);
        NewButton(menuButton.menuOccupy.visuals, "Cursor", "Does the cursor render?", menuButton.buttonTypes.toggle, 1);
        #endregion

        #region Controls menu
        NewButton(menuButton.menuOccupy.controls, "Back to Options", "Back to Options.", menuButton.buttonTypes.singleAction, 0);
        NewButton(menuButton.menuOccupy.controls, "Revert actions", "Reverts all action bindings to default.", menuButton.buttonTypes.singleAction, 0);
        NewButton(menuButton.menuOccupy.controls, "Movement/Camera", "Covers all default movement bindings", menuButton.buttonTypes.singleAction, 0);
        // Trailing arguments are the primary key, alternate key, primary axis and alternate axis.
        // Here the primary is Space and the alternate is a gamepad button.
        NewButton(menuButton.menuOccupy.controls, "Jump", "Key to jump and to let go of ladders", menuButton.buttonTypes.keyBind, 0, new int[0], KeyCode.Space, KeyCode.JoystickButton3);
        // The alternate key is Caret, so the alternate slot falls back to the axis string and
        // fires on the positive direction of axis 3.
        NewButton(menuButton.menuOccupy.controls, "Primary Attack", "Key to use your weapons main attack", menuButton.buttonTypes.keyBind, 0, new int[0], KeyCode.Mouse0, KeyCode.Caret, "", "Axis 3+");
        NewButton(menuButton.menuOccupy.controls, "Interact", "Key to interact with objects.", menuButton.buttonTypes.keyBind, 0, new int[0], KeyCode.E, KeyCode.JoystickButton0);
        NewButton(menuButton.menuOccupy.controls, "Equipment", "Key to check your current equipment", menuButton.buttonTypes.keyBind, 0, new int[0], KeyCode.Q, KeyCode.JoystickButton1);
        NewButton(menuButton.menuOccupy.controls, "Stats Overview", "Key to check all of your stats and abilities all in one place.", menuButton.buttonTypes.keyBind, 0, new int[0], KeyCode.Tab, KeyCode.JoystickButton6);

        NewButton(menuButton.menuOccupy.controls2, "Back to Action Keys", "Back to action bindings.", menuButton.buttonTypes.singleAction, 0);
        NewButton(menuButton.menuOccupy.controls2, "Revert movement", "Revert all movement bindings to default.", menuButton.buttonTypes.singleAction, 0);
        // Movement rows bind keyboard keys as primary and a signed gamepad stick axis as
        // alternate; for example, "Down" fires when axis 2 goes below -0.3.
        NewButton(menuButton.menuOccupy.controls2, "Forward", "Key to move forward and ascend ladders", menuButton.buttonTypes.keyBind, 0, new int[0], KeyCode.W, KeyCode.Caret, "", "Axis 2+");
        NewButton(menuButton.menuOccupy.controls2, "Down", "Key to move backwards and descend ladders", menuButton.buttonTypes.keyBind, 0, new int[0], KeyCode.S, KeyCode.Caret, "", "Axis 2-");
        NewButton(menuButton.menuOccupy.controls2, "Left", "Key to strafe left", menuButton.buttonTypes.keyBind, 0, new int[0], KeyCode.A, KeyCode.Caret, "", "Axis 1-");
        NewButton(menuButton.menuOccupy.controls2, "Right", "Key to strafe right", menuButton.buttonTypes.keyBind, 0, new int[0], KeyCode.D, KeyCode.Caret, "", "Axis 1+");
        // Camera rows have no key in either slot. The primary slot uses mouse movement, where any
        // motion in the signed direction counts, and the alternate uses the right stick axes.
        NewButton(menuButton.menuOccupy.controls2, "Camera Up", "Key to move the camera upwards", menuButton.buttonTypes.keyBind, 0, new int[0], KeyCode.Caret, KeyCode.Caret, "Mouse Y+", "Axis 5-");
        NewButton(menuButton.menuOccupy.controls2, "Camera Down", "Key to move the camera downwards", menuButton.buttonTypes.keyBind, 0, new int[0], KeyCode.Caret, KeyCode.Caret, "Mouse Y-", "Axis 5+");
        NewButton(menuButton.menuOccupy.controls2, "Camera Left", "Key to move the camera left", menuButton.buttonTypes.keyBind, 0, new int[0], KeyCode.Caret, KeyCode.Caret, "Mouse X-", "Axis 4-");
        NewButton(menuButton.menuOccupy.controls2, "Camera Right", "Key to move the camera right", menuButton.buttonTypes.keyBind, 0, new int[0], KeyCode.Caret, KeyCode.Caret, "Mouse X+", "Axis 4+");
        #endregion

        #region Audio Menu
        NewButton(menuButton.menuOccupy.audio, "Back to Options", "Back to Options.", menuButton.buttonTypes.singleAction, 0);
        NewButton(menuButton.menuOccupy.audio, "Music Volume", "How loud is the background music?", menuButton.buttonTypes.slider, 0, new int[] { 0, 100 });
        NewButton(menuButton.menuOccupy.audio, "SFX Volume", "How loud are sound effects?", menuButton.buttonTypes.slider, 1, new int[] { 0, 100 });
        #endregion

        #region Scoring System

        // Score screens: the win screen has a single row, and the lose screen has two.
        NewButton(menuButton.menuOccupy.scoringSystemWin, "Proceed", "", menuButton.buttonTypes.singleAction, 1);

        NewButton(menuButton.menuOccupy.scoringSystemLose, "Real World", "Returns you back to real life", menuButton.buttonTypes.singleAction, 1);
        NewButton(menuButton.menuOccupy.scoringSystemLose, "Quick Dream", "Give another shot at dreaming through the nightmare.", menuButton.buttonTypes.singleAction, 1);

        #endregion

        #region SupportDevelopment

        NewButton(menuButton.menuOccupy.supportDevelopment, "Back to top menu", "Return to main menu.", menuButton.buttonTypes.singleAction, 0);
        NewButton(menuButton.menuOccupy.supportDevelopment, "Patreon", "Monthly subscription of 5 or more dollars.", menuButton.buttonTypes.singleAction, 0);
        NewButton(menuButton.menuOccupy.supportDevelopment, "Ko-fi", "One time donation in intervals of 3 dollars.", menuButton.buttonTypes.singleAction, 0);
        NewButton(menuButton.menuOccupy.supportDevelopment, "Paypal", "One time donation of any amount", menuButton.buttonTypes.singleAction, 0);
        #endregion

        // Build index 0 is treated as the title scene throughout this class. There the title menu
        // is shown with pauseOpen set; in any other scene the pause menu is activated and then
        // hidden at once.
        if (SceneManager.GetActiveScene() == SceneManager.GetSceneByBuildIndex(0))
        {
            MainControl.pauseOpen = true;
            ShowMenu((int)menuButton.menuOccupy.titleMenu);
        }
        else
        {
            MainControl.pauseOpen = false;
            ShowMenu((int)menuButton.menuOccupy.pauseMenu);
            // ExitAll deactivates every menu and locks and hides the system cursor, so gameplay
            // scenes start with no menu visible.
            ExitAll();

        }

    }

    /// <summary>
    /// Runs every frame even with menus closed, because gameplay reads controlDictionary.
    /// Controller navigation only runs when the controller scheme is active and the pause state is
    /// open.
    /// </summary>
    void Update()
    {
        UpdateControlDictionary();
        UpdateSliderDisplays();
        bindStartUpTime++;

        if (ControlScheme.scheme == Controls.controller && MainControl.pauseOpen)
        {
            //Up/Down axis movement
            if (currentkey == null)
            {
                // Confirms with the Interact binding or gamepad button 0. This is skipped in bind
                // mode so the press meant as a new binding does not also activate the highlighted
                // row.
                if (Input.GetKeyDown(kbKey["Interact"]) || Input.GetKeyDown(KeyCode.JoystickButton0))
                {
                    ExecuteButtonByName(listOfButtons[currentButtonID]);
                }
            }
            // A vertical stick past 0.4 moves one row. The latch is reset in the else branch once
            // the stick drops back below 0.4.
            if (Mathf.Abs(Input.GetAxis("Vertical")) >= 0.4f && currentkey == null)
            {
                if (controllerVerHor[0])
                {
                    controllerVerHor[0] = false;
                    // The sign is flipped because rows are laid out downward with rising index.
                    // For example, Vertical 0.8 gives sign -1, which moves from row 3 to row 2,
                    // the row above.
                    int sign = -1 * (int)Mathf.Sign(Input.GetAxis("Vertical"));
                    int obtainedNewID = currentButtonID + sign;

                    if (obtainedNewID >= 0 && obtainedNewID < listOfButtons.Count && listOfButtons[obtainedNewID] != null)
                    {
                        GameObject otherGameObj = listOfButtons[currentButtonID];
                        GameObject newGameObj = listOfButtons[obtainedNewID];

                        // The move is only allowed inside the same menu parent. At a menu's last
                        // row, the next index belongs to another menu, so nothing moves.
                        if (newGameObj.transform.parent == otherGameObj.transform.parent)
                        {
                            HoverExit();
                            currentButtonID = obtainedNewID;
                            HoverEnter(newGameObj);
                        }
                    }
                }
            }
            else
            {
                controllerVerHor[0] = true;
            }

            //Left/Right axis movement
            if (Mathf.Abs(Input.GetAxis("Horizontal")) >= 0.4f)
            {
                if (controllerVerHor[1])
                {
                    controllerVerHor[1] = false;

                    // A horizontal tilt gives -1 or +1, and that value is clamped to 0 or 1 to
                    // pick arrow child 1 or 2. For example, Horizontal -0.6 gives sign -1, clamped
                    // to 0, which selects child 1, the left arrow.
                    int sign = (int)Mathf.Sign(Input.GetAxis("Horizontal"));
                    menuButton.buttonTypes typeMatter = listOfButtons[currentButtonID].GetComponent<buttonValues>().type;
                    GameObject goTarget;
                    GameObject originalGO = listOfButtons[currentButtonID];

                    switch (typeMatter)
                    {
                        case menuButton.buttonTypes.slider:
                            sign = Mathf.Clamp(sign, 0, 1);
                            goTarget = originalGO.transform.Find("Slider" + originalGO.name).GetChild(1 + sign).gameObject;
                            IncrementalSlider(goTarget);
                            break;
                        case menuButton.buttonTypes.multipleOptions:
                            sign = Mathf.Clamp(sign, 0, 1);
                            goTarget = originalGO.transform.Find("MultipleOptions" + originalGO.name).GetChild(1 + sign).gameObject;
                            ScrollThroughMultipleOptions(goTarget);
                            break;
                        // On a keybind row, tilting right starts binding the alternate slot and
                        // tilting left the primary slot. Nothing happens while a bind is already
                        // pending.
                        case menuButton.buttonTypes.keyBind:
                            if(currentkey == null)
                            {
                                if (sign > 0)
                                {
                                    goTarget = originalGO.transform.Find("Keybind" + originalGO.name + "AltControlBinding").gameObject;
                                    KeyBind(goTarget);
                                }
                                else
                                {
                                    goTarget = originalGO.transform.Find("Keybind" + originalGO.name).gameObject;
                                    KeyBind(goTarget);
                                }
                            }
                                                   
                            break;
                    }

                }
            }
            else
            {
                controllerVerHor[1] = true;
            }
        }


    }

    /// <summary>
    /// Instantiates one row under its menu's parent, places it, attaches buttonValues, adds the
    /// widget for its type and registers it. Keybind rows also seed the static binding maps. Rows
    /// must be created in display order because position and list index both come from counters.
    /// </summary>
    void NewButton(menuButton.menuOccupy menu, string maintext, string subText, menuButton.buttonTypes type, int buttonID, int[] allInts = null, KeyCode defaultKey = KeyCode.Caret, KeyCode defaultKeyAlt = KeyCode.Caret, string defaultAxis = "", string defaultAxisAlt = "")
    {
        Transform parentTransform;

        if (SceneManager.GetActiveScene() != SceneManager.GetSceneByBuildIndex(0))
            parentTransform = GameObject.Find("Entire Pause Menu").transform;
        else
            parentTransform = GameObject.Find("Canvas").transform;

        // Rows are parented to their menu's slot in menuParentObjects, indexed by the enum value.
        parentTransform = menuParentObjects[(int)menu].transform;

        #region Create/Distribute Text Button

        GameObject buttonTextInst = Instantiate(buttonTextObject, parentTransform.position, Quaternion.identity, parentTransform);
        buttonTextInst.name = maintext;


        RectTransform rt = buttonTextInst.GetComponent<RectTransform>();
        // Each row starts at the parent's origin, is moved up 170 and left 340 (half of 340 and
        // 680), then down by one spacing per row already in the menu. For example, with spacing
        // 60, the third row ends 170 - 120 = 50 above the origin.
        rt.localPosition += rt.up * 340 / 2;
        rt.localPosition -= rt.right * 680 / 2;
        rt.localPosition -= rt.up * buttonSplitDistance * buttonCountForEachMenu[(int)menu];

        // Child 0 of the row prefab holds the label Text; HoverExit relies on the same child to
        // reset label colours.
        buttonTextInst.transform.GetChild(0).GetComponent<Text>().text = maintext;

        buttonValues bv = buttonTextInst.AddComponent<buttonValues>();
        // Set before totalcount is incremented, so it matches the index this row gets in
        // listOfButtons.
        bv.buttonOrderID = totalcount;

        bv.maintext = maintext;
        bv.subText = subText;
        bv.type = type;
        bv.menu = menu;

        //For ease of option instantiation
        float xDisplacement = 500f;

        switch (type)
        {
            case menuButton.buttonTypes.toggle:
                GameObject checkboxInst = Instantiate(toggleBoxObject, buttonTextInst.transform.position, Quaternion.identity, buttonTextInst.transform);
                checkboxInst.transform.localPosition += Vector3.right * xDisplacement;
                checkboxInst.name = "Checkbox";

                // Reads the saved value under the row's label, defaulting to 1. ExecuteBoolean
                // then ticks the box and applies the setting straight away, so preferences take
                // effect without opening the menu.
                ExecuteBoolean(buttonTextInst, PlayerPrefs.GetInt(buttonTextInst.name, 1));
                break;

            case menuButton.buttonTypes.slider:
                GameObject sliderBoxInst = Instantiate(sliderBoxObject, buttonTextInst.transform.position, Quaternion.identity, buttonTextInst.transform);
                sliderBoxInst.transform.localPosition += Vector3.right * xDisplacement;
                // The "Slider" prefix plus the label lets Update and UpdateSliderDisplays find
                // this box by name.
                sliderBoxInst.name = "Slider" + buttonTextInst.name;
                break;

            case menuButton.buttonTypes.multipleOptions:
                GameObject multipleOptionsBoxInst = Instantiate(multipleOptionsBoxObject, buttonTextInst.transform.position, Quaternion.identity, buttonTextInst.transform);
                multipleOptionsBoxInst.transform.localPosition += Vector3.right * xDisplacement;
                multipleOptionsBoxInst.name = "MultipleOptions" + buttonTextInst.name;

                string[] howManyOptions = null;

                switch (maintext)
                {
                    case "Quality":
                        // The choices are the project's quality level names. The current level is
                        // preselected and re-applied with expensive changes allowed.
                        howManyOptions = QualitySettings.names;
                        bv.multipleOptionChoice = QualitySettings.GetQualityLevel();
                        multipleOptionsBoxInst.transform.Find("Display").GetComponent<Text>().text = QualitySettings.names[QualitySettings.GetQualityLevel()];
                        QualitySettings.SetQualityLevel(bv.multipleOptionChoice, true);
                        break;

                    //Skin tones for the player
                    case "Skin Tone":
                        howManyOptions = new string[] { "Light", "Medium", "Dark" };

                        //Tell everything that when the skin tone button is clicked set the skin
                        int skinTonePrefValue = PlayerPrefs.GetInt("PlayerSkinID", 1);
                        bv.multipleOptionChoice = skinTonePrefValue;

                        multipleOptionsBoxInst.transform.Find("Display").GetComponent<Text>().text = howManyOptions[skinTonePrefValue];
                        ApplyNewSkinColor(skinTonePrefValue);
                        break;
                }

                // The list is stored so ScrollThroughMultipleOptions can bound or wrap the index
                // and show the matching name.
                bv.multipleOptionChoices = howManyOptions;
                break;

            case menuButton.buttonTypes.keyBind:
                // Two boxes are made: "Keybind"+label for the primary slot and the same name with
                // the "AltControlBinding" suffix for the alternate. AssignBind and
                // AssignBindViaAxis tell the slots apart by that suffix.
                for (int i = 0; i < 2; i++)
                {
                    GameObject keybindingBoxInst = Instantiate(keybindingBoxObject, buttonTextInst.transform.position, Quaternion.identity, buttonTextInst.transform);
                    // The alternate slot (i = 1) is offset by 0.25 world units, not by a local
                    // offset. The labels are set from the static maps below.
                    keybindingBoxInst.transform.position = new Vector3(keybindingBoxInst.transform.position.x + xDisplacement + .25f * i, keybindingBoxInst.transform.position.y, keybindingBoxInst.transform.position.z);
                    keybindingBoxInst.name = "Keybind" + buttonTextInst.name;

                    if (i == 1)
                        keybindingBoxInst.name += "AltControlBinding";
                }

                // The defaults are kept on the row so RevertDefaultKeys can restore both slots
                // later without the Awake arguments.
                bv.defaultKey = defaultKey;
                bv.defaultKeyAlt = defaultKeyAlt;

                bv.defaultAxis = defaultAxis;
                bv.defaultAxisAlt = defaultAxisAlt;

                if (!kbKey.ContainsKey(maintext))
                {
                    // ContainsKey stops the add from throwing when the static maps already hold
                    // this action, since the static maps outlive any one component instance.
                    // Only their first fill takes the defaults; later scenes keep the bindings.
                    kbKey.Add(maintext, defaultKey);
                    kbAxis.Add(maintext, defaultAxis);

                    kbKeyAlt.Add(maintext, defaultKeyAlt);
                    kbAxisAlt.Add(maintext, defaultAxisAlt);

                    controlDictionary.Add(maintext, false);
                    controlDictionaryAxisValues.Add(maintext, 0.0f);
                }

                // A slot label shows the formatted key unless the key is Caret, in which case it
                // shows the axis string. For example, "Camera Up" shows "Mouse Y+" in its primary
                // slot.
                buttonTextInst.transform.Find("Keybind" + maintext).GetChild(0).GetComponent<Text>().text = kbKey[maintext] != KeyCode.Caret ? FormatKeyCodeName(kbKey[maintext]) : kbAxis[maintext];
                buttonTextInst.transform.Find("Keybind" + maintext + "AltControlBinding").GetChild(0).GetComponent<Text>().text = kbKeyAlt[maintext] != KeyCode.Caret ? FormatKeyCodeName(kbKeyAlt[maintext]) : kbAxisAlt[maintext];

                break;
        }

        #endregion

        // Incremented after placement, so a menu's first row has count 0 and no downward offset.
        buttonCountForEachMenu[(int)menu]++;

        totalcount++;
        // Appended last; its index here equals the buttonOrderID set above.
        listOfButtons.Add(buttonTextInst);
    }

    void AddBreak(int amountOfSpaces = 1)
    {
        breakSpots += amountOfSpaces;
    }

    //Hover on buttons
    public void HoverEnter(GameObject other = null)
    {
        GameObject mc = GameObject.Find("UIManager");
        MenuCreation e = mc.GetComponent<MenuCreation>();

        if (other != null)
        {
            if (other.GetComponent<Button>() && !other.GetComponent<Button>().interactable)
            {
                return;
            }

            AudioManagerScript.PlaySound(e.hover, 1.0f, 1.0f);
            selection = other;


            if (e.selectionImage != null)
            {
                e.selectionImage.SetActive(true);
                e.selectionImage.transform.position = selection.transform.position;

                // The label only turns red when a selection image exists; HoverExit turns every
                // label back to white.
                other.transform.Find("Text").GetComponent<Text>().color = Color.red;
            }

            if (e.subText != null)
            {
                e.subText.SetActive(true);
                // The description comes from the row's buttonValues, so the object passed in must
                // be a row and not one of its child widgets.
                e.subText.transform.GetChild(0).GetComponent<Text>().text = other.GetComponent<buttonValues>().subText;
            }
        }
        else
        {
            if (e.selectionImage != null)
                e.selectionImage.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the selection image and description and resets every row's label to white, not just
    /// the one that was hovered.
    /// </summary>
    public void HoverExit()
    {
        GameObject mc = GameObject.Find("UIManager");
        MenuCreation e = mc.GetComponent<MenuCreation>();

        e.selectionImage.SetActive(false);

        if (e.subText != null)
        {
            e.subText.SetActive(false);
        }

        foreach(GameObject obj in e.listOfButtons)
        {
            obj.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        }
    }

    

    #region Events
    /// <summary>
    /// Works in two passes: the lowercase label picks navigation or a scene action, then the row
    /// type runs the toggle, option or keybind handler. The click sound chosen along the way is
    /// played last. It is reached through the UIManager instance, so its fields come from there.
    /// </summary>
    public void ExecuteButtonByName(GameObject self)
    {
        //Play correct sound, unless otherwise specified
        AudioClip clip = FindObjectOfType<MenuCreation>().buttonClick;

        // Only single-action rows clear the highlight, since they usually switch menus. Toggles,
        // options and keybinds stay highlighted after use.
        if (self.GetComponent<buttonValues>().type == menuButton.buttonTypes.singleAction)
        {
            HoverExit();
        }

        // Matching on lowercase text makes labels shared between menus, such as "Options" on the
        // title and pause menus, do the same thing.
        switch (self.gameObject.name.ToLower())
        {
            case "play":
                // Loads build index 1, then hides every menu and locks the cursor.
                SceneManager.LoadScene(1);
                ExitAll();
                break;

            case "options":
            case "back to options":
                ShowMenu((int)menuButton.menuOccupy.options);

                if (self.gameObject.name.ToLower() == "back to options")
                    clip = FindObjectOfType<MenuCreation>().buttonClickVariation;
                break;

            case "back to top menu":
            case "no":
                // Back goes to the title menu in build index 0 and to the pause menu everywhere
                // else.
                int modScene = SceneManager.GetActiveScene() == SceneManager.GetSceneByBuildIndex(0) ? (int)menuButton.menuOccupy.titleMenu : (int)menuButton.menuOccupy.pauseMenu;

                ShowMenu(modScene);
                clip = FindObjectOfType<MenuCreation>().buttonClickVariation;
                break;

            case "visuals/game":
                ShowMenu((int)menuButton.menuOccupy.visuals);
                break;

            case "controls":
            case "back to action keys":
                ShowMenu((int)menuButton.menuOccupy.controls);
                break;

            case "audio":
                ShowMenu((int)menuButton.menuOccupy.audio);
                break;

            case "quit":
            case "pinch yourself":
                ShowMenu((int)menuButton.menuOccupy.quitConfirmation);
                break;

            case "yes":
                // Clears the equipped weapon to -1. Then, by build index: the title scene quits
                // the application, scene 1 loads the title, and any other scene loads scene 1.
                WeaponDatabase.weaponIdEquipped = -1;
                if (SceneManager.GetActiveScene() == SceneManager.GetSceneByBuildIndex(0))
                {
                    Application.Quit();
                }
                else if (SceneManager.GetActiveScene() == SceneManager.GetSceneByBuildIndex(1))
                {
                    SceneManager.LoadScene(0);
                }
                else
                {
                    SceneManager.LoadScene(1);
                }
                break;

            case "revert actions":
                // Only rows of the named controls page are reverted; the other page keeps its
                // bindings.
                RevertDefaultKeys(menuButton.menuOccupy.controls);
                break;

            case "revert movement":
                RevertDefaultKeys(menuButton.menuOccupy.controls2);
                break;

            case "movement/camera":
                ShowMenu((int)menuButton.menuOccupy.controls2);
                break;

            case "support development":
                ShowMenu((int)menuButton.menuOccupy.supportDevelopment);
                break;

            case "official discord":
                // These rows open an external page in the system browser through
                // Application.OpenURL and leave the menu unchanged.
                Application.OpenURL("https://discord.gg/EXAMPLE");
                break;

            case "patreon":
                Application.OpenURL("https://www.patreon.com/EXAMPLE");
                break;

            case "ko-fi":
                Application.OpenURL("https://ko-fi.com/EXAMPLE");
                break;

            case "paypal":
                Application.OpenURL("https://www.paypal.me/EXAMPLE");
                break;

            case "resume":
                // Closing the pause menu is left to MainControl's togglePauseMenu.
                FindObjectOfType<MainControl>().togglePauseMenu();
                break;

        }

        // Runs for every row after the name switch. Slider rows have no case here, so their values
        // change only through IncrementalSlider.
        switch (self.GetComponent<buttonValues>().type)
        {
            case menuButton.buttonTypes.toggle:
                ToggleAChild(self);
                break;

            case menuButton.buttonTypes.multipleOptions:
                ScrollThroughMultipleOptions(self);
                break;

            case menuButton.buttonTypes.keyBind:
                // Called with the row itself, KeyBind picks the primary slot under keyboard
                // control and the alternate slot under controller control.
                KeyBind(self);
                break;
        }

        AudioManagerScript.PlaySound(clip, 1.0f, 1.0f);
    }

    #endregion

    #region Boolean Variable If Statements
    /// <summary>
    /// Accepts either the whole row or its "Checkbox" child. For the row it flips the box itself;
    /// for the Checkbox the Toggle has already changed, so it only reads it. Either way the setting
    /// is applied on the row as 1 or 0.
    /// </summary>
    public void ToggleAChild(GameObject self)
    {
        GameObject goToChange;
        bool toggleKeyCheck = false;


        //If mouse clicks on the whole button and not the object
        if (self.name != "Checkbox")
        {
            goToChange = self.gameObject;
            Toggle toggleBoxObj = self.transform.Find("Checkbox").GetComponent<Toggle>();

            toggleBoxObj.isOn = !toggleBoxObj.isOn;
            toggleKeyCheck = toggleBoxObj.isOn;
        }
        else
        {
            goToChange = self.transform.parent.gameObject;
            toggleKeyCheck = self.GetComponent<Toggle>().isOn;
        }

        int modifierInt;
        if (toggleKeyCheck)
        {
            modifierInt = 1;
        }
        else
        {
            modifierInt = 0;
        }

        ExecuteBoolean(goToChange, modifierInt);
    }

    /// <summary>
    /// Saves the value under the row's name, keeps the checkbox in step and runs the side effect
    /// tied to that name. It runs both when a toggle row is created and whenever it is toggled.
    /// </summary>
    void ExecuteBoolean(GameObject buttonObj, int zeroOne)
    {
        // The PlayerPrefs key is the row label, for example "Cursor", which is the same key
        // NewButton reads when the row is created.
        PlayerPrefs.SetInt(buttonObj.name, zeroOne);

        //Do not visually update if it is the buttom because it will make a repetitive cycle
        if (buttonObj.name != "Checkbox")
        {
            Toggle toggleBoxObj = buttonObj.transform.Find("Checkbox").GetComponent<Toggle>();

            if (zeroOne == 1)
                toggleBoxObj.isOn = true;
            else
                toggleBoxObj.isOn = false;
        }

        // Only names listed here have an effect beyond saving the value.
        switch (buttonObj.name)
        {
            case "Dynamic Camera":
                if (FindObjectOfType<Player>() != null)
                {
                    if (zeroOne == 1)
                    {
                        FindObjectOfType<Player>().dynamicCameraMovement = true;
                    }
                    else
                    {
                        FindObjectOfType<Player>().dynamicCameraMovement = false;
                    }
                }
                break;

            case "Hand Rendering":
                HandRenderFunction(zeroOne);
                break;

            case "Waterfall Walls":
                ApplyWaterfallWalls(zeroOne);
                break;

            case "Cursor":
                ShowCursor(zeroOne);
                break;
        }
    }

    #endregion

    #region Multiple Options If Statements
    /// <summary>
    /// Clicking the row advances by one and wraps from the last choice back to the first. Clicking
    /// an arrow child named Left or Right steps by -1 or +1 and stops at the ends. Afterwards it
    /// applies the new quality level or skin tone.
    /// </summary>
    public void ScrollThroughMultipleOptions(GameObject self)
    {
        GameObject goToChange = self;

        int marginalModifier = 1;
        bool valueIncrement = true;

        if (self != null)
        {

            #region Variable Setting
            if (self.name == "Left" || self.name == "Right")
            {
                valueIncrement = false;
                // An arrow is a child of the options box, which is a child of the row, so going up
                // two parents reaches the row that holds buttonValues.
                goToChange = self.transform.parent.parent.gameObject;
                marginalModifier = 1;

                if (self.name == "Left")
                {
                    marginalModifier *= -1;
                }
            }

            buttonValues bv = goToChange.gameObject.GetComponent<buttonValues>();
            int changeBV = bv.multipleOptionChoice;
            int indexModifier = changeBV + marginalModifier;
            #endregion

            #region Movement
            if (valueIncrement == false)
            {
                // Arrows do not wrap. For example, with three skin tones and choice 0, Left gives
                // -1, fails the check, and the choice stays at 0.
                if ((indexModifier < bv.multipleOptionChoices.Length) && indexModifier > -1)
                {
                    bv.multipleOptionChoice = indexModifier;
                    goToChange.transform.Find("MultipleOptions" + goToChange.name).Find("Display").GetComponent<Text>().text = bv.multipleOptionChoices[indexModifier];
                }
            }
            else
            {
                //If it reaches the end it loops over
                if (indexModifier >= bv.multipleOptionChoices.Length)
                {
                    // Row clicks wrap. For example, with three options and choice 2, the next
                    // index 3 is at least the length 3, so it becomes 0.
                    indexModifier -= bv.multipleOptionChoices.Length;
                }
                else if (indexModifier < 0)
                {
                    indexModifier += bv.multipleOptionChoices.Length;
                }

                bv.multipleOptionChoice = indexModifier;
                goToChange.transform.Find("MultipleOptions" + goToChange.name).Find("Display").GetComponent<Text>().text = bv.multipleOptionChoices[indexModifier];
            }

            #endregion

            #region SpecialVariableAssignment
            switch (goToChange.gameObject.name)
            {
                case "Quality":
                    // Applies the chosen quality level immediately, with expensive changes
                    // allowed.
                    QualitySettings.SetQualityLevel(bv.multipleOptionChoice, true);
                    break;

                case "Skin Tone":
                    ApplyNewSkinColor(bv.multipleOptionChoice);
                    break;
            }
            #endregion
        }

    }
    #endregion

    #region Slider If Statements
    /// <summary>
    /// Called with a slider arrow. The arrow's parent is the slider box and its grandparent is the
    /// row, whose name selects the value. Left subtracts 0.1 and any other arrow adds 0.1. The
    /// displayed number is refreshed by UpdateSliderDisplays on the next frame.
    /// </summary>
    public void IncrementalSlider(GameObject self = null)
    {
        Debug.Log("Clicked on " + (self != null ? self.name : "nothing"));
        Player player = FindObjectOfType<Player>();

        if (self != null)
        {
            GameObject goToChange = self.transform.parent.parent.gameObject;
            Text childDisplayText = self.transform.parent.Find("Display").GetComponent<Text>();

            // Each arrow step changes the value by 0.1, and the volumes stay within 0 to 1.
            float modVal = 0.1f;
            if (self.name == "Left")
            {
                modVal *= -1;
            }

            switch (goToChange.name)
            {
                case "Music Volume":
                    // The volume is kept within 0 to 1 before saving. For example, 0.95 plus 0.1
                    // is clamped to 1.0 and stored under "musicVolume".
                    MainControl.musicVol = Mathf.Clamp01(MainControl.musicVol + modVal);
                    PlayerPrefs.SetFloat("musicVolume", Mathf.Clamp01(MainControl.musicVol));
                    break;

                case "SFX Volume":
                    MainControl.sfxVol = Mathf.Clamp01(MainControl.sfxVol + modVal);
                    PlayerPrefs.SetFloat("sfxVolume", Mathf.Clamp01(MainControl.sfxVol));
                    break;

                case "Sensitivity":
                    float[] sensitivityValueClamp = new float[2];
                    sensitivityValueClamp[0] = 1.0f;
                    sensitivityValueClamp[1] = 8.0f;

                    // Reads the saved sensitivity (default 2.5), steps it by 0.1, clamps it to 1
                    // to 8 and saves it. For example, 8.0 plus 0.1 stays 8.0. A Player in the
                    // scene gets the new value at once.
                    PlayerPrefs.SetFloat("playerSensitivity", Mathf.Clamp(PlayerPrefs.GetFloat("playerSensitivity", 2.5f) + modVal, sensitivityValueClamp[0], sensitivityValueClamp[1]));
                    if (player != null) player.mouseSensitivity = PlayerPrefs.GetFloat("playerSensitivity", 2.5f);
                    break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Hides every menu parent and activates the requested one. Under controller control it also
    /// highlights that menu's first row and sets currentButtonID to the row's index in
    /// listOfButtons.
    /// </summary>
    public void ShowMenu(int menuParentIndex)
    {
        GameObject mc = GameObject.Find("UIManager");
        MenuCreation e = mc.GetComponent<MenuCreation>();

        #region Menu Showing = 2
        for (int i = 0; i < e.menuParentObjects.Length; i++)
        {
            e.menuParentObjects[i].SetActive(false);
        }

        e.menuParentObjects[menuParentIndex].SetActive(true);

        #endregion

        if (ControlScheme.scheme == Controls.controller)
        {
            //Need to navigate to first GameObject in child

            GameObject goOfMenuNeeded = e.menuParentObjects[menuParentIndex].transform.GetChild(0).gameObject;

            int menuChildCount = e.menuParentObjects[menuParentIndex].transform.childCount;
            for (int i = 0; i < menuChildCount; i++)
            {
                GameObject gChecker = e.menuParentObjects[menuParentIndex].transform.GetChild(i).gameObject;

                if(gChecker.GetComponent<buttonValues>() != null)
                {
                    goOfMenuNeeded = gChecker;
                    break;
                }
            }
            // The menu parents come from the UIManager instance, but the index is searched in this
            // instance's listOfButtons.
            for (int i = 0; i < listOfButtons.Count; i++)
            {
                if (listOfButtons[i] == goOfMenuNeeded)
                {
                    currentButtonID = i;
                    HoverEnter(goOfMenuNeeded);
                    break;
                }

            }
        }
    }

    /// <summary>
    /// Hides every menu, then hides and locks the system cursor for gameplay; it does not change
    /// MainControl.pauseOpen.
    /// </summary>
    public void ExitAll()
    {
        GameObject mc = GameObject.Find("UIManager");
        MenuCreation e = mc.GetComponent<MenuCreation>();

        for (int i = 0; i < e.menuParentObjects.Length; i++)
        {
            e.menuParentObjects[i].SetActive(false);
        }

        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    #region Control Dictionary Functions
    /// <summary>
    /// For each keybind row with a non-empty axis in the given map, reads the axis and can only set
    /// controlDictionary to true, because the key pass has already written false. Gamepad names
    /// lose their space ("Axis 2+" becomes "Axis2+") and need 0.3. Mouse names keep the space and
    /// count any movement past 0.
    /// </summary>
    void UpdateAxisDictionaries(Dictionary<string, string> dict)
    {
        foreach (var obj in listOfButtons)
        {
            if (obj.GetComponent<buttonValues>().type == menuButton.buttonTypes.keyBind)
            {
                if (dict[obj.name] != string.Empty)
                {
                    string correctedName = dict[obj.name];
                    float expectedValue = 0.3f;
                    if (!dict[obj.name].Contains("Mouse"))
                    {
                        correctedName = FormatAxisName(dict[obj.name]);
                    }
                    else
                    {
                        expectedValue = 0.0f;
                    }

                    // A "+" suffix tests above the threshold, and any other string is treated as
                    // negative. For example, "Axis 2-" reads "Axis2"; a value of -0.7 is below
                    // -0.3, so the action is true with strength 0.7.
                    if (dict[obj.name].Contains("+"))
                    {
                        correctedName = correctedName.Replace("+", string.Empty);
                        if (Input.GetAxis(correctedName) > expectedValue)
                        {
                            controlDictionary[obj.name] = true;
                            // The primary axis pass runs before the alternate one, so when both
                            // fire the alternate's strength is the one that remains.
                            controlDictionaryAxisValues[obj.name] = Mathf.Abs(Input.GetAxis(correctedName));
                        }
                    }
                    else
                    {
                        correctedName = correctedName.Replace("-", string.Empty);
                        if (Input.GetAxis(correctedName) < -(expectedValue))
                        {
                            controlDictionary[obj.name] = true;
                            controlDictionaryAxisValues[obj.name] = Mathf.Abs(Input.GetAxis(correctedName));
                        }
                    }
                }
            }
        }
    }

    //Updates the general scheme for all buttons in the dictionary
    void UpdateControlDictionary()
    {
        foreach (var obj in listOfButtons)
        {
            if (obj.GetComponent<buttonValues>().type == menuButton.buttonTypes.keyBind)
            {
                switch (obj.name)
                {
                    case "Equipment":
                    case "Stats Overview":
                    case "Interact":
                    case "Jump":
                        controlDictionary[obj.name] = (Input.GetKeyDown(kbKey[obj.name]) || Input.GetKeyDown(kbKeyAlt[obj.name]));
                        break;

                    default:
                        controlDictionary[obj.name] = (Input.GetKey(kbKey[obj.name]) || Input.GetKey(kbKeyAlt[obj.name]));
                        break;
                }
                // A pressed key counts as a full 1; an axis binding below replaces it with its size.
                controlDictionaryAxisValues[obj.name] = controlDictionary[obj.name] ? 1f : 0f;
            }
        }

        // Order matters: the axis passes must follow the key pass, because they only ever set
        // actions to true.
        UpdateAxisDictionaries(kbAxis);
        UpdateAxisDictionaries(kbAxisAlt);
    }

    /// <summary>
    /// Writes the saved sensitivity and volumes into the slider displays every frame, using one
    /// decimal place. For example, a stored 0.7000001 shows as "0.7". The defaults 2.5 and 1.0
    /// match the ones used when the values are read elsewhere.
    /// </summary>
    void UpdateSliderDisplays()
    {
        //Update Slider Display
        foreach (var obj in listOfButtons)
        {
            if (obj.name == "Sensitivity")
            {
                obj.transform.Find("Slider" + obj.name).Find("Display").GetComponent<Text>().text = PlayerPrefs.GetFloat("playerSensitivity", 2.5f).ToString("N1");
            }

            if (obj.name == "Music Volume")
            {
                obj.transform.Find("Slider" + obj.name).Find("Display").GetComponent<Text>().text = PlayerPrefs.GetFloat("musicVolume", 1.0f).ToString("N1");
            }

            if (obj.name == "SFX Volume")
            {
                obj.transform.Find("Slider" + obj.name).Find("Display").GetComponent<Text>().text = PlayerPrefs.GetFloat("sfxVolume", 1.0f).ToString("N1");
            }
        }
    }
    #endregion

    #region Keybind Events
    /// <summary>
    /// OnGUI can run several times per frame, once per GUI event, and acts only while a slot is
    /// waiting. Key and mouse events bind first, then held gamepad buttons, then axes. AssignBind
    /// resets the frame counter to 0, so the two controller polls that follow return nothing in the
    /// same call.
    /// </summary>
    void OnGUI()
    {
        if (currentkey != null)
        {
            Event e = Event.current;

            if (e.isKey || e.isMouse)
            {
                // For mouse events keyCode carries no button, so e.button is mapped to Mouse0
                // through Mouse6 instead; for example, button 1 becomes Mouse1.
                KeyCode newKey = e.keyCode;

                if (e.isMouse)
                {
                    KeyCode[] mouseKeys = new KeyCode[] { KeyCode.Mouse0, KeyCode.Mouse1, KeyCode.Mouse2, KeyCode.Mouse3, KeyCode.Mouse4, KeyCode.Mouse5, KeyCode.Mouse6 };
                    newKey = mouseKeys[e.button];
                }

                // The 15-frame delay after KeyBind keeps the click or press that started binding
                // from being captured as the new binding.
                if (bindStartUpTime > 15) // I dont know why e.isKey is triggered by the uimanager game object when pressing Mouse button in words text field bind, but yeah.
                {
                    AssignBind(currentkey, newKey);
                }
            }
            //Filter out button input

            //11-20 + 330/331/332 : right thumb stick, left trigger, right trigger (front/middle bumpers are 4/5)
            KeyCode controllerKey = WaitForControllerInputButton();
            if (controllerKey != KeyCode.Caret)
            {
                AssignBind(currentkey, controllerKey);
            }

            string controllerKeyAsName = WaitForControllerInputAxis();
            if (controllerKeyAsName != string.Empty)
            {
                AssignBindViaAxis(currentkey, controllerKeyAsName);
            }
        }

    }

    /// <summary>
    /// Slot names are "Keybind"+action, optionally followed by "AltControlBinding". Removing those
    /// parts gives the action name; for example, "KeybindJumpAltControlBinding" becomes "Jump" in
    /// the alternate maps. Binding a key clears that slot's axis, restores the box colour, ends
    /// bind mode and makes every row interactable again.
    /// </summary>
    void AssignBind(GameObject currentKey, KeyCode key)
    {
        string blueprint = currentkey.name.Remove(0, "Keybind".Length);

        if (!currentkey.name.Contains("AltControlBinding"))
        {
            kbKey[blueprint] = key;
            kbAxis[blueprint] = string.Empty;
        }
        else
        {
            blueprint = blueprint.Replace("AltControlBinding", string.Empty);
            kbKeyAlt[blueprint] = key;
            kbAxisAlt[blueprint] = string.Empty;
        }

        currentkey.transform.GetChild(0).GetComponent<Text>().text = FormatKeyCodeName(key);
        currentkey.GetComponent<Image>().color = new Color(1, 1, 1);
        currentkey = null;

        foreach (GameObject butt in listOfButtons)
        {
            butt.GetComponent<Button>().interactable = true;
        }

        bindStartUpTime = 0;
    }

    /// <summary>
    /// Mirrors AssignBind for axes. The slot's key is set to Caret, the marker that makes the label
    /// and the input lookup use the axis string instead.
    /// </summary>
    void AssignBindViaAxis(GameObject currentKey, string axisName)
    {
        string blueprint = currentkey.name.Remove(0, "Keybind".Length);

        if (!currentkey.name.Contains("AltControlBinding"))
        {
            kbAxis[blueprint] = axisName;
            kbKey[blueprint] = KeyCode.Caret;
        }
        else
        {
            blueprint = blueprint.Replace("AltControlBinding", string.Empty);
            kbAxisAlt[blueprint] = axisName;
            kbKeyAlt[blueprint] = KeyCode.Caret;
        }

        currentkey.transform.GetChild(0).GetComponent<Text>().text = axisName;
        currentkey.GetComponent<Image>().color = new Color(1, 1, 1);
        currentkey = null;

        foreach (GameObject butt in listOfButtons)
        {
            butt.GetComponent<Button>().interactable = true;
        }

        bindStartUpTime = 0;
    }

    /// <summary>
    /// Builds JoystickButton0 through JoystickButton19 by enum name and returns the first one held
    /// once the delay has passed; Caret means no button is held.
    /// </summary>
    KeyCode WaitForControllerInputButton()
    {
        for (int i = 0; i < 20; i++)
        {
            string check = "JoystickButton" + (i).ToString();
            KeyCode ck = (KeyCode)System.Enum.Parse(typeof(KeyCode), check);

            if (bindStartUpTime > 15 && (Input.GetKey(ck)))
            {
                return ck;
            }
        }
        return KeyCode.Caret;
    }

    /// <summary>
    /// Mouse movement past 0.4 is checked first, then Axis1 to Axis8 in order. A hit is returned in
    /// the same spaced, signed form as the defaults; for example, Axis5 at -0.9 becomes "Axis 5-".
    /// Input.GetAxis throws for any name missing from the Input Manager, so all eight axes must be
    /// defined there.
    /// </summary>
    string WaitForControllerInputAxis()
    {
        // No axis counts until the bind delay has passed, as for keys and buttons.
        if (bindStartUpTime <= 15)
            return string.Empty;

        //Mouse bug fix
        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");
        if (mouseX > 0.4f)
            return "Mouse X+";
        if (mouseX < -0.4f)
            return "Mouse X-";
        if (mouseY > 0.4f)
            return "Mouse Y+";
        if (mouseY < -0.4f)
            return "Mouse Y-";

        for (int i = 1; i < 9; i++)
        {
            float inputAxisChecker = Input.GetAxis("Axis" + i.ToString());

            if (bindStartUpTime > 15 && Mathf.Abs(inputAxisChecker) > 0.4f)
            {
                string sign = "+";
                if (Mathf.Sign(inputAxisChecker) < 0)
                {
                    sign = "-";
                }
                return "Axis " + i.ToString() + sign;
            }
        }

        return string.Empty;
    }

    void RemoveBind(GameObject keyToRemove)
    {

    }

    /// <summary>
    /// Accepts a slot box directly, or a row, in which case the slot is chosen by the control
    /// scheme. It tints the slot, makes every row's Button non-interactable until a binding is
    /// assigned, and restarts the frame delay. The pending slot is stored on the UIManager
    /// instance.
    /// </summary>
    public void KeyBind(GameObject self)
    {
        GameObject mc = GameObject.Find("UIManager");
        MenuCreation e = mc.GetComponent<MenuCreation>();

        bindStartUpTime = 0;

        if (self.name.Contains("Keybind"))
        {
            e.currentkey = self;
        }
        else
        {
            if (ControlScheme.scheme == Controls.keyboard)
            {
                e.currentkey = self.transform.Find("Keybind" + self.name).gameObject;
            }
            else
            {
                e.currentkey = self.transform.Find("Keybind" + self.name + "AltControlBinding").gameObject;
            }
        }

        e.currentkey.GetComponent<Image>().color = new Color(1, 0.5f, 0.5f);

        foreach (GameObject butt in e.listOfButtons)
        {
            butt.GetComponent<Button>().interactable = false;
        }

    }

    /// <summary>
    /// Restores all four bindings of each keybind row in the given menu from its buttonValues
    /// defaults, then relabels both slots with the same Caret rule NewButton uses.
    /// </summary>
    void RevertDefaultKeys(menuButton.menuOccupy inWhatMenu = menuButton.menuOccupy.controls2)
    {
        GameObject mc = GameObject.Find("UIManager");
        MenuCreation e = mc.GetComponent<MenuCreation>();

        foreach (GameObject butt in e.listOfButtons)
        {
            if (butt.GetComponent<buttonValues>().type == menuButton.buttonTypes.keyBind && butt.GetComponent<buttonValues>().menu == inWhatMenu)
            {
                kbKey[butt.name] = butt.GetComponent<buttonValues>().defaultKey;
                kbAxis[butt.name] = butt.GetComponent<buttonValues>().defaultAxis;

                kbKeyAlt[butt.name] = butt.GetComponent<buttonValues>().defaultKeyAlt;
                kbAxisAlt[butt.name] = butt.GetComponent<buttonValues>().defaultAxisAlt;

                if (butt.GetComponent<buttonValues>().defaultKey != KeyCode.Caret)
                    butt.transform.Find("Keybind" + butt.name).GetChild(0).GetComponent<Text>().text = FormatKeyCodeName(butt.GetComponent<buttonValues>().defaultKey);
                else
                    butt.transform.Find("Keybind" + butt.name).GetChild(0).GetComponent<Text>().text = butt.GetComponent<buttonValues>().defaultAxis;

                if (butt.GetComponent<buttonValues>().defaultKeyAlt != KeyCode.Caret)
                    butt.transform.Find("Keybind" + butt.name + "AltControlBinding").GetChild(0).GetComponent<Text>().text = FormatKeyCodeName(butt.GetComponent<buttonValues>().defaultKeyAlt);
                else
                    butt.transform.Find("Keybind" + butt.name + "AltControlBinding").GetChild(0).GetComponent<Text>().text = butt.GetComponent<buttonValues>().defaultAxisAlt;
            }
        }
    }
    #endregion

    #region Other methods that take string or make names more legible.
    /// <summary>
    /// Gamepad codes lose their "Joystick" prefix; for example, JoystickButton3 becomes "GP
    /// Button3". The first three mouse buttons and a few modifier and bracket keys get short names,
    /// and every other key uses its enum name.
    /// </summary>
    string FormatKeyCodeName(KeyCode kc)
    {
        //What about our extra controller gamepad buttons? Abstract to help with graphical changes
        if (kc.ToString().Contains("Joystick"))
        {
            return "GP " + kc.ToString().Remove(0, "Joystick".Length);
        }
        else
        {
            //Formatting
            switch (kc)
            {
                case KeyCode.Mouse0:
                    return "LMB";

                case KeyCode.Mouse1:
                    return "RMB";

                case KeyCode.Mouse2:
                    return "MMB";

                case KeyCode.LeftControl:
                    return "L Ctrl";

                case KeyCode.RightControl:
                    return "R Ctrl";

                case KeyCode.LeftShift:
                    return "L Shift";

                case KeyCode.RightShift:
                    return "R Shift";

                case KeyCode.LeftBracket:
                    return "L Bracket";

                case KeyCode.RightBracket:
                    return "R Bracket";

                default:
                    return kc.ToString();
            }
        }
    }

    /// <summary>
    /// Removes every space; for example, "Axis 3+" becomes "Axis3+", and the sign is stripped later
    /// by the caller.
    /// </summary>
    string FormatAxisName(string axis)
    {
        return axis.Replace(" ", string.Empty);
    }

    void DisplayAllAxisValues()
    {
        if (debugTextObj != null)
        {
            float[] axes = new float[10];
            axes[5] = Input.GetAxis("Axis5"); //Up/Down R Joystick
            axes[4] = Input.GetAxis("Axis4"); //Left/Right R Joystick

            debugTextObj.text = "INPUT AXES: \n Axis 4(Hor R Joystick)" + axes[4].ToString() + "\n Axis 5(Ver R Joystick)" + axes[5].ToString();
        }
    }

    #endregion

    #region Skins Through Colored Hands 

    /// <summary>
    /// Saves the skin index, then picks one fixed colour for each index from 0 to 2; any other
    /// index leaves the colour red. The colour is written into the shared material of the "Index"
    /// object under each weapon's hand holder, so every renderer using that material changes.
    /// Without a WeaponDatabase only the saved index changes.
    /// </summary>
    void ApplyNewSkinColor(int skinID = 0)
    {

        Color correctColor = Color.red;

        PlayerPrefs.SetInt("PlayerSkinID", skinID);

        switch (skinID)
        {
            //Light
            case 0:
                correctColor = Color.HSVToRGB(0.03529412f, 7.8431375f / 100f, 97.5f / 100f);
                break;

            //Medium
            case 1:
                correctColor = Color.HSVToRGB(0.11f, 59f / 100f, 63.9f / 100f);
                break;

            //Dark
            case 2:
                correctColor = Color.HSVToRGB(0.08235294f, 40.392157f / 100f, 42.745098f / 100f);
                break;
        }

        WeaponDatabase wd = FindObjectOfType<WeaponDatabase>();

        if (wd == null)
            return;

        // The break stops after the first child whose name contains "HandHolding", so each weapon
        // recolours at most one hand holder.
        foreach (GameObject obj in wd.weaponArray)
        {
            int cCount = obj.transform.childCount;
            for (int i = 0; i < cCount; i++)
            {
                GameObject handHolderCheck = obj.transform.GetChild(i).gameObject;
                if (handHolderCheck.name.Contains("HandHolding"))
                {
                    GameObject indexObj = handHolderCheck.transform.GetChild(0).Find("Index").gameObject;
                    Renderer indexRend = indexObj.GetComponent<Renderer>();

                    indexRend.sharedMaterial.SetColor("_Color", correctColor);

                    break;
                }
            }
        }

    }
    #endregion

    #region Waterfall Walls

    /// <summary>
    /// Sets yMove on every wall section's textureManipulation to 2 when the toggle is on and to 0
    /// when it is off. Scenes without a GenerateMap are left unchanged.
    /// </summary>
    void ApplyWaterfallWalls(int integerApplication)
    {
        GameObject everyWall = GameObject.Find("EveryWallMesh");
        GenerateMap gm = FindObjectOfType<GenerateMap>();

        if (gm == null)
            return;

        foreach (GameObject wsp in gm.allWallSectionParents)
        {
            wsp.GetComponent<textureManipulation>().yMove = 2 * integerApplication;
        }
    }
    #endregion

    #region Toggle functions
    /// <summary>
    /// A value of 1 shows the weapon hands and the ladder hands' first children, and any other
    /// value hides them. Nothing happens without a WeaponDatabase. The ladder hands come from the
    /// UIManager instance, which found them in its Awake.
    /// </summary>
    void HandRenderFunction(int integerApplication = 1)
    {
        WeaponDatabase wd = FindObjectOfType<WeaponDatabase>();
        GameObject mc = GameObject.Find("UIManager");
        MenuCreation e = mc.GetComponent<MenuCreation>();

        if (wd != null)
        {
            if (integerApplication == 1)
            {
                foreach (GameObject obj in wd.weaponHands)
                {
                    obj.SetActive(true);
                }
                e.ladderHandL.transform.GetChild(0).gameObject.SetActive(true);
                e.ladderHandR.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                foreach (GameObject obj in wd.weaponHands)
                {
                    obj.SetActive(false);
                }

                e.ladderHandL.transform.GetChild(0).gameObject.SetActive(false);
                e.ladderHandR.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Enables or disables the Image on the Canvas child named "Cursor". This on-screen cursor
    /// image is separate from the system cursor that ExitAll hides.
    /// </summary>
    void ShowCursor(int integerApplication = 1)
    {
        if (GameObject.Find("Canvas").transform.Find("Cursor") != null)
        {
            cursorObj = GameObject.Find("Canvas").transform.Find("Cursor").gameObject;
            if (cursorObj != null)
            {
                if (integerApplication == 1)
                {
                    cursorObj.GetComponent<Image>().enabled = true;
                }
                else
                {
                    cursorObj.GetComponent<Image>().enabled = false;
                }
            }
        }
    }
    #endregion
}
