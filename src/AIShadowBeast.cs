/*
 * Runs a boss that keeps travelling under the map, rising and attacking. While canAct is set,
 * Update counts a timer down; at zero it shrinks the body and starts MoveTowardsPosition. That
 * coroutine glides toward a map piece or the player, hauls up to three nearby pieces partway,
 * rescans nearby pieces and grows the body back. OnceGrown then picks a laser, a shadow ball or an
 * immediate new move. Animation events reach LaserMethod and ShadowBallMethod, whose ending
 * branches set canAct and a short timer so the cycle resumes; HurtMethod cuts an attack short the
 * same way.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AIShadowBeast : MonoBehaviour
{
    #region States
    private enum States{idle, laser, grab };
    #endregion
    #region References and important variables
        
        private States state;

        [Header("Attacks")]
        public ParticleSystem HaulParticles;
        public GameObject laserTelegraph, laser, shadowBall, shadowBallExplosion, shadowBallBlackHole;
        [Header("Audio")]
        public AudioClip awakenSnd, eyeLaserSnd, shadowBallSnd;

        [Header("References")]
        private GameObject shadowModelOrigin, shadowEye, eyeLaser, shadowBallProjectile;
        private Transform playertf;
        private Animator anim;
        private GameObject[] allPieces;
        private Vector3 nextLocation;
        private GenerateMap GM;

        private List<GameObject> nearbyPieces = new List<GameObject>();
    #endregion
    #region Timer dependent variables
        /// <summary>
        /// Seconds left before the next move; it counts down only while canAct is set.
        /// </summary>
        private float actionTimer = 2f;
        private bool canAct = true;
    #endregion
    void Start()
    {
        AudioManagerScript.PlaySound(awakenSnd, 1f, 1f);
        // The map generator supplies the piece height for the haul checks and the
        // DelayOptimization coroutine started while hauling.
        GM = FindObjectOfType<GenerateMap>();
        canAct = true;
        nearbyPieces = new List<GameObject>();
        allPieces = GameObject.FindGameObjectsWithTag("Mappiece");
        ReadjustList();
        // Relies on a fixed hierarchy: child 0 is the scaled model root, and its child 0 holds the
        // Animator and an object named Eye.
        shadowModelOrigin = transform.GetChild(0).gameObject;
        shadowEye = shadowModelOrigin.transform.GetChild(0).Find("Eye").gameObject;
        playertf = GameObject.FindGameObjectWithTag("Player").transform;
        anim = shadowModelOrigin.transform.GetChild(0).GetComponent<Animator>();
    }

    #region Movement methods
    IEnumerator MoveTowardsPosition()
    {
        float progress = 0f;
        // Hauling begins once progress passes a random point between 30% and 70% of the trip.
        float threshHoldHaul = Random.Range(0.3f, 0.7f);
        Vector3 startPos = transform.position;
        // The boss settles four units below the chosen spot.
        Vector3 endPos = FindNextLocation() + Vector3.down * 4;
        yield return new WaitForSeconds(0.4f);
        // About 100 steps of 0.01 progress, each waiting 0.025 s, make the trip last roughly 2.5
        // s.
        while (progress < 1f)
        {
            transform.position = Vector3.Lerp(startPos, endPos, progress);
            progress += 0.01f;
            #region Searching for suitable places
                if(progress > threshHoldHaul && nearbyPieces.Count > 0)
                {
                    int count = 0;
                    List<int> intLists = new List<int>();
                    // Three picks, each hauling its piece or failing one of the checks.
                    while(count < 3)
                    {
                        int randIndex = Random.Range(0, nearbyPieces.Count);
                        if(nearbyPieces[randIndex].transform.Find("Ceiling(Clone)") != null)
                        {
                            if(nearbyPieces[randIndex].GetComponent<GeneratedPieceData>().noLand == false)
                            {
                                // Never hauls the piece the boss is heading for.
                                if(nearbyPieces[randIndex].transform.position + Vector3.down * 4 != endPos)
                                {
                                    if(!intLists.Contains(randIndex))
                                    {
                                        // Requires empty space in a sphere of radius height/2
                                        // centred two piece heights below the piece; with height
                                        // 10 the sphere sits 20 units down with radius 5.
                                        Collider[] sphereBelow = Physics.OverlapSphere(nearbyPieces[randIndex].transform.position + Vector3.down * GM.height * 2, GM.height / 2);

                                        if(sphereBelow.Length <= 0)
                                        {
                                            intLists.Add(randIndex);
                                            GameObject pieceInQuestion = nearbyPieces[randIndex];
                                            GameObject haul = Instantiate(HaulParticles.gameObject, pieceInQuestion.transform.position, Quaternion.identity);
                                            haul.GetComponent<Haul>().gm = GM;
                                            // As a child, the piece now moves with the spawned
                                            // haul object; its Land and Wall renderers are
                                            // switched on and their names marked NoOptimization.
                                            pieceInQuestion.transform.parent = haul.transform;
                                            pieceInQuestion.transform.Find("Land").GetComponent<MeshRenderer>().enabled = true;
                                            pieceInQuestion.transform.Find("Land").name += "NoOptimization";
                                            for (int i = 0; i < pieceInQuestion.transform.childCount; i++)
                                            {
                                                if(pieceInQuestion.transform.GetChild(i).name.Contains("Wall"))
                                                {
                                                    pieceInQuestion.transform.GetChild(i).name += "NoOptimization";
                                                    pieceInQuestion.transform.GetChild(i).GetComponent<MeshRenderer>().enabled = true;
                                                }
                                            }
                                            count++;
                                            // After a successful haul the next pick waits for the
                                            // end of the frame, spreading the hauls across frames.
                                            yield return new WaitForEndOfFrame();
                                        }       
                                        else
                                            count++;
                                    }
                                    else
                                        count++;
                                }
                                else
                                    count++;
                            }
                            else
                                count++;
                        }
                        else
                            count++;
                            
                        // Runs after every pick, hauled or not, so up to three of these coroutines
                        // start per trip.
                        GM.StartCoroutine(GM.DelayOptimization(true, true));
                        // Raising the threshold to infinity keeps this block to once per trip.
                        threshHoldHaul = Mathf.Infinity;
                    }
                }
            #endregion

            yield return new WaitForSeconds(0.025f);
        }
        // Nearby pieces are rescanned from the new position before the next move picks from them.
        ReadjustList();
        canAct = true;
        StartCoroutine(ChangeBodyScale("Grow"));
        yield return null;
    }

    IEnumerator ChangeBodyScale(string function = "Shrink")
    {
        // With the default "Shrink", 14 steps of 0.075 take a scale of 1 to about -0.05, so the
        // following grow starts slightly below zero.
        if(function == "Shrink")
            while(shadowModelOrigin.transform.localScale.y > 0f)
            {
                shadowModelOrigin.transform.localScale -= Vector3.one * 0.075f;
                yield return new WaitForSeconds(0.015f);
            }
        else
        {
            // Growing by 0.15 every 0.015 s takes about seven steps from there, after which
            // OnceGrown chooses the next action.
            while(shadowModelOrigin.transform.localScale.y < 1f)
            {
                shadowModelOrigin.transform.localScale += Vector3.one * 0.15f;
                yield return new WaitForSeconds(0.015f);
            }
            OnceGrown();
        }


        yield return null;
    }

    /// <summary>
    /// Picks a random nearby piece with a ceiling; with none, the first nearby piece, and with no
    /// nearby piece, the player's position.
    /// </summary>
    Vector3 FindNextLocation()
    {
        if(!PlayerSpecialAbilities.labyrinthWasDisturbed && nearbyPieces.Count > 0)
        {
            // farEnough starts true only when no nearby piece has a ceiling; otherwise at least
            // one does, so the random retry loop always ends in a return.
            bool farEnough = !nearbyPieces.Any(p => p.transform.Find("Ceiling(Clone)"));
            while(!farEnough)
            {
                int random = Random.Range(0, nearbyPieces.Count);
                if(nearbyPieces[random].transform.Find("Ceiling(Clone)"))
                {
                    farEnough = true;
                    return nearbyPieces[random].transform.position;
                }
            }
            return nearbyPieces[0].transform.position;
        }
        // Once the labyrinth is disturbed, or with no piece nearby, the boss goes to the player.
        return playertf.position;
    }

    #endregion
    void Update()
    {
        // Turns the model toward the player on the horizontal plane only, keeping its own height.
        shadowModelOrigin.transform.LookAt(new Vector3(playertf.position.x, shadowModelOrigin.transform.position.y, playertf.position.z));
        if(canAct)
        {
            actionTimer -= Time.deltaTime;

            if(actionTimer < 0)
            {
                StartCoroutine(MoveTowardsPosition());
                canAct = false;
                StartCoroutine(ChangeBodyScale());
                // This 6 s only starts counting once canAct is set again, on arrival or when an
                // attack ends.
                actionTimer = 6f;
            }
        }
    }
    void OnceGrown()
    {
        // The int overload excludes 180, giving 0 to 179: only 3 (1 in 180) skips attacking,
        // 101–179 (79 values) fire the laser, and the other 100 values start the shadow ball.
        int randomIndex = Random.Range(0, 180);
        if(randomIndex == 3)
            canAct = true;
        else
        {
            canAct = false;
            if(randomIndex > 100)
            {
                anim.SetBool("Laser", true);
            }
            else
            {
                AudioManagerScript.PlaySound(shadowBallSnd, 1f, 1f);
                anim.SetBool("Shadow Ball", true);
            }
        }
    }
    /// <summary>
    /// Cancels both attacks, dropping any charged ball under gravity, and lets the boss act again
    /// in 0.4 s; while it travels (shrunk below full size) there is no attack to cancel.
    /// </summary>
    public void HurtMethod()
    {
        anim.SetTrigger("Hurt");
        if(shadowModelOrigin.transform.localScale.y < 1f)
            return;
        // Order matters: both cancel calls set their own timer (1.4 s, then 2 s), and the last
        // assignment overrides them with 0.4 s.
        LaserMethod(false);
        ShadowBallMethod(false, true);
        anim.SetBool("Shadow Ball", false);
        actionTimer = 0.4f;
    }
    void ReadjustList()
    {
        if(nearbyPieces.Count > 0)
            nearbyPieces.Clear();
    
        foreach (var piece in allPieces)
        {
            float distanceBetween = Vector3.Distance(transform.position, piece.transform.position);
            // Keeps pieces strictly between 30 and 85 units away; a piece 20 units off is too
            // close to qualify.
            if(distanceBetween < 85f && distanceBetween > 30f)
                nearbyPieces.Add(piece);
        }
    }

    #region Laser attack methods
    public void LaserMethod(bool stateOfLaser)
    {
        if(stateOfLaser)
        {
            StartCoroutine(StartLaser());
            AudioManagerScript.PlaySound(eyeLaserSnd, 1f, 1f);
            // Runs alongside the start and clears the Laser animator flag after 3.5 s.
            StartCoroutine(Stoplaser());
        }
        else
        {
            if(eyeLaser != null)
                Destroy(eyeLaser.gameObject);
            canAct = true;
            // Ending the laser lets the next move start after 1.4 s.
            actionTimer = 1.4f;
        }
    }
    IEnumerator StartLaser()
    {
        Instantiate(laserTelegraph, shadowEye.transform.position, shadowEye.transform.rotation);
        yield return new WaitForSeconds(0.5f);
        eyeLaser = Instantiate(laser, shadowEye.transform.position, shadowEye.transform.rotation);
        eyeLaser.GetComponent<EyeLaser>().eye = shadowEye;
        eyeLaser.GetComponent<EyeLaser>().damage = GetComponent<Enemy>().attack;
        // Placed at the eye's pose 0.5 s after the telegraph, the laser is then tilted 20 degrees
        // about its own x axis.
        eyeLaser.transform.Rotate(new Vector3(20,0,0), Space.Self);
    }
    IEnumerator Stoplaser()
    {
        yield return new WaitForSeconds(3.5f);
        anim.SetBool("Laser", false);
        yield return null;
    }
    #endregion
    public void ShadowBallMethod(bool stateOfAttack, bool wasHitOutOfAttack = false)
    {
        if(stateOfAttack)
            StartCoroutine(ShadowBallCharging());
        else
        {
            if(!wasHitOutOfAttack)
            {
                if(shadowBallProjectile != null)
                {
                    Rigidbody rb = shadowBallProjectile.AddComponent<Rigidbody>();
                    Vector3 pos = playertf.position - shadowBallProjectile.transform.position;
                    // The force is not normalized, so it grows with distance: a player 10 units
                    // away gets a push of 500.
                    rb.AddForce(pos * 50f);
                    rb.drag = 0.1f;
                    rb.useGravity = false;

                    GameObject go = Instantiate(shadowBallBlackHole, shadowBallProjectile.transform.position, transform.rotation);
                    // The black hole follows the flying ball and is set to die with it.
                    go.GetComponent<FollowOtherObject>().fakeParent = shadowBallProjectile;
                    go.GetComponent<FollowOtherObject>().dieWithParent = true;
                }
            }
            else
            {
                // Only a ball still charging drops; a thrown one already has its Rigidbody.
                if(shadowBallProjectile != null && shadowBallProjectile.GetComponent<Rigidbody>() == null)
                {
                    Rigidbody rb = shadowBallProjectile.AddComponent<Rigidbody>();
                    rb.useGravity = true;
                    rb.AddForce(Vector3.up * 3f);
                }
            }
            actionTimer = 2f;
            canAct = true;
        }
    }

    IEnumerator ShadowBallCharging()
    {
        shadowBallProjectile = Instantiate(shadowBall, shadowEye.transform.position + Vector3.up, shadowEye.transform.rotation);
        shadowBallProjectile.AddComponent<ColliderEffects>();
        shadowBallProjectile.GetComponent<ColliderEffects>().TriggerOption = ColliderEffects.TriggerEnter.TShadowBall;
        shadowBallProjectile.GetComponent<ColliderEffects>().obj = transform.gameObject;
        // The ball deals twice the boss's attack value.
        shadowBallProjectile.GetComponent<ColliderEffects>().damage = GetComponent<Enemy>().attack * 2;        
        shadowBallProjectile.AddComponent<AutoRotate>();
        shadowBallProjectile.GetComponent<AutoRotate>().selfSpace = true;
        shadowBallProjectile.GetComponent<AutoRotate>().useDeltaScaling = true;
        shadowBallProjectile.GetComponent<AutoRotate>().RotationValues = new Vector3(0f, 2f, 0f);

        shadowBallProjectile.transform.localScale = Vector3.zero;
        float sizeProgression = 0f;
        // About 30 steps of 0.1 each grow the scale by 0.135 every 0.025 s, so the ball reaches a
        // scale near 4 in roughly 0.75 s before the Shadow Ball flag is cleared.
        while(sizeProgression < 3f)
        {
            shadowBallProjectile.transform.localScale += Vector3.one * 0.135f;
            sizeProgression += 0.1f;
            yield return new WaitForSeconds(0.025f);
        }

        anim.SetBool("Shadow Ball", false);
        yield return null;
    }
}
