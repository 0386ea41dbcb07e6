using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The Town (scene 1): talking to the townspeople, the journal, the lamp, the door, the bed and
// walking. The player starts at (0, 1, 0) facing +z; the townspeople stand in a row at z = 10,
// one every 3 units along +x (World.Town): walking forward 30 frames and strafing 15 frames per
// 3 units faces each in turn.
public class TownTests
{
    static string Shown(string name) { return GameHost.FindByName(name).GetComponent<Text>().text; }

    // E on a townsperson opens the dialogue box with their name and first line.
    [Fact]
    public void TalkingToWilliamShowsHisFirstLine()
    {
        var host = new GameHost(1);
        host.Start(1);

        Assert.Contains("'E' to interact with William", host.Run("key W 30"));
        host.Run("key E");

        Assert.True(GameHost.FindByName("DialogueBox").activeInHierarchy);
        Assert.Equal("William", Shown("Name"));
        Assert.Equal("You're the new guy, yeah?", Shown("Conversation"));
        Assert.True(Object.FindObjectOfType<MainControl>().inConversation);
    }

    // The rules: presses during the opening cooldown do not skip a line; each later press
    // shows the next line; the player cannot walk meanwhile; the last press closes the box, and E
    // on the townsperson does nothing for a second after it.
    [Fact]
    public void ConversationAdvancesLineByLineAndHoldsThePlayer()
    {
        var host = new GameHost(1);
        host.Start(1);
        GameObject player = GameHost.FindByName("Player");
        host.Run("key W 30");
        host.Run("key E");

        host.Run("key E");
        host.Run("wait 10");
        Assert.Equal("You're the new guy, yeah?", Shown("Conversation"));
        host.Run("key E");
        host.Run("wait 1");
        Assert.Equal("You chose a bad time to move in. You see the structure up there?", Shown("Conversation"));
        Vector3 at = player.transform.position;
        host.Run("key W 20");
        Assert.Equal(at, player.transform.position);

        for (int line = 1; line < 5; line++) { host.Run("wait 16"); host.Run("key E"); }
        Assert.False(GameHost.FindByName("DialogueBox").activeInHierarchy);
        host.Run("wait 20");
        host.Run("key E");
        Assert.False(GameHost.FindByName("DialogueBox").activeInHierarchy);
        host.Run("wait 60");
        host.Run("key E");
        Assert.Equal("You're the new guy, yeah?", Shown("Conversation"));
    }

    // The journal recalls the best run saved in PlayerPrefs as its third line (the plural
    // for every count but 1).
    [Fact]
    public void JournalRecallsTheBestRun()
    {
        var host = new GameHost(1);
        host.Start(1);
        PlayerPrefs.SetInt("PlayerHighScore", 950);
        PlayerPrefs.SetInt("PlayerHighScoreItems", 0);
        PlayerPrefs.SetInt("PlayerHighScoreWeapons", 1);
        PlayerPrefs.SetInt("PlayerHighScoreEnemies", 7);
        PlayerPrefs.SetInt("PlayerHighScoreEnemiesElite", 2);
        PlayerPrefs.SetInt("PlayerHighScoreTime", 135);
        PlayerPrefs.SetInt("PlayerHighScoreDefeatedTerror", 1);

        host.Run("key W 30");
        Assert.Contains("'E' to read your journal", host.Run("key D 90"));
        host.Run("key E");
        Assert.Equal("Dream Journal", Shown("Name"));
        host.Run("wait 10");
        host.Run("key E");
        host.Run("wait 16");
        Assert.Equal("I remember one dream very vividly though...", Shown("Conversation"));
        host.Run("key E");
        host.Run("wait 1");

        Assert.Equal("I remember finding 0 items, and 1 weapon. I fearlessly defeated 7 enemies, 2 of which were elite enemies."
            + " The dream lasted 2 minutes, and 15 seconds. I had even defeated the beast called Terror.\nHighest Score: 950",
            Shown("Conversation"));
    }

    // The branch with no saved run: two lines, and the next press closes the journal.
    [Fact]
    public void JournalWithoutARunClosesAfterItsSecondLine()
    {
        var host = new GameHost(1);
        host.Start(1);
        host.Run("key W 30");
        host.Run("key D 90");
        host.Run("key E");
        host.Run("wait 10");
        host.Run("key E");
        host.Run("wait 16");
        Assert.Equal("I haven't slept yet, but I'll be sure to keep record of my best dream.", Shown("Conversation"));

        string shown = host.Run("key E") + host.Run("wait 1");

        Assert.DoesNotContain("[Exception]", shown);
        Assert.False(GameHost.FindByName("DialogueBox").activeInHierarchy);
    }

    // E on the lamp switches its light off, a second E on again (as `find` shows it).
    [Fact]
    public void LampSwitchesOnE()
    {
        var host = new GameHost(1);
        host.Start(1);
        host.Run("key W 30");
        Assert.Contains("'E' to interact with Lamp", host.Run("key D 105"));

        host.Run("key E");
        Assert.Contains("Light  on=no", host.Run("find Lamp"));
        host.Run("key E");
        Assert.Contains("Light  on=yes", host.Run("find Lamp"));
    }

    // The door opens (its leaf stops blocking) while the player is in its frame and closes
    // behind them.
    [Fact]
    public void DoorOpensForThePlayerAndClosesBehind()
    {
        var host = new GameHost(1);
        host.Start(1);
        GameObject player = GameHost.FindByName("Player");
        Collider leaf = GameHost.FindByName("DoorLeaf").GetComponent<Collider>();
        Animator pivot = GameHost.FindByName("DoorPivot").GetComponent<Animator>();
        host.Run("key D 125");
        host.Run("key W 40");

        Assert.False(leaf.enabled);
        Assert.True(pivot.GetCurrentAnimatorStateInfo(0).IsTag("Open"));
        host.Run("key W 75");
        Assert.True(player.transform.position.z > 20f);
        Assert.True(leaf.enabled);
    }

    // E on the bed fades to black, and the dream loads 1.25 s later.
    [Fact]
    public void BedFadesToBlackThenLoadsTheDream()
    {
        var host = new GameHost(1);
        host.Start(1);
        Assert.Contains("'E' to dream", host.Run("key A 15"));

        host.Run("key E");
        host.Run("wait 40");
        Assert.Equal(1f, GameHost.FindByName("FullScreenOverlay").GetComponent<Image>().color.a, 2);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("[Scene] Dream", host.Run("wait 40"));
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    // A second E on the bed during the fade: the dream loads once and stays loaded.
    [Fact]
    public void BedPressedTwiceLoadsTheDreamOnce()
    {
        var host = new GameHost(1);
        host.Start(1);
        host.Run("key A 15");

        host.Run("key E");
        host.Run("wait 10");
        host.Run("key E");
        string shown = host.Run("wait 140");

        Assert.Single(System.Text.RegularExpressions.Regex.Matches(shown, @"\[Scene\]"));
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    // The step rule: a step that would come within a unit of something named "Wall" (the
    // door frame's post) is refused, while other obstacles (a townsperson) are walked up to.
    [Fact]
    public void WalkingStopsShortOfWallsOnly()
    {
        var host = new GameHost(1);
        host.Start(1);
        GameObject player = GameHost.FindByName("Player");

        host.Run("key W 80");
        Assert.Equal(9f, player.transform.position.z, 1);
        host.Run("key S 45");
        host.Run("key D 116");
        Assert.Equal(23.25f, player.transform.position.x, 0);
        host.Run("key W 80");
        Assert.InRange(player.transform.position.z, 8f, 8.75f);
    }

    // The mouse turns the body and W walks forward along it at the player's speed (a
    // quarter turn right: along +x); the mouse moved down tilts the camera down, and its pitch
    // stops at 85 degrees however far the mouse goes; Space jumps and the player lands again.
    [Fact]
    public void WalkLookAndJump()
    {
        var host = new GameHost(1);
        host.Start(1);
        GameObject player = GameHost.FindByName("Player");
        Transform cam = player.GetComponent<Player>().cam.transform;

        host.Run("axis Mouse_X 9 4");
        Assert.Equal(90f, player.transform.eulerAngles.y, 1);
        host.Run("key W 30");
        host.Run("wait 1");
        Assert.Equal(6f, player.transform.position.x, 1);
        Assert.Equal(0f, player.transform.position.z, 1);
        host.Run("axis Mouse_Y -4 2");
        Assert.Equal(20f, cam.eulerAngles.x, 1);
        host.Run("axis Mouse_Y -20 10");
        Assert.Equal(85f, cam.eulerAngles.x, 1);
        host.Run("key Space");
        host.Run("wait 10");
        Assert.True(player.transform.position.y > 3f);
        host.Run("wait 100");
        Assert.Equal(1f, player.transform.position.y, 1);
    }

    // Midair jumps: without an item Space in the air does nothing; one Magical Lamp (item
    // 28) gives one more jump in the air (velocity reset to 1.25 times a jump's 15), no second one.
    [Fact]
    public void MagicalLampGivesOneMidairJump()
    {
        var host = new GameHost(1);
        host.Start(1);
        Rigidbody rb = GameHost.FindByName("Player").GetComponent<Rigidbody>();
        host.Run("key Space");
        host.Run("wait 25");
        float before = rb.velocity.y;
        host.Run("key Space");
        host.Run("wait 2");
        Assert.True(rb.velocity.y < before);
        host.Run("wait 120");

        Object.FindObjectOfType<ItemDatabase>().AddItemToPlayer(28);
        host.Run("key Space");
        host.Run("wait 25");
        host.Run("key Space");
        host.Run("wait 2");
        Assert.True(rb.velocity.y > 15f);
        host.Run("wait 25");
        before = rb.velocity.y;
        host.Run("key Space");
        host.Run("wait 2");
        Assert.True(rb.velocity.y < before);
    }
}
