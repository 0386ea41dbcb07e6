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
	Vector3 posValues;
	Vector3 scaleValues;

	void Start()
	{
		posValues = transform.position;
		scaleValues = transform.localScale;
	}

	void LateUpdate()
	{
		// Each checked flag holds its value: the rotation at rotValues, the position and scale
		// as they were at start.
		if (position)
			transform.position = posValues;
		if (rotation)
			transform.eulerAngles = rotValues;
		if (scaling)
			transform.localScale = scaleValues;
	}
}
