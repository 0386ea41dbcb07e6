/*
 * Relays animation events from the spider model to its parent: egg laying, death with a web, and
 * switching attack hitboxes on and off. Hitbox IDs are indices into the colliders under the
 * parent's Hitboxes child, in child order, and all of them start disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIArachnidAnimationEvents : MonoBehaviour
{
    GameObject arachnid;
    Enemy enemy;
    List<Collider> hitboxes = new List<Collider>();

    void Start()
    {
        arachnid = transform.parent.gameObject;
        enemy = arachnid.gameObject.GetComponent<Enemy>();

        if(transform.parent.Find("Hitboxes") != null)
        {
            GameObject hitboxParent = transform.parent.Find("Hitboxes").gameObject;
            for(int i = 0; i < hitboxParent.transform.childCount; i++)
            {
                hitboxes.Add(hitboxParent.transform.GetChild(i).GetComponent<Collider>());
                hitboxes[i].enabled = false;
            }
        }
    }

    public void LayEgg()
    {
        arachnid.GetComponent<AIArachnid>().LayEgg();
    }

    public void Die()
    {
        arachnid.GetComponent<AIArachnid>().SpawnWeb();
        enemy.InitiateDeath();
    }

    //hitbox events

    public void EnableHitbox(int hitboxID)
    {
        hitboxes[hitboxID].enabled = true;
        // Damage is copied from the Enemy's current attack each time the hitbox turns on.
        hitboxes[hitboxID].GetComponent<ColliderEffects>().damage = enemy.attack;
    }

    public void DisableHitbox(int hitboxID)
    {
        hitboxes[hitboxID].enabled = false;
        hitboxes[hitboxID].GetComponent<ColliderEffects>().activateOnce = false;
    }
}
