using UnityEngine;

public class Static : MonoBehaviour 
{
	[Header("-Check what should stay the same-")]
	public bool position;
	[Header("-Check what should stay the same-")]
	public bool rotation;
	[Header("-Check what should stay the same-")]
	public bool scaling;

	public Vector3 rotValues;

	void Start()
	{
	}

	void LateUpdate()
	{
		// Only rotation is enforced; the position and scaling flags are never read.
		transform.eulerAngles = rotValues;
	}
}
