using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The controls rebinding menus and the keyboard or gamepad scheme (HUD tips, gamepad menu
// navigation).
public class ControlsTests
{
    static string Slot(string name) { return GameHost.FindByName(name).transform.GetChild(0).GetComponent<Text>().text; }

    // Jump bound to F on the title (the next key after the slot is clicked) outlives the
    // load: in the town the slot shows F, F jumps and Space no longer does.
    [Fact]
    public void JumpBoundToFOnTheTitleJumpsInTheTown()
    {
        var host = new GameHost(1);
        host.Start(0);
        host.Run("click Options");
        host.Run("click Controls");
        host.Run("click Jump");
        host.Run("wait 20");
        host.Run("key F");
        host.Run("click Back_to_Options");
        host.Run("click Back_to_top_menu");
        host.Run("click Play");
        host.Run("wait 5");
        Transform player = GameHost.FindByName("Player").transform;

        Assert.Equal("F", Slot("KeybindJump"));
        host.Run("key Space");
        host.Run("wait 10");
        Assert.Equal(1f, player.position.y, 1);
        host.Run("key F");
        host.Run("wait 10");
        Assert.True(player.position.y > 3f);
    }

    // Binding a mouse axis to Forward replaces its key: W no longer counts as Forward, moving the
    // mouse right does; Revert movement gives W back.
    [Fact]
    public void AxisBindingReplacesTheKeyUntilMovementIsReverted()
    {
        var host = new GameHost(1);
        host.Start(0);
        host.Run("click Options");
        host.Run("click Controls");
        host.Run("click Movement/Camera");

        host.Run("click Forward");
        host.Run("wait 20");
        host.Run("axis Mouse_X 0.8");
        Assert.Equal(KeyCode.Caret, MenuCreation.kbKey["Forward"]);
        Assert.Equal("Mouse X+", MenuCreation.kbAxis["Forward"]);
        Assert.Equal("Mouse X+", Slot("KeybindForward"));

        host.Run("key W 2");
        Assert.False(MenuCreation.controlDictionary["Forward"]);
        host.Run("axis Mouse_X 0.5 2");
        Assert.True(MenuCreation.controlDictionary["Forward"]);

        host.Run("click Revert_movement");
        Assert.Equal(KeyCode.W, MenuCreation.kbKey["Forward"]);
        Assert.Equal("W", Slot("KeybindForward"));
        host.Run("key W 2");
        Assert.True(MenuCreation.controlDictionary["Forward"]);
    }

    // With an Xbox pad plugged in, a pad button switches to the gamepad and its HUD tips;
    // a keyboard key switches back.
    [Fact]
    public void PadButtonSwitchesToGamepadTipsAndAKeySwitchesBack()
    {
        var host = new GameHost(1);
        host.Start(1);
        Input.SetJoystickNames(new[] { "Xbox One Controller" });

        host.Run("key JoystickButton2");
        Assert.Equal(Controls.controller, ControlScheme.scheme);
        Assert.Equal(ControllerType.xbox, ControlScheme.controllerType);
        Assert.Equal("Back: Stats", GameHost.FindByName("StatTip").GetComponent<Text>().text);
        Assert.Equal("B: Equipment  ", GameHost.FindByName("InventoryTip").GetComponent<Text>().text);

        host.Run("key K");
        Assert.Equal(Controls.keyboard, ControlScheme.scheme);
        Assert.Equal("Tab: Stats", GameHost.FindByName("StatTip").GetComponent<Text>().text);
    }

    // On the title with the pad: A opens the selected row's menu, and sideways pushes step the
    // selected slider and option list.
    [Fact]
    public void PadStepsSlidersAndOptionListsSideways()
    {
        var host = new GameHost(1);
        host.Start(0);
        Input.SetJoystickNames(new[] { "Xbox One Controller" });
        host.Run("key JoystickButton2");
        host.Run("wait 1");

        host.Run("axis Vertical -1");
        host.Run("key JoystickButton0");
        host.Run("axis Vertical -1");
        host.Run("key JoystickButton0");
        Assert.True(GameHost.FindByName("VisualsMenu").activeInHierarchy);

        host.Run("axis Vertical -1");
        host.Run("axis Horizontal 1");
        Assert.Equal(2.6f, PlayerPrefs.GetFloat("playerSensitivity", 0f), 3);

        host.Run("axis Vertical -1");
        host.Run("axis Horizontal -1");
        Assert.Equal(4, QualitySettings.GetQualityLevel());
    }

    // Pad B does what the tips say: it opens the equipment; over the pause menu it closes the
    // pause menu instead.
    [Fact]
    public void PadBOpensTheEquipmentAndClosesThePauseMenu()
    {
        var host = new GameHost(1);
        host.Start(1);
        Input.SetJoystickNames(new[] { "Xbox One Controller" });

        host.Run("key JoystickButton1");
        Assert.Equal("B: Equipment  ", GameHost.FindByName("InventoryTip").GetComponent<Text>().text);
        Assert.True(MainControl.inventoryOpen);
        host.Run("key JoystickButton1");
        Assert.False(MainControl.inventoryOpen);

        host.Run("key JoystickButton7");
        Assert.True(MainControl.pauseOpen);
        host.Run("key JoystickButton1");
        Assert.False(MainControl.pauseOpen);
        Assert.False(MainControl.inventoryOpen);
    }

    // The title's gamepad line follows the pad: none, detected, and enabled only for a pad whose
    // name says xbox or ps4; a pad named otherwise never takes over; a key, or unplugging the pad,
    // gives the cursor back.
    [Fact]
    public void TitleLineShowsThePadAndOnlyKnownPadsTakeOver()
    {
        var host = new GameHost(1);
        host.Start(0);
        Text line = GameHost.FindByName("ControlScheme").GetComponent<Text>();
        Assert.Equal("-Gamepad not detected-", line.text);

        Input.SetJoystickNames(new[] { "Generic USB Joystick" });
        host.Run("key JoystickButton2");
        Assert.Equal(Controls.keyboard, ControlScheme.scheme);
        Assert.Equal("-Gamepad detected-\nPress any button to enable!", line.text);

        Input.SetJoystickNames(new[] { "Sony PS4 Controller" });
        host.Run("key JoystickButton2");
        Assert.Equal(Controls.controller, ControlScheme.scheme);
        Assert.Equal(ControllerType.ps4, ControlScheme.controllerType);
        Assert.Equal("-Gamepad enabled-\nPush any key to disable!", line.text);
        Assert.False(Cursor.visible);

        host.Run("key K");
        Assert.Equal(Controls.keyboard, ControlScheme.scheme);
        Assert.Equal("-Gamepad detected-\nPress any button to enable!", line.text);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        host.Run("key JoystickButton2");
        host.Run("pad none");
        Assert.Equal("-Gamepad not detected-", line.text);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    // With the pad, Start opens the pause menu with Resume selected; one stick push moves one
    // row however long it is held; A runs the selected row.
    [Fact]
    public void PadNavigatesThePauseMenu()
    {
        var host = new GameHost(1);
        host.Start(1);
        Input.SetJoystickNames(new[] { "Xbox One Controller" });
        host.Run("key JoystickButton2");

        host.Run("key JoystickButton7");
        Assert.True(MainControl.pauseOpen);
        Text sub = GameHost.FindByName("SubTextLabel").GetComponent<Text>();
        Assert.Equal("Continue the nightmare", sub.text);

        host.Run("wait 1");
        host.Run("axis Vertical -0.8 10");
        Assert.Equal("Edit default game settings.", sub.text);
        Assert.Equal(Color.red, GameHost.FindByName("PauseMenu").transform.Find("Options/Text").GetComponent<Text>().color);

        host.Run("key JoystickButton0");
        Assert.True(GameHost.FindByName("OptionsMenu").activeInHierarchy);
        Assert.Equal("Back to main menu.", sub.text);
    }
}
