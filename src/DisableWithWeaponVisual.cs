using UnityEngine;

public class DisableWithWeaponVisual : MonoBehaviour {

	Camera cam;
	// Use this for initialization
	void Start () {
		cam = GameObject.Find ("WeaponCam").GetComponent<Camera> ();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		//Instead of checking every frame, it does so every 5 frames.
		if (Time.frameCount % 5 == 0) {
			// The light is on only while the weapon camera is active.
			GetComponent<Light> ().enabled = cam.enabled;
		}
	}
}
