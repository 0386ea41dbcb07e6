using System.Linq;
using UnityEngine;
using Xunit;
using static Dreamer;

// The dream labyrinth (scene 2) and what fills it: generation and the "Falling asleep"
// caption, ladders, chests, weapon racks, wall engravings and the Shadow Beast they wake, the
// altar core.
public class LabyrinthTests
{
    // The caption shows while the labyrinth grows; once it halts the caption goes and the
    // map holds its pieces, the altar with its core on the tower, chests, racks, enemies, the six
    // engravings and the merged wall sections.
    [Fact]
    public void TheDreamGrowsAFilledLabyrinthBehindTheFallingAsleepCaption()
    {
        var host = new GameHost(3);
        host.Start(2);
        Assert.Equal("Falling asleep", Shown("GeneratingText"));
        Assert.False(GenerateMap.haltAllGeneration);

        string shown = host.Run("wait " + GrowFrames);

        Assert.Contains("Canvas/GeneratingText: (hidden)", shown);
        Assert.True(GenerateMap.haltAllGeneration);
        Assert.False(GameHost.FindByName("Loading").activeInHierarchy);
        Assert.True(Generator.allPieces.Count > 200);
        GameObject altar = GameHost.FindByName("Altar");
        Assert.Equal("AltarTower", altar.transform.parent.parent.name);
        Assert.Equal(3 * Generator.height + 0.39f, altar.transform.position.y, 2);
        Assert.Contains(Named("Item"), item => (item.transform.position - altar.transform.position - new Vector3(0, 3.52f, 0)).magnitude < 0.01f);
        Assert.NotEmpty(Object.FindObjectsOfType<TreasureChest>());
        Assert.NotEmpty(Object.FindObjectsOfType<WeaponRack>());
        Assert.Contains(Object.FindObjectsOfType<Enemy>(), e => e.enemyTier == Enemy.etier.normal);
        Assert.Equal(6, Map.engravementList.Count);
        Assert.NotEmpty(Generator.allWallSectionParents);
        Assert.All(Generator.allWalls.Where(w => w != null && !w.name.Contains("Ceiling")), w => Assert.False(w.GetComponent<Renderer>().enabled));
    }

    // Walking into the ladder of a chamber's shaft grabs it: the player climbs (no
    // gravity, the weapon camera off, the ladder hands out) and W takes it up at 8 a second.
    [Fact]
    public void WalkingIntoALadderClimbsIt()
    {
        var host = Dream();
        Transform ladder = Named("Ladder")[0].transform;
        Face(host, ladder.position, ladder.forward, 1.7f, ladder.position.y - Standing);
        host.Run("wait 1");
        Assert.Equal(States.climbing, PlayerScript.state);
        float before = PlayerObject.transform.position.y;

        host.Run("key W 30");

        Assert.Equal(States.climbing, PlayerScript.state);
        Assert.Equal(before + 4f, PlayerObject.transform.position.y, 1);
        Assert.False(PlayerObject.GetComponent<Rigidbody>().useGravity);
        Assert.False(GameHost.FindByName("WeaponCam").GetComponent<Camera>().enabled);
        Assert.True(GameHost.FindByName("LadderHandL").activeInHierarchy);
        Assert.True(GameHost.FindByName("LadderHandR").activeInHierarchy);
    }

    // Holding W from the start walks up the tower's first flight, its 0.5 steps ridden
    // by the player's rounded foot, to its top step, 8.75 up (a jump reaches the next floor).
    [Fact]
    public void HoldingWWalksUpTheTowersStairs()
    {
        var host = Dream(3);

        host.Run("key W 120");

        Assert.Equal(8.75f + 1f, PlayerObject.transform.position.y, 2);
    }

    // E on a chest opens it: it turns black and drops one item 3 above it, of the tier its
    // distance from the player gives (near the centre: a common item).
    [Fact]
    public void OpeningAChestDropsAnItemOfItsTier()
    {
        var host = Dream();
        TreasureChest chest = Object.FindObjectsOfType<TreasureChest>()
            .Where(c => Mathf.Abs(c.transform.position.y - 1f) < 0.01f)
            .OrderBy(c => c.transform.position.magnitude).First();
        Assert.True(chest.transform.position.magnitude < 0.3f * Generator.size);
        Vector3 at = chest.transform.position;

        Assert.Contains("'E' to open Treasure", Face(host, at, Vector3.forward, 3f, at.y - 1f, 20f));
        host.Run("key E");

        Assert.True(chest.opened);
        Assert.Equal(Color.black, chest.GetComponent<Renderer>().material.color);
        GameObject item = Named("Item").Single(i => (i.transform.position - at - Vector3.up * 3f).magnitude < 0.01f);
        ItemDatabase idb = Object.FindObjectOfType<ItemDatabase>();
        Assert.Contains(idb.itemsCommon, common => common.itemid == item.GetComponent<ItemValues>().ItemID);
        host.Run("wait 1");
        Assert.Equal("", Shown("InteractText"));
    }

    // E on the weapon of a chamber's rack equips it: its object under "Weapon Placement"
    // shows, the HUD names it, it counts as found and the pickup is gone.
    [Fact]
    public void PickingUpARackWeaponEquipsIt()
    {
        var host = Dream();
        WeaponValues pickup = Object.FindObjectsOfType<WeaponValues>()[0];
        int id = pickup.weaponID;
        Transform cell = pickup.transform.parent.parent.parent;

        Assert.Contains("'E' to pick up weapon", Face(host, pickup.transform.position, Vector3.forward, 2.5f, cell.position.y));
        host.Run("key E");

        Assert.Equal(id, WeaponDatabase.weaponIdEquipped);
        GameObject weapon = GameHost.FindByName("Weapon Placement").transform.GetChild(id).gameObject;
        Assert.True(weapon.activeSelf);
        host.Run("wait 1");
        Assert.Equal(weapon.GetComponent<WeaponControl>().weaponName, Shown("Weapon Name"));
        Assert.Equal(1, DreamStatistics.weaponsFound);
        Assert.True(pickup == null);
    }

    // E on a wall engraving examines it: it is lit (activated, its collider off, counted on
    // MapData) and "The labyrinth trembles."
    [Fact]
    public void ExaminingAnEngravingMakesTheLabyrinthTremble()
    {
        var host = Dream();
        Transform mark = Map.engravementList[0].transform;

        Assert.Contains("'E' to examine the marking", Face(host, mark.position, -mark.forward, 3f, mark.parent.parent.position.y));
        string shown = host.Run("key E");

        Assert.Contains("The labyrinth trembles.", shown);
        Assert.True(mark.GetComponent<WallEngravement>().activated);
        Assert.False(mark.GetComponent<Collider>().enabled);
        Assert.Equal(1, Map.activatedEngravements);
    }

    // Taking the core above the altar on the tower's peak disturbs the labyrinth: its
    // pieces start to go, and 3 s later (not before) "C a u t i o n" and the altar bursts; all go
    // but the tower's, where the player stands. Woken in the town, Jimmy tells of it; the next
    // dream starts undisturbed.
    [Fact]
    public void TakingTheAltarCoreDisturbsTheLabyrinth()
    {
        var host = Dream();
        GameObject altar = GameHost.FindByName("Altar");
        GameObject core = Named("Item").Single(i => (i.transform.position - altar.transform.position).magnitude < 4f);
        int id = core.GetComponent<ItemValues>().ItemID;
        int pieces = GameObject.FindGameObjectsWithTag("Mappiece").Length;

        Face(host, core.transform.position, Vector3.forward, 3f, altar.transform.parent.position.y, -20f);
        host.Run("key E");

        Assert.True(core == null);
        Assert.Equal(1, Object.FindObjectOfType<ItemDatabase>().itemStacks[id]);
        Assert.True(PlayerSpecialAbilities.labyrinthWasDisturbed);
        Assert.DoesNotContain("C a u t i o n", host.Run("wait 170"));
        Assert.Contains("C a u t i o n", host.Run("wait 15"));
        Assert.Equal("You've disturbed the Labyrinth...", Shown("Tooltip"));
        Assert.True(altar == null);
        Assert.True(GameObject.FindGameObjectsWithTag("Mappiece").Length < pieces);
        float standing = PlayerObject.transform.position.y;
        host.Run("wait 600");
        GameObject[] left = GameObject.FindGameObjectsWithTag("Mappiece");
        Assert.Equal(4, left.Length);
        Assert.All(left, p => Assert.Equal("AltarTower", p.transform.parent.name));
        Assert.Equal(standing, PlayerObject.transform.position.y, 1);

        host.Run("key P");
        host.Run("click Pinch_Yourself");
        host.Run("click Yes");
        host.Run("key W 30");
        host.Run("key D 15");
        Assert.Contains("Wait a second...", host.Run("key E"));
        foreach (string step in new[] { "wait 10", "key E", "wait 20", "key E", "key S 30", "key A 30", "key E" }) host.Run(step);
        Assert.Contains("[Scene] Dream", host.Run("wait 80"));
        Assert.False(PlayerSpecialAbilities.labyrinthWasDisturbed);
    }

    // The rules: until generation halts the caption cycles its dots while the timer, the
    // player's walking and the developer console wait; after it, they run.
    [Fact]
    public void UntilTheLabyrinthHaltsOnlyTheCaptionMoves()
    {
        var host = new GameHost(3);
        host.Start(2);
        Vector3 start = PlayerObject.transform.position;

        host.Run("key W 20");
        host.Run("key BackQuote");

        Assert.StartsWith("Falling asleep.", Shown("GeneratingText"));
        Assert.Equal("Waking up in 20:00.00", Shown("TimerText"));
        Assert.Equal(start.z, PlayerObject.transform.position.z);
        Assert.False(MainControl.consoleOpen);

        host.Run("wait " + GrowFrames);
        host.Run("key W 20");

        Assert.True(PlayerObject.transform.position.z > start.z + 2f);
        Assert.NotEqual("Waking up in 20:00.00", Shown("TimerText"));
    }

    // The rules of the filling: every piece gets one ceiling a storey up, unless it is
    // open to the sky or another piece stands over it (the tower's flights); the console's
    // treasure rerun never puts a second chest on a normal piece that holds one on its floor.
    [Fact]
    public void EachPieceGetsOneCeilingUnlessOpenOrCoveredAndTreasureNeverDoubles()
    {
        var host = Dream();
        GenerateMap gm = Generator;
        foreach (GameObject piece in gm.allPieces)
        {
            GeneratedPieceData data = piece.GetComponent<GeneratedPieceData>();
            Vector3 at = piece.transform.position;
            bool covered = gm.allPieces.Any(o => o != piece && Mathf.Abs(o.transform.position.x - at.x) < 1f
                && Mathf.Abs(o.transform.position.z - at.z) < 1f && o.transform.position.y > at.y && o.transform.position.y <= at.y + 15f);
            if (data.preventCeiling || covered)
                Assert.Null(data.respectiveCeiling);
            else
                Assert.True((at + Vector3.up * gm.height - data.respectiveCeiling.transform.position).magnitude < 0.01f);
        }
        Assert.Contains(gm.allPieces, p => p.GetComponent<GeneratedPieceData>().preventCeiling == false
            && p.transform.position.x == 0f && p.transform.position.y == 0f && p.transform.position.z == 20f
            && p.GetComponent<GeneratedPieceData>().respectiveCeiling == null);
        int chests = Object.FindObjectsOfType<TreasureChest>().Length;

        Console(host, "RespawnTreasures");

        TreasureChest[] after = Object.FindObjectsOfType<TreasureChest>();
        Assert.True(after.Length > chests);
        var onFloors = after.Where(c => gm.allPieces.Any(p => !p.GetComponent<GeneratedPieceData>().SpecialPiece && (p.transform.position + Vector3.up - c.transform.position).magnitude < 0.01f)).ToList();
        Assert.Equal(onFloors.Count, onFloors.Select(c => c.transform.position).Distinct().Count());
    }

    // The rules: on the ladder the view turns at most 120 degrees from where it was
    // grabbed and the hold follows the ladder's face; S climbs down; Space leaps off, away from
    // the ladder and up, with gravity back.
    [Fact]
    public void OnALadderTheViewIsHeldAndSpaceLeapsOff()
    {
        var host = Dream();
        Transform ladder = Named("Ladder")[0].transform;
        Face(host, ladder.position, ladder.forward, 1.7f, ladder.position.y - Standing);
        host.Run("wait 1");
        float grabbed = PlayerObject.transform.eulerAngles.y;

        host.Run("axis Mouse_X " + (180f / PlayerScript.mouseSensitivity).ToString(System.Globalization.CultureInfo.InvariantCulture) + " 1");
        Assert.Equal((grabbed + 120f) % 360f, PlayerObject.transform.eulerAngles.y, 1);
        Assert.Equal(States.climbing, PlayerScript.state);

        float before = PlayerObject.transform.position.y;
        host.Run("key S 15");
        Assert.Equal(before - 2f, PlayerObject.transform.position.y, 1);

        host.Run("key Space");
        host.Run("wait 1");
        Rigidbody body = PlayerObject.GetComponent<Rigidbody>();
        Assert.Equal(States.normal, PlayerScript.state);
        Assert.True(body.useGravity);
        Assert.True(Vector3.Dot(body.velocity, -ladder.forward) > 9f);
        Assert.True(body.velocity.y > 5f);
    }

    // The rules: past the ladder's top the hold ends and W walks the player out of the
    // shaft onto the floor of the piece the chamber grew from.
    [Fact]
    public void ClimbingPastTheTopStepsOutOntoTheFloor()
    {
        var host = Dream();
        Transform ladder = Named("Ladder")[0].transform;
        float top = ladder.position.y + ladder.localScale.y / 2f;
        Face(host, ladder.position + Vector3.up * (top - 4f - ladder.position.y), ladder.forward, 1.7f, top - 4f - Standing);
        host.Run("wait 1");
        Assert.Equal(States.climbing, PlayerScript.state);

        host.Run("key W 90");

        Assert.Equal(States.normal, PlayerScript.state);
        Vector3 at = PlayerObject.transform.position;
        Assert.Equal(top + 1.375f, at.y, 1);
        Assert.True(Vector3.Dot(at - ladder.position, ladder.forward) > 3f);
    }

    // The rules: a chest's colour and drop follow its distance over the map size (grey
    // common, red uncommon, blue rare, yellow unique), never an item kept out of chests; a chest
    // that rolled a mimic gave way to one that stands on its floor.
    [Fact]
    public void ChestTiersFollowDistance()
    {
        var host = Dream(7, false);
        Assert.Equal(2, Object.FindObjectsOfType<AIMimic>().Count(m => Mathf.Abs(m.transform.position.y - 0.975f) < 0.01f));
        ItemDatabase idb = Object.FindObjectOfType<ItemDatabase>();
        Vector3 start = PlayerObject.transform.position;
        TreasureChest[] chests = Object.FindObjectsOfType<TreasureChest>();
        foreach (TreasureChest c in chests)
        {
            float ratio = Vector3.Distance(c.transform.position, start) / Generator.size;
            Color expected = ratio >= 0.85f ? Color.yellow : ratio >= 0.6f ? Color.blue : ratio >= 0.3f ? Color.red : Color.grey;
            Assert.Equal(expected, c.GetComponent<Renderer>().material.color);
        }
        TreasureChest far = chests.Where(c => Mathf.Abs(c.transform.position.y - 1f) < 0.01f)
            .OrderBy(c => c.transform.position.magnitude).Last();
        Assert.True(Vector3.Distance(far.transform.position, start) >= 0.6f * Generator.size);

        Face(host, far.transform.position, Vector3.forward, 3f, 0f, 20f);
        host.Run("key E");

        int id = Named("Item").Single(i => (i.transform.position - far.transform.position).magnitude < 3.5f).GetComponent<ItemValues>().ItemID;
        Assert.Contains(idb.itemsRare.Concat(idb.itemsUnique), item => item.itemid == id);
        Assert.DoesNotContain(id, far.NoFindItemList);
    }

    // The rules: a rack far out (0.825 of the map size or more) holds a tier-two weapon,
    // a nearer one a tier-one weapon; with a weapon in hand another one offers to replace it and
    // the inspect box compares their stats (lime: better, white: the same), and E swaps them.
    [Fact]
    public void RacksHoldTheirTierAndAnotherWeaponReplacesTheOneInHand()
    {
        var host = Dream(2);
        WeaponRack[] racks = Object.FindObjectsOfType<WeaponRack>();
        foreach (WeaponRack rack in racks)
        {
            int held = rack.transform.Find("WeaponSpawnLocation").GetChild(0).GetComponent<WeaponValues>().weaponID;
            GameObject[] tier = rack.transform.position.magnitude / Generator.size >= 0.825f ? rack.tierTwoWeapons : rack.tierOneWeapons;
            Assert.Contains(tier, w => w.GetComponent<WeaponValues>().weaponID == held);
        }
        WeaponValues[] pickups = racks.OrderBy(r => r.transform.position.magnitude)
            .Select(r => r.transform.Find("WeaponSpawnLocation").GetChild(0).GetComponent<WeaponValues>()).ToArray();
        Assert.True(pickups[0].transform.position.magnitude / Generator.size < 0.825f);
        Assert.True(pickups[1].transform.position.magnitude / Generator.size >= 0.825f);
        int first = pickups[0].weaponID, second = pickups[1].weaponID;
        Face(host, pickups[0].transform.position, Vector3.forward, 2.5f, pickups[0].transform.parent.parent.parent.position.y);
        host.Run("key E");

        string looked = Face(host, pickups[1].transform.position, Vector3.forward, 2.5f, pickups[1].transform.parent.parent.parent.position.y);

        Assert.Contains("'E' to replace your weapon", looked);
        WeaponControl mine = Weapon(first), other = Weapon(second);
        Assert.Equal(other.weaponName, Shown("Inspect Name"));
        string details = Shown("Inspect Description");
        Assert.Contains("Damage: " + Tint(other.damage, mine.damage) + other.damage + "</color>", details);
        Assert.Contains("Combo: " + Tint(other.maxCombo, mine.maxCombo) + other.maxCombo + "</color>", details);
        Assert.Contains("Reach: " + Tint(other.reach, mine.reach) + other.reach + "</color>", details);
        host.Run("key E");
        Assert.Equal(second, WeaponDatabase.weaponIdEquipped);
        Assert.False(mine.gameObject.activeSelf);
        Assert.True(other.gameObject.activeSelf);
        Assert.Equal(2, DreamStatistics.weaponsFound);
    }

    static WeaponControl Weapon(int id) { return GameHost.FindByName("Weapon Placement").transform.GetChild(id).GetComponent<WeaponControl>(); }

    static string Tint(float looked, float held) { return looked > held ? "<color=lime>" : looked < held ? "<color=red>" : "<color=white>"; }

    // The rules: the first four engravings only make the labyrinth tremble; the fifth
    // wakes the Shadow Beast 4 below the piece its wall stands on and lights the sixth silently;
    // a lit engraving is offered no more. (Each one shakes the view for some 40 frames, which
    // a player waits out before aiming at the next.) The beast shrinks, travels under the
    // floor hauling pieces out of its way, regrows and attacks: its eye laser hurts and curses
    // the player it reaches (the curse shows on the status overlay).
    [Fact]
    public void TheFifthEngravingWakesTheShadowBeastWhoseLaserCursesThePlayer()
    {
        var host = Dream();
        var marks = Map.engravementList.Select(m => m.transform).ToList();
        for (int i = 0; i < 4; i++)
            Assert.Contains("The labyrinth trembles.", Examine(host, marks[i]));
        Assert.Null(Object.FindObjectOfType<AIShadowBeast>());

        string shown = Examine(host, marks[4]);

        Assert.Contains("A creature has awoken.", shown);
        AIShadowBeast beast = Object.FindObjectOfType<AIShadowBeast>();
        Vector3 woke = beast.transform.position;
        Vector3 under = marks[4].parent.parent.position - Vector3.up * 4f;
        Assert.Equal(under.x, woke.x, 1);
        Assert.Equal(under.y, woke.y, 1);
        Assert.Equal(under.z, woke.z, 1);
        Assert.True(marks[5].GetComponent<WallEngravement>().activated);
        Assert.Equal(6, Map.activatedEngravements);
        Face(host, marks[0].position, -marks[0].forward, 3f, marks[0].parent.parent.position.y);
        Assert.Equal("", Shown("InteractText"));

        Assert.True(RunUntil(host, () => Object.FindObjectsOfType<Haul>().Length > 0, 900));
        Assert.True(RunUntil(host, () => Object.FindObjectOfType<EyeLaser>() != null, 1200));
        Assert.NotEqual(woke, beast.transform.position);
        // The player steps into the beast's piece, before its eye.
        Put(beast.transform.position + new Vector3(0f, 5.4f, 0f) + beast.transform.GetChild(0).forward * 4f);
        Assert.Equal(Effects.normal, PlayerScript.status);
        Assert.True(RunUntil(host, () => PlayerScript.status == Effects.shadowed, 120, 1));
        Assert.True(Health <= 100 - (beast.GetComponent<Enemy>().attack - 5));
        Assert.True(PlayerObject.transform.Find("PlayerCam").Find("StatusOverlay").gameObject.activeSelf);
    }

    static string Examine(GameHost host, Transform mark)
    {
        Face(host, mark.position, -mark.forward, 3f, mark.parent.parent.position.y);
        string shown = host.Run("key E");
        host.Run("wait 42");
        return shown;
    }
}
