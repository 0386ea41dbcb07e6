/*
 * Forwards animator trigger names to the Animator found in Start, where opened is also reset to
 * false.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour
{
	AnimationClip openDoor;
	AnimationClip closeDoor;

	[HideInInspector]
	public bool opened;

	Animator anim;
	GameObject parent;

	void Start ()
	{
		opened = false;
		anim = GetComponent<Animator>();
	}

	public void SetTrigger(string triggername)
	{
		anim.SetTrigger(triggername);
	}
}
