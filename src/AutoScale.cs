using UnityEngine;

public class AutoScale : MonoBehaviour 
{
	[Header("-Enabled Axes-")]
	public bool x;
	public bool y;
	public bool z;
	public float scalingSpd;	 //how you want your object to move on the specified directions
	private float dataPassed;//how long scaling has passed for scaling
	private float dataX;
	private float dataY;
	private float dataZ;
	private Vector3 originalScale;

	void Start()
	{
		originalScale = transform.localScale;
	}

	void Update () 
	{
		// Growth never stops or reverses; a negative scalingSpd shrinks the axes through zero into
		// negative scale.
		dataPassed = dataPassed + (scalingSpd*(Time.deltaTime));

		// Disabled axes keep their offset at zero, so they hold their original scale.
		if (x)	dataX = dataPassed;

		if (y)	dataY = dataPassed;

		if (z)	dataZ = dataPassed;

		Vector3 scaleNew = new Vector3(originalScale.x + dataX, originalScale.y + dataY, originalScale.z + dataZ);

		transform.localScale = scaleNew;
	}
}
