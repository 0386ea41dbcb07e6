/*
 * Homes in on target, turning toward it and moving 20 units per second, and destroys itself when
 * the target is gone or when it touches an enemy.
 */
using UnityEngine;

public class EchoBarrier : MonoBehaviour
{
    private GameObject player;
    [HideInInspector] public GameObject target;
    private int dmg;
    private float knockbackValue = 20f;

    void Update () {

        if (target != null) {

            Vector3 direction = target.transform.position - transform.position;
            Quaternion lookRotation = Quaternion.LookRotation(direction);

            // The Slerp factor of deltaTime times 5 turns the object gradually, so it flies in a
            // curve instead of snapping toward the target.
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5f);
            transform.position += transform.forward * Time.deltaTime * 20f;
        }

        else {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter (Collider other) {

        if(other.tag == "Enemy") {
            
            player = GameObject.FindGameObjectWithTag("Player");
            // Any collider tagged Enemy sets off the hit, not only target. Damage is final[2]
            // doubled, so 15 gives 30, and knockback is 20 plus the player's knockbackMultiplier.
            Enemy.GetEnemyScript(other.GetComponent < Collider> ()).TakeDamage(player.GetComponent<PlayerStats>().final[2] * 2, knockbackValue + player.GetComponent<PlayerStats>().knockbackMultiplier, false, default, false, "player");
            Destroy(gameObject);
        }
    }
}
