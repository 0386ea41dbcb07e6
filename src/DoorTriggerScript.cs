/*
 * Opens a child door when the player enters this trigger and closes it on exit, by name-found
 * DoorPivot and its first child's collider.
 */
using UnityEngine;

public class DoorTriggerScript : MonoBehaviour
{
	GameObject child;

	void Start()
	{
		child = transform.Find("DoorPivot").gameObject;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			child.GetComponent<DoorScript>().SetTrigger("open");
			// The first child's collider is disabled while open so the player can pass, and
			// restored on exit.
			child.transform.GetChild(0).GetComponent<Collider>().enabled = false;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			child.GetComponent<DoorScript>().SetTrigger("close");
			child.transform.GetChild(0).GetComponent<Collider>().enabled = true;
		}
	}
}
