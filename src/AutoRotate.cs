using UnityEngine;

public class AutoRotate : MonoBehaviour 
{
	public Vector3 RotationValues;
	//speed is dependent on the run rate of the game, this value will make it so it will work
	//the same no matter the run rate
	[Tooltip("Toggling this will enable smoother rotation regardless of the framerate")]
	public bool useDeltaScaling;

	public bool selfSpace; 
	private Space chosenSpace;

	void Start()
	{
		if (selfSpace)
		{
			chosenSpace = Space.Self;
		}
		else
		{
			chosenSpace = Space.World;
		}
	}

	void Update () 
	{
		// Skipping at zero timescale stops the unscaled rotation from spinning while paused.
		if (Time.timeScale != 0f) 
		{
			if (!useDeltaScaling)
			{
				// Without delta scaling the rotation is applied per frame, so faster framerates
				// spin faster.
				transform.Rotate(RotationValues, chosenSpace );
			}    
			else
			{
				transform.Rotate((RotationValues*Time.deltaTime), chosenSpace );
			} 
		}   
	}
}
