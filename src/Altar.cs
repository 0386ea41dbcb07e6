/*
 * Spawns one random item from the ItemDatabase's itemsExtraOrdinary list 3.52 units above the
 * altar. Once that item no longer exists, Update counts 3 seconds, then shows a caution
 * notification, spawns DestroyedObj 3 units up and destroys the altar.
 */
using UnityEngine;
using System.Collections.Generic;

public class Altar : MonoBehaviour 
{
    public GameObject itemDrop;
    public List<Item> targetList;
    public GameObject DestroyedObj;

	GameObject item;
    bool startedNotification;
    private float time;

    // Use this for initialization
    void Start () 
    {
    	GameObject mainC = GameObject.Find("MainControl").gameObject;
        targetList = mainC.GetComponent<ItemDatabase>().itemsExtraOrdinary;

        // The int overload of Random.Range excludes the upper bound, so every list entry can be
        // picked.
        int randomInt = Random.Range(0, targetList.Count);

        item = Instantiate(itemDrop, transform.position + new Vector3(0,3.52f,0) , Quaternion.identity);
        item.GetComponent<ItemValues>().ItemID = targetList[randomInt].itemid;
        item.name = "Item";
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (item == null)
        {
            time += Time.deltaTime;
            if (!startedNotification && time > 3.0f)
            {
                // This flag is set first so the notification fires once, because Destroy only
                // takes effect at the end of the frame.
                startedNotification = true;
                GameObject mainC = GameObject.Find("MainControl");
                MainControl main = mainC.GetComponent<MainControl>();
                main.InitiateNotification("C a u t i o n", "You've disturbed the Labyrinth...", true);
                Instantiate(DestroyedObj, transform.position + Vector3.up * 3.0f, Quaternion.identity);
                Destroy(gameObject);
            }           
        }
    }
}
