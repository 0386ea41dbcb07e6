using System.Linq;
using UnityEngine;
using Xunit;
using static Dreamer;

// Fighting in the dream (scene 2; the pots stand in the town): melee attacks, breaking
// walls and ceilings. Weapons come from the developer console ("GiveWeapon ID"; ids are the
// children of "Weapon Placement": 0 Basic Sword, 7 Wall Breaker).
public class CombatTests
{
    // A swing of the sword at the slime in front strikes it once: it loses the sword's
    // damage plus the player's attack less its defense (twice that on a critical hit), credited
    // to the player, and is pushed along the player's facing. Looking a little up, the last of
    // the nine rays passes over it, and the rays below it still strike.
    [Fact]
    public void SwingingASwordHurtsTheEnemyInFront()
    {
        var host = Dream(alone: false);
        Console(host, "GiveWeapon 0");
        Enemy slime = Nearest("Slime");
        Face(host, slime.transform.position, Vector3.forward, 3f, 0f);
        int before = slime.health;
        float z = slime.transform.position.z;

        host.Run("key Mouse0 10");

        int dealt = Sword.damage + Stats.final[2] - slime.defense;
        Assert.Contains(before - slime.health, new[] { dealt, 2 * dealt });
        Assert.Equal("player", slime.lastHitBy);
        Assert.True(slime.transform.position.z > z + 0.2f);

        host.Run("wait 30");
        Face(host, slime.transform.position, Vector3.forward, 3f, 0f, -10f);
        before = slime.health;
        host.Run("key Mouse0 10");
        Assert.Contains(before - slime.health, new[] { dealt, 2 * dealt });
    }

    // The rules: holding the button chains the sword's three swings, each striking the
    // slime once however many of its nine rays meet it; then the chain ends. With luck past 100
    // every strike is critical: double damage, the crit flash and "Critical Hit!".
    [Fact]
    public void AHeldButtonChainsTheCombosAndLuckMakesEveryStrikeCritical()
    {
        var host = Dream(2, alone: false);
        Console(host, "GiveWeapon 0");
        Enemy slime = Nearest("Slime");
        Face(host, slime.transform.position, Vector3.forward, 3f, 0f);
        int dealt = Sword.damage + Stats.final[2] - slime.defense;

        int before = slime.health;

        host.Run("key Mouse0 35");
        host.Run("wait 30");
        Assert.Equal(before - 3 * dealt, slime.health);

        Console(host, "GiveItem 27 200");
        Assert.True(Stats.final[4] > 100);
        int left = slime.health;
        string shown = host.Run("key Mouse0 10");

        Assert.Equal(left - 2 * dealt, slime.health);
        Assert.Contains("Critical Hit!", shown);
        Assert.True(GameHost.FindByName("CritFlash").GetComponent<UnityEngine.UI.Image>().color.a > 0f);
    }

    // Item 3, "Adds 1 more hit to your combo": with one held, the held button chains a fourth
    // swing, which finishes the slime.
    [Fact]
    public void TheRelentlessCoreChainsAFourthSwing()
    {
        var host = Dream(3, false);
        Console(host, "GiveWeapon 0");
        Console(host, "GiveItem 3 1");
        Enemy slime = Nearest("Slime");
        Face(host, slime.transform.position, Vector3.forward, 3f, 0f);

        host.Run("key Mouse0 45");

        Assert.Equal(60 - 4 * (Sword.damage + Stats.final[2] - slime.defense), slime.health);
    }

    // One blow of the Wall Breaker (wall buster 3: 4 damage, a wall's whole durability)
    // breaks the wall in front: it goes, the ceiling of its piece falls onto the player, who
    // stays standing under it, and the merged wall sections are rebuilt without it (8 vertices
    // fewer).
    [Fact]
    public void TheWallBreakerBringsDownAWallAndItsCeiling()
    {
        var host = Dream();
        Console(host, "GiveWeapon 7");
        Wall wall = NearestRoomWall();
        GeneratedPieceData piece = wall.transform.parent.GetComponent<GeneratedPieceData>();
        GameObject ceiling = piece.respectiveCeiling;
        int vertices = MergedWallVertices();
        Face(host, wall.transform.position, -wall.transform.forward, 3f, piece.transform.position.y);

        host.Run("key Mouse0 12");
        host.Run("wait 2");

        Assert.True(wall == null);
        Assert.Equal(vertices - 8, MergedWallVertices());
        Assert.Null(piece.respectiveCeiling);
        Assert.Null(ceiling.transform.parent);
        Assert.False(ceiling.GetComponent<Rigidbody>().isKinematic);
        Assert.True(ceiling.transform.position.y < piece.transform.position.y + Generator.height - 1f);
        host.Run("wait 300");
        Assert.Equal(piece.transform.position.y + 1.375f, PlayerObject.transform.position.y, 2);
    }

    // The rules: a sword blow takes 1 of the wall's 4 durability: it flashes, the crack
    // planes appear once on both faces and take the breakage material of the damage done; the
    // fourth blow breaks it, and the compressor dropped on it knocks the ceiling across the wall
    // loose too.
    [Fact]
    public void ASwordCracksAWallBlowByBlow()
    {
        var host = Dream();
        Console(host, "GiveWeapon 0");
        Wall wall = NearestRoomWall();
        Vector3 across = wall.transform.position * 2f - wall.transform.parent.position;
        GeneratedPieceData neighbour = Generator.allPieces.Select(p => p.GetComponent<GeneratedPieceData>())
            .Single(p => Mathf.Abs(p.transform.position.x - across.x) < 0.1f && Mathf.Abs(p.transform.position.z - across.z) < 0.1f && p.transform.position.y == 0f);
        GameObject farCeiling = neighbour.respectiveCeiling;
        Face(host, wall.transform.position, -wall.transform.forward, 3f, wall.transform.parent.position.y);

        for (int blow = 1; blow <= 3; blow++)
        {
            host.Run("key Mouse0 5");
            Assert.Equal(4 - blow, wall.durability);
            Assert.Contains(Map.wallFilmList, film => film.activeSelf);
            Assert.Equal("BreakageRight", wall.transform.GetChild(0).name);
            Assert.Equal(2, Enumerable.Range(0, wall.transform.childCount).Count(i => wall.transform.GetChild(i).name.StartsWith("Breakage") || wall.transform.GetChild(i).name.StartsWith("WallDetail")));
            Assert.Same(Map.wallBreakageMaterials[blow], wall.transform.GetChild(0).GetComponent<Renderer>().sharedMaterial);
            Assert.Same(Map.wallBreakageMaterials[blow], wall.transform.GetChild(1).GetComponent<Renderer>().sharedMaterial);
            host.Run("wait 30");
            Assert.DoesNotContain(Map.wallFilmList, film => film.activeSelf);
        }
        Assert.True(farCeiling.GetComponent<Rigidbody>().isKinematic);

        host.Run("key Mouse0 5");
        host.Run("wait 30");

        Assert.True(wall == null);
        Assert.False(farCeiling.GetComponent<Rigidbody>().isKinematic);
        Assert.Null(farCeiling.transform.parent);

        // Struck while every film of the pool is lit (many walls struck at once), the next wall
        // still cracks; struck three times at once it breaks, and none of its films stays lit.
        wall = NearestRoomWall();
        Map.wallFilmList.ForEach(film => film.SetActive(true));
        wall.DamageWall(1);
        Assert.Equal("BreakageRight", wall.transform.GetChild(0).name);
        Map.wallFilmList.ForEach(film => film.SetActive(false));
        for (int blow = 0; blow < 3; blow++) wall.DamageWall(1);
        host.Run("wait 30");
        Assert.True(wall == null);
        Assert.DoesNotContain(Map.wallFilmList, film => film.activeSelf);
    }

    // Destructibles: in the town a sword blow shatters a pot: it goes, and the shards
    // merged into it since it started fly apart, bodies of their own. A pot stood turned and
    // stretched merges its shards where they stand.
    [Fact]
    public void ASwordBlowShattersAPot()
    {
        var host = new GameHost(1);
        host.Start(1);
        Console(host, "GiveWeapon 0");
        GameObject pot = GameHost.FindByName("Pot");
        pot.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        pot.transform.localScale = new Vector3(2f, 1f, 1f);
        Transform shard = pot.transform.GetChild(0);
        shard.GetComponent<MeshFilter>().mesh = Mesh.Cube();
        host.Run("wait 600");
        Assert.True((pot.transform.TransformPoint(pot.GetComponent<MeshFilter>().mesh.vertices[0]) - shard.TransformPoint(Mesh.Cube().vertices[0])).magnitude < 0.001f);
        Face(host, pot.transform.position, Vector3.forward, 3f, 0f, 30f);

        host.Run("key Mouse0 10");

        Assert.True(pot == null);
        Assert.Equal(4, Named("Shard").Count(s => s.activeInHierarchy && s.transform.parent == null && s.GetComponent<Rigidbody>() != null));
    }

    static WeaponControl Sword { get { return GameHost.FindByName("BasicSword").GetComponent<WeaponControl>(); } }

    static Enemy Nearest(string inGameName)
    {
        return Object.FindObjectsOfType<Enemy>().Where(e => e.inGameName == inGameName && e.transform.position.y > 0f)
            .OrderBy(e => e.transform.position.magnitude).First();
    }

    // The wall nearest the centre that stands on a normal ground-floor piece; its forward leads
    // into that piece's room.
    static Wall NearestRoomWall()
    {
        return Generator.allWalls.Where(w => w != null && w.name == "Wall(Clone)" && w.transform.parent.position.y == 0f
                && !w.transform.parent.GetComponent<GeneratedPieceData>().SpecialPiece)
            .OrderBy(w => w.transform.position.magnitude).First();
    }

    static int MergedWallVertices()
    {
        return Generator.allWallSectionParents.Sum(s => s.GetComponent<MeshFilter>().mesh.vertices.Length);
    }
}
