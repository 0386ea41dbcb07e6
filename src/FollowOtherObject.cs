/*
 * Each frame copies fakeParent's position and local scale, but not its rotation. Once fakeParent
 * is gone, the object destroys itself only if dieWithParent is set.
 */
using UnityEngine;

public class FollowOtherObject : MonoBehaviour 
{
	public GameObject fakeParent;
	public bool dieWithParent;
	
	void Update () 
	{
		if (fakeParent == null)
		{
			if (dieWithParent)
				Destroy(gameObject);
		}
		else
		{
			transform.localScale = fakeParent.transform.localScale;
			transform.position = fakeParent.transform.position;
		}
	}
}
