/*
 * Runs a mimic that sits still as treasure until TriggerMimic startles it, then flees from the
 * player while its animator is in a Move-tagged state, firing an Attack trigger every 1.75 seconds
 * of movement. The flee target is recomputed every 28th frame, and a forward obstacle ray in
 * FixedUpdate swaps it for a sidestep. After 8 seconds of movement it relaxes back to undisturbed
 * and renames itself Treasure; a trigger renames it Enemy.
 */
using UnityEngine;

public class AIMimic : MonoBehaviour
{
    Enemy enemy;

    MimicState state = MimicState.undisturbed;
    public enum MimicState
    {
        undisturbed,
        alerted,
    };

    [Header("Basics")]
    public float movementSpeed;
    public AudioClip disturbed;

    [Header("Weaponry")]
    public GameObject[] projectiles;

    Animator mimicAnim;
    Vector3 targetLocation;
    Vector3 playerPosition;

    float attackTimeCooldown;
    float movingTime;

    void Start()
    {
        enemy = GetComponent<Enemy>();
        mimicAnim = transform.GetChild(0).GetComponent<Animator>();
        if (GameObject.Find("Player") != null)
        {
            playerPosition = GameObject.Find("Player").transform.position;
        }
    }

    void Update()
    {
        if (mimicAnim.GetCurrentAnimatorStateInfo(0).IsTag("Move") && enemy.health > 0)
        {
            // The target is kept at the mimic's own height so it turns only about the vertical
            // axis.
            targetLocation = new Vector3(targetLocation.x, transform.position.y, targetLocation.z);
            Move();
        }
        
        if (Time.frameCount % 28 == 0)
        {
            NextLocation();
        }
    }

    void FixedUpdate()
    {
        Ray ray = new Ray(transform.position - (transform.forward * 0.5f), transform.forward);
        // Anything within 10 units along a ray starting half a unit behind the mimic makes it
        // sidestep.
        if (Physics.Raycast(ray, 10))
        {
            NextLocation(true);
        }
    }

    void Move()
    {
        Vector3 dir = targetLocation - transform.position;
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * 5);
        transform.position += (transform.forward) * Time.deltaTime * movementSpeed * enemy.speedAI;

        attackTimeCooldown += Time.deltaTime;
        movingTime += Time.deltaTime;

        // The timer resets even while frozen, so a frozen mimic skips that attack instead of
        // delaying it.
        if (attackTimeCooldown > 1.75f)
        {
            if(enemy.status != Enemy.StatusEffect.frozen)
            {
                mimicAnim.SetTrigger("Attack");
                NextLocation();
            }

            attackTimeCooldown = 0;
        }

        if(movingTime > 8)
        {
            mimicAnim.SetTrigger("Relax");
            mimicAnim.ResetTrigger("Startled");
            state = MimicState.undisturbed;
            name = "Treasure";
            movingTime = 0f;
            attackTimeCooldown = 0;
        }
    }

    public void TriggerMimic()
    {
        // Only an undisturbed mimic reacts; repeated triggers while alerted do nothing.
        if(state == MimicState.undisturbed)
        {
            state = MimicState.alerted;
            mimicAnim.SetTrigger("Startled");
            NextLocation();
            AudioManagerScript.PlaySound(disturbed, 1, 1);
            name = "Enemy";
        }
    }

    void NextLocation(bool alternative = false)
    {
        if (GameObject.Find("Player") != null)
        {
            playerPosition = GameObject.Find("Player").transform.position;
        }
        // Points from the flattened player position to the mimic and scales by 6: a player 3 units
        // away puts the target 18 units further on the far side. The last known player position is
        // reused when Player is missing.
        Vector3 direction = transform.position - new Vector3(playerPosition.x, transform.position.y, playerPosition.z);
        targetLocation = transform.position + (direction * 6);

        if (alternative)
        {
            Vector3 changeInDirection;

            if(Random.value <= 0.5f)
            {
                changeInDirection = transform.right;
            }
            else
            {
                changeInDirection = -transform.right;
            }

            // Sidestep: 6 units along forward plus one side, normalised, which is 45 degrees left
            // or right.
            targetLocation = transform.position + (transform.forward + changeInDirection).normalized * 6;
        }
    }
}
