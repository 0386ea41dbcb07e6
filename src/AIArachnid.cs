/*
 * Drives a spider that either hunts the player or, as a hatchling, hunts nearby enemies. Update
 * picks the behaviour and sets moveAhead, FixedUpdate does the walking and surface checks, and
 * coroutines handle climbing rotations, leaps and on-the-spot swivels. The canTransition flag is
 * the shared lock: climbing and leaping clear it, which halts MoveForward and the stability check,
 * and StartRotation, SetAttached(true) or SwivelOnSpot set it back. SetAttached switches the
 * Rigidbody between kinematic clinging and falling, and a leap ends when HelplessRays finds ground
 * and remounts. LayEgg and SpawnWeb are reached through the model's animation events.
 */
using System.Collections;
using UnityEngine;

public class AIArachnid : MonoBehaviour
{
    private Enemy enemy;
    private Rigidbody rb;

    [Header("Important boolean")]
    [Tooltip("Essentially adapts the AI script to fit with the Spider Egg hatchling for the player")]
    public bool hatchling;

    public float LeapAnticipationLength;
    public GameObject spiderEgg;
    public GameObject spiderWebObject;
    /// <summary>
    /// rotCoroutine holds the running StartRotation so Leap can stop it; swivelCoroutine holds
    /// SwivelOnSpot so TargetInRange can stop it.
    /// </summary>
    IEnumerator rotCoroutine, swivelCoroutine;
    
    [Header("Audio Cues")]
    public AudioClip alerted;
    public AudioClip leapCueSound;
    public AudioClip turnSound;
    AudioSource localAudio;
    /// <summary>
    /// Sign and size of the drift turn in MoveForward; it shrinks by 0.92 per step and
    /// MountStructure resets it.
    /// </summary>
    float turnMultiplier;
    /// <summary>
    /// Countdown in rendered frames that Leap sets to 45; HelplessRays runs only once it is
    /// negative.
    /// </summary>
    int helplessTime;

    GameObject target;
    
    bool canTransition;
    bool helpless;
    bool spinning;
    bool isWalkingOnStableSurface;
    bool panic;
    bool moveAhead;
    
    public float moveSpd = 4;
    public float sightRange = 35f;
    public bool inRange;
    
    [HideInInspector] public Animator anim;
    int eggsLaid;
    public int maxEggs = 2;

    [Header("Meta Values")]
    public float offSetPosition = 0.5f;
    /// <summary>
    /// Start replaces this with every object tagged Enemy at that moment, and FindClosestEnemy
    /// searches only that snapshot.
    /// </summary>
    GameObject[] enemyList = new GameObject[2];

    void Start()
    {
        // Random.Range with int arguments returns -1 or 0, and Mathf.Sign(0) is 1, so this gives
        // -0.25 or +0.25 with equal odds.
        turnMultiplier = 0.25f * Mathf.Sign(Random.Range(-1, 1));
        target = GameObject.FindGameObjectWithTag("Player");
        enemy = GetComponent<Enemy>();
        rb = GetComponent<Rigidbody>();
        canTransition = true;
        anim = transform.GetChild(0).GetComponent<Animator>();
        enemyList = GameObject.FindGameObjectsWithTag("Enemy");

        if (hatchling)
        {
            // A hatchling starts loose and falling, with helpless set, rather than clinging.
            SetAttached(false);
        }

        // 3D sound with linear falloff out to 100 units, used for the swivel turn sound.
        localAudio = gameObject.AddComponent<AudioSource>();
        localAudio.spatialBlend = 1f;
        localAudio.maxDistance = 100;
        localAudio.playOnAwake = false;
        localAudio.rolloffMode = AudioRolloffMode.Linear;

        // Snaps the spider 0.65 units above whatever lies straight below; if nothing is hit it
        // stays where it was placed.
        Ray groundRay = new Ray(transform.position, Vector3.down);
        if (Physics.Raycast(groundRay, out RaycastHit groundHit))
        {
            transform.position = (groundHit.point) + (Vector3.up * 0.65f);
        }
    }

    void Update()
    {
        if (!hatchling)
        {
            ArachnidEnemyUpdate();
        }
        else
        {
            ArachnidHatchlingUpdate();
        }
    }

    void ArachnidEnemyUpdate()
    {
        // Cleared every frame so FixedUpdate walks only while the Moving-tagged animation state is
        // active below, or always for a hatchling.
        moveAhead = false;
        // Decremented only on this enemy path: after Leap sets 45, the value first reaches -1 on
        // the 46th frame, when HelplessRays can run.
        helplessTime--;
        // Range is polled every seventh frame only until it first succeeds; this class never sets
        // inRange back to false, so once alerted the spider stays in pursuit.
        if (Time.frameCount % 7 == 0 && !inRange && target != null)
        {
            bool t = TargetInRange();

            inRange = t;
            if (t)
            {
                AudioManagerScript.PlaySound(alerted, 1, 1);
            }
            else
            {
                rb.useGravity = true;
            }

        }

        // Repeats on every frame while health is at or below zero: the body is made dynamic and
        // pushed down, speed is zeroed, all coroutines stop and the death animation is triggered.
        if (enemy != null && enemy.health <= 0)
        {
            //died
            rb.isKinematic = false;
            rb.useGravity = true;
            rb.AddForce(Vector3.down, ForceMode.VelocityChange);
            moveSpd = 0;
            StopAllCoroutines();
            anim.SetTrigger("CommitDeathpacito");
        }

        if (inRange)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Moving"))
            {
                moveAhead = true;

                // Random.Range(0, 400) returns 0 to 399, so about one walking frame in 400 lays an
                // egg, up to maxEggs unless the first dev console flag lifts the cap; paused time
                // blocks it.
                if (Random.Range(0, 400) == 0)
                {
                    if (eggsLaid < maxEggs || MainControl.devConsoleBooleans[0])
                    {
                        if (Time.timeScale != 0)
                        {
                            eggsLaid++;
                            anim.SetTrigger("LayEgg");
                        }

                    }
                }
                
                // About one walking frame in 250 starts a leap, but only after an egg has been
                // laid or when maxEggs is 0.
                if (Random.Range(0, 250) == 0)
                {
                    if (eggsLaid > 0 || maxEggs == 0)
                    {
                        if (Time.timeScale != 0)
                        {
                            StartCoroutine("Leap");
                        }  
                    }
                }
            }


        }
        else
        {
            // Out of range and not already spinning, roughly one frame in 30 starts a swivel, only
            // while GenerateMap.haltAllGeneration is set and time runs; the handle is kept so
            // TargetInRange can cancel it.
            if (!spinning && Random.Range(0, 30) == 0)
            {
                if(GenerateMap.haltAllGeneration && Time.timeScale != 0)
                {
                    swivelCoroutine = SwivelOnSpot();
                    StartCoroutine(swivelCoroutine);
                }
            }
        }
    }

    void ArachnidHatchlingUpdate()
    {
        moveAhead = true;
        if(Time.frameCount % 15 == 0)
        {
            target = FindClosestEnemy();
            if (target != null)
            {
                // Each pick divides the wind-up again, so it compounds: 0.9 s becomes 0.3 s, then
                // 0.1 s on the next pick.
                LeapAnticipationLength /= 3;
                StartCoroutine("Leap");
            }
        }
    }

    void FixedUpdate()
    {
        // MoveForward uses Time.deltaTime, which inside FixedUpdate is the fixed step, so each
        // physics step advances by moveSpd times that step.
        if (moveAhead)
        {
            MoveForward();
        }

        if (inRange)
        {
            // When not locked, the spider clings (kinematic) if a surface lies within one unit
            // along local down, and otherwise falls and becomes helpless.
            if(canTransition)
            {
                SetAttached(CheckForStability());
            }

            if(helpless && helplessTime < 0)
            {
                HelplessRays();
            }
        }
    }

    private void MoveForward()
    {
        Ray ray = new Ray(transform.position, transform.forward);

        // Nothing moves while a climb or leap holds canTransition false.
        if (canTransition)
        {
            if (!hatchling)
            {
                // Only the enemy variant scales by the Enemy component's speedAI.
                transform.position += transform.forward * moveSpd * enemy.speedAI * Time.deltaTime;
            }
            else
            {
                transform.position += transform.forward * moveSpd * Time.deltaTime;
            }

            Debug.DrawRay(ray.origin, ray.direction * 10, Color.red);

            // A Structure-tagged or Land-named collider ahead within 5 units starts a climb onto
            // it; anything else hit within 10 units changes nothing this step.
            if (Physics.Raycast(ray, out RaycastHit hit, 10))
            {
                if (hit.collider.CompareTag("Structure") || hit.collider.name.Contains("Land"))
                {
                    if (hit.distance < 5)
                    {
                        MountStructure(hit);
                    }
                }
            }
            else
            {
                // With nothing ahead, probe 3 units down from a point 10 units in front; with no
                // ground there, turn 9 degrees toward turnMultiplier's sign to steer off the drop.
                Ray ray2 = new Ray((transform.position + transform.forward * 10), -transform.up);
                Debug.DrawRay(ray2.origin, ray2.direction * 3, Color.green);
                if (!(Physics.Raycast(ray2, 3)))
                {
                    transform.Rotate(new Vector3(0, 9 * Mathf.Sign(turnMultiplier), 0));
                }
                if (!hatchling)
                {
                    // Non-hatchlings also drift by a shrinking angle: from 0.25 the turns are
                    // 1.75, 1.61, 1.48 degrees and so on, adding up to under 21.9 degrees.
                    transform.Rotate(0, 7f * turnMultiplier, 0);
                    turnMultiplier *= 0.92f;
                }
            }
        }
    }

    void MountStructure(RaycastHit otherHit, bool alternateMethod = false)
    {
        // Int overload again, so -1 or 0: with 0 the drift stops and Mathf.Sign(0) makes edge
        // turns positive; with -1 both turn negative.
        turnMultiplier = Random.Range(-1, 1);
        SetAttached(true);

        // Must follow SetAttached(true), which sets canTransition true; the lock is released only
        // when StartRotation finishes.
        canTransition = false;

        if (!alternateMethod)
        {
            // Climb onto the surface ahead: the floor normal below becomes the new forward and the
            // hit surface's normal the new up, snapped half a unit off the hit point. If this
            // downward ray hits nothing, no rotation starts and canTransition stays false.
            Ray ray3 = new Ray(transform.position, -transform.up);
            if (Physics.Raycast(ray3, out RaycastHit hit2))
            {
                Vector3 otherSurfaceNormal = hit2.normal;
                Vector3 upwards = otherHit.normal;

                rotCoroutine = StartRotation(upwards, otherSurfaceNormal, otherHit.point + (otherHit.normal/2));
                StartCoroutine(rotCoroutine);
            }
        }
        else
        {
            // Landing path from HelplessRays: upright on world up, facing the player flattened to
            // the landing height, half a unit off the ground.
            Vector3 targ = GameObject.FindGameObjectWithTag("Player").transform.position;
            Vector3 frontwards = new Vector3(targ.x, otherHit.point.y, targ.z) - otherHit.point;
            rotCoroutine = StartRotation(Vector3.up, frontwards, otherHit.point + (otherHit.normal * 0.5f));
            StartCoroutine(rotCoroutine);
        }
    }

    void SetAttached(bool attached = false)
    {
        // Detached: a dynamic body with rotation frozen so it falls without tumbling, marked
        // helpless.
        if (!attached)
        {
            rb.isKinematic = false;
            rb.useGravity = true;
            rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            helpless = true;
        }
        else
        {
            // Attached: kinematic and gravity-free so it can cling at any angle, with rotation
            // unconstrained, velocity zeroed and canTransition released.
            rb.isKinematic = true;
            rb.useGravity = false;
            helpless = false;
            rb.constraints = RigidbodyConstraints.None;
            canTransition = true;
            rb.velocity = Vector3.zero;
        }
    }

    //animation events

    public void LayEgg()
    {
        if(spiderEgg == null)
        {
            Debug.Log("Spider egg object not assigned");
        }
        else
        {
            GameObject spiderEggy = Instantiate(spiderEgg, transform.position - transform.forward, Quaternion.identity);
            spiderEggy.GetComponent<TimedEvent>().extraVariableStorage = maxEggs;
        }
        anim.SetBool("LayEgg", false);
    }

    void StartleSpider()
    {
    }

    //end animation events

    bool TargetInRange()
    {
        // In range means within sightRange and less than 3 units apart vertically: with sightRange
        // 35, a player 20 units away and 2 units higher counts, and one 4 units higher does not.
        float distanceFromTarget = Vector3.Distance(transform.position, target.transform.position);
        float difference_Y = target.transform.position.y - transform.position.y;

        if (distanceFromTarget < sightRange && Mathf.Abs(difference_Y) < 3)
        {
            // Success also cancels any swivel and starts walking on the animator.
            if (swivelCoroutine != null) StopCoroutine(swivelCoroutine);
            anim.SetBool("TurnOnSpot", false);
            spinning = false;
            anim.SetBool("Walking", true);
            return true;
        }
        else
        {
            return false;
        }
    }

    bool canSeeTarget()
    {
        // True only when the first collider within 100 units along the line to the target is
        // tagged Player; an obstacle in between or no hit gives false.
        Ray ray = new Ray(transform.position, target.transform.position - transform.position);

        if (Physics.Raycast(ray, out RaycastHit hit, 100))
        {
            if (hit.collider.CompareTag("Player"))
            {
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

    void HelplessRays()
    {
        Ray ray3 = new Ray(transform.position, Vector3.down);
        Debug.DrawRay(ray3.origin, ray3.direction * 1.85f, Color.blue);
        // Only a collider whose name contains Land within 1.85 units below counts as a landing;
        // Structure-tagged surfaces are not landed on here.
        if (Physics.Raycast(ray3, out RaycastHit hit2, 1.85f))
        {
            if (hit2.collider.name.Contains("Land"))
            {
                //mount normally
                helpless = false;
                // Remounts upright facing the player, restores the knockback absorption that Leap
                // set to 0, and turns off the hitbox Leap turned on.
                MountStructure(hit2, true);
                enemy.knockbackAbsorption = 65;
                transform.Find("ArachnidModel").GetComponent<AIArachnidAnimationEvents>().DisableHitbox(0);
                anim.ResetTrigger("Leap");
                anim.SetBool("Walking", true);
            }
        }
    }

    bool CheckForStability()
    {
        Ray ray4 = new Ray(transform.position, -transform.up);
        // Any collider within one unit along local down counts as stable; the surface type is not
        // checked.
        if (!Physics.Raycast(ray4, 1))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void SpawnWeb()
    {
        if(spiderWebObject == null)
        {
            Debug.Log("Spider Web Object object not assigned");
        }
        else
        {
            Instantiate(spiderWebObject, transform.position, Quaternion.identity);
        }
    }

    GameObject FindClosestEnemy()
    {
        // Starting at 30 means enemies 30 or more units away are never chosen; the strict
        // comparison keeps the first of equal distances.
        float closestDistance = 30f;
        GameObject actualClosest = null;

        foreach (GameObject entity in enemyList)
        {
            // Skips entries destroyed since Start and any object carrying AIWisp.
            if (entity != null)
            {
                if (entity.GetComponent<AIWisp>() == null)
                {
                    float currentDistance = Vector3.Distance(transform.position, entity.transform.position);
                    if (currentDistance < closestDistance)
                    {
                        closestDistance = currentDistance;
                        actualClosest = entity;
                    }
                }
            }
        }

        return actualClosest;
    }

    System.Collections.IEnumerator StartRotation(Vector3 upwards, Vector3 frontwards, Vector3 positionToSnap)
    {
        Quaternion originalRotation = transform.rotation;
        Vector3 originalPosition = transform.position;
        Quaternion finalQuaternion = Quaternion.LookRotation(frontwards, upwards);

        float b = 0;
        while (b < 1)
        {
            b = Mathf.Clamp01(b);
            transform.rotation = Quaternion.Lerp(originalRotation, finalQuaternion, b);
            transform.position = Vector3.Lerp(originalPosition, positionToSnap, b);
            // b grows by 8 times deltaTime per pass and each pass waits at least a frame, so at 60
            // fps it rises about 0.133 per pass and the move takes about eight passes.
            b += Time.deltaTime * 8;

            yield return new WaitForSeconds(0.005f);
        }

        // The loop ends with the last blend below 1, so the exact pose is set here before the lock
        // is released.
        transform.rotation = finalQuaternion;
        transform.position = positionToSnap;
        canTransition = true;

        yield return null;
    }

    IEnumerator Leap()
    {
        if (!hatchling)
        {
            // No leap at a player it cannot see.
            if (!canSeeTarget())
            {
                yield break;
            }
        }
        
        float leapLaunchForce = 4;
        // Stops any climb in progress so its end cannot release canTransition mid-leap; the lock
        // then holds until a landing remount finishes.
        if (rotCoroutine != null) StopCoroutine(rotCoroutine);
        canTransition = false;
        anim.SetBool("Walking", false);
        anim.SetTrigger("Leap");

        AudioManagerScript.PlaySound(leapCueSound, 1, 1);
        GameObject localTarget = GameObject.FindGameObjectWithTag("Player");

        // Wind-up while the Leap animation and cue play; the player is looked up again afterwards.
        yield return new WaitForSeconds(LeapAnticipationLength);

        localTarget = GameObject.FindGameObjectWithTag("Player");
        if (hatchling)
        {
            localTarget = target;
        }
        else
        {
            // Enemy spiders absorb no knockback while airborne; HelplessRays restores 65 on
            // landing.
            enemy.knockbackAbsorption = 0;
        }
        // The direction is not normalised, so launch speed grows with distance: a target 5 units
        // away gives a velocity change of 20 units per second.
        Vector3 dirToTarget = localTarget.transform.position - transform.position;
        helplessTime = 45;

        // The body must be dynamic before the force, since a kinematic body ignores AddForce; this
        // also sets helpless so a landing can be detected.
        SetAttached(false);
        transform.LookAt(localTarget.transform.position);
        rb.velocity = Vector3.zero;
        rb.AddForce(dirToTarget * leapLaunchForce, ForceMode.VelocityChange);

        //anim stuff
        transform.Find("ArachnidModel").GetComponent<AIArachnidAnimationEvents>().EnableHitbox(0);

        yield return null;
    }

    IEnumerator SwivelOnSpot()
    {
        spinning = true;
        
        int turnAttempts = 3;
        for (int ta = 0; ta < turnAttempts; ta++)
        {
            // The turn sound plays only when the player is within 3 units vertically and nothing
            // is already playing.
            if (Mathf.Abs(target.transform.position.y - transform.position.y) < 3 && !localAudio.isPlaying)
            {
                localAudio.PlayOneShot(turnSound, MainControl.sfxVol);
                localAudio.loop = false;
            }
            
            anim.SetBool("TurnOnSpot", true);
            // The int overload gives 4, 5 or 6 degrees per step; even attempts turn negative, so
            // the three turns go one way, back, then the first way again.
            float degreesToTurn = Random.Range(4, 7);
            if (ta % 2 == 0)
            {
                degreesToTurn *= -1;
            }

            // The limit is recomputed with a fresh random factor on each pass, so for 5-degree
            // steps the loop stops after 32 to 56 steps of 0.025 s, turning 160 to 280 degrees.
            for (int i = 0; i < Mathf.RoundToInt((8 * Mathf.Abs(degreesToTurn)) * Random.Range(0.8f, 1.4f)); i++)
            {
                transform.Rotate(new Vector3(0, degreesToTurn, 0), Space.Self);
                yield return new WaitForSeconds(0.025f);
            }
            anim.SetBool("TurnOnSpot", false);
            yield return new WaitForSeconds(Random.Range(0.12f, 0.75f));        
        }

        // Releases canTransition and clears spinning so another swivel can start.
        canTransition = true;
        spinning = false;
        yield return null;
    }
}
