using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Dreamer;

// How a dream ends: the timer (caution, out of time) and the end card (tally, high
// score, tips, Real World / Restart / Proceed). The end card's tally takes some 6 s of real time.
public class DreamEndTests
{
    // The tally's steps wait 1.5 + 0.5 + 0.5 + 0.5 + 1.5 + 1.5 s of real time; a second more
    // covers the fall or the wake before it.
    const int TallyFrames = 6 * 60 + 60;

    // Once the labyrinth has halted the timer counts down from 20 minutes; at three
    // minutes left it turns red and cautions "You are waking up soon."
    [Fact]
    public void TheTimerCountsDownAndCautionsAtThreeMinutes()
    {
        var host = Dream();
        Text timer = GameHost.FindByName("TimerText").GetComponent<Text>();
        host.Run("wait 60");
        Assert.StartsWith("Waking up in 19:5", timer.text);
        Assert.Equal(Color.white, timer.color);

        Console(host, "Timer Set 181");
        Assert.Equal(Color.white, timer.color);
        string shown = host.Run("wait 70");

        Assert.StartsWith("Waking up in 02:59", timer.text);
        Assert.Equal(Color.red, timer.color);
        Assert.Contains("C A U T I O N", shown);
        Assert.Equal("You are waking up soon.", Shown("Tooltip"));
    }

    // The rules: with time above three minutes again the timer is white; at zero "Time to
    // wake up...", the timer text goes and the view widens until, past 150 degrees, the player
    // wakes: the end card tells "Time to wake up".
    [Fact]
    public void OutOfTimeTheViewWidensUntilThePlayerWakes()
    {
        var host = Dream();
        Text timer = GameHost.FindByName("TimerText").GetComponent<Text>();
        Camera view = PlayerScript.cam.GetComponent<Camera>();
        Console(host, "Timer Set 100");
        host.Run("wait 2");
        Assert.Equal(Color.red, timer.color);
        Console(host, "Timer Add 200");
        host.Run("wait 2");
        Assert.Equal(Color.white, timer.color);

        Console(host, "Timer Set 1");
        string shown = host.Run("wait 70");

        Assert.Contains("Time to wake up...", shown);
        Assert.Equal("", timer.text);
        Assert.True(view.fieldOfView > 60f);
        Assert.NotEqual(States.dead, PlayerScript.state);
        host.Run("wait 240");
        Assert.Equal(States.dead, PlayerScript.state);
        host.Run("wait " + TallyFrames);
        Assert.StartsWith("Time to wake up\n", Shown("EndText"));
    }

    // Falling off the labyrinth into the death trigger far below (the player is put just
    // above it) kills the player: once the tally is done (not before) the end card shows it (here
    // one weapon found), saves the new high score, gives a tip and offers Restart, which dreams a
    // new labyrinth unarmed. There a score no higher leaves the high score as it was, and Real
    // World wakes the player in the Town unarmed.
    [Fact]
    public void FallingOffTheLabyrinthEndsTheDreamWithATallyAndRestartDreamsAgain()
    {
        var host = Dream();
        PickUpARackWeapon(host);
        Put(new Vector3(200f, -285f, 200f));
        host.Run("wait 120");
        Assert.False(GameHost.FindByName("Buttons").activeInHierarchy);

        host.Run("wait " + TallyFrames);

        string tally = Shown("EndText");
        Assert.StartsWith("Killed by: The Labyrinth\n", tally);
        Assert.Contains("Foes defeated: 0", tally);
        Assert.Contains("Weapons Found: 75 x 1 = 75", tally);
        Assert.EndsWith("Total Score: 75 (New Highscore!)", tally);
        Assert.Equal(75, PlayerPrefs.GetInt("PlayerHighScore", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerHighScoreWeapons", 0));
        Assert.Contains(Shown("TipText").Substring("Tip: ".Length), DreamStatistics.gameplayTips);
        Assert.True(GameHost.FindByName("Restart").activeInHierarchy);
        Assert.False(GameHost.FindByName("Proceed").activeInHierarchy);

        Assert.Contains("[Scene] Dream", host.Run("click Restart"));
        Assert.Equal(-1, WeaponDatabase.weaponIdEquipped);
        host.Run("wait " + GrowFrames);
        Assert.True(GenerateMap.haltAllGeneration);
        PickUpARackWeapon(host);
        Put(new Vector3(200f, -285f, 200f));
        host.Run("wait " + TallyFrames);
        Assert.EndsWith("Total Score: 75", Shown("EndText"));
        Assert.Equal(75, PlayerPrefs.GetInt("PlayerHighScore", 0));

        Assert.Contains("[Scene] Town", host.Run("click RealWorld"));
        Assert.Equal(-1, WeaponDatabase.weaponIdEquipped);
    }

    // The rules of a victory (the Terror's "nothing" taken, here given by the console):
    // 4.5 s later the card counts the time left and the Terror, saves nothing for a console run,
    // offers only Proceed, which leads to the Proceed scene unarmed.
    [Fact]
    public void AVictoryOffersProceedAndAConsoleRunSavesNoHighScore()
    {
        var host = Dream();
        Console(host, "GiveWeapon 0");
        Console(host, "GiveItem 25 1");
        host.Run("wait 240");
        Assert.NotEqual(States.dead, PlayerScript.state);
        host.Run("wait 40");
        Assert.Equal(States.dead, PlayerScript.state);

        host.Run("wait " + TallyFrames);

        string tally = Shown("EndText");
        Assert.StartsWith("Completed in: 00:0", tally);
        Assert.Contains("Terror: 5000", tally);
        Assert.EndsWith("(Developer Console)", tally);
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerHighScore", 0));
        Assert.Contains(Shown("TipText").Substring("Tip: ".Length), DreamStatistics.gameplayTipsWin);
        Assert.False(GameHost.FindByName("Buttons").activeInHierarchy);
        Assert.Contains("[Scene] Proceed", host.Run("click Proceed"));
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(-1, WeaponDatabase.weaponIdEquipped);
    }

    // Stands before the weapon of the nearest rack and takes it (as
    // LabyrinthTests.PickingUpARackWeaponEquipsIt does).
    static void PickUpARackWeapon(GameHost host)
    {
        WeaponValues pickup = Object.FindObjectsOfType<WeaponValues>().OrderBy(w => w.transform.position.magnitude).First();
        Face(host, pickup.transform.position, Vector3.forward, 2.5f, pickup.transform.parent.parent.parent.position.y);
        host.Run("key E");
        Assert.Equal(1, DreamStatistics.weaponsFound);
    }
}
