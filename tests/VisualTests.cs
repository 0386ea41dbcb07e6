using System.Linq;
using UnityEngine;
using Xunit;
using static EnemyKit;

// Job 38: the small visual helpers as the dream uses them. In the Terror's pit: the acid flesh
// scrolls (textureManipulation), the walls redden and the pit's particles start once the Terror
// wakes, its HUD profile pulses (ScaleLerping), and a blow's impact particles remove themselves
// (AutoDestroy).
public class VisualTests
{
    [Fact]
    public void TheTerrorsPitComesAliveWhenTheTerrorWakes()
    {
        var host = Dream();
        Console(host, "TransportPlayer TerrorPit");
        Console(host, "GiveWeapon 0");
        Material acid = GameHost.FindByName("Acidic Flesh").GetComponent<Renderer>().material;
        Renderer wall = GameHost.FindByName("PitWall").GetComponent<Renderer>();
        GameObject particles = GameHost.FindByName("Terror's Pit").transform.Find("Particles").gameObject;
        float acidAt = acid.mainTextureOffset.y, wallRed = wall.material.color.r;
        host.Run("wait 60");
        Assert.Equal(acidAt + 0.5f / 15f, acid.mainTextureOffset.y, 3);
        Assert.Equal(wallRed, wall.material.color.r);
        Assert.False(particles.activeSelf);

        AITerror terror = Object.FindObjectOfType<AITerror>();
        Assert.True(RunUntil(host, () => Vector3.Distance(PlayerObject.transform.position, terror.transform.position) < 7f, 400, 10, "key W"));
        host.Run("key Mouse0 1");
        Assert.True(RunUntil(host, () => GameHost.FindByName("SwordImpact(Clone)") != null, 10, 1));
        Assert.Equal(BossState.insight, terror.state);

        Transform profile = GameHost.FindByName("TerrorProfile").transform;
        Vector3 size = profile.localScale;
        host.Run("wait 10");
        Assert.True(particles.activeSelf);
        Assert.NotEqual(size, profile.localScale);
        Assert.InRange(profile.localScale.x, 1f, 1.6f);
        host.Run("wait 30");
        Assert.Null(GameHost.FindByName("SwordImpact(Clone)"));
        Assert.True(wall.material.color.r > wallRed);
    }
}
