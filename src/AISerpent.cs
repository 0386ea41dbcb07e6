/*
 * Groups nearby serpents into packs and keeps each grouped serpent trailing its pack. Every 30th
 * frame a serpent rebuilds its lists of unpacked serpents and pack managers from objects tagged
 * Enemy, sorting them by name. Every 65th frame, while it has no recorded partner, it pairs with
 * serpents within 5 units, where the lower ID spawns a shared pack. Otherwise it joins the nearest
 * pack in reach. Membership is held on both sides, in the pack's serpentsInPack and in each
 * serpent's packObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class AISerpent : MonoBehaviour
{
    public GameObject packObject, packTie;
    GameObject[] enemies = new GameObject[100];
    List<GameObject> serpents = new List<GameObject>(), packs = new List<GameObject>(), currentPartners = new List<GameObject>();
    float packJoinDistance = 5f;
    public int health;
    [HideInInspector]
    public int privateID;
    
    void Start()
    {
        // Two rounded random draws summed give an ID from 0 to 200000; the lower of two IDs
        // decides which serpent creates the shared pack.
        privateID = Mathf.RoundToInt(Random.value * (100000) + Mathf.RoundToInt(Random.value * 100000));

        name = "Serpent id:" + privateID;
    }

    void Update()
    {
        List<GameObject> listOfPacks = new List<GameObject>();
        GameObject newObj = null;
        float bestScore = Mathf.Infinity;
        if (Time.frameCount % 30 == 0)
        {
            enemies = GameObject.FindGameObjectsWithTag("Enemy");
            serpents.Clear();
            packs.Clear();
            foreach (var item in enemies)
            {
                // Pack managers' names also contain "Serpent", so this test catches both kinds and
                // the inner test sorts them.
                if(item.name.Contains("Serpent"))
                {
                    if(!item.name.Contains("PackManager"))
                    {
                        // The list is filled only while this serpent is unpacked, and then only
                        // with other unpacked serpents, so a packed serpent finds no partners;
                        // this serpent itself lands in the list too.
                        if(item.GetComponent<AISerpent>().packObject == null && packObject == null)
                            serpents.Add(item);
                    }
                    else
                    {
                        packs.Add(item);

                    }
                }

            }
        }
        // Nothing here empties currentPartners, so once any serpent in range is recorded, this
        // search stops running for this serpent.
        if(Time.frameCount % 65 == 0 && currentPartners.Count == 0)
        {
            foreach (var partner in serpents)
            {
                if(partner.name != name)
                {
                    float distanceBetween = Vector3.Distance(transform.position, partner.transform.position);
                    if(distanceBetween <= packJoinDistance)
                    {
                        // Only the lower ID creates the pack, so two serpents in range of each
                        // other do not both spawn one, and only while neither has a pack yet.
                        if(privateID < partner.GetComponent<AISerpent>().privateID && !currentPartners.Contains(partner)
                            && packObject == null && partner.GetComponent<AISerpent>().packObject == null)
                        {
                            // Example: serpents at x=0 and x=4 get a pack spawned at x=2, one unit
                            // up.
                            Vector3 pieceToAlign = (transform.position + partner.transform.position) / 2;
                            GameObject packGO = Instantiate(packTie, pieceToAlign + Vector3.up, Quaternion.identity);
                            packGO.GetComponent<AISerpentPack>().health += health;
                            packGO.GetComponent<AISerpentPack>().health += partner.GetComponent<AISerpent>().health;
                            packGO.GetComponent<AISerpentPack>().serpentsInPack.Add(gameObject);
                            packGO.GetComponent<AISerpentPack>().serpentsInPack.Add(partner);
                            packObject = packGO;
                            partner.GetComponent<AISerpent>().packObject = packGO;
                        }

                        // Recorded even when the other serpent made the pack, so the higher-ID
                        // side also stops searching.
                        currentPartners.Add(partner);
                    }
                }
            }
            foreach (var closeObj in packs)
            {
                if(closeObj != null)
                {
                    float distanceBetween = Vector3.Distance(transform.position, closeObj.transform.position);
                    if(distanceBetween < packJoinDistance)    
                        listOfPacks.Add(closeObj);
                }
            }
            foreach (var item in listOfPacks)
            {
                float distanceBetween = Vector3.Distance(transform.position, item.transform.position);
                if(distanceBetween < bestScore)
                {
                    bestScore = distanceBetween;
                    newObj = item;
                }
            }
            // Joins the nearest pack within 5 units only if the pairing above left this serpent
            // without one.
            if(newObj != null && packObject == null)
            {
                newObj.GetComponent<AISerpentPack>().serpentsInPack.Add(gameObject);
                packObject = newObj;
                packObject.GetComponent<AISerpentPack>().health += health;
            }
        }

        TestMovement();
    }

    void TestMovement()
    {
        if(packObject != null)
        {
            // Targets one unit below the pack, the midpoint height it was spawned above; at 60 fps
            // the factor is about 0.0167 × 2.45 ≈ 0.041, closing roughly 4% of the gap each frame.
            Vector3 pos = packObject.transform.position - Vector3.up;
            transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * (2.5f - 0.05f));
        }
    }
}
