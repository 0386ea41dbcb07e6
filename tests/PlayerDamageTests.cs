using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Dreamer;

// What hurts the player in the dream: hazard floors and status effects with their
// overlay (a fatal fall and its card: DreamEndTests). The player's defense is 10: a hit of D
// takes D - 5, at least 1.
public class PlayerDamageTests
{
    // The flesh floor of the Terror's pit hurts whoever stands on it once a second, in its
    // name; the health bar slides out of its mask by the health lost.
    [Fact]
    public void FleshFloorHurtsEverySecond()
    {
        var host = Dream();
        Console(host, "TransportPlayer TerrorPit");
        host.Run("wait 30");
        Put(new Vector3(70f, -168f, 0f));

        Assert.True(RunUntil(host, () => DreamStatistics.lastHitBy == "Flesh", 120, 1));
        Assert.Equal(99, Health);
        host.Run("wait 130");
        Assert.Equal(97, Health);
        Assert.Equal(-0.03f * 300f, GameHost.FindByName("HealthBarTop").transform.localPosition.x, 2);
    }

    // A dying arachnid leaves its web: the player in it is hurt, webbed for 2 s (he cannot
    // walk, the webbed overlay covers his view), then freed and the overlay goes.
    [Fact]
    public void DyingArachnidsWebHoldsThePlayerUnderTheWebbedOverlay()
    {
        var host = Dream();
        Console(host, "GiveWeapon 0");
        Console(host, "GiveItem 10 1");
        AIArachnid spider = Meet<AIArachnid>(host, Prefab<AIArachnid>());
        Assert.True(RunUntil(host, () => Vector3.Distance(spider.transform.position, PlayerObject.transform.position) < 3f, 300));
        Player player = PlayerScript;
        Renderer overlay = player.cam.transform.Find("StatusOverlay").GetComponent<Renderer>();
        StatusEffectOverlayOptions looks = overlay.GetComponent<StatusEffectOverlayOptions>();
        Assert.False(overlay.gameObject.activeSelf);

        LookAt(host, spider.transform.position);
        host.Run("key Mouse0 1");
        Assert.True(RunUntil(host, () => player.status == Effects.webbed, 60, 1));
        Assert.True(spider == null);
        Assert.Equal("Arachnid Web", DreamStatistics.lastHitBy);
        Assert.Equal(100 - (15 - 5), Health);
        Assert.True(player.prohibitMovement);
        Assert.True(overlay.gameObject.activeSelf);
        Assert.Equal(looks.webbedMaterial.name, overlay.sharedMaterial.name);

        Vector3 at = PlayerObject.transform.position;
        host.Run("key W 60");
        Assert.Equal(at, PlayerObject.transform.position);
        Assert.True(RunUntil(host, () => player.status == Effects.normal, 90, 1));
        Assert.False(player.prohibitMovement);
        Assert.False(overlay.gameObject.activeSelf);
    }

    // A poison slime's ball hurts the player it hits and poisons him: "Poisoned!", and the
    // poison overlay covers his view.
    [Fact]
    public void APoisonSlimesBallPoisonsThePlayer()
    {
        var host = Dream();
        Meet<AISlime>(host, Prefab<AISlime>("Poison Slime"));
        Player player = PlayerScript;

        Assert.True(RunUntil(host, () => player.status == Effects.poison, 1500, 1));

        Assert.True(Health < 100);
        Assert.Equal("Poisoned!", GameHost.FindByName("Ability Notification(Clone)").transform.Find("Text").GetComponent<Text>().text);
        Renderer overlay = player.cam.transform.Find("StatusOverlay").GetComponent<Renderer>();
        Assert.Equal(overlay.GetComponent<StatusEffectOverlayOptions>().poisonMaterial.name, overlay.sharedMaterial.name);
    }

    // Status effects do not stack: while one lasts another is refused, except a burn, which
    // replaces a frost. The frost's own end, still pending, must not cut short the effect that
    // follows the burn.
    [Fact]
    public void ABurnThatEndsAFrostEarlyLeavesTheNextEffectItsFullTime()
    {
        var host = Dream();
        Player player = PlayerScript;

        player.ApplyStatusEffect(Effects.slow, 3f);
        host.Run("wait 30");
        player.ApplyStatusEffect(Effects.poison, 10f);
        Assert.Equal(Effects.slow, player.status);
        Assert.True(player.prohibitAttack);

        player.ApplyStatusEffect(Effects.burned, 1.5f);
        Assert.Equal(Effects.burned, player.status);
        Assert.False(player.prohibitAttack);
        player.ApplyStatusEffect(Effects.poison, 10f);
        Assert.Equal(Effects.burned, player.status);

        Assert.True(RunUntil(host, () => player.status == Effects.normal, 100, 1));
        player.ApplyStatusEffect(Effects.webbed, 2f);
        host.Run("wait 90");
        Assert.Equal(Effects.webbed, player.status);
        Assert.True(RunUntil(host, () => player.status == Effects.normal, 60, 1));
    }
}
