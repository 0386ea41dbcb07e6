/*
 * Dims the light to flickerIntensity for 0.1 seconds at random, with probability flickerChance
 * each frame, while timeScale is at least 1.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour {

    [Range(0f, 1f)]
    public float flickerChance;
    public float flickerIntensity;

    float t;
    Light lightCom;

	// Use this for initialization
	void Start () {
        lightCom = GetComponent<Light>();
	}
	
	// Update is called once per frame
	void Update () {
        bool flicker = Random.value < flickerChance;

        // The IsInvoking check keeps a second flicker from saving the dimmed intensity into t.
        if(flicker && Time.timeScale >= 1 && !IsInvoking("ToggleBackOn"))
        {
            t = lightCom.intensity;
            lightCom.intensity = flickerIntensity;

            Invoke("ToggleBackOn", 0.1f);
        }
	}

    void ToggleBackOn()
    {
        lightCom.intensity = t;
    }
}
