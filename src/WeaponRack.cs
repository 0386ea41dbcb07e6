/*
 * On start, and only if an object named MainControl exists, picks a weapon tier from the rack's
 * distance to the world origin compared with the generated map's size. It then spawns one random
 * pickup from that tier under its WeaponSpawnLocation child.
 */
using UnityEngine;

public class WeaponRack : MonoBehaviour
{
    private GameObject[] targetArray;

    [Header("Drag in weapon pickups to the respective tier")]
    public GameObject[] tierOneWeapons = new GameObject[3];
    public GameObject[] tierTwoWeapons = new GameObject[3];

    void Start() {

        GameObject mainCont = GameObject.Find("MainControl");
        float dist = Vector3.Distance(transform.position, Vector3.zero);
        float mapSize = FindObjectOfType<GenerateMap>().size;
        // For example, a distance of 90 on a map of size 100 gives 0.9, which is at least 0.825,
        // so tier two is used; a distance of 80 gives 0.8, so tier one is used.
        float ratio = dist / mapSize;

        if (mainCont != null) {

            if(ratio >= 0.825f) {
                targetArray = tierTwoWeapons;   
            }

            else {
                targetArray = tierOneWeapons;
            }

            SpawnWeapon();
        }
    }

    void SpawnWeapon() {

        // The integer form of Random.Range excludes the upper bound, so every index of the array
        // can be picked and none falls past the end.
        int rand = Random.Range(0, targetArray.Length);
        Transform spawnLoc = transform.Find("WeaponSpawnLocation");
        GameObject spawnWep = Instantiate(targetArray[rand], spawnLoc.position, Quaternion.identity, spawnLoc);
    }
}
