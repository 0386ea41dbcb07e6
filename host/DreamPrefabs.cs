using System.Collections.Generic;
using UnityEngine;

// The labyrinth generator's settings and prefabs: GenerateMap grows cells from
// the origin (GeneratedPieceData), MapData holds what walls, chests, racks and engravings use,
// and the enemy tables SpawnEnemies rolls on.
public static class DreamPrefabs
{
    public static void Fill(World.Parts parts, DreamEnemies enemies)
    {
        GenerateMap gm = parts.generateMap;
        MapData md = parts.mapData;

        gm.size = Dream.MapSize;
        gm.roomScale = Dream.RoomScale;
        gm.height = Dream.StoreyHeight;
        gm.wallThickness = Dream.WallThickness;
        // Rooms probe 1.2 cells ahead before they grow (GeneratedPieceData.cs:300).
        gm.perpendicularCrossOverAwareness = 1.2f;
        gm.treasureSpawnRate = 0.08f;
        gm.floorMaterial = DreamKit.Mat(new Color(0.35f, 0.3f, 0.3f), "Floor");
        gm.ceilingMaterial = DreamKit.Mat(new Color(0.2f, 0.2f, 0.25f), "CeilingMat");
        gm.cellPrefab = Cell();
        gm.baseWallPiece = Wall();
        gm.baseCeilingPiece = Ceiling();
        gm.supportPillar = Pillar();
        gm.AltarCore = AltarCore(parts.itemPrefab);

        md.zeroFrictionMaterial = new PhysicMaterial { dynamicFriction = 0f };
        md.compressor = Compressor();
        md.treasure = Chest(parts.itemPrefab, enemies.mimic);
        md.weaponSpawn = WeaponRack(parts.weaponDatabase);
        md.wallFilmList = Films(16);
        for (int i = 0; i < 4; i++)
            md.wallBreakageMaterials[i] = DreamKit.Mat(Color.Lerp(Color.white, Color.black, 0.2f * (i + 1)), "Breakage" + i);
        md.wallDetailPlane = DetailPlane();
        md.destroyedParticles = DreamKit.Effect("WallDebris", 1.5f).GetComponent<ParticleSystem>();
        md.hitParticles = DreamKit.Effect("WallHit", 0.5f).GetComponent<ParticleSystem>();
        md.markingActivated = DreamKit.Effect("MarkingActivated", 2f).GetComponent<ParticleSystem>();
        md.wallEngravement = Engraving();
        md.MinibossList = new List<GameObject> { enemies.shadowBeast };

        // SpawnEnemies gives a piece marked common or elite one entry weighted by chance; any
        // other piece rolls each entry's chance in turn (elites first), so the chances stay small:
        // some 30 enemies over 350 cells. Zones are the piece's distance from the origin over the
        // map size (distNormalized): gentle enemies near the centre, outer pieces reach past 1.
        // The slimes split the zones (no piece lies at 0.56), so a piece rolls one of them.
        md.commonEnemies = new List<ObjAndChance>
        {
            new ObjAndChance(enemies.slime, 0.04f, 0f, 0.56f),
            new ObjAndChance(enemies.poisonSlime, 0.04f, 0.56f, 2f),
            new ObjAndChance(enemies.redWisp, 0.015f, 0.25f, 2f),
            new ObjAndChance(enemies.arachnid, 0.02f, 0.3f, 2f),
        };
        md.eliteEnemies = new List<ObjAndChance>
        {
            new ObjAndChance(enemies.golem, 0.01f, 0.3f, 2f),
            new ObjAndChance(enemies.blueWisp, 0.006f, 0.5f, 2f),
        };
    }

    // A floor cell: GeneratedPieceData and child 0 "Land" (GeneratedPieceData.cs:105, 126),
    // already a room wide, since special pieces never rescale it.
    static GameObject Cell()
    {
        GameObject cell = DreamKit.Prefab("Cell");
        cell.AddComponent<GeneratedPieceData>();
        GameObject land = DreamKit.Prefab("Land", cell).Scaled(new Vector3(Dream.RoomScale, 0.75f, Dream.RoomScale));
        land.Visual(new Color(0.35f, 0.3f, 0.3f));
        land.Box(Vector3.one);
        return cell;
    }

    // A wall: tag "Structure" for weapons (WeaponControl.cs:257); Wall.Start adds its kinematic
    // body, so the prefab has none. Scaled by the cell that spawns it.
    static GameObject Wall()
    {
        GameObject wall = DreamKit.Prefab("Wall").Tagged("Structure");
        wall.Visual(new Color(0.45f, 0.4f, 0.4f));
        wall.Box(Vector3.one);
        Wall w = wall.AddComponent<Wall>();
        w.durability = 4;
        w.physicsMaterial = new PhysicMaterial();
        return wall;
    }

    // A ceiling slab, named so its clones are "Ceiling(Clone)" (Wall.cs:226, Haul.cs:21); a
    // kinematic body that falls when it loses its neighbours or its wall breaks.
    static GameObject Ceiling()
    {
        GameObject ceiling = DreamKit.Prefab("Ceiling");
        ceiling.Visual(new Color(0.2f, 0.2f, 0.25f));
        ceiling.Box(Vector3.one);
        ceiling.Body(false, true);
        ceiling.AddComponent<Ceiling>();
        Wall w = ceiling.AddComponent<Wall>();
        w.durability = 4;
        w.physicsMaterial = new PhysicMaterial();
        ColliderEffects ce = ceiling.AddComponent<ColliderEffects>();
        ce.TriggerOption = ColliderEffects.TriggerEnter.CCeilingCollapseOnEnemy;
        ce.alteration = 1f;
        return ceiling;
    }

    // A short column under a cell over the void. It stays above 15 below the cell, so the Shadow
    // Beast's haul probe two storeys down (AIShadowBeast.cs:86) still finds the space free.
    static GameObject Pillar()
    {
        GameObject pillar = DreamKit.Prefab("Pillar");
        GameObject column = DreamKit.Prefab("Column", pillar).At(new Vector3(0f, -6f, 0f)).Scaled(new Vector3(2f, 12f, 2f));
        column.Visual(new Color(0.3f, 0.28f, 0.28f));
        column.Box(Vector3.one);
        return pillar;
    }

    // The core on the altar cell: it lifts an extraordinary item (Altar.Start); taking it
    // disturbs the labyrinth.
    static GameObject AltarCore(GameObject itemPrefab)
    {
        GameObject core = DreamKit.Prefab("AltarCore").Scaled(new Vector3(1.5f, 0.8f, 1.5f));
        core.Visual(new Color(0.6f, 0.1f, 0.1f));
        core.Box(Vector3.one);
        Altar altar = core.AddComponent<Altar>();
        altar.itemDrop = itemPrefab;
        altar.DestroyedObj = DreamKit.Effect("AltarBurst", 2f);
        // A glow that turns slowly about the core (AutoRotate).
        AutoRotate spin = DreamKit.Prefab("AltarGlow", core).AddComponent<AutoRotate>();
        spin.RotationValues = new Vector3(0f, 45f, 0f);
        spin.useDeltaScaling = true;
        return core;
    }

    // Dropped 10 above a broken wall and driven down; it knocks the ceiling loose.
    static GameObject Compressor()
    {
        GameObject c = DreamKit.Prefab("Compressor").Scaled(new Vector3(4f, 1f, 4f));
        c.Box(Vector3.one);
        c.Body(true, false, 300f);
        c.AddComponent<ColliderEffects>().TriggerOption = ColliderEffects.TriggerEnter.CCeilingCompressor;
        c.DiesAfter(2f);
        return c;
    }

    // A chest: E opens it (Player.cs:648), its tier follows the distance; some are mimics.
    static GameObject Chest(GameObject itemPrefab, GameObject mimic)
    {
        GameObject chest = DreamKit.Prefab("Treasure").Scaled(new Vector3(2f, 1.2f, 1.4f));
        chest.Visual(new Color(0.6f, 0.4f, 0.2f));
        chest.Box(Vector3.one);
        chest.AddComponent<Animator>().AddClip("Open", "Open", 0.5f);
        TreasureChest tc = chest.AddComponent<TreasureChest>();
        tc.itemDrop = itemPrefab;
        tc.mimicEnemy = mimic;
        tc.openParticle = DreamKit.Effect("ChestOpen", 1f).GetComponent<ParticleSystem>();
        tc.treasureOpen = World.Clip("Chest Open");
        return chest;
    }

    // The rack in a weapon chamber: a weapon pickup of its tier above "WeaponSpawnLocation". The
    // player wakes unarmed, so every weapon under "Weapon Placement" has a pickup: the first half
    // near the centre (tier one), the rest far out (tier two, WeaponRack.cs:20).
    static GameObject WeaponRack(WeaponDatabase wdb)
    {
        int count = wdb.transform.childCount;
        int split = Mathf.Max(1, count / 2);
        List<GameObject> tierOne = new List<GameObject>(), tierTwo = new List<GameObject>();
        for (int id = 0; id < count; id++)
            (id < split ? tierOne : tierTwo).Add(WeaponPickup(id, wdb));
        if (tierTwo.Count == 0) tierTwo.AddRange(tierOne);

        GameObject rack = DreamKit.Prefab("WeaponRack");
        DreamKit.Prefab("Stand", rack).At(new Vector3(0f, 0.5f, 0f)).Scaled(new Vector3(2f, 1f, 0.6f)).Visual(new Color(0.4f, 0.3f, 0.2f));
        DreamKit.Prefab("WeaponSpawnLocation", rack).At(new Vector3(0f, 1.5f, 0f));
        WeaponRack wr = rack.AddComponent<WeaponRack>();
        wr.tierOneWeapons = tierOne.ToArray();
        wr.tierTwoWeapons = tierTwo.ToArray();
        return rack;
    }

    // WeaponValues.Start names it "Weapon", the name the interact ray answers (Player.cs:614).
    static GameObject WeaponPickup(int id, WeaponDatabase wdb)
    {
        GameObject pickup = DreamKit.Prefab("Pickup " + wdb.transform.GetChild(id).name);
        pickup.Box(new Vector3(1f, 2.5f, 1f), default(Vector3), true);
        pickup.AddComponent<WeaponValues>().weaponID = id;
        DreamKit.Prefab("Blade", pickup).Scaled(new Vector3(0.2f, 2f, 0.1f)).Visual(new Color(0.8f, 0.8f, 0.85f));
        return pickup;
    }

    // The hit flashes Wall.DamageWall takes from (Wall.cs:94): inactive scene objects.
    static List<GameObject> Films(int count)
    {
        GameObject holder = DreamKit.Scene("WallFilms");
        List<GameObject> films = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            GameObject film = DreamKit.Scene("WallFilm", holder);
            film.Visual(new Color(1f, 1f, 1f, 0.5f));
            film.SetActive(false);
            films.Add(film);
        }
        return films;
    }

    // The crack planes a damaged wall shows on both faces (Wall.cs:160): no collider.
    static GameObject DetailPlane()
    {
        GameObject plane = DreamKit.Prefab("WallDetail").Scaled(new Vector3(1f, 0.02f, 1f));
        plane.Visual(Color.grey);
        return plane;
    }

    // A marking on a wall: E examines it (Player.cs:676); the fifth wakes MinibossList[0]. A ray
    // answers with the nearest rigidbody's transform, else the wall's (Wall.Start adds one) half a
    // storey up, whose height Player compares: a kinematic body keeps the marking the thing hit.
    static GameObject Engraving()
    {
        GameObject mark = DreamKit.Prefab("WallEngravement");
        mark.Visual(Color.white);
        mark.Box(Vector3.one);
        mark.AddComponent<WallEngravement>().activationSound = World.Clip("Engraving");
        mark.Body(false, true);
        return mark;
    }
}
