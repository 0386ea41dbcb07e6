/*
 * Merges pack managers that come within 10 units of each other into one new pack. Every 30th frame
 * a pack rebuilds its list of other pack managers by name. Every 65th frame it collects those in
 * range and hands the nearest to JoinTogether, which decides whether to combine. Combining spawns
 * a fresh pack at the midpoint and moves both member lists and health totals into it. It then
 * repoints each serpent's packObject and destroys both old packs.
 */
using System.Collections.Generic;
using UnityEngine;

public class AISerpentPack : MonoBehaviour
{
    public int health, privateID;
    public GameObject packTie, closestPack;
    float packCombineDistance = 10f;
    bool combined;
    GameObject[] enemies = new GameObject[100];
    List<GameObject> packs = new List<GameObject>();
    public List<GameObject> serpentsInPack = new List<GameObject>(), packsInRange = new List<GameObject>();
    void Start()
    {
        privateID = Mathf.RoundToInt(Random.value * (100000) + Mathf.RoundToInt(Random.value * 100000));

        name = "Serpent PackManager id:" + privateID;
    }

    void Update()
    {
        // Rebuilt empty every frame and filled only on 65th frames, so other packs reading it see
        // entries only during the frame of a scan.
        packsInRange = new List<GameObject>();
        GameObject newObj = null;
        float bestScore = Mathf.Infinity;
        if (Time.frameCount % 30 == 0)
        {
            enemies = GameObject.FindGameObjectsWithTag("Enemy");
            packs.Clear();
            foreach (var item in enemies)
            {
                if(item.name.Contains("Serpent PackManager") && item.name != name)
                {
                    packs.Add(item);

                }
            }
        }
        if(Time.frameCount % 65 == 0)
        {
            foreach (var partner in packs)
            {
                if(partner.name != name)
                {
                    float distanceBetween = Vector3.Distance(transform.position, partner.transform.position);
                    if(distanceBetween <= packCombineDistance)
                    {
                        packsInRange.Add(partner);
                    }
                }
            }
            foreach (var item in packsInRange)
            {
                float distanceBetween = Vector3.Distance(transform.position, item.transform.position);
                if(distanceBetween < bestScore)
                {
                    bestScore = distanceBetween;
                    newObj = item;
                }
            }

            if(newObj != null)
                JoinTogether(newObj);
            bestScore = Mathf.Infinity;
        }
    }

    void JoinTogether(GameObject pack)
    {
        // The partner's packsInRange is whatever its Update has left this frame: its scan result
        // if it has already run, otherwise empty. With a lower ID, and a partner seeing at most
        // one pack, this pack combines with the nearest.
        if(privateID < pack.GetComponent<AISerpentPack>().privateID
            && pack.GetComponent<AISerpentPack>().packsInRange.Count <= 1)
        {
            CombineGroup(pack);
        }
        // Seeing more than one pack, it combines with the first one found in range, which need not
        // be the nearest; the combined flags stop a second merge if the call above already ran.
        if(packsInRange.Count > 1)
        {
            CombineGroup(packsInRange[0]);

        }

    }

    void CombineGroup(GameObject pack)
    {
        // A pack that combined earlier in this scan goes at the frame's end and combines no more.
        if(combined || pack.GetComponent<AISerpentPack>().combined)
            return;
        combined = true;
        pack.GetComponent<AISerpentPack>().combined = true;
        Vector3 pieceToAlign = (transform.position + pack.transform.position) / 2;
        GameObject packGO = Instantiate(packTie, pieceToAlign + Vector3.up, Quaternion.identity);
        // Resets the prefab's own health and member list so the new pack holds only the two sums,
        // e.g. 30 + 45 = 75.
        packGO.GetComponent<AISerpentPack>().health = 0;
        packGO.GetComponent<AISerpentPack>().health += health;
        packGO.GetComponent<AISerpentPack>().health += pack.GetComponent<AISerpentPack>().health;
        packGO.GetComponent<AISerpentPack>().serpentsInPack.Clear();
        foreach (var item in this.serpentsInPack)
        {
            packGO.GetComponent<AISerpentPack>().serpentsInPack.Add(item);
            item.GetComponent<AISerpent>().packObject = packGO;
        }
        foreach (var item in pack.GetComponent<AISerpentPack>().serpentsInPack)
        {
            packGO.GetComponent<AISerpentPack>().serpentsInPack.Add(item);
            item.GetComponent<AISerpent>().packObject = packGO;
        }
        Destroy(pack.gameObject);
        Destroy(gameObject);
    }
}
