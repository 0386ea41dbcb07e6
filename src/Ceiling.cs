/*
 * Lets a ceiling tile drop once map generation has halted. It casts four horizontal rays to count
 * neighbouring geometry, and when fewer than two hit, it spawns a heavy compressor above itself
 * and becomes a falling rigidbody.
 */
using UnityEngine;

public class Ceiling : MonoBehaviour
{
    int ceilingsAdjacent = 0;
    [HideInInspector]
    public GameObject compressorObject;

    bool alreadyCollapsed;
    [HideInInspector]
    public bool canFall;

    GameObject player;
    int frameCheckOffset;
    int counter = 0;
    void Start()
    {
        name = "Ceiling(Clone)";
        player = GameObject.Find("Player");
        // Gives a check interval from 1 to 5; e.g. Random.value 0.6 gives round(2.4) + 1 = 3.
        frameCheckOffset = Mathf.RoundToInt(Random.value * 4)+1;
        canFall = true;
        enabled = false;
    }

    

    void FixedUpdate()
    {
        counter += Mathf.RoundToInt(Time.deltaTime);
        if (GenerateMap.haltAllGeneration && Mathf.Abs(counter) % frameCheckOffset == 0)
        {
            // Rays start 0.2 below the centre and reach 11 units; each ray that hits counts as one
            // adjacent piece.
            Vector3 rayOrigin = transform.position - (Vector3.up * 0.2f);
            Ray rightRay = new Ray(rayOrigin, Vector3.right);
            Ray leftRay = new Ray(rayOrigin, Vector3.left);
            Ray forwardRay = new Ray(rayOrigin, Vector3.forward);
            Ray backRay = new Ray(rayOrigin, Vector3.back);

            ceilingsAdjacent = 0;
            CheckRay(rightRay);
            CheckRay(leftRay);
            CheckRay(forwardRay);
            CheckRay(backRay);

            // alreadyCollapsed and the isKinematic test each stop a second collapse.
            if (ceilingsAdjacent < 2 && !alreadyCollapsed && GetComponent<Rigidbody>().isKinematic && canFall)
            {
                CeilingCollapse();
                alreadyCollapsed = true;
            }
        }
    }

    void CheckRay(Ray r)
    {
        Color rayColor = Color.white;
        if (Physics.Raycast(r, 11))
        {
            ceilingsAdjacent++;
            rayColor = Color.cyan;
        }
    }

    public void CeilingCollapse()
    {
        Rigidbody thisBalls = GetComponent<Rigidbody>();
        // The compressor starts 10 units up and is launched down at 75 units per second, whatever
        // its mass.
        GameObject compressor =  Instantiate(compressorObject,transform.position + Vector3.up * 10, Quaternion.identity);
        compressor.GetComponent<Rigidbody>().AddForce(Vector3.down * 75, ForceMode.VelocityChange);
        compressor.GetComponent<Rigidbody>().mass = 1000;

        transform.localScale *= 0.995f;

        thisBalls.isKinematic = false;
        thisBalls.useGravity = true;
        thisBalls.mass = 500;

        // This must run before unparenting, because it reads the parent's GeneratedPieceData to
        // clear its ceiling reference.
        transform.parent.GetComponent<GeneratedPieceData>().respectiveCeiling = null;
        transform.parent = null;
    }
}
