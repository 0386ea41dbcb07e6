/*
 * Decides each frame whether the player is using keyboard or gamepad, and stores the result in the
 * static fields scheme and controllerType, which other scripts read. Update calls
 * DetermineControls first. DetermineControls then either switches to keyboard on any other input
 * or hands a gamepad button press to DetectControllerType, which matches the joystick names
 * against a keyword. Whenever the scheme changes, the HUD tips are rewritten with matching
 * bindings and the cursor is locked or freed. Start finds those tips only when a Player object
 * exists, so every later write to them is guarded.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The script used to determine which scheme the player is using, and update the hud elements accordingly
/// </summary>
public class ControlScheme : MonoBehaviour
{
    /// <summary>
    /// Starts as keyboard. Only DetermineControls and DetectControllerType change it, and
    /// DreamStatistics reads it before freeing the cursor and relabelling its buttons.
    /// </summary>
    public static Controls scheme = Controls.keyboard;
    /// <summary>
    /// It is set only together with a switch to controller, so it keeps the last detected pad type
    /// after a return to keyboard.
    /// </summary>
    public static ControllerType controllerType;
    /// <summary>
    /// This is an optional menu label. When it is left unassigned, Update skips all label and
    /// cursor work.
    /// </summary>
    public Text controlSchemeTextMenu;

    private Text statTip;
    private Text inventoryTip;

    private GameObject playerObj;

    private void Start()
    {
        // The tips are looked up only when an object named Player exists. In other scenes they
        // stay null, which is why later writes check playerObj or statTip first.
        playerObj = GameObject.Find("Player");
        if (playerObj != null)
        {
            statTip = GameObject.Find("Canvas").transform.Find("PlayerHud").Find("StatTip").GetComponent<Text>();
            inventoryTip = GameObject.Find("Canvas").transform.Find("PlayerHud").Find("InventoryTip").GetComponent<Text>();
        }
    }

    void Update()
    {
        // This runs first so the label below reflects a switch made in this same frame.
        DetermineControls();

        if (controlSchemeTextMenu != null)
        {
            // A pad counts as present only if the first reported joystick name is a non-empty
            // string.
            if (Input.GetJoystickNames().Length > 0 && Input.GetJoystickNames()[0] != string.Empty)
            {
                controlSchemeTextMenu.text = "-Gamepad detected-\nPress any button to enable!";
                controlSchemeTextMenu.color = Color.white;
                if (scheme == Controls.controller)
                {
                    controlSchemeTextMenu.text = "-Gamepad enabled-\nPush any key to disable!";
                    controlSchemeTextMenu.color = Color.green;
                    // While the pad drives the menu, the cursor is locked and hidden every frame.
                    // DetermineControls frees it again on a key press in a scene with a
                    // TitleCameraScript.
                    Cursor.lockState = CursorLockMode.Locked;
                    Cursor.visible = false;
                }
            }
            else
            {
                controlSchemeTextMenu.text = "-Gamepad not detected-";
                controlSchemeTextMenu.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Determines the control type using input
    /// </summary>
    void DetermineControls()
    {
        if (Input.GetJoystickNames().Length > 0 && Input.GetJoystickNames()[0] != string.Empty)
        {
            // A press of any of joystick buttons 0 through 19 this frame counts as gamepad input.
            bool buttonCheck = Input.GetKeyDown(KeyCode.JoystickButton0);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton1);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton2);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton3);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton4);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton5);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton6);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton7);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton8);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton9);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton10);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton11);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton12);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton13);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton14);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton15);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton16);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton17);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton18);
            buttonCheck |= Input.GetKeyDown(KeyCode.JoystickButton19);

            if (buttonCheck)
            {
                // Both keywords are tried in turn, so if a name matches both, the ps4 call runs
                // last and wins. A pad whose names contain neither keyword leaves scheme
                // unchanged.
                DetectControllerType("xbox", ControllerType.xbox);
                DetectControllerType("ps4", ControllerType.ps4);
            }
            else if (Input.anyKeyDown && !Input.GetKeyDown(KeyCode.JoystickButton0))
            {
                // Any other newly pressed input, such as a keyboard key or mouse button, switches
                // back to keyboard and restores the keyboard binding hints.
                scheme = Controls.keyboard;
                if (playerObj != null)
                {
                    statTip.text = "Tab: Stats";
                    inventoryTip.text = "Q: Equipment  ";
                }
                else
                {
                    // Without a Player, the cursor is freed only in scenes that contain a
                    // TitleCameraScript.
                    if (FindObjectOfType<TitleCameraScript>() != null)
                    {
                        Cursor.lockState = CursorLockMode.None;
                        Cursor.visible = true;
                    }
                }
            }
        }
        else
        {
            // With no gamepad present the scheme is forced to keyboard every frame; a pad unplugged
            // while it drove the title menu gives the cursor back, as a key press does.
            if (scheme == Controls.controller && playerObj == null && FindObjectOfType<TitleCameraScript>() != null)
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
            scheme = Controls.keyboard;
            if (playerObj != null)
            {
                statTip.text = "Tab: Stats";
                inventoryTip.text = "Q: Equipment  ";
            }
        }
    }

    void DetectControllerType(string keywordToCheck, ControllerType type)
    {
        // Names are lower-cased so the keyword matches regardless of case. Only the first two
        // joystick names are examined, and the second only when it exists.
        bool isType = Input.GetJoystickNames()[0].ToLower().Contains(keywordToCheck);
        if (Input.GetJoystickNames().Length > 1)
        {
            isType |= Input.GetJoystickNames()[1].ToLower().Contains(keywordToCheck);
        }
        if (isType)
        {
            scheme = Controls.controller;
            controllerType = type;

            // statTip is null when Start found no Player, so the scheme and type still switch
            // while the hints are skipped.
            if (statTip != null)
            {
                switch (type)
                {
                    case ControllerType.xbox:
                        statTip.text = "Back: Stats";
                        inventoryTip.text = "B: Equipment  ";
                        break;

                    case ControllerType.ps4:
                        statTip.text = "Select: Stats";
                        inventoryTip.text = "Circle: Equipment  ";
                        break;

                    case ControllerType.nintendoSwitchGamecube:
                        statTip.text = "L: Stats";
                        inventoryTip.text = "B: Equipment  ";
                        break;
                }
            }
        }
    }
}
