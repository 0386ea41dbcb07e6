/*
 * Moves one of two ladder hands from step to step as the player climbs. Every second frame, if the
 * hand is more than 3 units vertically from PlayerCam, it triggers ReleaseHand and picks a step
 * near the camera's height that the other hand does not target. Animation events then call
 * setCanLerpToTrue, so Update lerps the hand to that step and triggers Grab on arrival. Each hand
 * reads the other hand's targetStep, so the pair shares state.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerLadderHand : MonoBehaviour {

	public bool canLerp;
	[HideInInspector]public GameObject targetStep;
	public int targetID;
	Vector3 displacement;
	GameObject playerCam;
	public GameObject otherHand;
	Animator anim;
	public List<GameObject> stepList;
	bool canFindNextStep;
	float RightMultiplier;
	// Use this for initialization
	void OnEnable () {
		playerCam = GameObject.FindGameObjectWithTag ("Player").transform.Find ("PlayerCam").gameObject;

		targetStep = null;
		anim = GetComponent<Animator> ();

		if (name == "LadderHandR") {
			// The right hand uses -1, so its offset along transform.right runs the opposite way
			// from the left hand's.
			RightMultiplier = -1;
			if (otherHand == null) {
				otherHand = GameObject.Find ("LadderHandL").gameObject;
			}
		} else {
			RightMultiplier = 1;
			if (otherHand == null) {
				otherHand = GameObject.Find ("LadderHandR").gameObject;
			}
		}

		canFindNextStep = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (otherHand == null) {
			otherHand = GameObject.Find (name == "LadderHandR" ? "LadderHandL" : "LadderHandR").gameObject;
		}
		if (canLerp && targetStep != null && !canFindNextStep) {
			Vector3 handTargetPosition = targetStep.transform.position + (transform.right * RightMultiplier) + transform.forward * 0.6f;
			transform.position = Vector3.Lerp (transform.position, handTargetPosition, Time.deltaTime * 24);
			// Snaps to the target once within half a unit of it.
			if (Vector3.Distance (transform.position, handTargetPosition) < 0.5f) {
				canLerp = false;
				transform.position = handTargetPosition;
				anim.ResetTrigger ("ReleaseHand");
				anim.SetTrigger ("Grab");
			}
		}

		if (Time.frameCount % 2 == 0) {
			float actualTargetPosition = playerCam.transform.position.y;
			if (Mathf.Abs (transform.position.y - playerCam.transform.position.y) > 3) {
				anim.SetTrigger ("ReleaseHand");
				foreach (GameObject step in stepList) {
					// Example: with the camera at y 10, steps with y strictly between 9 and 15
					// qualify, and the first match in list order wins.
					if (Mathf.Abs (step.transform.position.y - (playerCam.transform.position.y+2)) < 3) {
						if (step != otherHand.GetComponent<PlayerLadderHand> ().targetStep) {
							targetStep = step;
							break;
						}
					}
				}
			} else {
				anim.ResetTrigger ("ReleaseHand");
				anim.SetTrigger ("Grab");
			}		
		}
	}
	//Gets triggered at keyframe so that the hand doesn't move until the animation allows it
	public void setCanLerpToTrue(){
		canLerp = true;
		canFindNextStep = false;
	}
	public void setCanLerpToFalse(){
		canLerp = false;
		canFindNextStep = true;
	}
}
