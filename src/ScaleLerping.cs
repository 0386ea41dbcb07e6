/*
 * Pulses the object's scale back and forth between minScaleMultiplier and maxScaleMultiplier times
 * its starting scale, at speed multiplier units per second.
 */
using UnityEngine;

public class ScaleLerping : MonoBehaviour
{
    private Vector3 originScale;
    public float minScaleMultiplier = 1.0f;
    public float maxScaleMultiplier = 1.5f;
    public float speed = 2.0f;

    private float currentScale = 1.0f;
    private float negMult = 1.0f;

	// Use this for initialization
	void Start ()
    {
        originScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Direction flips only after a bound is passed, so the multiplier overshoots by up to one
        // step. For example, speed 2 at 0.02 seconds per frame gives a step of 0.04.
        currentScale += Time.deltaTime * speed * negMult;
        if (currentScale > maxScaleMultiplier)
            negMult = -1.0f;
        if (currentScale < minScaleMultiplier)
            negMult = 1.0f;

        transform.localScale = originScale * currentScale;


    }
}
