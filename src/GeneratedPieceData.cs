/*
 * Builds one cell of a procedurally generated map and grows the map outward from it. Start
 * registers the piece in the shared GenerateMap lists of pieces and enemy types, copies height and
 * wall thickness, sets the floor material and tag, and adds an altar, weapon rack or ceiling as
 * flagged. FixedUpdate waits a couple of physics steps using the `one` counter. It then either
 * builds a special piece from its wall, opening and stair flags, or rolls walls and neighbouring
 * rooms through CycleWalls, with a chance of sinking a ladder-reached chamber below. Raycast
 * helpers decide whether a side is already walled, blocked or floored.
 */
using UnityEngine;

public class GeneratedPieceData : MonoBehaviour
{
    #region SpecialPiece

    [Header("Special Piece info")]
    public bool AlternateTexture;
    public bool SpecialPiece;
    public bool preventCeiling;
    public bool noLand;
    public bool treasure;
    public bool weaponSpawn;
    public typeOfEnemySpawn enemy = typeOfEnemySpawn.none;
    [HideInInspector]
    public bool altar;

    [Header("Walled off")]
    public bool wallPositiveX = false;
    public bool wallNegativeX = false;
    public bool wallPositiveZ = false;
    public bool wallNegativeZ = false;

    [Header("Openings")]
    public bool openPositiveX = false;
    public bool openNegativeX = false;
    public bool openPositiveZ = false;
    public bool openNegativeZ = false;

    /// <summary>
    /// In FixedUpdate's special branch, each of these flags that is true builds one staircase that
    /// climbs toward that side.
    /// </summary>
    [HideInInspector]
    public bool stairsPositiveX = false;
    [HideInInspector]
    public bool stairsNegativeX = false;
    [HideInInspector]
    public bool stairsPositiveZ = false;
    [HideInInspector]
    public bool stairsNegativeZ = false;

    [HideInInspector]
    public enum typeOfEnemySpawn
    {
        none,common,elite,prohibit
    }
    #endregion

    #region Variables
    /// <summary>
    /// Indexed in CycleWalls' side order: 0 is +X, 1 is +Z, 2 is -X, 3 is -Z. An entry becomes true
    /// only when CycleWalls places a wall on that side.
    /// </summary>
    public bool[] generateWalls = new bool[4];
    [HideInInspector]
    public float height;

    [HideInInspector]
    public GameObject respectiveCeiling;
    [HideInInspector]
    public GameObject respectivePillar;
    [HideInInspector]
    public GameObject respectiveTreasure;
    [HideInInspector]
    public GameObject respectiveStairs;
    
    [HideInInspector]
    public float roomScale = 1;
    [HideInInspector]
    public float wallThickness = 1;
    /// <summary>
    /// Distance from the world origin divided by globalMapData.size, set in Start. E.g. position
    /// (120,0,160) with size 200 gives 200/200 = 1, which sends the piece down FixedUpdate's outer
    /// branch.
    /// </summary>
    public float distNormalized;

    [HideInInspector]
    public GenerateMap globalMapData;
    [HideInInspector]
    public MapData mapData;
    [HideInInspector]
    public WeaponDatabase wdb;

    public GameObject OriginatedFrom;
    /// <summary>
    /// Start-up delay for FixedUpdate. It is decremented only while it is in 0..4, so from 1 it
    /// reaches -1 on the second step, which triggers building. Setting it to 8 or 9 afterwards
    /// moves it out of that window and stops the countdown.
    /// </summary>
    [HideInInspector]
    public int one = 1;
    #endregion
    #region Start and FixedUpdate
    /// <summary>
    /// Falls back to a scene search when globalMapData was not assigned before Start; every later
    /// line dereferences it.
    /// </summary>
    void Start()
    {
        if(globalMapData == null)
        {
            globalMapData = FindObjectOfType<GenerateMap>();
        }
        // Each piece adds itself and its enemy spawn type together, one entry to each shared list.
        globalMapData.allPieces.Add(gameObject);
        globalMapData.listofEnemySpawnTypes.Add(enemy);

        height = globalMapData.height;
        wallThickness = globalMapData.wallThickness;

        distNormalized = Vector3.Distance(Vector3.zero, transform.position);
        distNormalized /= globalMapData.size;

        // The first child must carry a Renderer; it receives the map's shared floor material.
        transform.GetChild(0).GetComponent<Renderer>().material = globalMapData.floorMaterial;

        // Alternate-texture pieces are left untagged instead of being tagged as map pieces.
        if (!AlternateTexture)
        {
            tag = "Mappiece";
        }
        else
        {
            tag = "Untagged";
        }
        if (altar)
        {
            SpawnAltar();
        }
        if (weaponSpawn)
        {
            SpawnWeaponRack();
        }

        if (noLand)
        {
            transform.Find("Land").GetComponent<Renderer>().enabled = false;
            transform.Find("Land").GetComponent<Collider>().enabled = false;
        }

        // Ceilings spawn only in scenes with build index 0 or 1, and never for pieces flagged
        // preventCeiling.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0 || UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1)
        {
            if (!preventCeiling)
            {
                SpawnCeiling();
            }
        }
    }
    void FixedUpdate()
    {
        // Trace for a normal piece: one starts at 1, becomes 0 on the first step and -1 on the
        // second, and the one < 0 checks below then build the piece.
        if(one >= 0 && one < 5)
        {
            one--;
        }
        // Special pieces skip the delay, build from their flags on the first physics step, and
        // then disable themselves.
        if (SpecialPiece)
        {
            // Each flagged side gets a wall at its midpoint, raised half the piece height. The
            // wall is skipped when a collider whose name contains "Wall" already lies within half
            // a room of the centre in that direction.
            if (wallPositiveX && !CheckForAllWalls(transform.position + transform.right, roomScale/ 2f))
            {
                SpawnWall(transform.position + (transform.right * (globalMapData.roomScale / 2f)) + new Vector3(0, height / 2, 0));
            }
            if (wallNegativeX && !CheckForAllWalls(transform.position - transform.right, roomScale / 2f))
            {
                SpawnWall(transform.position - (transform.right * (globalMapData.roomScale / 2f)) + new Vector3(0, height / 2, 0));
            }
            if (wallPositiveZ && !CheckForAllWalls(transform.position + transform.forward, roomScale / 2f))
            {
                SpawnWall(transform.position + (transform.forward * (globalMapData.roomScale / 2f)) + new Vector3(0, height / 2, 0));
            }
            if (wallNegativeZ && !CheckForAllWalls(transform.position - transform.forward, roomScale / 2f))
            {
                SpawnWall(transform.position - (transform.forward * (globalMapData.roomScale / 2f)) + new Vector3(0, height / 2, 0));
            }


            // An open side spawns a neighbouring room one roomScale away, passing this piece as
            // the last argument. This happens only when CheckForLand finds no floor there.
            if (openPositiveX && !CheckForLand(transform.position + transform.right * globalMapData.roomScale))
            {
                GenerateMap.SpawnRoom(transform.position + transform.right * globalMapData.roomScale, null, false, Quaternion.identity, false, string.Empty, gameObject);
            }
            if (openPositiveZ && !CheckForLand(transform.position + transform.forward * globalMapData.roomScale))
            {
                GenerateMap.SpawnRoom(transform.position + transform.forward * globalMapData.roomScale, null, false, Quaternion.identity, false, string.Empty, gameObject);
            }
            if (openNegativeX && !CheckForLand(transform.position - transform.right * globalMapData.roomScale))
            {
                GenerateMap.SpawnRoom(transform.position - transform.right * globalMapData.roomScale, null, false, Quaternion.identity, false, string.Empty, gameObject);
            }
            if (openNegativeZ && !CheckForLand(transform.position - transform.forward * globalMapData.roomScale))
            {
                GenerateMap.SpawnRoom(transform.position - transform.forward * globalMapData.roomScale, null, false, Quaternion.identity, false, string.Empty, gameObject);
            }


            // The argument counts quarter turns of yaw: 0 faces +Z, 1 faces +X, 2 faces -Z and 3
            // faces -X, matching each flag.
            if (stairsPositiveZ)
            {
                SpawnStaircase(0f);
            }
            if (stairsNegativeZ)
            {
                SpawnStaircase(2f);
            }
            if (stairsPositiveX)
            {
                SpawnStaircase(1f);
            }
            if (stairsNegativeX)
            {
                SpawnStaircase(3f);
            }

            // 8 lies outside the 0..4 decrement window, so the counter stays put.
            one = 8;
            enabled = false;
        }
        else
        {
            // Inside the map radius, walls are rolled at the default 0.35 chance after the delay.
            // Pieces past half the radius also get a chamber roll.
            if (distNormalized < 1)
            {
                if (one < 0)
                {
                    // Land is stretched to the room scale on X and Z, never below 1, with a fixed
                    // thickness of 0.75.
                    transform.Find("Land").localScale = new Vector3(Mathf.Max(1, roomScale), 0.75f, Mathf.Max(1, roomScale));

                    CycleWalls(-1f);
                    one = 8;
                    if (distNormalized > 0.5f)
                    {
                        one = 9;
                        SpawnChamber(0.3f);
                    }
                    enabled = false;
                }
            }
            else
            {
                // Outside the radius, CycleWalls runs with probability 1, so nearly every roll
                // takes the wall branch instead of spawning a room.
                if (one < 0)
                {
                    transform.Find("Land").localScale = new Vector3(Mathf.Max(1, roomScale), 0.75f, Mathf.Max(1, roomScale));
                    one = 8;
                    if (SpecialPiece == false)
                    {
                        CycleWalls(1f);
                    }

                }
                // This runs in the same step in which the block above set one to 8, so the chamber
                // roll and the disable follow at once.
                if (one == 8)
                {
                    one = 9;
                    SpawnChamber(0.3f);
                    enabled = false;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Visits the four sides in the order +X, +Z, -X, -Z, each one roomScale from the centre. A
    /// roll under prob places a wall if a ray of one roomScale meets nothing. Any other roll spawns
    /// a neighbouring room if a ray scaled by perpendicularCrossOverAwareness is clear. When that
    /// ray is blocked, it places a wall only if no floor lies below the target. Three or more walls
    /// make the piece eligible for a treasure roll.
    /// </summary>
    void CycleWalls(float probabilityOverride = -1f)
    {
        int wallsSpawned = 0;
        for (int iter = 0; iter < 4; iter++)
        {
            float rand = Random.value;
            Vector3 offsetHolder;
            switch (iter)
            {
                case 0: offsetHolder = new Vector3(roomScale, 0, 0);
                        break;
                case 1: offsetHolder = new Vector3(0, 0, roomScale);
                        break;
                case 2: offsetHolder = new Vector3(-roomScale, 0, 0);
                        break;
                case 3: offsetHolder = new Vector3(0, 0, -roomScale);
                        break;
                default: offsetHolder = new Vector3(0, 0, 0);
                        break;
            }
            // -1 selects the default of 0.35; any other value, such as the 1 from FixedUpdate's
            // outer branch, is used as given.
            float prob = probabilityOverride;
            if (probabilityOverride == -1)
            {
                prob = 0.35f;
            }
            if (rand < prob)
            {
                if (!CheckForCollisions(transform.position + offsetHolder, roomScale * 1))
                {
                    wallsSpawned++;
                    generateWalls[iter] = true;
                    // Walls sit halfway toward the neighbouring cell and half the height up, so
                    // they stand on the shared edge.
                    SpawnWall(transform.position + offsetHolder / 2 + new Vector3(0, height / 2, 0));
                }
            }
            else
            {
                if (!CheckForCollisions(transform.position + offsetHolder, roomScale * globalMapData.perpendicularCrossOverAwareness))
                {
                    if (distNormalized < 0.6f)
                    {
                        GenerateMap.SpawnRoom(transform.position + offsetHolder, null, false, Quaternion.identity, false, string.Empty, gameObject);
                    }
                    else
                    {

                        if (Random.value < -0.25f)
                        {
                            GenerateMap.SpawnRoom(transform.position + offsetHolder, null, true, Quaternion.LookRotation((transform.position + offsetHolder) - transform.position, Vector3.up));
                        }
                        else
                        {
                            GenerateMap.SpawnRoom(transform.position + offsetHolder, null, false, Quaternion.identity, false, string.Empty, gameObject);
                        }
                    }
                }
                else
                {
                    // The way is blocked. A ray from 1 unit above the target cell, reaching 3
                    // units down, checks for floor there; with no floor, the side is walled.
                    Ray floorCheck = new Ray(transform.position + offsetHolder + (Vector3.up * 1), Vector3.down);
                    if (!Physics.Raycast(floorCheck, 3.0f))
                    {
                        wallsSpawned++;
                        generateWalls[iter] = true;
                        SpawnWall(transform.position + offsetHolder / 2 + new Vector3(0, height / 2, 0));
                    }
                }
            }
        }
        // A piece closed on three or more sides gets a treasure roll with a 0.05 mimic chance.
        if(wallsSpawned >= 3)
        {
            SpawnTreasure(0.05f);
        }
    }


    /// <summary>
    /// Creates the ceiling one piece height above the centre, at most once while respectiveCeiling
    /// is set. Ceiling.CeilingCollapse clears that reference, so a later call can build a new one.
    /// The ceiling is parented here and registered in allCeilings. Its Ceiling and Wall components
    /// are given map data but left disabled.
    /// </summary>
    public void SpawnCeiling()
    {
        if(respectiveCeiling == null)
        {
            Vector3 ceilPos = transform.position + (Vector3.up * height);
            GameObject ceiling = Instantiate(globalMapData.baseCeilingPiece, ceilPos, Quaternion.identity);
            ceiling.GetComponent<Ceiling>().compressorObject = mapData.compressor;
            ceiling.GetComponent<Renderer>().material = globalMapData.ceilingMaterial;
            ceiling.tag = "Structure";
            ceiling.layer = 17;
            ceiling.transform.localScale = new Vector3(globalMapData.roomScale, 1, globalMapData.roomScale);
            ceiling.transform.SetParent(gameObject.transform);
            globalMapData.allCeilings.Add(ceiling.GetComponent<Ceiling>());
            ceiling.GetComponent<Ceiling>().enabled = false;
            ceiling.GetComponent<Wall>().weaponDatabase = wdb;
            ceiling.GetComponent<Wall>().mapData = mapData;
            ceiling.GetComponent<Wall>().enabled = false;
            

            respectiveCeiling = ceiling;
        }
    }

    /// <summary>
    /// Places a wall at the given world point and turns it to face this piece's centre. It sizes
    /// the wall to room width, piece height and wall thickness, parents it, and gives its Wall
    /// component the shared map data.
    /// </summary>
    void SpawnWall(Vector3 placeholder)
    {
        GameObject wall = Instantiate(globalMapData.baseWallPiece, placeholder, Quaternion.identity);
        // The look target uses the wall's own height, so the rotation is yaw only and the wall
        // stays upright.
        Quaternion rotationHolder = Quaternion.LookRotation(new Vector3(transform.position.x, wall.transform.position.y, transform.position.z) - wall.transform.position);
        wall.transform.rotation = rotationHolder;
        // Special pieces take their width from the global room scale; other pieces use their own
        // roomScale.
        if (SpecialPiece)
        {

            wall.transform.localScale = new Vector3(globalMapData.roomScale, height, wallThickness);
        }
        else
        {
            wall.transform.localScale = new Vector3(roomScale, height, wallThickness);
        }
        
        wall.transform.SetParent(transform);

        wall.GetComponent<Wall>().mapData = mapData;
        wall.GetComponent<Wall>().gm = globalMapData;
        wall.GetComponent<Wall>().weaponDatabase = wdb;
    }

    /// <summary>
    /// Runs only with the given chance, and only when no chamber marker lies within 140 units. It
    /// turns this piece into the top of a vertical shaft: its floor is removed, and walled shaft
    /// pieces and a chamber are spawned below. A ladder is then built inside the shaft on the side
    /// facing OriginatedFrom, which must be set.
    /// </summary>
    private void SpawnChamber(float chance = 0.3f)
    {
        if (Random.value < chance)
        {
            foreach (GameObject g in globalMapData.allChambers)
            {
                float dist = Vector3.Distance(g.transform.position, transform.position);
                if (dist < 140)
                {
                    return;
                }
            }
            // With the Land collider off, later SpawnTreasure calls on this piece place nothing.
            noLand = true;
            transform.Find("Land").GetComponent<Renderer>().enabled = false;
            transform.Find("Land").GetComponent<Collider>().enabled = false;
            

            // An empty marker at this piece's position stands for the chamber. Later chambers
            // measure their spacing from it, and it is passed to the side rooms.
            GameObject ghost = new GameObject();
            ghost.transform.position = transform.position;
            ghost.tag = "Mappiece";
            ghost.name = "Weapon Chamber";
            globalMapData.allChambers.Add(ghost);
            // Random.Range with ints excludes the top value, so depth is 3 to 7. E.g. depth 5
            // fills shaft levels 1 to 4 below and puts the chamber floor 5 piece heights down.
            int depth = Random.Range(3, 8);
            for (int grid = 1; grid < depth; grid++)
            {
                GenerateMap.SpawnSpecialPiece(transform.position - Vector3.up * (height * grid), "WPX_WNX_WPZ_WNZ_NoLand_NoCeil_", null);
            }
            Vector3 startPosition = transform.position - Vector3.up * (height * depth);
            Vector3 forwardV = Vector3.forward * globalMapData.roomScale;
            Vector3 rightV = Vector3.right * globalMapData.roomScale;

            // The hub has no ceiling, which leaves the shaft open above it. The four rooms around
            // it keep their three outer sides walled.
            GenerateMap.SpawnSpecialPiece(startPosition, "NoCeil_NoEnemy_", null);

            GenerateMap.SpawnSpecialPiece(startPosition + forwardV, "WPZ_WPX_WNX_EnemyElite_", ghost);
            GenerateMap.SpawnSpecialPiece(startPosition - forwardV, "WNZ_WPX_WNX_Weapon_NoEnemy_", ghost);
            GenerateMap.SpawnSpecialPiece(startPosition + rightV, "WPX_WPZ_WNZ_", ghost);
            GenerateMap.SpawnSpecialPiece(startPosition - rightV, "WNX_WPZ_WNZ_Treasure_NoEnemy_", ghost);
            // One roll decides the extra room two cells behind the hub. Below 0.096 it holds
            // treasure, from 0.096 to 0.1 it holds a common enemy, and otherwise there is none:
            // roughly 9.6% and 0.4%.
            float rollcost = Random.value;
            if (rollcost < 0.1f)
            {
                if (rollcost < 0.096f)
                {
                    GenerateMap.SpawnSpecialPiece(startPosition - forwardV * 2, "WNZ_WPX_WNX_Treasure_NoEnemy_" , ghost);
                }
                else
                {


                    GenerateMap.SpawnSpecialPiece(startPosition - forwardV * 2, "WNZ_WPX_WNX_EnemyCommon_" , ghost);
                }
            }
            
            // The marker turns toward the origin piece; its forward axis and rotation then orient
            // the ladder, rails, cap and balancing block.
            ghost.transform.LookAt(OriginatedFrom.transform.position);

            // The ladder spans the shaft plus a quarter height: e.g. height 10 and depth 5 give 10
            // * 4 + 2.5 = 42.5.
            float ladderLength = (height * (depth - 1)) + (height / 4);

            float halfWidth = 2f;
            // The top point of the ladder, 0.45 of a room from the centre toward the origin piece.
            Vector3 placement = ghost.transform.position + ghost.transform.forward * (roomScale * 0.45f);
            GameObject ladder = new GameObject();
            ladder.name = "Ladder";
            // The ladder root carries a box collider scaled halfWidth by ladderLength by 0.5. It
            // is centred halfway down and set 0.25 back toward the shaft centre.
            ladder.AddComponent<BoxCollider>();
            ladder.transform.position = placement;
            ladder.transform.position += Vector3.down * ladderLength / 2;
            ladder.transform.position -= ghost.transform.forward * 0.25f;
            ladder.transform.localScale = new Vector3(halfWidth, ladderLength, 0.5f);
            ladder.transform.rotation = ghost.transform.rotation;
            //SideRail
            for (int x = -1; x < 2; x+=2)
            {
                // Runs for x = -1 and x = 1, giving one full-length rail on each side, offset by
                // halfWidth.
                GameObject sideRail = GameObject.CreatePrimitive(PrimitiveType.Cube);
                sideRail.transform.position = placement;
                // Rotation must come before the offset below, because the offset uses the rail's
                // own right axis.
                sideRail.transform.rotation = ghost.transform.rotation;
                sideRail.transform.position += sideRail.transform.right * halfWidth * x;
                sideRail.transform.localScale = new Vector3(1f, ladderLength, 1f);
                sideRail.transform.position -= new Vector3(0, ladderLength / 2, 0);
                sideRail.transform.parent = ladder.transform;
                sideRail.name = "Rail";
                sideRail.GetComponent<Collider>().material = mapData.zeroFrictionMaterial;
            }

            GameObject steps = new GameObject();
            steps.name = "Steps";

            // Steps are 2 units apart. E.g. a 42.5 ladder gives 21.25, so the loop builds steps 1
            // to 21, and the arrays hold round(22.25) = 22 slots with slot 0 left unfilled.
            float yChange = 2f;
            float numberOfSteps = ladderLength / yChange;

            MeshFilter[] meshFilters = new MeshFilter[Mathf.RoundToInt(numberOfSteps+1)];
            CombineInstance[] combine = new CombineInstance[meshFilters.Length];

            // Created at the world origin and kept there when reparented, so the combined vertices
            // land at the steps' world positions.
            GameObject combinedStepsHolder = new GameObject();

            //Steps
            for (int y = 1; y < numberOfSteps; y++)
            {
                Vector3 pos = placement + new Vector3(0, yChange * (-y), 0);
                GameObject step = GameObject.CreatePrimitive(PrimitiveType.Cube);
                step.transform.position = pos;
                step.transform.rotation = ghost.transform.rotation;
                step.transform.localScale = new Vector3(halfWidth * 2, 0.71f, 0.65f);
                step.transform.parent = steps.transform;

                #region Step Mesh Combine
                // Each cube loses its collider and is hidden once its mesh is recorded, so steps
                // add no colliders of their own.
                Destroy(step.GetComponent<Collider>());
                if (step.GetComponent<MeshFilter>() != null)
                {
                    meshFilters[y] = step.GetComponent<MeshFilter>();
                    combine[y].mesh = meshFilters[y].mesh;
                    // The steps parent sits at the origin with unit scale, so localPosition and
                    // localScale here equal the world values.
                    Matrix4x4 matrixHold = Matrix4x4.TRS(meshFilters[y].transform.localPosition, meshFilters[y].transform.rotation,meshFilters[y].transform.localScale);
                    combine[y].transform = matrixHold;
                    meshFilters[y].gameObject.SetActive(false);
                }
                #endregion
            }
            steps.transform.parent = ladder.transform;

            
            //Top Cap
            GameObject capBase = GameObject.CreatePrimitive(PrimitiveType.Cube);
            // A cap block at the ladder top, pushed 0.85 forward along the marker's facing and
            // slightly narrower than the rail span.
            capBase.transform.position = placement;
            capBase.transform.rotation = ghost.transform.rotation;
            capBase.transform.position += capBase.transform.forward * 0.85f;
            capBase.transform.localScale = new Vector3(halfWidth * 1.85f, 1, 1.5f);
            capBase.transform.parent = ladder.transform;
            capBase.name = "TopCap";
            capBase.GetComponent<MeshRenderer>().material.color = Color.HSVToRGB(0f, 0.333f, 0.588f);

            #region CAll Meshes to save
            //Combine Meshes
            combinedStepsHolder.AddComponent<MeshFilter>();
            combinedStepsHolder.AddComponent<MeshRenderer>();
            combinedStepsHolder.GetComponent<MeshFilter>().mesh = new Mesh();
            // Merges every recorded step into the holder's single mesh.
            combinedStepsHolder.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
            combinedStepsHolder.gameObject.SetActive(true);
            combinedStepsHolder.GetComponent<MeshRenderer>().material.color = Color.HSVToRGB(0f, 0.302f, 0.5373f);
            combinedStepsHolder.transform.parent = ladder.transform;

            #endregion

            // A block as tall as the ladder, with its renderer off and zero-friction material, set
            // 0.5 in front of the top point.
            GameObject balancing = GameObject.CreatePrimitive(PrimitiveType.Cube);
            balancing.GetComponent<MeshRenderer>().enabled = false;
            balancing.transform.position = placement + ghost.transform.forward * 0.5f;
            balancing.transform.position += Vector3.down * ladderLength / 2;
            balancing.transform.rotation = ghost.transform.rotation;
            balancing.GetComponent<Collider>().material = mapData.zeroFrictionMaterial;
            balancing.transform.localScale = new Vector3(halfWidth * 1.85f, ladderLength, 0.5f);
            balancing.transform.parent = ladder.transform;



            // Parenting the ladder to this piece last leaves all its parts under one root that
            // moves with the piece.
            ladder.transform.parent = transform;
        }
    }

    /// <summary>
    /// Places at most one tracked chest, and only where the Land collider is enabled. Normal pieces
    /// roll against treasureSpawnRate; special pieces spawn a chest only when flagged treasure. A
    /// rolled chest has a 25% chance of being lifted 1.5 piece heights and left untracked.
    /// Otherwise it is stored in respectiveTreasure, which blocks later chests and SpawnEnemy's
    /// ground spawn. Chests on flagged special pieces are never stored.
    /// </summary>
    public void SpawnTreasure(float mimicChance = 0.04f)
    {
        if(respectiveTreasure == null)
        {
            if ((Random.value < globalMapData.treasureSpawnRate && !SpecialPiece) || treasure && SpecialPiece)
            {
                if (transform.Find("Land").GetComponent<Collider>().enabled == true)
                {
                    GameObject balls = Instantiate(mapData.treasure, transform.position + Vector3.up, Quaternion.identity);
                    balls.name = "Treasure";
                    balls.GetComponent<TreasureChest>().mimicChance = mimicChance;
                    balls.GetComponent<TreasureChest>().mapOptions = globalMapData;
                    if(!treasure || !SpecialPiece)
                    {
                        if(Random.value > 0.75f)
                            balls.transform.position += Vector3.up * (height * 1.5f);
                        else
                            respectiveTreasure = balls;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a flight of 0.5-unit steps climbing the full map height across one room, turned by
    /// the given quarter turns. It merges the step cubes into one mesh drawn by the container, and
    /// the cubes keep their colliders.
    /// </summary>
    void SpawnStaircase(float rotation = 0)
    {
        GameObject container = new GameObject();
        float stepHeight = 0.5f;
        float maxHeight = globalMapData.height;
        // E.g. height 10 gives 20 chunks: boxes 1 to 19, each 0.5 higher and roomScale/20 further
        // along local Z.
        float heightChunks = maxHeight / stepHeight;
        float offsetZ = globalMapData.roomScale / heightChunks;
        for(int x = 1; x < heightChunks; x++)
        {
            GameObject box = GameObject.CreatePrimitive(PrimitiveType.Cube);
            box.transform.position = new Vector3(0, stepHeight * (x - 1), offsetZ * x);
            box.transform.localScale = new Vector3(globalMapData.roomScale, stepHeight, 1.2f);
            box.transform.parent = container.transform;
        }
        // The container is lifted half a step, yawed 90 degrees per unit of rotation, then moved
        // back half a room along its new forward. The flight thus starts at the opposite edge and
        // climbs toward the flagged side.
        container.transform.position = transform.position + new Vector3(0, stepHeight, 0);
        container.transform.Rotate(new Vector3(0, 90 * rotation, 0));
        container.transform.position += container.transform.forward * (globalMapData.roomScale / 2 * -1);
        container.AddComponent<MeshFilter>();
        container.AddComponent<MeshRenderer>();
        // GetComponentsInChildren also returns the container's own MeshFilter, so the loop also
        // disables the container's renderer; the enable below restores it.
        MeshFilter[] meshFilters = container.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];
        for (int x = 0; x < meshFilters.Length; x++)
        {
            combine[x].mesh = meshFilters[x].mesh;
            // Boxes were placed while the container sat at the origin, so their local positions
            // and scales rebuild the flight in container space, and the container supplies the
            // rotation.
            Matrix4x4 matrixHold = Matrix4x4.TRS(meshFilters[x].transform.localPosition, Quaternion.identity, meshFilters[x].transform.localScale);
            combine[x].transform = matrixHold;
            meshFilters[x].gameObject.GetComponent<Renderer>().enabled = false;
        }
        container.GetComponent<MeshFilter>().mesh = new Mesh();
        container.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        container.GetComponent<MeshRenderer>().material.color = Color.HSVToRGB(0.3f, 0.5f, 0.35f);
        container.GetComponent<MeshRenderer>().enabled = true;
        container.gameObject.SetActive(true);
        respectiveStairs = container;
        container.transform.parent = transform;
    }

    /// <summary>
    /// A ground spawn appears 3 units up and is skipped while this piece holds a tracked chest; a
    /// roof spawn appears 12 units up regardless.
    /// </summary>
    public void SpawnEnemy(GameObject enemyToSpawn, bool roofSpawn = false)
    {
        if (!roofSpawn)
        {
            if(respectiveTreasure == null)
            {
                Instantiate(enemyToSpawn, transform.position + Vector3.up * 3, Quaternion.identity);
            }
        }
        else
        {
            Instantiate(enemyToSpawn, transform.position + Vector3.up * 12, Quaternion.identity);
        }
    }

    /// <summary>
    /// Casts straight down from 1 unit below the centre, up to 3000 units. A pillar is placed 0.75
    /// under the Land when nothing is hit or the first hit is named DeathTrigger; otherwise none is
    /// placed.
    /// </summary>
    public void SpawnPillar()
    {
        Ray bottomCheck = new Ray(transform.position + Vector3.down, Vector3.down);
        RaycastHit rch;
        if(Physics.Raycast(bottomCheck, out rch, 3000.0f))
        {
            if(rch.collider.name == "DeathTrigger")
            {
                respectivePillar = Instantiate(globalMapData.supportPillar, transform.Find("Land").transform.position + Vector3.down * 0.75f, Quaternion.identity);
            }
            else
            {
                return;
            }
        }
        else
        {
            respectivePillar = Instantiate(globalMapData.supportPillar, transform.Find("Land").transform.position + Vector3.down * 0.75f, Quaternion.identity);
        }
    }

    private void SpawnAltar()
    {
        GameObject altarCore = Instantiate(globalMapData.AltarCore, transform.position + Vector3.up * 0.39f, Quaternion.identity);
        altarCore.name = "Altar";
        altarCore.transform.parent = transform;
    }
    private void SpawnWeaponRack()
    {
        GameObject weaponSpawn = Instantiate(mapData.weaponSpawn, transform.position + Vector3.up * 0.5f, transform.rotation);
        weaponSpawn.transform.parent = transform;
    }

    /// <summary>
    /// True when any collider lies within dist along the ray from the centre toward targetVector;
    /// the target sets only the direction.
    /// </summary>
    bool CheckForCollisions(Vector3 targetVector, float dist = 0f)
    {
        Ray fwdRay = new Ray(transform.position, targetVector - transform.position);
        RaycastHit hit;
        if (Physics.Raycast(fwdRay, out hit, dist))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Works like CheckForCollisions but starts 1 unit up and collects every hit. It returns true
    /// only if some hit collider's name contains "Wall".
    /// </summary>
    bool CheckForAllWalls(Vector3 targetVector, float dist = 0f)
    {
        Ray fwdRay = new Ray(transform.position + Vector3.up, targetVector - transform.position);
        RaycastHit[] hits = Physics.RaycastAll(fwdRay, dist);
        foreach(RaycastHit hit in hits)
        { 
            if (hit.collider.name.Contains("Wall"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reports a cell as occupied when a 50-unit downward ray, starting half the piece height above
    /// targetVector, hits anything. After generation has halted, it logs this piece's flags and
    /// returns true, so callers spawn no more rooms.
    /// </summary>
    bool CheckForLand(Vector3 targetVector)
    {
        if (GenerateMap.haltAllGeneration)
        {
            string thislogger = string.Empty;
            thislogger += "Special: " + SpecialPiece;
            thislogger += "Walls(PX,NX,PZ,NZ): " + wallPositiveX + wallNegativeX + wallPositiveZ + wallNegativeZ;
            thislogger += "Open(PX,NX,PZ,NZ): " + openPositiveX + openNegativeX + openPositiveZ + openNegativeZ;
            MainControl.LogToOutput("Attempted to spawn a room after generation is complete. Details: " + thislogger);
            return true;
        }

        Ray fwdRay = new Ray(targetVector + Vector3.up * (height / 2), Vector3.down);
        if (Physics.Raycast(fwdRay, 50))
        {
            return true;
        }
        return false;
    }
}
