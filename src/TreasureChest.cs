/*
 * On start, the chest may replace itself with a mimic. Otherwise it picks an item tier and colour
 * from its distance to the player relative to the map size. Later it turns to face the longest
 * open direction. OpenChest plays the open animation, spawns particles, turns the chest black and
 * drops one item from the chosen tier, skipping excluded ids. BreakChest opens the chest silently
 * if it is still closed, then destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureChest : MonoBehaviour 
{
    public bool opened;
    Renderer rend;
    public GameObject itemDrop;
    public GameObject mainControl;
    public GameObject mimicEnemy;
    public ParticleSystem openParticle;
    public AudioClip treasureOpen;
    public float mimicChance = 0.04f;

    List<Item> targetList;
    [HideInInspector]
    public List<int> NoFindItemList = new List<int>();
    [HideInInspector]
    public GenerateMap mapOptions;

	// Use this for initialization
	void Start () 
    {
        // Random.value includes both 0 and 1, so mimicChance 0.04 swaps in a mimic about 4% of the
        // time. Destroy waits until the end of the frame, so the rest of Start still runs.
        MimicSpawn();

        rend = GetComponent<Renderer>();
        // These item ids never drop; OpenChest re-rolls whenever it draws one.
        RemoveItems(new int[] { 2, 3, 4, 8, 10, 11, 15, 18, 19, 24, 25, 31, 32, 33 });

        GameObject player = GameObject.Find("Player");
        mainControl = GameObject.Find("MainControl");

        // mapOptions must be assigned before Start. For example, 51 units away on a map of size 60
        // gives a ratio of 0.85, the Unique tier. Without a Player or MainControl, no list is
        // chosen.
        if (player != null)
        {
            float dist = Vector3.Distance(transform.position, player.transform.position);
            float mapSize = mapOptions.size;
            float ratio = dist / mapSize;

            if (mainControl != null)
            {
                if (ratio >= 0.85f) //Unique
                {
                    rend.material.color = Color.yellow;
                    targetList = mainControl.GetComponent<ItemDatabase>().itemsUnique;
                }
                else if (ratio >= 0.6f)
                {
                    rend.material.color = Color.blue;
                    targetList = mainControl.GetComponent<ItemDatabase>().itemsRare;
                }
                else if (ratio >= 0.3f)
                {
                    rend.material.color = Color.red;
                    targetList = mainControl.GetComponent<ItemDatabase>().itemsUncommon;
                }
                else
                {
                    rend.material.color = Color.grey; //Common
                    targetList = mainControl.GetComponent<ItemDatabase>().itemsCommon;
                }
            }
        }

        // Rotation is corrected after a random delay of 1.3 to 2 seconds, rather than immediately
        // in Start.
        Invoke("CorrectRotation", Random.Range(1.3f, 2.0f));
    }

    public void BreakChest()
    {
        if (!opened)
        {
            // The chest opens without sound so breaking it still gives the drop.
            OpenChest(false);
        }
        Destroy(gameObject);
    }		

	public void OpenChest(bool playSound = true)
    {
        GetComponent<Animator>().SetTrigger("Open");
        opened = true;

        if (playSound)        
            AudioManagerScript.PlaySound(treasureOpen, 0.45f, 1.0f);
        

        GameObject particle = Instantiate(openParticle.gameObject, transform.position, Quaternion.identity);
        particle.transform.Rotate(-90.0f, 0, 0);

        rend.material.color = Color.black;
        // The loop body runs once, dropping a single item 3 units above the chest.
        for (int i = 0; i < 1; i++)
        {
            int randomInt = Random.Range(0, targetList.Count);
            while(NoFindItemList.Contains(targetList[randomInt].itemid))
            {
                randomInt = Random.Range(0, targetList.Count);
            }

            GameObject item = Instantiate(itemDrop, transform.position + Vector3.up * 3.0f, Quaternion.identity);
            item.GetComponent<ItemValues>().ItemID = targetList[randomInt].itemid;
            item.name = "Item";
        }         
    }

    void RemoveItems(int[] allInts)
    {
        foreach (int itemInt in allInts)
        {
            NoFindItemList.Add(itemInt);
        }
    }

    void CorrectRotation()
    {
        Ray[] rays = new Ray[4];
        rays[0] = new Ray(transform.position, Vector3.forward);
        rays[1] = new Ray(transform.position, Vector3.back);
        rays[2] = new Ray(transform.position, Vector3.right);
        rays[3] = new Ray(transform.position, Vector3.left);
        RaycastHit[] hits = new RaycastHit[4];

        float[] distances = new float[4];
        float furthest = 0;
        int furthestIndex = 0;
        // Missed rays leave a distance of 0, and ties keep the earlier direction. With no hits, or
        // equal hits, index 0 is kept and the chest does not turn.
        for (int i = 0; i < rays.Length; i++)
        {
            if (Physics.Raycast(rays[i], out hits[i], Mathf.Infinity))
            {
                distances[i] = hits[i].distance;
                if (distances[i] > furthest)
                {
                    furthest = distances[i];
                    furthestIndex = i;
                }
            }
        }
        // Each case adds the y turn that makes an unrotated chest face the furthest direction: 180
        // for back, 90 for right and 270 for left.
        switch (furthestIndex)
        {
            case 0:
                transform.Rotate(0, 0, 0);
                break;
            case 1:
                transform.Rotate(0, 180, 0);
                break;
            case 2:
                transform.Rotate(0, 90, 0);
                break;
            case 3:
                transform.Rotate(0, 270, 0);
                break;
        }
    }

    void MimicSpawn()
    {
        float randomFloat = Random.value;
        if (randomFloat <= mimicChance)
        {
            Destroy(gameObject);
            Instantiate(mimicEnemy, transform.position, transform.rotation);
        }
    }
}
