/*
 * Models a breakable maze wall or ceiling piece. Start registers the piece with the map generator,
 * adds a kinematic body to non-ceiling walls and disables the component. DamageWall lowers
 * durability and, while the wall survives, flashes a pooled film, creates two break-line planes
 * and swaps in a breakage material chosen by the durability left. When the component is enabled
 * and durability is at or below 0, Update calls WallDestruction, which drops any torch or weapon
 * child, spawns a compressor, and releases the ceiling above. The wall then destroys itself and
 * may schedule a map optimization. SpawnTorch and SpawnPots place decorations relative to the room
 * center.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wall : MonoBehaviour
{
    /// <summary>
    /// These are the hits left. DamageWall subtracts from it, and the value at which Update breaks
    /// the wall is 0 or below.
    /// </summary>
    public int durability;
    public GameObject compressor;
    [HideInInspector] public GameObject respectiveTorch;
    [HideInInspector] public int wallFlash;
    private Color defaultColor;
    private Collider col;
    public PhysicMaterial physicsMaterial;
    /// <summary>
    /// This string is passed to the falling ceiling's ColliderEffects when this wall breaks. Start
    /// resets it to "player".
    /// </summary>
    [HideInInspector] public string chainString = "player";
    private bool checkedForWall;
    /// <summary>
    /// LateUpdate clears this every frame it runs, so it holds only within the frame in which it
    /// was set.
    /// </summary>
    [HideInInspector] public bool playerOnTop;
    private int wallTimeOffset;
    private MainControl mc;
    private GameObject targetFilm;

    [HideInInspector] public WeaponDatabase weaponDatabase;
    [HideInInspector] public MapData mapData;
    [HideInInspector] public GenerateMap gm;


    private void Start()
    {
        chainString = "player";
        if (gm != null)
        {
            // The piece registers in the generator's wall list only when a generator reference has
            // been set before Start.
            gm.allWalls.Add(this.GetComponent<Wall>());
        }
        // The component starts disabled, so Update and LateUpdate run only after something enables
        // it again.
        enabled = false;
        GetComponent<Collider>().material = physicsMaterial;
        col = GetComponent<Collider>();
        // Ceilings get no Rigidbody here. Other walls get a kinematic one without gravity, so they
        // stay in place.
        gameObject.isStatic = true;
        if (!(name.Contains("Ceiling")))
        {
            gameObject.AddComponent<Rigidbody>();
            Rigidbody rb = GetComponent<Rigidbody>();
            rb.isKinematic = true;
            rb.useGravity = false;
        }
        // Random.value lies in [0, 1], so the offset is 0, 1 or 2.
        wallTimeOffset = Mathf.RoundToInt(Random.value * 2);
    }

    private void Update()
    {
        // Destroying wall by proxy of the wall "breaking"
        if (durability <= 0)
        {
            // Effects and dropped props are spawned first, while the wall and its children still
            // exist; Destroy takes effect at the end of the frame.
            WallDestruction();
            Destroy(gameObject);
            // Only non-ceiling pieces request a map optimization, and only when none is already
            // scheduled.
            if (!(name.Contains("Ceiling")) && !GenerateMap.optimizationScheduled)
            {
                gm.StartCoroutine(gm.DelayOptimization(true));
            }
        }
    }

    private void LateUpdate()
    {
        playerOnTop = false;
    }
    
    public void DamageWall(int damage)
    {
        // The sound plays and durability drops even on the breaking hit. The film, break lines and
        // material change only while durability stays above 0.
        weaponDatabase.PlayWeaponSound(weaponDatabase.wallHits);

        durability -= damage;

        wallFlash = 5;

        if (durability > 0)
        {
            // Spawn the effects that make the wall appear to get damaged
            targetFilm = null;
            // The first inactive film in the shared pool is used. If every film is already active,
            // targetFilm stays null and the hit shows no flash.
            foreach (GameObject film in mapData.wallFilmList)
            {
                if (!film.activeInHierarchy)
                {
                    targetFilm = film;
                    film.SetActive(true);
                    break;
                }
            }

            if (targetFilm != null)
            {
                targetFilm.transform.position = this.transform.position;
                targetFilm.transform.rotation = this.transform.rotation;
                // The film is sized 1% larger than the wall's world scale, so it sits just outside
                // the wall's surfaces.
                targetFilm.transform.localScale = this.transform.lossyScale * 1.01f;

                // The map data runs the revert, so it still runs if this wall breaks within the
                // flash.
                mapData.StartCoroutine(RevertFilm(targetFilm));
            }

            // The break planes must exist before the material is set, because SetBreakageMaterial
            // recolors children 0 and 1.
            ToggleBreakLines();

            // Set the materials accordingly
            int index = Mathf.Clamp(Mathf.Max(0, 4 - durability), 0, 3);
            if (mapData.wallBreakageMaterials[index] != null)
            {
                Material mat = mapData.wallBreakageMaterials[index];
                if (mat != null)
                {
                    SetBreakageMaterial(mat);
                }
            }
        }
    }

    /// <summary>
    /// Turns the break lines on the wall on or off, depending on their current state. Spawns them instead of just toggling if they don't exist
    /// </summary>
    public void ToggleBreakLines()
    {
        Wall respectiveWall = GetComponent<Wall>();

        // The planes are created only when no child named BreakageRight exists, so repeated hits
        // add a single pair.
        if (transform.Find("BreakageRight") == null)
        {
            Vector3 directionOffset;
            Vector3 position1;
            Vector3 position2;
            Vector3 rotation;
            if (!name.Contains("Ceiling"))
            {
                directionOffset = respectiveWall.transform.forward;
                // Side walls get planes 0.6 of their z scale in front of and behind the center.
                // Ceilings get them 0.3 of their y scale above and below.
                position1 = respectiveWall.transform.position + (respectiveWall.transform.forward * 0.6f * respectiveWall.transform.lossyScale.z);
                position2 = respectiveWall.transform.position - (respectiveWall.transform.forward * 0.6f * respectiveWall.transform.lossyScale.z);
                rotation = new Vector3(90, 0, 0);
            }
            else
            {
                directionOffset = respectiveWall.transform.up;
                position1 = respectiveWall.transform.position + (respectiveWall.transform.up * respectiveWall.transform.lossyScale.y * 0.3f);
                position2 = respectiveWall.transform.position - (respectiveWall.transform.up * respectiveWall.transform.lossyScale.y * 0.3f);
                rotation = new Vector3(90, 0, 0);
            }

            GameObject rightWallIndicator = Instantiate(mapData.wallDetailPlane, position1, Quaternion.FromToRotation(Vector3.forward, directionOffset));
            // This second plane is turned to face the opposite direction.
            GameObject leftWallIndicator = Instantiate(mapData.wallDetailPlane, position2, Quaternion.FromToRotation(-Vector3.forward, directionOffset));
            // Only the right plane is renamed, and its name is what the existence check above
            // looks for.
            rightWallIndicator.name = "BreakageRight";

            rightWallIndicator.transform.Rotate(rotation);
            leftWallIndicator.transform.Rotate(rotation);

            rightWallIndicator.transform.SetParent(respectiveWall.transform, true);
            leftWallIndicator.transform.SetParent(respectiveWall.transform, true);

            // Moving left and then right to the front leaves right at child 0 and left at child 1,
            // the two children SetBreakageMaterial changes.
            leftWallIndicator.transform.SetAsFirstSibling();
            rightWallIndicator.transform.SetAsFirstSibling();
        }
    }


    private void WallDestruction()
    {
        GameObject destroyedEffect = Instantiate(mapData.destroyedParticles.gameObject, transform.position, Quaternion.identity);

        // Any film still showing from an earlier hit is returned to the pool.
        if (targetFilm != null && targetFilm.activeInHierarchy)
        {
            targetFilm.SetActive(false);
        }

        // Drop off torch
        if (!(name.Contains("Ceiling")))
        {
            // A torch child is dropped if present, otherwise a child named Weapon. It gets
            // gravity, a push of 12 units per second along its forward, and layer 0 for it and its
            // first child; a torch also loses its collider.
            Transform b = transform.Find("Torch(Clone)");
            if (b == null)
            {
                b = transform.Find("Weapon");
            }

            if (b != null)
            {
                b.GetComponent<Rigidbody>().useGravity = true;
                b.GetComponent<Rigidbody>().isKinematic = false;
                b.GetComponent<Rigidbody>().AddForce(b.forward * 12.0f, ForceMode.VelocityChange);
                b.gameObject.layer = 0;
                b.GetChild(0).gameObject.layer = 0;
                if (b.name == "Torch(Clone)")
                {
                    b.GetComponent<Collider>().enabled = false;
                }
                b.parent = null;
            }

            // The compressor!
            GameObject heavyProps = Instantiate(mapData.compressor, transform.position + (Vector3.up) * 10, Quaternion.identity);
            // The compressor spawns 10 units above the wall with a downward velocity change of 80
            // units per second and a mass of 300.
            heavyProps.GetComponent<Rigidbody>().AddForce(Vector3.down * 80.0f, ForceMode.VelocityChange);
            heavyProps.GetComponent<Rigidbody>().mass = 300;

            // Ceiling fall
            GameObject parentOfPiece = transform.parent.gameObject;
            // A ceiling under the same parent is released only while it is still kinematic, so a
            // second broken wall of that piece does not push it again. The 0.995 shrink applies
            // either way.
            if (parentOfPiece.transform.Find("Ceiling(Clone)"))
            {
                GameObject attachedCeiling = parentOfPiece.transform.Find("Ceiling(Clone)").gameObject;
                if (attachedCeiling.GetComponent<Rigidbody>() != null)
                {
                    Rigidbody ceilingRb = attachedCeiling.GetComponent<Rigidbody>();
                    attachedCeiling.transform.localScale = attachedCeiling.transform.localScale * 0.995f;
                    if (ceilingRb.isKinematic)
                    {
                        ceilingRb.mass = 500;
                        ceilingRb.useGravity = true;
                        // The piece's ceiling reference is cleared and the ceiling unparented
                        // before it falls, so the piece no longer tracks it.
                        attachedCeiling.transform.parent.GetComponent<GeneratedPieceData>().respectiveCeiling = null;
                        attachedCeiling.transform.parent = null;
                        ceilingRb.isKinematic = false;
                        ceilingRb.AddForce(Vector3.down * 30, ForceMode.VelocityChange);
                        attachedCeiling.GetComponent<ColliderEffects>().chainString = chainString;
                    }
                }
            }
        }
    }

    IEnumerator RevertFilm(GameObject film)
    {
        // This uses scaled time, so while timeScale is 0 the film stays visible.
        yield return new WaitForSeconds(0.1f); // Seconds it flashes for when "damaged".
        film.SetActive(false);
        yield return null;
    }

    private void SetBreakageMaterial(Material mat)
    {
        transform.GetChild(0).GetComponent<Renderer>().material = mat;
        transform.GetChild(1).GetComponent<Renderer>().material = mat;
    }

    private void SpawnTorch(float chance)
    {
        Transform parentObj = this.transform.parent;
        Vector3 wallPos;
        Vector3 roomPos;
        roomPos = parentObj.position; roomPos.y = this.transform.position.y;
        wallPos = this.transform.position;
        // This vector is not normalized. It points from the wall to the room center at the wall's
        // height, so the 0.04 offset below scales with that distance.
        Vector3 dirFromAtoB = (roomPos - wallPos);

        Ray ray = new Ray(this.transform.position, dirFromAtoB);

        // Wall (2) of a staircase piece never gets a torch.
        if (this.name == "Wall (2)" && this.transform.parent.parent.name.Contains("Staircase"))
        {
            return;
        }

        // A torch spawns only when the roll is below chance and the raycast finds nothing within 2
        // units toward the room center.
        if (UnityEngine.Random.value < chance && !(Physics.Raycast(ray, 2.0f)))
        {
            PossibleRooms pr = GameObject.Find("MapOptions").GetComponent<PossibleRooms>();
            GameObject spawnedTorch = Instantiate(pr.torch, this.transform.position + dirFromAtoB * 0.04f + Vector3.down * 0.5f, Quaternion.LookRotation(dirFromAtoB, Vector3.up));
            spawnedTorch.transform.parent = this.transform;

            // Weapons!
            if (Random.value < 0.045f)
            {
                // About 4.5% of spawned torches become a double-size, lowered object named Weapon
                // with weaponID 6. WallDestruction looks for that name when it drops props.
                spawnedTorch.transform.localScale *= 2;
                spawnedTorch.transform.position += Vector3.down * 0.25f;
                spawnedTorch.name = "Weapon";
                spawnedTorch.transform.gameObject.AddComponent<WeaponValues>().weaponID = 6;
            }
        }
    }

    private void SpawnPots()
    {
        float chance = 0.05f;

        Transform parentObj = this.transform.parent;
        // Pots need the parent's renderer enabled and a grandparent whose name does not contain
        // Staircase; each eligible wall then has a 5% chance.
        if (parentObj.GetComponent<Renderer>().enabled && !(parentObj.transform.parent.name.Contains("Staircase")))
        {
            Vector3 wallPos;
            Vector3 roomPos;
            wallPos = this.transform.position; wallPos.y = parentObj.position.y;
            roomPos = parentObj.position;
            Vector3 dirFromAtoB = (roomPos - wallPos);
            Vector3 dirInverted = new Vector3(dirFromAtoB.z, dirFromAtoB.y, dirFromAtoB.x);

            PossibleRooms pr = GameObject.Find("MapOptions").GetComponent<PossibleRooms>();
            if (Random.value < chance)
            {
                // The pot sits 1.5 units above the room's height, a quarter of the way from the
                // wall toward the room center.
                Vector3 objectPosition = wallPos + Vector3.up * 1.5f + dirFromAtoB * 0.25f;
                GameObject spawnedPot = Instantiate(pr.pot, objectPosition, Quaternion.identity);
            }
        }
    }

    private void Destroy()
    {
        if (targetFilm.activeInHierarchy)
        {
            targetFilm.SetActive(false);
        }
    }
}
