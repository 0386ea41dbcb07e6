/*
 * Links a collider's object to the Enemy that GetEnemyScript should return.
 */
using UnityEngine;

public class EnemyShareScript : MonoBehaviour {
    public Enemy enemy;
}
