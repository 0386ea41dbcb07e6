using UnityEngine;

/// <summary>
/// Ping-pongs light intensity between min and max at speed units per second.
/// </summary>
public class LightGradual : MonoBehaviour {

	Light lightcom;

	public float min;
	public float max;
	public float speed;

	float goingup;

	// Use this for initialization
	void Start () {
		lightcom = GetComponent<Light>();
		lightcom.intensity = min;
		goingup = 1;
	}
	
	// Update is called once per frame
	void Update () {
		lightcom.intensity += speed*goingup * Time.deltaTime;
		// Intensity may overshoot max or min by up to one frame's step before the direction flips.
		if(lightcom.intensity >= max){
			goingup = -1;
		}
		if(lightcom.intensity <= min){
			goingup = 1;
		}
	}
}
