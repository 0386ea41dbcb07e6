/*
 * Serializable holder pairing a GameObject with a chance value and start and end zone bounds, all
 * set by the constructor.
 */
using UnityEngine;

[System.Serializable]
public class ObjAndChance
{
    public GameObject obj;
    public float chance;
    public float startZone;
    public float endZone;

    public ObjAndChance(GameObject newObj, float newChance, float newStart, float newEnd)
    {
        obj = newObj;
        chance = newChance; 
        startZone = newStart;
        endZone = newEnd;
    }
}
