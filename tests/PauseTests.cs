using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The pause menu (P, Esc): Resume, Options, Quit (Town) or Pinch Yourself (dream).
public class PauseTests
{
    static bool Visible(string name) { return GameHost.FindByName(name).activeInHierarchy; }

    // P pauses the Town (time stops, the player is held); Resume continues.
    [Fact]
    public void PPausesTheTownAndResumeContinues()
    {
        var host = new GameHost(1);
        host.Start(1);
        Player player = Object.FindObjectOfType<Player>();

        host.Run("key P");
        Assert.True(MainControl.pauseOpen);
        Assert.True(Visible("PauseMenu"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(player.prohibitMovement);

        host.Run("click Resume");
        Assert.False(MainControl.pauseOpen);
        Assert.False(Visible("Entire Pause Menu"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(player.prohibitMovement);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    // In the Town: Options' Back and Quit's No return to the pause menu (not the title menu);
    // Yes loads the title.
    [Fact]
    public void TownQuitNoReturnsToPauseAndYesGoesToTheTitle()
    {
        var host = new GameHost(1);
        host.Start(1);
        host.Run("key Escape");

        host.Run("click Options");
        host.Run("click Back_to_top_menu");
        Assert.True(Visible("PauseMenu"));
        Assert.Equal("Quit to the title screen", GameHost.FindByName("PauseMenu").transform.Find("Quit").GetComponent<buttonValues>().subText);

        host.Run("click Quit");
        host.Run("click No");
        Assert.True(Visible("PauseMenu"));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        host.Run("click Quit");
        Assert.Contains("[Scene] Title", host.Run("click Yes"));
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Application.quitRequested);
    }

    // Pause does not open over the inventory or the console, nor the console over pause; Esc
    // closes the pause menu again.
    [Fact]
    public void PauseAndOtherOverlaysExcludeEachOther()
    {
        var host = new GameHost(1);
        host.Start(1);

        host.Run("key Q");
        Assert.True(MainControl.inventoryOpen);
        host.Run("key P");
        Assert.False(MainControl.pauseOpen);
        host.Run("key Q");

        host.Run("key BackQuote");
        Assert.True(MainControl.consoleOpen);
        host.Run("key Escape");
        Assert.False(MainControl.pauseOpen);
        host.Run("key BackQuote");

        host.Run("key P");
        host.Run("key BackQuote");
        Assert.False(MainControl.consoleOpen);
        host.Run("key Escape");
        Assert.False(MainControl.pauseOpen);
        Assert.False(Visible("Entire Pause Menu"));
    }

    // In the dream pausing stops the dream timer; the third row is Pinch Yourself, and its Yes
    // wakes the player in the Town, unpaused and unarmed.
    [Fact]
    public void PinchYourselfInTheDreamWakesInTheTown()
    {
        var host = new GameHost(1);
        host.Start(2);
        host.Run("wait 120");
        Assert.True(GenerateMap.haltAllGeneration);
        host.Run("key BackQuote");
        host.Run("type GiveWeaponID 1");
        host.Run("key Return");
        host.Run("key BackQuote");

        host.Run("key P");
        float left = Timer.totalSeconds;
        host.Run("wait 60");
        Assert.Equal(left, Timer.totalSeconds);
        Assert.True(GameHost.FindByName("PauseMenu").transform.Find("Pinch Yourself").gameObject.activeInHierarchy);
        host.Run("click Pinch_Yourself");
        Assert.Equal("Wake up from the nightmare.", GameHost.FindByName("QuitMenu").transform.Find("Yes").GetComponent<buttonValues>().subText);

        Assert.Contains("[Scene] Town", host.Run("click Yes"));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(MainControl.pauseOpen);
        Assert.Equal(1f, Time.timeScale);
        host.Run("wait 1");
        Assert.Equal("None", GameHost.FindByName("Weapon Name").GetComponent<Text>().text);
    }
}
