using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleMenuTests
{
    [Fact]
    public void PlayLoadsTheTownWithItsPlayer()
    {
        var host = new GameHost(1);
        host.Start(0);
        Assert.NotNull(Object.FindObjectOfType<TitleCameraScript>());

        string shown = host.Run("click Play");

        Assert.Contains("[Scene] Town", shown);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        GameObject player = GameHost.FindByName("Player");
        Assert.NotNull(player);
        Assert.True(player.activeInHierarchy);
        Assert.NotNull(player.GetComponent<Player>());
    }
}
