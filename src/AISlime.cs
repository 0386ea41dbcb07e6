/*
 * Moves a hopping slime that shoots at the player. Two repeating invokes drive it: Hop launches
 * the slime upward when grounded and enables steering, and SlimeBall lobs a projectile when the
 * player is within sight range. Update checks the ground every 8th frame, damping velocity and
 * ending steering on landing. While the slime is airborne, Move pushes it toward a visible player
 * in range. All invokes stop once the Enemy's health reaches zero.
 */
using UnityEngine;
[RequireComponent(typeof(Rigidbody))]

public class AISlime : MonoBehaviour
{
    public float hopHeight, hopCoolDown = 2.25f, moveSpeed, sightRange = 3f, slimeBallCoolDown;
    public GameObject slimeBall;
    [HideInInspector]
    public bool moveTowardsPlayer;
    public bool applyPoison;
    bool grounded;
    Rigidbody rb;
    Enemy enemy;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        enemy = GetComponent<Enemy>();

        // The rates are read once here: the first hop comes after 1–4 s and then every
        // hopCoolDown, while the first shot waits 5–9 s.
        InvokeRepeating("Hop", Random.Range(1f, 4f), hopCoolDown);
        InvokeRepeating("SlimeBall", Random.Range(1f, 5f) + 4f, slimeBallCoolDown);
    }

    void Update()
    {
        if(Time.frameCount % 8 == 0)
        {
            // Casting from 0.65 below the centre for 0.75 units checks for ground down to 1.4
            // units below the pivot.
            Ray gazeOrRay = new Ray(transform.position - transform.up * 0.65f, Vector3.down);
            RaycastHit raydir;
            if(Physics.Raycast(gazeOrRay, out raydir, 0.75f))
            {
                // Only colliders named Land, or with Ceiling in their name, count as ground; any
                // other hit leaves grounded as it was.
                if(raydir.collider.name == "Land" || raydir.collider.name.Contains("Ceiling"))
                {
                    grounded = true;
                    moveTowardsPlayer = false;
                    // Keeping 15% of the velocity on each checked frame damps sliding after a
                    // landing.
                    rb.velocity *= 0.15f;
                }
            }
            else
            {
                grounded = false;
            }
        }
        if(grounded == false)
        {
            if(moveTowardsPlayer)
                Move();
        }
        if(enemy.health <= 0)
            CancelInvoke();
    }

    void Hop()
    {
        if(grounded)
        {
            if(enemy.status != Enemy.StatusEffect.frozen)
            {
                if(enemy.status != Enemy.StatusEffect.webbed)
                {
                    // VelocityChange ignores mass, so the hop adds hopHeight × speedAI straight to
                    // upward velocity; grounded stays true until a later check misses the ground.
                    rb.AddForce(Vector3.up * hopHeight * enemy.speedAI, ForceMode.VelocityChange);
                    moveTowardsPlayer = true;
                }
            }
        }
    }

    void Move()
    {
        if(GameObject.FindGameObjectWithTag("Player") != null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            float distanceBetween = Vector3.Distance(transform.position, player.transform.position);
            Vector3 directionOfPlr = (player.transform.position - transform.position).normalized;
            Ray gazeOrRay = new Ray(transform.position, directionOfPlr);
            RaycastHit raydir;
            Rigidbody rb = GetComponent<Rigidbody>();
            // The ray is as long as the distance to the player and must hit the player's collider
            // first, so anything in between blocks steering.
            if(Physics.Raycast(gazeOrRay, out raydir, distanceBetween))
            {
                if(raydir.collider.tag == "Player")
                {
                    if(distanceBetween <= sightRange)
                    {
                        // Scaled by deltaTime, this adds a small velocity on every airborne frame
                        // plus a slight downward push.
                        rb.AddForce(directionOfPlr * moveSpeed * enemy.speedAI * Time.deltaTime, ForceMode.VelocityChange);
                        rb.AddForce(Vector3.down * 2f * Time.deltaTime, ForceMode.Impulse);
                    }
                }
            }
        }
    }
    void Wander()
    {
        float dist = 9f;
        // Samples a point up to 9 units away on x and z at the slime's height and tests for a
        // surface within 2 units below it.
        Vector3 desiredLoc = transform.position + new Vector3(Random.Range(-dist, dist), 0f, Random.Range(-dist, dist));
        Ray gazeOrRay = new Ray(desiredLoc, Vector3.down);
        if(Physics.Raycast(gazeOrRay, 2f))
        {
            Vector3 dirToGo = desiredLoc - transform.position;
        }
    }

    void SlimeBall()
    {
        GameObject player = GameObject.Find("Player");
        if(player != null)
        {
            if(player.GetComponent<Player>().state != States.dead && enemy.status != Enemy.StatusEffect.frozen)
            {


                Vector3 plrLoc = player.transform.position + Vector3.up * 4.5f - transform.position;
                // Subtracting the 4.5 offset again aims this check straight at the player, limited
                // to sightRange.
                Ray gazeOrRay = new Ray(transform.position, plrLoc - Vector3.up * 4.5f);
                RaycastHit raydir;
                bool isHit = Physics.Raycast(gazeOrRay, out raydir, sightRange);
                if(isHit)
                {
                    if(raydir.collider.name == "Player")
                    {
                        GameObject player2 = GameObject.FindGameObjectWithTag("Player");
                        float distanceBetween = Vector3.Distance(transform.position, player2.transform.position);
                        if(distanceBetween < sightRange && enemy.health > 0) 
                        {
                            GameObject projectile = Instantiate(slimeBall, transform.position + Vector3.down * 0.5f, Quaternion.identity);
                            projectile.GetComponent<Renderer>().material.color = enemy.particleColor;
                            projectile.GetComponent<EnemyProjectile>().dmg = enemy.attack;
                            projectile.GetComponent<EnemyProjectile>().shooter = gameObject;
                            projectile.GetComponent<EnemyProjectile>().poison = applyPoison;
                            projectile.name = "Slimeball";

                            Rigidbody rb_proj = projectile.GetComponent<Rigidbody>();

                            float force = 75f;
                            // The throw aims 4.5 units above the player and is not normalized, so
                            // it grows with distance: a target 3 units away on level ground gives
                            // a vector of about 5.4 and a force near 405.
                            rb_proj.AddForce(plrLoc * force);
                        }
                    }
                }
                else
                {
                    return;
                }
            }
            else
                return;
        }
    }
}
