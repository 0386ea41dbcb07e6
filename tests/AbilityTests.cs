using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Dreamer;

// The abilities items give the player, on hits, kills, hurts and over time. Items come
// from the developer console ("GiveItem ID N"), as from N pickups.
public class AbilityTests
{
    // Echo Barrier (item 9): when a foe hurts the player (here the Terror's touch, through its
    // hurt hook), a barrier homes in on it and strikes it for twice the player's attack.
    // Twenty of them make the chance whole at the item's 5%.
    [Fact]
    public void EchoBarrierStrikesBackAtTheTerrorThatTouchedThePlayer()
    {
        var host = Dream(3);
        Console(host, "TransportPlayer TerrorPit");
        Console(host, "GiveItem 9 20");
        Enemy terror = Object.FindObjectOfType<AITerror>().GetComponent<Enemy>();
        host.Run("wait 30");
        Assert.Null(Object.FindObjectOfType<EchoBarrier>());

        Assert.True(RunUntil(host, () => DreamStatistics.lastHitBy == "Terror", 600, 5, "key W"));
        Assert.True(RunUntil(host, () => Object.FindObjectOfType<EchoBarrier>() != null, 5, 1));
        EchoBarrier barrier = Object.FindObjectOfType<EchoBarrier>();
        Assert.Same(terror.gameObject, barrier.target);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "Echo Barrier activated!");

        Assert.True(RunUntil(host, () => barrier == null, 120, 1));
        Assert.Equal(3000 - (2 * Stats.final[2] - terror.defense), terror.health);
    }

    // Unstable Aura (item 30): a blow on one foe sends a bolt to every other live foe within 30
    // for the aura's share of the blow, whatever their number: the same to each.
    [Fact]
    public void UnstableAuraStrikesEveryNearbyFoeForTheSameShare()
    {
        var host = Dream();
        Console(host, "GiveWeapon 0");
        Console(host, "GiveItem 30 1");
        GameObject prefab = Prefab<AISlime>();
        Enemy struck = Object.Instantiate(prefab, new Vector3(0f, 2f, -3f), Quaternion.identity).GetComponent<Enemy>();
        Enemy[] others =
        {
            Object.Instantiate(prefab, new Vector3(-10f, 2f, -10f), Quaternion.identity).GetComponent<Enemy>(),
            Object.Instantiate(prefab, new Vector3(10f, 2f, -10f), Quaternion.identity).GetComponent<Enemy>(),
        };
        host.Run("wait 20");

        LookAt(host, struck.transform.position);
        host.Run("key Mouse0 1");
        Assert.True(RunUntil(host, () => struck.health < 60, 30, 1));
        host.Run("wait 2");
        int blow = 60 - struck.health;
        int share = (int)System.Math.Ceiling(blow * PlayerObject.GetComponent<PlayerItemManager>().abilityValues[15, 0] / 100f);
        Assert.True(share > 0);
        Assert.Equal(new[] { 60 - share, 60 - share }, others.Select(e => e.health).ToArray());
    }

    // On a kill: Fiery Essence (item 12) blasts the foes around the corpse for the player's
    // attack plus 2 a stack; Spider Egg (item 32) hatches a spider a stack from it.
    [Fact]
    public void AKillBlastsTheFoesAroundAndHatchesSpidersFromTheCorpse()
    {
        var host = Dream();
        Console(host, "GiveWeapon 4");
        Console(host, "GiveItem 12 1");
        Console(host, "GiveItem 32 3");
        GameObject prefab = Prefab<AISlime>();
        Enemy struck = Object.Instantiate(prefab, new Vector3(0f, 2f, -3f), Quaternion.identity).GetComponent<Enemy>();
        Enemy near = Object.Instantiate(prefab, new Vector3(0f, 2f, -9f), Quaternion.identity).GetComponent<Enemy>();
        host.Run("wait 20");

        LookAt(host, struck.transform.position);
        host.Run("key Mouse0 1");
        Assert.True(RunUntil(host, () => GameHost.FindByName("Explosion(Clone)") != null, 90, 1));
        Assert.True(struck == null);
        Assert.Equal(13f, GameHost.FindByName("Explosion(Clone)").GetComponent<SphereCollider>().radius);
        host.Run("wait 2");
        Assert.Equal(60 - (Stats.final[2] + 2 - near.defense), near.health);
        Assert.Equal(3, Object.FindObjectsOfType<AIArachnid>().Count(a => a.hatchling));
    }

    // Vulture Brain (item 7): a slime killed lies flattened, and E on it eats it for a tenth of
    // its health; it counts as the player's kill. Broken Fang (item 6), ten of them: a blow
    // heals all the damage it dealt, up to the player's maximum.
    [Fact]
    public void AFlattenedSlimeIsEatenForHealthAndFangsHealOnBlows()
    {
        var host = Dream();
        Console(host, "GiveWeapon 0");
        Console(host, "GiveItem 0 4");
        Console(host, "GiveItem 7 1");
        Console(host, "GiveItem 10 1");
        host.Run("wait 1");
        Assert.Equal(120, Stats.final[0]);
        Assert.Equal(100, Health);
        GameObject prefab = Prefab<AISlime>();
        Enemy slime = Object.Instantiate(prefab, new Vector3(0f, 2f, -3f), Quaternion.identity).GetComponent<Enemy>();
        host.Run("wait 20");

        LookAt(host, slime.transform.position);
        host.Run("key Mouse0 1");
        Assert.True(RunUntil(host, () => slime.canBeEaten, 90, 1));
        Assert.True(slime.transform.localScale.y < slime.edibleScaleY);
        LookAt(host, slime.transform.position);
        Assert.Equal("'E' to consume enemy", GameHost.FindByName("InteractText").GetComponent<Text>().text);
        host.Run("key E");
        host.Run("wait 1");
        Assert.True(slime == null);
        Assert.Equal(106, Health);
        Assert.Equal(1, DreamStatistics.enemiesKilledNormal);

        Console(host, "GiveItem 6 10");
        Enemy next = Object.Instantiate(prefab, new Vector3(0f, 2f, -3f), Quaternion.identity).GetComponent<Enemy>();
        host.Run("wait 20");
        LookAt(host, next.transform.position);
        host.Run("key Mouse0 1");
        Assert.True(RunUntil(host, () => next.health <= 0, 30, 1));
        Assert.Equal(120, Health);
    }

    // Infinity Gauntlet (item 24): taken, it wipes out half the labyrinth's pieces, once.
    [Fact]
    public void InfinityGauntletWipesOutHalfTheLabyrinthOnce()
    {
        var host = Dream();
        int pieces = GameObject.FindGameObjectsWithTag("Mappiece").Length;

        Console(host, "GiveItem 24 1");
        host.Run("wait 2");
        int left = GameObject.FindGameObjectsWithTag("Mappiece").Length;
        // Half of them are picked; a picked piece takes the pieces it holds along.
        Assert.InRange(left, pieces / 3, pieces - pieces / 2);

        Console(host, "GiveItem 24 1");
        host.Run("wait 2");
        Assert.Equal(left, GameObject.FindGameObjectsWithTag("Mappiece").Length);
    }

    // Tom's Hat (item 31): the player, weaponless and three times as tough, runs on by himself
    // and flattens the foe he runs into at once; it counts as his kill.
    [Fact]
    public void TomsHatRunsThePlayerOverASlime()
    {
        var host = Dream();
        Console(host, "GiveWeapon 0");
        Console(host, "GiveItem 31 1");
        host.Run("wait 1");
        Assert.Equal(-1, WeaponDatabase.weaponIdEquipped);
        Assert.Equal(30, Stats.final[3]);
        Enemy slime = Object.Instantiate(Prefab<AISlime>(), new Vector3(0f, 2f, -4f), Quaternion.identity).GetComponent<Enemy>();
        host.Run("wait 2");

        LookAt(host, slime.transform.position);
        Assert.True(RunUntil(host, () => slime.health <= 0, 30, 1));
        Assert.True(slime.health < -9000);
        Assert.True(RunUntil(host, () => slime == null, 60, 1));
        Assert.Equal(1, DreamStatistics.enemiesKilledNormal);
        Assert.True(PlayerObject.transform.position.z < -6f);
    }
}
