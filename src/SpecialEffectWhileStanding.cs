/*
 * On collision, gives a collider tagged Enemy the burned status if nameOfObject contains "Red", or
 * the frozen status if it contains "Blue", each for 4 seconds. A collider tagged Destructible is
 * shattered.
 */
using UnityEngine;

public class SpecialEffectWhileStanding : MonoBehaviour
{
    [Header("Conveyor Belt")]
    public float xMove;
    [Header("Conveyor Belt")]
    public float zMove;
    [Header("Damage over time")]
    public float damage;
    [Header("Misc. Variables")]
    public GameObject obj;
    [Tooltip ("This name will be explicitly shown to the player to show what killed them.")]
    public string nameOfObject;

    void OnCollisionEnter (Collision other) {

        if (other.collider.CompareTag("Enemy")) {
            Enemy enemy = Enemy.GetEnemyScript(other.collider);
            if (nameOfObject.Contains("Red")) {
                enemy.AssignStatusEffect(Enemy.StatusEffect.burned, 4f, "enemy");
            }
            // The two checks are independent and case-sensitive, so a name containing both "Red"
            // and "Blue" applies both effects.
            if (nameOfObject.Contains("Blue")) {
                enemy.AssignStatusEffect(Enemy.StatusEffect.frozen, 4f, "enemy");
            }
        }

        if (other.collider.CompareTag("Destructible")) {
            other.collider.GetComponent<Destructible>().Shatter();
        }
    }
}
