/*
 * Handles the mimic's Attack animation event by lobbing a random projectile from the parent's
 * list, one unit above the model, with the parent Enemy's attack as damage.
 */
using UnityEngine;

public class AIMimicAnimationEvents : MonoBehaviour
{
    AIMimic mimicAI;
    
    void Start()
    {
        mimicAI = transform.parent.GetComponent<AIMimic>();
    }

    public void Attack()
    {
        int randomProjectile = Random.Range(0, mimicAI.projectiles.Length);

        GameObject projectile = mimicAI.projectiles[randomProjectile];
        GameObject proj = Instantiate(projectile, transform.position + (Vector3.up*1), Quaternion.identity);

        // Velocity change of 20 up plus a random whole number from -15 to 14 along world forward
        // and world right, so throws scatter regardless of facing.
        proj.GetComponent<Rigidbody>().AddForce(((Vector3.up*20) + (Vector3.forward * Random.Range(-15, 15)) + (Vector3.right * Random.Range(-15, 15))), ForceMode.VelocityChange);
        proj.GetComponent<ColliderEffects>().damage = transform.parent.GetComponent<Enemy>().attack;
        proj.GetComponent<ColliderEffects>().chainString = "enemy";
    }
}
