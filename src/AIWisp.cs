/*
 * A hovering enemy that watches for the player, follows them, and throws rings of mines that later
 * merge into one damaging ground area. Update re-checks line of sight every 38 frames and runs a
 * countdown; when it expires, LaunchMines scatters the mines into the shared CurrentMines list and
 * schedules ExplodeMines. While the mines are out, SpawnParticleGates links each mine to the next
 * in ring order. ExplodeMines turns the mine positions into a fan mesh on the surface beneath
 * them, spawns the heat area there, and empties the list for the next burst.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIWisp : MonoBehaviour
{
    public GameObject mineObject;
    public GameObject fireMineHeatArea;

    public GameObject particleGate;
    public float moveSpeed;

    public int mineCount;

    public float lingerExplosionTime;

    public float sightDist = 35f;
    public float StayAwayDistance = 7f;

    private GameObject player;

    /// <summary>
    /// Seconds left before the next burst; Start sets it to 9, and each launch resets it.
    /// </summary>
    private float combatTimer;
    public float defaultMineCoolDown = 1f;

    public float timedExplosion = 1.75f;

    private bool canSeePlayer;
    public bool chasePlayer;

    /// <summary>
    /// CurrentMines is shared by reference with every spawned FireMine, so clearing or extending it
    /// here changes what the mines see.
    /// </summary>
    private bool couroutineInProgress;

    private List<GameObject> CurrentMines = new List<GameObject>();

    private bool hasSeenPlayerAtLeastOnce;

    /// <summary>
    /// Index of the next mine that SpawnParticleGates will link to its neighbour.
    /// </summary>
    private int gateMineMarker;

    private Enemy enemy;
    void Start()
    {
        enemy = GetComponent<Enemy>();
        player = GameObject.Find("Player");
        combatTimer = 9f;
    }

    void Update()
    {
        // At zero health, mines still out are set off at once. On later frames the list is empty,
        // so the call returns early.
        if (enemy.health <= 0)
        {
            ExplodeMines();
        }

        // The line-of-sight raycast runs only one frame in 38, and canSeePlayer keeps its last
        // result in between.
        if (Time.frameCount % 38 == 0)
        {
            canSeePlayer = PlayerCheck();
        }

        combatTimer -= Time.deltaTime;

        // A wisp with chasePlayer set keeps attacking and following after first contact, even
        // without sight of the player.
        if (canSeePlayer || (chasePlayer && hasSeenPlayerAtLeastOnce))
        {
            if (combatTimer <= 0)
            {
                LaunchMines();
            }

            MoveTowardsPlayer();
         
        }
        else if (chasePlayer && hasSeenPlayerAtLeastOnce)
        {
            MoveTowardsPlayer();
        }
    }

    private void LaunchMines()
    {
        float distance = Vector3.Distance(transform.position, player.transform.position);

        // Frozen wisps, and wisps 100 units or more from the player, skip the burst, and the timer
        // is not reset. They retry on every following frame.
        if (distance < 100 && enemy.status != Enemy.StatusEffect.frozen)
        {
            // Random.Range gives 1 to 3, so the cooldown is 2 to 4 times defaultMineCoolDown. With
            // the default of 1, that is 2 to 4 seconds.
            combatTimer = defaultMineCoolDown * (1 + Random.Range(1f, 3f));

            int numOfMines = mineCount;
            float TotalDegreesToSurround = 360f;
            float mineBurstForce = 9f;
            float degreeRandomDeviation = 2f;

            // Even angular spacing in degrees. With mineCount 6, the mines face 0, 60, 120 and so
            // on around the Y axis.
            float distBetweenMines = TotalDegreesToSurround / numOfMines;

            AIWisp wisp = GetComponent<AIWisp>();

            for (int i = 0; i < numOfMines; i++)
            {
                GameObject CurrentMine = Instantiate(mineObject, transform.position, Quaternion.identity);
                CurrentMines.Add(CurrentMine);
                CurrentMine.transform.Rotate(0, distBetweenMines * i, 0);

                Rigidbody currentMineRig = CurrentMine.GetComponent<Rigidbody>();
                // VelocityChange sets the launch speed directly, ignoring mass: 9 plus or minus 2,
                // so 7 to 11 units per second along each mine's facing.
                currentMineRig.AddForce(CurrentMine.transform.forward * (mineBurstForce + Random.Range(-degreeRandomDeviation, degreeRandomDeviation)), ForceMode.VelocityChange);

                CurrentMine.GetComponent<FireMine>().wispParent = wisp;

            }

            // Every mine gets the same list and the wisp's position at launch, after all mines of
            // the burst are in the list.
            foreach (GameObject x in CurrentMines)
            {
                x.GetComponent<FireMine>().fireMineCollection = CurrentMines;
                x.GetComponent<FireMine>().spawnVector = transform.position;
            }

            // Any pending detonation is cancelled, so the timedExplosion countdown restarts from
            // this burst.
            CancelInvoke("ExplodeMines");
            Invoke("ExplodeMines", timedExplosion);

            gateMineMarker = 0;
            // Gates are linked one mine per call, every 0.04 seconds, starting now. With 6 mines
            // the last link happens at 0.2 seconds.
            InvokeRepeating("SpawnParticleGates",0f, .04f);

        }
    }

    public void ExplodeMines()
    {
        if (CurrentMines.Count == 0)
        {
            return;
        }

        float TimeLingers = lingerExplosionTime;
        Vector3 avgSpawnPos;
        Vector3 collectiveF = new Vector3();
        List<Vector3> minePositions = new List<Vector3>();

        // The triangles form a fan around the last mine. With 5 mines this gives 3 triangles:
        // (0,1,4), (1,2,4), (2,3,4).
        int numOfTriangles = CurrentMines.Count - 2;
        int[] triangles = new int[numOfTriangles * 3];

        foreach (GameObject x in CurrentMines)
        {
            // Where the mines landed; the mesh takes them as offsets from the area's position.
            minePositions.Add(x.transform.position);
            collectiveF += x.transform.position;
            Destroy(x.gameObject);
        }

        int triangleMarker = 3;
        triangles[0] = 0;
        triangles[1] = 1;
        triangles[2] = CurrentMines.Count - 1;
        for (int i = 2; i <= numOfTriangles; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (j == 2)
                {
                    triangles[triangleMarker] = CurrentMines.Count - 1;

                }
                else if (j == 1)
                {
                    // Slot j = 0 copies the previous triangle's middle index, and this slot adds
                    // one to it, so the pair walks one step along the ring.
                    triangles[triangleMarker] = triangles[triangleMarker - 1] + 1;
                }
                else
                {
                    triangles[triangleMarker] = triangles[triangleMarker - 2];
                }

                triangleMarker++;
            }
        }

        // The area is centred on the mines' average position and dropped straight down to find the
        // ground.
        avgSpawnPos = collectiveF / minePositions.Count;
        Ray ray = new Ray(avgSpawnPos, Vector3.down);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        // With nothing below the mines, no area opens.
        if (hits.Length == 0)
        {
            CurrentMines.Clear();
            CancelInvoke("SpawnParticleGates");
            return;
        }
        RaycastHit hit = hits[0];

        List<RaycastHit> nonEnemyHits = new List<RaycastHit>();
        float howFarIsClosestHitPoint = Mathf.Infinity;

        // Hits on colliders whose names mark actors, pickups or props are ignored, so the area
        // lands on level geometry.
        foreach (RaycastHit x in hits)
        {
            string xStr = x.collider.name; 
            if (!xStr.Contains("Treasure") && !xStr.Contains("Enemy") && !xStr.Contains("Player")
                && !xStr.Contains("HeatArea") && !xStr.Contains("Item") && !xStr.Contains("Bomb")
                && !xStr.Contains("Torch") && !xStr.Contains("Vase") && !xStr.Contains("Pair"))
            {
                nonEnemyHits.Add(x);
            }
        }

        foreach (RaycastHit x in nonEnemyHits)
        {
            // Of the remaining hits, the one nearest the wisp wins. The area sits 0.1 above that
            // point. If every hit was filtered out, hits[0] is used and the height stays at the
            // mines' average.
            float xDist = Vector3.Distance(transform.position, x.point);

            if (xDist < howFarIsClosestHitPoint)
            {
                howFarIsClosestHitPoint = xDist;

                hit = x;
                avgSpawnPos = new Vector3(avgSpawnPos.x, hit.point.y + .1f, avgSpawnPos.z);
            }
        }

        // The area is tilted to the surface normal and parented to the hit object, so it moves
        // with that object.
        GameObject MineFire = Instantiate(fireMineHeatArea, avgSpawnPos + Vector3.up * Random.Range(0.01f, 0.05f), Quaternion.FromToRotation(Vector3.up, hit.normal));
        MineFire.transform.parent = hit.collider.gameObject.transform;

        MineFire.GetComponent<SpecialEffectWhileStanding>().damage = enemy.attack;
       
        MineFire.GetComponent<SpecialEffectWhileStanding>().obj = gameObject;
        MineFire.GetComponent<SpecialEffectWhileStanding>().nameOfObject = GetComponent<Enemy>().inGameName;

        // Wisps with "Red" in their name label the area as fire; all others label it as ice.
        if (GetComponent<Enemy>().inGameName.Contains("Red")) { MineFire.GetComponent<SpecialEffectWhileStanding>().nameOfObject += " Fire"; }
        else {
            MineFire.GetComponent<SpecialEffectWhileStanding>().nameOfObject += " Ice";
        }

        ParticleSystem.MainModule meshPsMain = MineFire.transform.Find("Particles").GetComponent<ParticleSystem>().main;
        meshPsMain.startColor = enemy.particleColor;

        Mesh mesh = new Mesh();
        MineFire.GetComponent<MeshFilter>().mesh = mesh;
        // The mesh is built only after Instantiate, because the vertices depend on the area's
        // final position.
        mesh.vertices = minePositions.ConvertAll(p => p - MineFire.transform.position).ToArray();
        mesh.triangles = triangles;
        
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();

        MineFire.AddComponent<MeshCollider>();
        MineFire.name = "FireMineHeatArea";

        ParticleSystem currentMeshPs = MineFire.transform.Find("Particles").GetComponent<ParticleSystem>();

        ParticleSystem.MainModule customMain = currentMeshPs.main;
        ParticleSystem.ShapeModule CustomMeshShape = currentMeshPs.shape;
        CustomMeshShape.mesh = mesh;

        MineFire.gameObject.AddComponent<AutoDestroy>();
        MineFire.gameObject.GetComponent<AutoDestroy>().time = TimeLingers;

        // The emitter lasts the linger time plus one particle lifetime. For example, a linger of 3
        // and a lifetime of 1 gives 4 seconds, so the last particles can fade out.
        customMain.duration = TimeLingers + customMain.startLifetime.constant;
        // The runtime mesh goes once the area and its emission are over.
        Destroy(mesh, customMain.duration);

        currentMeshPs.Play();

        // Unparenting the particles stops them from being destroyed together with the area object.
        currentMeshPs.gameObject.transform.parent = null;

        CurrentMines.Clear();
        CancelInvoke("SpawnParticleGates");
    }

    void SpawnParticleGates()
    {
        // Calls after the last mine has been linked do nothing until ExplodeMines cancels the
        // repeat.
        if (gateMineMarker <= CurrentMines.Count - 1) {
            GameObject currentMineObj = CurrentMines[gateMineMarker];
            GameObject nextMineObj;

            if (gateMineMarker != CurrentMines.Count - 1) {
                nextMineObj = CurrentMines[gateMineMarker + 1];
            }
            else
            {
                // The last mine links back to the first, which closes the ring.
                nextMineObj = CurrentMines[0];
            }

            currentMineObj.GetComponent<FireMine>().nextMineOver = nextMineObj;

            currentMineObj.GetComponent<FireMine>().psToSpawn = particleGate;
            currentMineObj.GetComponent<FireMine>().SpawnGate();

            gateMineMarker += 1;
        }
    }
    private bool PlayerCheck()
    {
        if (player == null)
        {
            return false;
        }
        Vector3 playerDirection = player.transform.position - transform.position;
        Ray ray = new Ray(transform.position, playerDirection);
        RaycastHit hit;
        // Layer 14 is excluded from the sight ray, so objects on it neither block nor count as the
        // player.
        int layerMask = 1 << 14;

        // The player counts as seen only if the first thing hit within sightDist has the Player
        // tag.
        if (Physics.Raycast(ray, out hit, sightDist, ~layerMask))
        {
            
            if (hit.collider.CompareTag("Player"))
            {
                hasSeenPlayerAtLeastOnce = true;
                return true;
            }
            else
            {
                
                return false;
            }
        }
        else
        {
           
            return false;
        }
    }

    /// <summary>
    /// Dying detonates any mines still out.
    /// </summary>
    private void Die()
    {
        ExplodeMines();
    }

    private void MoveTowardsPlayer()
    {
        transform.LookAt(player.transform.position);
        float distance = Vector3.Distance(transform.position, player.transform.position);

        // The wisp always faces the player. Beyond StayAwayDistance it closes in; within it, it
        // backs off.
        if (distance > StayAwayDistance)
        {
            transform.position += transform.forward * moveSpeed * enemy.speedAI * Time.deltaTime;

            // Between 1 and 3 times StayAwayDistance (7 to 21 with the default of 7), it also
            // strafes sideways while approaching.
            if (distance < StayAwayDistance * 3)
            {
                // Samurai-tier wisps circle to their right; all others circle to their left.
                if(enemy.enemyTier == Enemy.etier.Samurai)
                {
                    transform.position += transform.right * moveSpeed * enemy.speedAI * Time.deltaTime;
                }
                else
                {
                    transform.position -= transform.right * moveSpeed * enemy.speedAI * Time.deltaTime;
                }
            }
        }
        else
        {
            // Too close: the wisp moves backward and keeps strafing in its tier's direction, at
            // the same moveSpeed times speedAI rate.
            transform.position -= transform.forward * moveSpeed * enemy.speedAI * Time.deltaTime;

            if (enemy.enemyTier == Enemy.etier.Samurai)
            {
                transform.position += transform.right * moveSpeed * enemy.speedAI * Time.deltaTime;
            }
            else
            {
                transform.position -= transform.right * moveSpeed * enemy.speedAI * Time.deltaTime;
            }
        }
    }
}
