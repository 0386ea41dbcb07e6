using System.Linq;
using UnityEngine;
using Xunit;
using static Dreamer;

// The small visual helpers as the dream uses them. In the Terror's pit: the acid flesh
// scrolls (textureManipulation), the walls redden and the pit's particles start once the Terror
// wakes, its HUD profile pulses (ScaleLerping), and a blow's impact particles remove themselves
// (AutoDestroy). The lights, tints and upright flames of the town and the dream.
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

    // In the town the lamp flickers down for 0.1 s now and then (LightFlicker), each townsperson
    // wears a tint of their own (ChangeMaterial, once, then off), and the weapon light is on. In
    // the dream its light brightens and dims between 0.2 and 0.6 at 0.25 a second (LightGradual),
    // the altar's glow turns (AutoRotate), a wisp's flame stays upright while the wisp turns to face the player (Static), and on a
    // ladder, the weapon camera off, the weapon light goes out (DisableWithWeaponVisual).
    [Fact]
    public void LightsFlickerAndPulseTintsHoldFlamesStandAndTheWeaponLightFollowsItsCamera()
    {
        var host = new GameHost(1);
        host.Start(1);
        Light lamp = GameHost.FindByName("Lamp").GetComponent<Light>();
        Assert.True(RunUntil(host, () => lamp.intensity == 0.4f, 200, 1));
        Assert.True(RunUntil(host, () => lamp.intensity == 1.5f, 7, 1));
        ChangeMaterial[] tints = Object.FindObjectsOfType<ChangeMaterial>();
        Assert.Equal(7, tints.Length);
        Assert.All(tints, t => Assert.Equal(t.col, t.GetComponent<Renderer>().material.color));
        Assert.All(tints, t => Assert.False(t.enabled));
        Assert.Equal(7, tints.Select(t => t.col).Distinct().Count());
        Assert.True(GameHost.FindByName("Weapon Light").GetComponent<Light>().enabled);

        host = Dream();
        Light sky = GameHost.FindByName("Dream Light").GetComponent<Light>();
        Transform glow = GameHost.FindByName("AltarGlow").transform;
        float glowAt = glow.eulerAngles.y;
        var seen = new System.Collections.Generic.List<float>();
        for (int i = 0; i < 240; i++)
        {
            host.Run("wait 1");
            seen.Add(sky.intensity);
        }
        Assert.All(seen.Zip(seen.Skip(1), (a, b) => System.Math.Abs(b - a)), step => Assert.Equal(0.25f / 60f, step, 4));
        Assert.InRange(seen.Min(), 0.19f, 0.21f);
        Assert.InRange(seen.Max(), 0.59f, 0.61f);
        // Over those 4 s the altar's glow turned 180 degrees about y (AutoRotate).
        Assert.Equal(180f, (glow.eulerAngles.y - glowAt + 360f) % 360f, 0);

        AIWisp wisp = Object.Instantiate(Prefab<AIWisp>("Red Wisp"), new Vector3(-3f, 3f, -3f), Quaternion.identity).GetComponent<AIWisp>();
        Assert.True(RunUntil(host, () => wisp.transform.forward.x > 0.3f, 60, 1));
        Assert.True(Vector3.Distance(wisp.transform.Find("Flame").forward, Vector3.up) < 0.001f);

        Transform ladder = Named("Ladder")[0].transform;
        Light weaponLight = GameHost.FindByName("Weapon Light").GetComponent<Light>();
        Assert.True(weaponLight.enabled);
        Face(host, ladder.position, ladder.forward, 1.7f, ladder.position.y - Standing);
        host.Run("wait 5");
        Assert.Equal(States.climbing, PlayerScript.state);
        Assert.False(weaponLight.enabled);
    }
}
