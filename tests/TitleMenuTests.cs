using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The title menu (scene 0).
public class TitleMenuTests
{
    static bool Visible(string name) { return GameHost.FindByName(name).activeInHierarchy; }

    [Fact]
    public void PlayLoadsTheTown()
    {
        var host = new GameHost(1);
        host.Start(0);
        Assert.NotNull(Object.FindObjectOfType<TitleCameraScript>());

        string shown = host.Run("click Play");

        Assert.Contains("[Scene] Town", shown);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    // Quit only asks; No goes back to the title menu (not the pause menu); Yes quits the game.
    [Fact]
    public void QuitAsksFirstNoReturnsToTheTitleAndYesQuits()
    {
        var host = new GameHost(1);
        host.Start(0);

        host.Run("click Quit");
        Assert.True(Visible("QuitMenu"));
        Assert.False(Visible("TitleMenu"));
        Assert.False(Application.quitRequested);

        host.Run("click No");
        Assert.True(Visible("TitleMenu"));
        Assert.False(Visible("QuitMenu"));
        Assert.False(Visible("PauseMenu"));

        host.Run("click Quit");
        Assert.Contains("[Quit]", host.Run("click Yes"));
        Assert.True(Application.quitRequested);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    // Official Discord opens its address and stays on the title; Support Development lists the
    // three ways to donate, each opening its page, and its Back to top menu returns to the title.
    [Fact]
    public void DiscordOpensItsAddressAndSupportDevelopmentHasItsOwnMenu()
    {
        var host = new GameHost(1);
        host.Start(0);

        Assert.Contains("[OpenURL] https://discord.gg/", host.Run("click Official_Discord"));
        Assert.True(Visible("TitleMenu"));

        host.Run("click Support_Development");
        Assert.True(Visible("SupportMenu"));
        Assert.False(Visible("TitleMenu"));
        Assert.Contains("[OpenURL] https://www.patreon.com/EXAMPLE", host.Run("click Patreon"));
        Assert.Contains("[OpenURL] https://ko-fi.com/EXAMPLE", host.Run("click Ko-fi"));
        Assert.Contains("[OpenURL] https://www.paypal.me/EXAMPLE", host.Run("click Paypal"));

        host.Run("click Back_to_top_menu");
        Assert.True(Visible("TitleMenu"));
        Assert.False(Visible("SupportMenu"));
    }
}
