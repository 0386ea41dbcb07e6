/*
 * Relays golem animation events: each MoveForward event adds a forward velocity change to the
 * golem's Rigidbody, and the hitbox events switch the colliders under the parent's Hitboxes child
 * by child index, setting damage from attack on enable.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIGolemAnimationEvents : MonoBehaviour
{
    GameObject golem;
    Enemy enemy;
    List<Collider> hitboxes = new List<Collider>();
    
    void Start()
    {
        golem = transform.parent.gameObject;
        enemy = golem.GetComponent<Enemy>();

        GameObject hitboxParent = transform.parent.Find("Hitboxes").gameObject;
        for (int i = 0; i < hitboxParent.transform.childCount; i++)
        {
            hitboxes.Add(hitboxParent.transform.GetChild(i).GetComponent<Collider>());
            hitboxes[i].enabled = false;
        }
    }

    public void MoveForward()
    {
        // With moveSpeed 2 and speedAI 1.5, each event adds 3 units per second along the golem's
        // forward.
        golem.GetComponent<Rigidbody>().AddForce(golem.transform.forward * golem.GetComponent<AIGolem>().moveSpeed * enemy.speedAI, ForceMode.VelocityChange);
    }

    public void EnableHitbox(int hitboxID)
    {
        hitboxes[hitboxID].enabled = true;
        hitboxes[hitboxID].GetComponent<ColliderEffects>().damage = golem.GetComponent<Enemy>().attack;
    }

    public void DisableHitbox(int hitboxID)
    {
        hitboxes[hitboxID].enabled = false;
        hitboxes[hitboxID].GetComponent<ColliderEffects>().activateOnce = false;
    }
}
