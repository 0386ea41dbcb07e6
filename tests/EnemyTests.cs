using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Dreamer;

// The dream's enemies as the player meets them, with their timed bombs and eggs, and the player's
// blows on them. The player wakes at the labyrinth's centre facing north; an enemy of the dream's
// own tables is spawned on the piece to the south, the way the generator fills a piece, and its
// own scripts run. The player's defense is 10, so a hit of attack A takes A - 5.
public class EnemyTests
{
    // A slime hops toward the player and lobs slime balls; one hits him for its attack.
    [Fact]
    public void SlimeHopsToThePlayerAndItsSlimeBallHurtsHim()
    {
        var host = Dream();
        AISlime slime = Meet<AISlime>(host, Prefab<AISlime>());

        Assert.True(RunUntil(host, () => DreamStatistics.lastHitBy == "Slime", 1500));

        Assert.True(Vector3.Distance(slime.transform.position, PlayerObject.transform.position) < 5f);
        Assert.Equal(100 - (slime.GetComponent<Enemy>().attack - 5), Health);
    }

    // A red wisp keeps its distance; 9 s after it first sees the player it rings him
    // with six mines that burst, 1.75 s later, into one heat area burning with its attack: the
    // player standing in it is hurt by the fire and set burning.
    [Fact]
    public void RedWispRingsThePlayerWithMinesThatBurstIntoAFireArea()
    {
        var host = Dream();
        AIWisp wisp = Meet<AIWisp>(host, Prefab<AIWisp>("Red Wisp"));

        Assert.True(RunUntil(host, () => Object.FindObjectsOfType<FireMine>().Length > 0, 700));
        Assert.Equal(6, Object.FindObjectsOfType<FireMine>().Length);
        Assert.True(Vector3.Distance(wisp.transform.position, PlayerObject.transform.position) > 5f);

        Vector3[] landed = null;
        Assert.True(RunUntil(host, () =>
        {
            FireMine[] mines = Object.FindObjectsOfType<FireMine>();
            if (mines.Length == 0) return true;
            landed = mines.Select(m => m.transform.position).ToArray();
            return false;
        }, 110, 1));
        SpecialEffectWhileStanding fire = Object.FindObjectsOfType<SpecialEffectWhileStanding>().Single(s => s.name == "FireMineHeatArea");
        // The area is laid where the mines landed.
        foreach (Vector3 corner in fire.GetComponent<MeshFilter>().mesh.vertices)
            Assert.Contains(landed, m => (m - (fire.transform.position + corner)).magnitude < 0.5f);
        Assert.Equal("Red Wisp Fire", fire.nameOfObject);
        Assert.Equal(wisp.GetComponent<Enemy>().attack, fire.damage);
        Assert.Same(wisp.gameObject, fire.obj);
        // The player steps onto the area (if it did not open under him).
        Put(fire.transform.position + Vector3.up * 3f);
        Assert.True(RunUntil(host, () => DreamStatistics.lastHitBy == "Red Wisp Fire", 30, 1));
        Assert.Equal(100 - (wisp.GetComponent<Enemy>().attack - 5), Health);
        Assert.Equal(Effects.burned, PlayerScript.status);
    }

    // The rules: a wisp circling the player, who stands on the labyrinth's outer wall,
    // launches its mines over the void beyond; bursting with nothing below them, they open no
    // area, and volley after volley nothing throws.
    [Fact]
    public void MinesBurstingOverTheVoidOpenNoArea()
    {
        var host = Dream();
        Vector3 edge = Piece(100f, 0f).transform.position;
        Put(edge + new Vector3(5f, 9.5f, 0f));
        Object.Instantiate(Prefab<AIWisp>("Red Wisp"), edge + new Vector3(18f, 9f, 0f), Quaternion.identity);

        string shown = "";
        int volleys = 0;
        for (int i = 0; i < 900; i++)
        {
            bool flying = Object.FindObjectsOfType<FireMine>().Length > 0;
            shown += host.Run("wait 1");
            if (flying && Object.FindObjectsOfType<FireMine>().Length == 0) volleys++;
        }

        Assert.Equal(2, volleys);
        Assert.Null(GameHost.FindByName("FireMineHeatArea"));
        Assert.DoesNotContain("[Exception]", shown);
    }

    // An arachnid walks at the player, lays an egg that hatches into another
    // arachnid (one egg fewer to lay), and leaps at him; landed, they walk on and leap again.
    [Fact]
    public void ArachnidLaysAnEggThatHatchesAndLeapsAtThePlayer()
    {
        var host = Dream(21);
        AIArachnid spider = Meet<AIArachnid>(host, Prefab<AIArachnid>());

        Assert.True(RunUntil(host, () => Object.FindObjectsOfType<TimedEvent>().Length == 1, 900));
        Assert.True(spider.inRange);
        Assert.True(RunUntil(host, () => Object.FindObjectsOfType<AIArachnid>().Length == 2, 400));
        AIArachnid hatched = Object.FindObjectsOfType<AIArachnid>().Single(a => a != spider);
        Assert.True(hatched.inRange);
        Assert.Equal(spider.maxEggs - 1, hatched.maxEggs);

        Assert.True(RunUntil(host, () => DreamStatistics.lastHitBy == "Arachnid", 900));
        Assert.Equal(100 - (spider.GetComponent<Enemy>().attack - 5), Health);
        // Landed, neither stays frozen: each walks on (its body pinned) and leaps again (it falls
        // free), time after time.
        for (int round = 0; round < 3; round++)
            foreach (Rigidbody body in new[] { spider.GetComponent<Rigidbody>(), hatched.GetComponent<Rigidbody>() })
            {
                Assert.True(RunUntil(host, () => body.isKinematic, 900, 1));
                Assert.True(RunUntil(host, () => !body.isKinematic, 900, 1));
            }
    }

    // The rules: on the Terror's pit platforms a spider walking to the edge turns back
    // rather than step off (the flesh lies 14 below), and leaps at the player facing him.
    [Fact]
    public void AnArachnidTurnsFromALedgeAndLeapsFacingThePlayer()
    {
        var host = Dream();
        Console(host, "TransportPlayer TerrorPit");
        Put(new Vector3(0f, -155.6f, 40f));
        AIArachnid spider = Object.Instantiate(Prefab<AIArachnid>(), new Vector3(0f, -156f, 56f), Quaternion.identity).GetComponent<AIArachnid>();
        spider.maxEggs = 0;
        Rigidbody body = spider.GetComponent<Rigidbody>();
        Collider leap = spider.transform.Find("Hitboxes").GetChild(0).GetComponent<Collider>();
        host.Run("wait 1");

        Assert.True(RunUntil(host, () => !body.isKinematic && leap.enabled, 1200, 1));
        Assert.True(spider.transform.position.y > -157f);
        Assert.True(Vector3.Dot(spider.transform.forward, (PlayerObject.transform.position - spider.transform.position).normalized) > 0.95f, spider.transform.position + " " + spider.transform.forward + " P " + PlayerObject.transform.position);
    }

    // A golem 10 away walks up to the player while its slam cools down and punches him
    // for its full attack; once the slam is ready, the player stepping back 10 is slammed: its
    // shockwave reaches him for a third of its attack.
    [Fact]
    public void GolemWalksUpToPunchAndSlamsFromAfar()
    {
        var host = Dream();
        AIGolem golem = Meet<AIGolem>(host, Prefab<AIGolem>());
        int attack = golem.GetComponent<Enemy>().attack;

        Assert.True(RunUntil(host, () => DreamStatistics.lastHitBy == "Golem", 600));
        Assert.True(Vector3.Distance(golem.transform.position, PlayerObject.transform.position) < 5f);
        Assert.Equal(100 - (attack - 5), Health);

        host.Run("wait 200");
        int before = Health;
        Put(new Vector3(golem.transform.position.x, Standing, golem.transform.position.z - 10f));
        Assert.True(RunUntil(host, () => DreamStatistics.lastHitBy == "Golem Shockwave", 600));
        Assert.Equal(before - System.Math.Max(1, (int)System.Math.Round(attack / 3f) - 5), Health);
    }

    // A chest that rolls a mimic gives way to it, standing where the chest
    // stood; E startles it: it flees and throws timed bombs of its attack (and drops nothing);
    // after its ticks a bomb bursts, and the blast hurts the player beside it once, for the
    // attack less half his defense. After 8 s of flight the mimic settles back into a chest.
    [Fact]
    public void OpeningAMimicStartlesItIntoFleeingAndBombing()
    {
        var host = Dream(2);
        Vector3 was = new Vector3(3f, 0.975f, 0f);
        Object.Instantiate(Map.treasure, new Vector3(3f, 1f, 0f), Quaternion.identity).GetComponent<TreasureChest>().mimicChance = 1f;
        host.Run("wait 30");
        GameObject mimic = Object.FindObjectOfType<AIMimic>().gameObject;
        Assert.True((mimic.transform.position - was).magnitude < 0.01f);
        int attack = mimic.GetComponent<Enemy>().attack;
        Assert.Contains("'E' to open Treasure", Face(host, was, Vector3.right, 3f, 0f, 15f));

        host.Run("key E");
        Assert.Equal("Enemy", mimic.name);
        Assert.True(RunUntil(host, () => Object.FindObjectOfType<TimedEvent>() != null, 300));
        GameObject bomb = Object.FindObjectOfType<TimedEvent>().gameObject;
        Assert.Equal(attack, bomb.GetComponent<ColliderEffects>().damage);
        Assert.Equal("enemy", bomb.GetComponent<ColliderEffects>().chainString);
        Assert.True(RunUntil(host, () => bomb.transform.position.y > 3f, 60, 1));
        Assert.True(RunUntil(host, () => bomb.GetComponent<Rigidbody>().velocity.magnitude < 0.5f && bomb.transform.position.y < 2f, 120, 1));
        Vector3 at = bomb.transform.position;
        Put(at + new Vector3(2f, Standing - 0.5f, 0f));

        // At its last tick the bomb swells once, by a tenth, and bursts.
        float size = bomb.transform.localScale.x, swollen = size;
        Assert.True(RunUntil(host, () => { if (bomb != null) swollen = bomb.transform.localScale.x; return GameHost.FindByName("BombExplosion(Clone)") != null; }, 150, 1));
        Assert.Equal(size * 1.1f, swollen, 3);
        GameObject blast = GameHost.FindByName("BombExplosion(Clone)");
        Assert.True((blast.transform.position - at).magnitude < 0.5f);
        Assert.Equal(attack, blast.GetComponent<ColliderEffects>().damage);
        host.Run("wait 5");
        Assert.True(bomb == null);
        Assert.Equal(100 - (attack - 5), Health);
        host.Run("wait 10");
        Assert.Equal(100 - (attack - 5), Health);
        Assert.NotEqual(was, mimic.transform.position);
        Assert.DoesNotContain(Named("Item"), i => (i.transform.position - was).magnitude < 4f);

        Assert.True(RunUntil(host, () => mimic.name == "Treasure", 600));
    }

    // The Shadow Beast's shadow ball: hurt while it holds one (Enemy.cs:171), the beast drops
    // it; its burst on the floor beside the player hurts him (two thirds of the ball's twice the
    // beast's attack) as it shadows him.
    [Fact]
    public void TheDroppedShadowBallsBurstHurtsThePlayerItShadows()
    {
        var host = Dream(1);
        AIShadowBeast beast = ChargingBeast(host);
        GameHost.FindByName("ShadowBall(Clone)").transform.position = PlayerObject.transform.position + new Vector3(-4f, 2f, 0f);

        beast.HurtMethod();

        Assert.True(RunUntil(host, () => PlayerScript.status == Effects.shadowed, 60, 1));
        Assert.True(Health <= 100 - (Mathf.RoundToInt(beast.GetComponent<Enemy>().attack * 2 / 1.5f) - 5));
    }

    // The rules of a hurt: a ball the beast has thrown flies on; hurt as it sets off
    // under the floor, it makes that one move and comes up to attack where it ends.
    [Fact]
    public void AHurtShadowBeastLetsItsThrownBallFlyAndMakesOneMove()
    {
        var host = Dream(1);
        AIShadowBeast beast = ChargingBeast(host);
        beast.ShadowBallMethod(false);
        beast.HurtMethod();
        Assert.False(GameHost.FindByName("ShadowBall(Clone)").GetComponent<Rigidbody>().useGravity);

        Transform model = beast.transform.GetChild(0);
        Assert.True(RunUntil(host, () => model.localScale.y < 1f, 200, 1));
        beast.HurtMethod();
        Assert.True(RunUntil(host, () => model.localScale.y >= 1f, 400, 1));
        Vector3 risen = beast.transform.position;
        host.Run("wait 40");
        Assert.Equal(risen, beast.transform.position);
    }

    // Wakes the Shadow Beast (five engravings) and has it charge a shadow ball for a second.
    static AIShadowBeast ChargingBeast(GameHost host)
    {
        foreach (GameObject mark in Map.engravementList.Take(5)) mark.GetComponent<WallEngravement>().ActivateMark(true, true);
        AIShadowBeast beast = Object.FindObjectOfType<AIShadowBeast>();
        host.Run("wait 1");
        beast.ShadowBallMethod(true);
        host.Run("wait 60");
        return beast;
    }

    // Far from the labyrinth: a beast that finds no piece within 85 travels under the
    // player instead, and nothing throws.
    [Fact]
    public void AShadowBeastFarFromEveryPieceTravelsUnderThePlayer()
    {
        var host = Dream(1);
        Console(host, "TransportPlayer TerrorPit");
        host.Run("wait 30");
        Vector3 woke = PlayerObject.transform.position + new Vector3(20f, -5.4f, 0f);
        AIShadowBeast beast = Object.Instantiate(Map.MinibossList[0], woke, Quaternion.identity).GetComponent<AIShadowBeast>();

        string shown = "";
        Assert.True(RunUntil(host, () => { shown += host.Run("wait 1"); return beast.transform.GetChild(0).localScale.y >= 1f && beast.transform.position != woke; }, 400, 1));
        Vector3 under = beast.transform.position - PlayerObject.transform.position;
        under.y = 0f;
        Assert.True(under.magnitude < 3f);
        Assert.DoesNotContain("[Exception]", shown);
    }

    // In the Terror's pit the first hit wakes the Terror (its HUD shows, its eyes open,
    // the boss music plays); a hit that kills it drops item 25 before the player, and taking it
    // ends the dream in victory.
    [Fact]
    public void KillingTheTerrorDropsTheItemThatWinsTheDream()
    {
        var host = Dream(7);
        Console(host, "TransportPlayer TerrorPit");
        Console(host, "GiveWeapon 0");
        AITerror terror = Object.FindObjectOfType<AITerror>();
        Enemy body = terror.GetComponent<Enemy>();
        host.Run("wait 30");
        Assert.False(GameHost.FindByName("TerrorHud").activeSelf);
        Assert.True(RunUntil(host, () => Vector3.Distance(PlayerObject.transform.position, terror.transform.position) < 7f, 400, 10, "key W"));

        host.Run("key Mouse0 3");
        host.Run("wait 5");
        Assert.Equal(BossState.insight, terror.state);
        Assert.True(GameHost.FindByName("TerrorHud").activeSelf);
        Assert.Contains("clip=Boss Music  volume=1  playing=yes", host.Run("find AudioManager"));
        Assert.Equal(3000 - (10 + 10 - body.defense), body.health);
        Assert.All(terror.transform.Find("EyeballParent").Cast<Transform>(), eye => Assert.True(eye.gameObject.activeSelf));

        // The blow staggers it for 0.75 s (its opened eyes lift it a little); six of the
        // developers' 5000% attack items make the next blow, aimed up at it, kill it.
        Console(host, "GiveItem 10 6");
        host.Run("axis Mouse_Y 4 4");
        host.Run("key Mouse0 3");
        host.Run("wait 5");
        Assert.True(terror == null);
        ItemValues drop = Object.FindObjectsOfType<ItemValues>().Single(i => i.ItemID == 25);
        Assert.Equal(0f, GameHost.FindByName("FleshFloor").GetComponent<SpecialEffectWhileStanding>().damage);

        // The player comes to rest before he reaches for it.
        host.Run("wait 30");
        LookAt(host, drop.transform.position);
        Assert.Equal("'E' to interact with Item", GameHost.FindByName("InteractText").GetComponent<Text>().text);
        host.Run("key E");
        Assert.True(drop == null);
        host.Run("wait 300");
        DreamStatistics stats = GameHost.FindByName("MainControl").GetComponent<DreamStatistics>();
        Assert.True(stats.endCard.gameObject.activeSelf);
        Assert.True(stats.victoryVar);
        Assert.Same(stats.victorySprite, stats.endCard.sprite);
        host.Run("wait 400");
        Assert.StartsWith("Completed in: ", stats.endCard.transform.Find("EndText").GetComponent<Text>().text);
        Assert.True(stats.endCard.transform.Find("ButtonsWin").gameObject.activeSelf);
    }

    // With item 7: a Terror made edible, killed by the feaster, lies flattened to be
    // eaten; the dead boss settles its HUD and music once, so the inventory opened after its
    // death (which hides the HUD) finds nothing wrong.
    [Fact]
    public void AFlattenedDeadTerrorSettlesItsDeathOnce()
    {
        var host = Dream(7);
        Console(host, "TransportPlayer TerrorPit");
        Console(host, "GiveWeapon 0");
        Console(host, "GiveItem 7 1");
        AITerror terror = Object.FindObjectOfType<AITerror>();
        terror.GetComponent<Enemy>().edible = true;
        host.Run("wait 30");
        Assert.True(RunUntil(host, () => Vector3.Distance(PlayerObject.transform.position, terror.transform.position) < 7f, 400, 10, "key W"));
        host.Run("key Mouse0 3");
        host.Run("wait 5");
        Console(host, "GiveItem 10 6");
        host.Run("axis Mouse_Y 4 4");
        host.Run("key Mouse0 3");
        host.Run("wait 5");
        Assert.Equal(BossState.dead, terror.state);
        Assert.Equal(Enemy.DeathOptions.Flatten, terror.GetComponent<Enemy>().DeathOption);

        Assert.DoesNotContain("[Exception]", host.Run("key Q") + host.Run("wait 10"));
    }

    // The Terror's phases: a blow that leaves the Terror two thirds of its health bursts its
    // eyes, and 6 s later it hungers, its mouths out; a blow that leaves it less than half
    // takes the mouths away, and 6 s later it despairs: with the player standing still it dives
    // again and again, smashing the pit's floor pieces, and nothing throws.
    [Fact]
    public void TheTerrorHungersThenDespairsDivingAgainAndAgainWithoutAFault()
    {
        var host = Dream();
        Console(host, "TransportPlayer TerrorPit");
        Console(host, "GiveWeapon 0");
        AITerror terror = Object.FindObjectOfType<AITerror>();
        Transform mouths = terror.transform.Find("TeethParent");
        host.Run("wait 30");
        Assert.True(RunUntil(host, () => Vector3.Distance(PlayerObject.transform.position, terror.transform.position) < 7f, 400, 10, "key W"));
        host.Run("key Mouse0 3");
        host.Run("wait 5");
        Console(host, "GiveItem 10 2");
        host.Run("axis Mouse_Y 4 4");
        host.Run("key Mouse0 3");
        Assert.True(RunUntil(host, () => terror.state == BossState.hunger, 500));
        Assert.Equal(terror.numOfMouths, mouths.childCount);

        host.Run("key Mouse0 3");
        host.Run("wait 5");
        Assert.Equal(BossState.transition2, terror.state);
        Assert.Equal(0, mouths.childCount);
        Assert.True(RunUntil(host, () => terror.state == BossState.despair, 500));
        Transform pieces = GameHost.FindByName("IndividualLand").transform;
        int before = pieces.childCount;

        string shown = "";
        for (int i = 0; i < 60; i++) shown += host.Run("wait 20");

        Assert.True(pieces.childCount < before - 4);
        Assert.DoesNotContain("[Exception]", shown);
    }

    // The Ember Blade's blow takes its damage plus the player's attack, less the slime's
    // defense, and sets it burning; the burn finishes it, it shrinks away and counts as the
    // player's kill of a normal foe.
    [Fact]
    public void TheEmberBladesBurnKillsASlimeForTheKillCount()
    {
        var host = Dream();
        Console(host, "GiveWeapon 4");
        AISlime slime = Meet<AISlime>(host, Prefab<AISlime>());
        Enemy enemy = slime.GetComponent<Enemy>();
        Assert.True(RunUntil(host, () => Vector3.Distance(slime.transform.position, PlayerObject.transform.position) < 3f, 900, 15));

        LookAt(host, slime.transform.position);
        host.Run("key Mouse0 1");
        Assert.True(RunUntil(host, () => enemy.status == Enemy.StatusEffect.burned, 30, 1));
        Assert.Equal(60 - (11 + 10 - enemy.defense), enemy.health);
        Assert.True(enemy.transform.Find("EnemyBurningEffect(Clone)") != null);
        Assert.True(RunUntil(host, () => enemy.health <= 0, 30, 1));
        Assert.Equal(0, DreamStatistics.enemiesKilledNormal);
        Assert.True(RunUntil(host, () => slime == null, 60, 1));
        Assert.Equal(1, DreamStatistics.enemiesKilledNormal);
        Assert.Equal(0, DreamStatistics.enemiesKilledElite);
    }

    // The rules of enemy status effects: a spider's web holds a slime still for 2 s,
    // its web on it, then both go; the Frost Blade freezes it (a third of its speed; it does not
    // hop); a burn replaces a freeze (the freeze's slowing is undone, the burn doubles the speed),
    // and the freeze's effect object goes.
    [Fact]
    public void FrostHoldsASlimeStillUntilABurnReplacesIt()
    {
        var host = Dream();
        Console(host, "GiveWeapon 5");
        Enemy slime = Object.Instantiate(Prefab<AISlime>(), new Vector3(0f, 2f, -3f), Quaternion.identity).GetComponent<Enemy>();
        host.Run("wait 20");
        GameObject web = Object.Instantiate(Prefab<AIArachnid>().GetComponent<AIArachnid>().spiderWebObject, slime.transform.position, Quaternion.identity);
        host.Run("wait 2");
        Assert.Equal(Enemy.StatusEffect.webbed, slime.status);
        Assert.Equal(0f, slime.speedAI);
        Assert.NotNull(slime.transform.Find("EnemyWebbedEffect(Clone)"));
        Object.Destroy(web);
        Assert.True(RunUntil(host, () => slime.status == Enemy.StatusEffect.normal, 150, 1));
        host.Run("wait 1");
        Assert.Equal(1f, slime.speedAI);
        Assert.Null(slime.transform.Find("EnemyWebbedEffect(Clone)"));

        LookAt(host, slime.transform.position);
        host.Run("key Mouse0 1");
        Assert.True(RunUntil(host, () => slime.status == Enemy.StatusEffect.frozen, 30, 1));
        Assert.Equal(1f / 3f, slime.speedAI, 4);
        Assert.NotNull(slime.transform.Find("EnemyFreezingEffect(Clone)"));
        // Settled from the blow, it stays down for 3 s: a hop would lift it to some 3.
        float highest = 0f;
        for (int i = 0; i < 200; i++)
        {
            host.Run("wait 1");
            if (i >= 20) highest = System.Math.Max(highest, slime.transform.position.y);
        }
        Assert.True(highest < 1.5f);
        Assert.Equal(Enemy.StatusEffect.frozen, slime.status);

        Console(host, "GiveWeapon 4");
        LookAt(host, slime.transform.position);
        host.Run("key Mouse0 1");
        Assert.True(RunUntil(host, () => slime.status == Enemy.StatusEffect.burned, 30, 1));
        Assert.Equal(2f, slime.speedAI, 4);
        host.Run("wait 1");
        Assert.Null(slime.transform.Find("EnemyFreezingEffect(Clone)"));
    }

    // Death and loot: a blow that kills a mimic counts an elite kill, and a mimic always
    // leaves one item of the unique tier, never one of those kept out of finds.
    [Fact]
    public void AKilledMimicCountsAsAnEliteAndLeavesAUniqueItem()
    {
        var host = Dream();
        Console(host, "GiveWeapon 0");
        Console(host, "GiveItem 10 1");
        ItemDatabase items = GameHost.FindByName("MainControl").GetComponent<ItemDatabase>();
        var before = Object.FindObjectsOfType<ItemValues>().ToList();
        GameObject mimic = Object.Instantiate(Map.treasure.GetComponent<TreasureChest>().mimicEnemy, new Vector3(0f, 1f, 3f), Quaternion.identity);
        host.Run("wait 2");

        LookAt(host, mimic.transform.position);
        host.Run("key Mouse0 1");
        Assert.True(RunUntil(host, () => mimic == null, 30, 1));
        Assert.Equal(1, DreamStatistics.enemiesKilledElite);
        Assert.Equal(0, DreamStatistics.enemiesKilledNormal);
        ItemValues loot = Object.FindObjectsOfType<ItemValues>().Except(before).Single();
        Assert.Contains(items.itemsUnique, i => i.itemid == loot.ItemID);
        Assert.DoesNotContain(loot.ItemID, items.NoFindItemList);
    }
}
