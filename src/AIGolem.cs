/*
 * Runs a golem that turns to face the player and chooses between walking, punching and slamming
 * through animator parameters. Update ticks the attack cooldown and idle timer every frame, and
 * every fifteenth frame ConstantlyCheck refreshes line of sight through LookForPlayer and then
 * sets Moving or fires PunchTrigger or SlamTrigger by distance. Movement and hitboxes come from
 * the model's animation events, and spawnShockwave sets up the damage pieces of a slam shockwave.
 */
using UnityEngine;

public class AIGolem : MonoBehaviour
{
    Animator ani;

    bool playerInSight;
    float idleForTheTimeBeing, attackCooldown;
    public float moveSpeed;

    public GameObject golemShockwave;
    private GameObject player;

    private float attackRange = 30.0f;
    private float punchRange = 5.0f;

    // Start is called before the first frame update
    void Start() {
        ani = transform.Find("GolemModel").GetComponent<Animator>();
        playerInSight = false;
        // The first ranged slam is held back for five seconds.
        attackCooldown = 5;

        player = GameObject.Find("Player");
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing runs once health reaches zero, or when no object named Player existed at Start.
        if (GetComponent<Enemy>().health > 0)
        {
            if (player != null)
            {
                attackCooldown -= Time.deltaTime;

                if (Time.frameCount % 15 == 0)
                {
                    ConstantlyCheck();
                }

                idleForTheTimeBeing -= Time.deltaTime;

                //if not in middle of throwing something
                if (!(ani.GetCurrentAnimatorStateInfo(0).IsTag("Immovable")))
                {
                    Vector3 targetPosition = player.transform.position;
                    Vector3 vectToTarget = player.transform.position - transform.position;
                    // The player position is flattened to the golem's height, so LookAt only turns
                    // it about the vertical axis.
                    vectToTarget = new Vector3(targetPosition.x, transform.position.y, targetPosition.z);
                    transform.LookAt(vectToTarget);
                }
            }
        }
    }

    void ConstantlyCheck()
    {
        LookForPlayer();
        Transform playerPosition = GameObject.Find("Player").transform;
        if (playerInSight && playerPosition.GetComponent<Player>().state != States.dead) //if player ain't hiding
        {
            float distanceFromTarget = Vector3.Distance(transform.position, playerPosition.position);
            if (distanceFromTarget <= attackRange)
            {
                // Within attack range it stands, unless the branch below sets it walking.
                ani.SetBool("Moving", false);
                if(distanceFromTarget <= punchRange)
                {
                    // Random.value above 0.2 gives about an 80 percent chance of a punch and
                    // otherwise a slam, rolled on every check while within 5 units.
                    if(Random.value > 0.20f)
                    {
                        ani.SetTrigger("PunchTrigger");
                    }
                    else
                    {
                        ani.SetTrigger("SlamTrigger");
                    }
                }
                else //attack close
                {
                    // Between 5 and 30 units: once the cooldown has run out there is an 85 percent
                    // chance of a slam and the four-second cooldown restarts either way; otherwise
                    // the golem walks closer.
                    if (attackCooldown <= 0)
                    {
                        if(Random.value > 0.15f)
                        {
                            ani.SetTrigger("SlamTrigger");
                        }
                        attackCooldown = 4;
                    }
                    else
                    {
                        ani.SetBool("Moving", true);
                    }
                }
            } 
            else
            {
                // Beyond 30 units it usually walks, but the idle timer adds pauses: it counts down
                // from 0, and once it reaches -7, about seven seconds later, a 15 percent roll
                // resets it to 2, so the golem stands for roughly two seconds.
                if (Random.value > 0.15f && idleForTheTimeBeing <= 0) {
                    ani.SetBool("Moving", true);
                }
                else
                {
                    ani.SetBool("Moving", false);
                    if (idleForTheTimeBeing <= -7)
                    {
                        idleForTheTimeBeing = 2;
                    }
                }
            }
        }
        else
        {
            // Player out of sight or dead: stand still.
            ani.SetBool("Moving", false);
        }
    }

    void LookForPlayer()
    {
        Vector3 targetPosition = GameObject.Find("Player").transform.position;

        Vector3 rayPosition = transform.position + (Vector3.up * 5.5f);
        
        Ray ray = new Ray(rayPosition, targetPosition - rayPosition);

        int pL = 9;
        int layerNewMask = 1 << pL;

        // The ray starts 5.5 units up, reaches 70 units and skips layer 9; if it hits nothing,
        // playerInSight keeps its previous value.
        if (Physics.Raycast(ray, out RaycastHit hit, 70, ~layerNewMask))
        {
            if (hit.collider.CompareTag("Player"))
            {
                playerInSight = true;
            }
            else
            {
                playerInSight = false;
            }
        }
    }

    public void spawnShockwave(Vector3 spawnPosition)
    {
        GameObject shockwave = Instantiate(golemShockwave, spawnPosition, Quaternion.identity);

        // Each child under the shockwave's first grandchild is a damage piece, given a third of
        // the golem's attack rounded (10 becomes 3) and obj set to the golem.
        int numberOfSticks = shockwave.transform.GetChild(0).GetChild(0).childCount;
        for(int i = 0; i < numberOfSticks; i++)
        {
            shockwave.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<ColliderEffects>().damage = Mathf.RoundToInt(GetComponent<Enemy>().attack / 3f);
            shockwave.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<ColliderEffects>().obj = transform.gameObject;
        }
    }
}
