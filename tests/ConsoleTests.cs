using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The developer console (`, type, Return) and the scene reset with R.
public class ConsoleTests
{
    // ` opens the console and holds the player; a command typed and sent with Return runs
    // and marks the run as helped by the console.
    [Fact]
    public void ConsoleGivesTheTypedItem()
    {
        var host = new GameHost(1);
        host.Start(1);

        host.Run("key BackQuote");
        Assert.True(MainControl.consoleOpen);
        Assert.True(Object.FindObjectOfType<Player>().prohibitMovement);
        host.Run("type GiveItem 0 2");
        string shown = host.Run("key Return");

        Assert.Contains("Gave the player 2 'Blessed Artery'(s)!", shown);
        Assert.Equal(2, Object.FindObjectOfType<ItemDatabase>().itemStacks[0]);
        Assert.True(MainControl.consoleUsage);
    }

    // GiveItem also takes an item's name (underscores for spaces); an unknown name or an id past
    // the list is named in the console and gives nothing.
    [Fact]
    public void GiveItemTakesNamesAndNamesWhatItCannotFind()
    {
        var host = new GameHost(1);
        host.Start(1);
        ItemDatabase items = Object.FindObjectOfType<ItemDatabase>();
        host.Run("key BackQuote");

        host.Run("type GiveItem Blessed_Artery 1");
        Assert.Contains("Gave the player 1 'Blessed Artery'(s)!", host.Run("key Return"));
        Assert.Equal(1, items.itemStacks[0]);

        host.Run("type GiveItem Golden_Spoon 1");
        Assert.Contains("No item found with given name.", host.Run("key Return"));
        host.Run("type GiveItem 999 1");
        Assert.Contains("No item exists with the id of 999", host.Run("key Return"));

        Assert.Equal(1, System.Linq.Enumerable.Sum(items.itemStacks));
    }

    // A joke does not count as console use, an unknown command is named and does count, Up
    // recalls the last command, and ` closes the console and frees the player.
    [Fact]
    public void ConsoleNamesUnknownCommandsRecallsTheLastAndClosesAgain()
    {
        var host = new GameHost(1);
        host.Start(1);
        host.Run("key BackQuote");
        InputField field = InputField.focused;

        host.Run("type JokesAndPuns");
        host.Run("key Return");
        Assert.False(MainControl.consoleUsage);

        host.Run("type Foo bar");
        Assert.Contains("Foo is not a valid command.", host.Run("key Return"));
        Assert.True(MainControl.consoleUsage);
        host.Run("type x");
        host.Run("key UpArrow");
        Assert.Equal("Foo bar", field.text);

        host.Run("key BackQuote");
        Assert.False(MainControl.consoleOpen);
        Assert.True(field == null);
        Assert.False(Object.FindObjectOfType<Player>().prohibitMovement);
    }

    // Special GodMode switches the player's god state (collider and gravity off) and back; an
    // unknown Special is named; DisplayHud false hides the HUD switch without counting as use.
    [Fact]
    public void SpecialGodModeTogglesAndUnknownSpecialsAreNamed()
    {
        var host = new GameHost(1);
        host.Start(1);
        Player player = Object.FindObjectOfType<Player>();
        host.Run("key BackQuote");

        host.Run("type DisplayHud false");
        host.Run("key Return");
        Assert.False(MainControl.devConsoleShowHud);
        Assert.False(MainControl.consoleUsage);

        host.Run("type Special GodMode");
        Assert.Contains("Enabled God Mode", host.Run("key Return"));
        Assert.Equal(States.god, player.state);
        Assert.False(player.GetComponent<Collider>().enabled);
        Assert.False(player.GetComponent<Rigidbody>().useGravity);
        Assert.Contains("Disabled God Mode", host.Run("key Return"));
        Assert.Equal(States.normal, player.state);
        Assert.True(player.GetComponent<Collider>().enabled);

        host.Run("type Special Flight");
        Assert.Contains("Flight is not a valid Special", host.Run("key Return"));
    }

    // Restart reloads the scene the player is in (the load lands on the next frame), which closes
    // the console and clears its use.
    [Fact]
    public void RestartCommandReloadsTheScene()
    {
        var host = new GameHost(1);
        host.Start(1);
        host.Run("key BackQuote");
        host.Run("type Restart");
        host.Run("key Return");

        Assert.Contains("[Scene] Town", host.Run("wait 1"));
        Assert.False(MainControl.consoleOpen);
        Assert.False(MainControl.consoleUsage);
    }

    // R reloads the active scene on the next frame, so the player is back at the start,
    // unarmed; while the console is open R does nothing.
    [Fact]
    public void RReloadsTheTown()
    {
        var host = new GameHost(1);
        host.Start(1);
        Vector3 start = GameHost.FindByName("Player").transform.position;
        host.Run("key W 30");
        Assert.NotEqual(start, GameHost.FindByName("Player").transform.position);
        host.Run("key BackQuote");
        host.Run("type GiveWeaponID 2");
        host.Run("key Return");
        host.Run("key R");
        Assert.DoesNotContain("[Scene]", host.Run("wait 1"));
        host.Run("key BackQuote");

        host.Run("key R");
        Assert.Contains("[Scene] Town", host.Run("wait 1"));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(start, GameHost.FindByName("Player").transform.position);
        Assert.Equal("None", GameHost.FindByName("Weapon Name").GetComponent<Text>().text);
    }
}
