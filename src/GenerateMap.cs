using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grows the labyrinth from a cell at the origin, sees when the cells have stopped growing, then
/// fills the map (ceilings, treasure, enemies, pillars, engravings) and merges the meshes. Without a
/// cell prefab the scene only needs the object, and generation counts as done at once.
/// </summary>
public class GenerateMap : MonoBehaviour
{
    #region Static
    // False while the labyrinth grows. Static, so it is set again whenever a scene starts.
    public static bool haltAllGeneration;
    // True while a DelayOptimization run is pending, so walls breaking together share one merge.
    public static bool optimizationScheduled;
    #endregion

    #region Settings
    [Header("Map")]
    // The floor cell: a GeneratedPieceData whose child 0 is "Land". None means no generation.
    public GameObject cellPrefab;
    // Map radius; cells beyond it wall themselves off, which ends the growth.
    public float size = 100;
    public float roomScale = 10;
    public float height = 10;
    public float wallThickness = 1;
    // Rooms are only grown where a probe of roomScale times this finds nothing.
    public float perpendicularCrossOverAwareness = 1.5f;
    [Range(0, 1)]
    public float treasureSpawnRate = 0.1f;

    [Header("Materials")]
    public Material floorMaterial;
    public Material ceilingMaterial;

    [Header("Prefabs")]
    public GameObject baseWallPiece;
    public GameObject baseCeilingPiece;
    public GameObject supportPillar;
    public GameObject AltarCore;
    #endregion

    #region Lists
    [HideInInspector]
    public List<GameObject> allPieces = new List<GameObject>();
    // Parallel to allPieces: each piece adds both in its Start.
    [HideInInspector]
    public List<GeneratedPieceData.typeOfEnemySpawn> listofEnemySpawnTypes = new List<GeneratedPieceData.typeOfEnemySpawn>();
    [HideInInspector]
    public List<Wall> allWalls = new List<Wall>();
    [HideInInspector]
    public List<Ceiling> allCeilings = new List<Ceiling>();
    [HideInInspector]
    public List<GameObject> allChambers = new List<GameObject>();
    // The merged wall meshes under "EveryWallMesh"; the "Waterfall Walls" option scrolls them.
    [HideInInspector]
    public List<GameObject> allWallSectionParents = new List<GameObject>();
    #endregion

    #region Variables
    // Storeys of stairs in the altar tower; the cell on top holds the altar.
    public int towerStoreys = 3;
    // Frames with no cell left growing before the map counts as finished.
    public int quietFramesToHalt = 10;
    public int engravementCount = 6;
    // A merged section covers this many cells along x and z.
    public int sectionCells = 8;

    private MapData mapData;
    private WeaponDatabase wdb;
    private Transform everyWallMesh;
    // Cells spawned and not yet grown; each disables itself once grown.
    private List<GeneratedPieceData> growing = new List<GeneratedPieceData>();
    private int quietFrames;
    private Dictionary<string, GameObject> wallSections = new Dictionary<string, GameObject>();
    private Dictionary<string, GameObject> landSections = new Dictionary<string, GameObject>();
    #endregion

    #region Start and Update
    void Awake()
    {
        // A scene with no cell to spawn has nothing to wait for.
        haltAllGeneration = cellPrefab == null;
        optimizationScheduled = false;
    }

    void Start()
    {
        mapData = GetComponent<MapData>();
        wdb = FindObjectOfType<WeaponDatabase>();

        if (cellPrefab == null)
        {
            return;
        }

        // The first cell is open on every side, so the labyrinth always branches out of the centre.
        // The player wakes up here, so no enemy is placed in it.
        GeneratedPieceData first = SpawnRoom(Vector3.zero, null, false, Quaternion.identity, true, "NoEnemy_");
        first.openPositiveX = true;
        first.openNegativeX = true;
        first.openPositiveZ = true;
        first.openNegativeZ = true;
        // Spawned in the same frame, so the first cell and the rooms around it see the tower's
        // floor and leave its place free.
        SpawnAltarTower();
    }

    void Update()
    {
        if (haltAllGeneration)
        {
            return;
        }

        for (int i = growing.Count - 1; i >= 0; i--)
        {
            if (growing[i] == null || !growing[i].enabled)
            {
                growing.RemoveAt(i);
            }
        }
        if (growing.Count > 0)
        {
            quietFrames = 0;
            return;
        }
        quietFrames++;
        if (quietFrames >= quietFramesToHalt)
        {
            FinishGeneration();
        }
    }
    #endregion

    #region Spawning cells
    /// <summary>
    /// Instantiates the map's cellPrefab (every caller passes a null prefab) and hands the cell its
    /// map before its Start runs. The rotation is used only with rotate; special applies a code as
    /// SpawnSpecialPiece does.
    /// </summary>
    public static GeneratedPieceData SpawnRoom(Vector3 position, GameObject prefab, bool rotate, Quaternion rotation, bool special = false, string code = "", GameObject originatedFrom = null)
    {
        GenerateMap gm = GameObject.Find("MapOptions").GetComponent<GenerateMap>();
        GameObject cell = Instantiate(gm.cellPrefab, position, rotate ? rotation : Quaternion.identity);
        GeneratedPieceData piece = cell.GetComponent<GeneratedPieceData>();
        piece.globalMapData = gm;
        piece.mapData = gm.mapData;
        piece.wdb = gm.wdb;
        piece.roomScale = gm.roomScale;
        piece.OriginatedFrom = originatedFrom;
        if (special)
        {
            ApplyCode(piece, code);
        }
        gm.growing.Add(piece);
        return piece;
    }

    /// <summary>
    /// Spawns a special cell with the flags of the code (tokens ending in "_", e.g.
    /// "WPX_WNZ_NoLand_Treasure_") under the given parent, or unparented for null.
    /// </summary>
    public static GeneratedPieceData SpawnSpecialPiece(Vector3 position, string code, GameObject parent)
    {
        GeneratedPieceData piece = SpawnRoom(position, null, false, Quaternion.identity, true, code);
        if (parent != null)
        {
            piece.transform.SetParent(parent.transform, true);
        }
        return piece;
    }

    static void ApplyCode(GeneratedPieceData piece, string code)
    {
        piece.SpecialPiece = true;
        foreach (string token in code.Split('_'))
        {
            switch (token)
            {
                case "WPX": piece.wallPositiveX = true; break;
                case "WNX": piece.wallNegativeX = true; break;
                case "WPZ": piece.wallPositiveZ = true; break;
                case "WNZ": piece.wallNegativeZ = true; break;
                case "NoLand": piece.noLand = true; break;
                case "NoCeil": piece.preventCeiling = true; break;
                case "NoEnemy": piece.enemy = GeneratedPieceData.typeOfEnemySpawn.prohibit; break;
                case "EnemyElite": piece.enemy = GeneratedPieceData.typeOfEnemySpawn.elite; break;
                case "EnemyCommon": piece.enemy = GeneratedPieceData.typeOfEnemySpawn.common; break;
                case "Weapon": piece.weaponSpawn = true; break;
                case "Treasure": piece.treasure = true; break;
            }
        }
    }

    /// <summary>
    /// The peak of the labyrinth: flights of stairs climbing +Z from beside the first cell, one
    /// storey each, walled on both sides, and the altar on the cell at the top. Every storey sits
    /// one cell further out, so nothing hangs over a flight.
    /// </summary>
    void SpawnAltarTower()
    {
        GameObject tower = new GameObject();
        tower.name = "AltarTower";
        tower.transform.position = Vector3.forward * roomScale;

        for (int storey = 0; storey <= towerStoreys; storey++)
        {
            Vector3 position = new Vector3(0, height * storey, roomScale * (storey + 1));
            if (storey < towerStoreys)
            {
                // The flight starts at the -Z edge and reaches the next storey at the +Z edge.
                GeneratedPieceData flight = SpawnSpecialPiece(position, "WPX_WNX_NoCeil_NoEnemy_", tower);
                flight.stairsPositiveZ = true;
            }
            else
            {
                GeneratedPieceData peak = SpawnSpecialPiece(position, "WPX_WNX_WPZ_NoCeil_NoEnemy_", tower);
                peak.altar = true;
            }
        }
    }
    #endregion

    #region Filling the map
    void FinishGeneration()
    {
        haltAllGeneration = true;

        // Pieces only build their own ceilings in the first two scenes. A piece under another
        // piece (beneath the altar tower) gets none, as its ceiling would cut into that floor.
        foreach (GameObject piece in allPieces)
        {
            if (piece != null && !piece.GetComponent<GeneratedPieceData>().preventCeiling && !HasPieceAbove(piece))
            {
                piece.GetComponent<GeneratedPieceData>().SpawnCeiling();
            }
        }

        SpawnTreasures(mapData, this);
        SpawnEnemies(mapData, this);

        foreach (GameObject piece in allPieces)
        {
            if (piece != null)
            {
                piece.GetComponent<GeneratedPieceData>().SpawnPillar();
            }
        }

        SpawnEngravements();
        StartCoroutine(DelayOptimization(true, true));
    }

    bool HasPieceAbove(GameObject piece)
    {
        Vector3 position = piece.transform.position;
        foreach (GameObject other in allPieces)
        {
            if (other == null || other == piece)
            {
                continue;
            }
            Vector3 offset = other.transform.position - position;
            if (Mathf.Abs(offset.x) < roomScale / 2f && Mathf.Abs(offset.z) < roomScale / 2f && offset.y > 0 && offset.y <= height * 1.5f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rolls treasure on every piece (GeneratedPieceData.SpawnTreasure).
    /// </summary>
    public static void SpawnTreasures(MapData md, GenerateMap gm)
    {
        if (gm == null)
        {
            return;
        }
        foreach (GameObject piece in gm.allPieces)
        {
            if (piece != null)
            {
                piece.GetComponent<GeneratedPieceData>().SpawnTreasure();
            }
        }
    }

    /// <summary>
    /// Places enemies by each piece's spawn type: prohibit places none, elite and common always
    /// place one of that kind, none rolls each entry's chance (elites first). Entries are chosen
    /// among those whose zone holds the piece's distNormalized.
    /// </summary>
    public static void SpawnEnemies(MapData md, GenerateMap gm)
    {
        if (md == null || gm == null)
        {
            return;
        }
        for (int i = 0; i < gm.allPieces.Count && i < gm.listofEnemySpawnTypes.Count; i++)
        {
            if (gm.allPieces[i] == null)
            {
                continue;
            }
            GeneratedPieceData piece = gm.allPieces[i].GetComponent<GeneratedPieceData>();
            float zone = piece.distNormalized;

            GameObject enemyToSpawn = null;
            switch (gm.listofEnemySpawnTypes[i])
            {
                case GeneratedPieceData.typeOfEnemySpawn.elite:
                    enemyToSpawn = PickEnemy(md.eliteEnemies, zone, true);
                    break;
                case GeneratedPieceData.typeOfEnemySpawn.common:
                    enemyToSpawn = PickEnemy(md.commonEnemies, zone, true);
                    break;
                case GeneratedPieceData.typeOfEnemySpawn.none:
                    enemyToSpawn = PickEnemy(md.eliteEnemies, zone, false);
                    if (enemyToSpawn == null)
                    {
                        enemyToSpawn = PickEnemy(md.commonEnemies, zone, false);
                    }
                    break;
            }
            if (enemyToSpawn == null)
            {
                continue;
            }

            // A piece without a floor can only hold an enemy on its ceiling.
            if (!piece.noLand)
            {
                piece.SpawnEnemy(enemyToSpawn);
            }
            else if (piece.respectiveCeiling != null)
            {
                piece.SpawnEnemy(enemyToSpawn, true);
            }
        }
    }

    /// <summary>
    /// Among the entries whose startZone..endZone holds zone: with forced, one weighted by chance;
    /// otherwise each in turn rolls its chance, and null if none succeeds.
    /// </summary>
    static GameObject PickEnemy(List<ObjAndChance> table, float zone, bool forced)
    {
        List<ObjAndChance> fits = new List<ObjAndChance>();
        float total = 0;
        foreach (ObjAndChance entry in table)
        {
            if (zone >= entry.startZone && zone <= entry.endZone)
            {
                fits.Add(entry);
                total += entry.chance;
            }
        }
        if (!forced)
        {
            foreach (ObjAndChance entry in fits)
            {
                if (Random.value < entry.chance)
                {
                    return entry.obj;
                }
            }
            return null;
        }

        float roll = Random.value * total;
        foreach (ObjAndChance entry in fits)
        {
            roll -= entry.chance;
            if (roll <= 0)
            {
                return entry.obj;
            }
        }
        return null;
    }

    /// <summary>
    /// Puts engravings on the room side of random walls of normal pieces, at about eye height, as
    /// children of the walls; the fifth one activated wakes the first miniboss.
    /// </summary>
    void SpawnEngravements()
    {
        if (mapData == null || mapData.wallEngravement == null)
        {
            return;
        }
        List<Wall> candidates = allWalls.FindAll(IsEngravableWall);

        for (int i = 0; i < engravementCount && candidates.Count > 0; i++)
        {
            int pick = Random.Range(0, candidates.Count);
            Transform wall = candidates[pick].transform;
            candidates.RemoveAt(pick);

            // Walls face the centre of their piece, so forward leads out of the wall into the room.
            Vector3 position = wall.position + wall.forward * (wall.lossyScale.z / 2f + 0.05f);
            // Player only offers an engraving within 1.5 of its own centre in height
            // (Player.cs:659), and a player standing on a floor has its centre about 1.4 above
            // the piece and its eyes about 2.4: at 3 the marking could never be examined.
            position.y = wall.parent.position.y + Mathf.Min(height / 2f, 2.25f);
            GameObject engravement = Instantiate(mapData.wallEngravement, position, wall.rotation);
            engravement.name = "WallEngravement";
            engravement.transform.SetParent(wall, true);
            mapData.engravementList.Add(engravement);
        }
    }

    // A wall of a normal piece that has a floor, so the player can stand in front of it.
    static bool IsEngravableWall(Wall wall)
    {
        if (wall == null || !wall.name.Contains("Wall") || wall.transform.parent == null)
        {
            return false;
        }
        GeneratedPieceData piece = wall.transform.parent.GetComponent<GeneratedPieceData>();
        return piece != null && !piece.SpecialPiece && !piece.noLand;
    }
    #endregion

    #region Optimization
    /// <summary>
    /// Merges the live walls (and with fixLand the floors) into sections under "EveryWallMesh" and
    /// hides their own renderers. Start it as a coroutine after walls break or move.
    /// </summary>
    public IEnumerator DelayOptimization(bool fixWalls, bool fixLand = false)
    {
        optimizationScheduled = true;
        yield return new WaitForEndOfFrame();
        if (fixWalls)
        {
            MergeWalls();
        }
        if (fixLand)
        {
            MergeLand();
        }
        optimizationScheduled = false;
    }

    void MergeWalls()
    {
        Dictionary<string, List<MeshFilter>> groups = new Dictionary<string, List<MeshFilter>>();
        foreach (Wall wall in allWalls)
        {
            // Broken walls are gone or about to go; ceilings and moving pieces keep their own
            // renderers.
            if (wall == null || wall.durability <= 0 || !wall.name.Contains("Wall") || wall.name.Contains("Ceiling") || wall.name.Contains("NoOptimization"))
            {
                continue;
            }
            AddToGroup(groups, wall.GetComponent<MeshFilter>());
        }
        BuildSections(groups, wallSections, "WallSection", true);
    }

    void MergeLand()
    {
        Dictionary<string, List<MeshFilter>> groups = new Dictionary<string, List<MeshFilter>>();
        foreach (GameObject piece in allPieces)
        {
            if (piece == null || piece.GetComponent<GeneratedPieceData>().AlternateTexture)
            {
                continue;
            }
            // A floor being moved is renamed "LandNoOptimization" and is not found here; a piece
            // without a floor has its collider off.
            Transform land = piece.transform.Find("Land");
            if (land == null || land.GetComponent<Collider>() == null || !land.GetComponent<Collider>().enabled)
            {
                continue;
            }
            AddToGroup(groups, land.GetComponent<MeshFilter>());
        }
        BuildSections(groups, landSections, "LandSection", false);
    }

    void AddToGroup(Dictionary<string, List<MeshFilter>> groups, MeshFilter filter)
    {
        if (filter == null || filter.sharedMesh == null || filter.GetComponent<Renderer>() == null)
        {
            return;
        }
        float span = Mathf.Max(1, roomScale) * sectionCells;
        Vector3 position = filter.transform.position;
        string key = Mathf.FloorToInt(position.x / span) + "_" + Mathf.FloorToInt(position.z / span);
        if (!groups.ContainsKey(key))
        {
            groups[key] = new List<MeshFilter>();
        }
        groups[key].Add(filter);
    }

    /// <summary>
    /// One merged mesh per group. Sections are kept by their place, so a section whose meshes are
    /// all gone is left empty rather than removed.
    /// </summary>
    void BuildSections(Dictionary<string, List<MeshFilter>> groups, Dictionary<string, GameObject> sections, string label, bool walls)
    {
        if (everyWallMesh == null)
        {
            GameObject found = GameObject.Find("EveryWallMesh");
            if (found == null)
            {
                return;
            }
            everyWallMesh = found.transform;
        }

        foreach (KeyValuePair<string, GameObject> pair in sections)
        {
            if (pair.Value != null && !groups.ContainsKey(pair.Key))
            {
                pair.Value.GetComponent<MeshFilter>().mesh = new Mesh();
            }
        }

        foreach (KeyValuePair<string, List<MeshFilter>> pair in groups)
        {
            if (!sections.ContainsKey(pair.Key) || sections[pair.Key] == null)
            {
                sections[pair.Key] = NewSection(label + " " + pair.Key, pair.Value[0], walls);
            }
            GameObject section = sections[pair.Key];

            CombineInstance[] combine = new CombineInstance[pair.Value.Count];
            for (int i = 0; i < pair.Value.Count; i++)
            {
                combine[i].mesh = pair.Value[i].sharedMesh;
                combine[i].transform = pair.Value[i].transform.localToWorldMatrix;
                pair.Value[i].GetComponent<Renderer>().enabled = false;
            }
            Mesh merged = new Mesh();
            merged.CombineMeshes(combine);
            section.GetComponent<MeshFilter>().mesh = merged;
        }
    }

    GameObject NewSection(string sectionName, MeshFilter source, bool walls)
    {
        // The merged vertices are in world space, so the section stays at the world origin.
        GameObject section = new GameObject();
        section.name = sectionName;
        section.transform.SetParent(everyWallMesh, true);
        section.AddComponent<MeshFilter>();
        MeshRenderer rend = section.AddComponent<MeshRenderer>();
        rend.material = source.GetComponent<Renderer>().sharedMaterial;
        if (walls)
        {
            // New sections follow the "Waterfall Walls" option as it was last saved.
            textureManipulation scroll = section.AddComponent<textureManipulation>();
            scroll.yMove = 2 * PlayerPrefs.GetInt("Waterfall Walls", 1);
            allWallSectionParents.Add(section);
        }
        return section;
    }
    #endregion
}
