/*
 * Lifts a map piece up, then lowers it to gm.height times 1.15 below its starting point, with its
 * ceiling kept from falling meanwhile. Afterwards it renames the land and walls, detaches the
 * piece and destroys itself. The first child must contain "Ceiling(Clone)" and
 * "LandNoOptimization".
 */
using UnityEngine;
using System.Collections;

public class Haul : MonoBehaviour 
{
	Vector3 startingPosition;
	public GenerateMap gm;

	// Use this for initialization
	void Start () 
	{
		startingPosition = transform.position;
		StartCoroutine(Move());
	}

	
	IEnumerator Move()
	{
		transform.GetChild(0).Find("Ceiling(Clone)").GetComponent<Ceiling>().canFall = false;

		float counter = 0f;
		// The piece rises 0.4 units per frame for 62 frames, since 62 steps of 0.065 first reach
		// 4, about 24.8 units in all.
		while(counter < 4)
		{

            transform.position += Vector3.up * 0.4f;
            counter += 0.065f;


            yield return new WaitForEndOfFrame();
		}	

		Vector3 startPos = transform.position;
		Vector3 endPos;

        endPos = startingPosition + Vector3.down * (gm.height * 1.15f);

		float progress =  0;
		// Steps of 0.035 taken every two frames give 29 lerps, the last at progress 0.98.
		while(progress < 1.0f)
		{		
			transform.position = Vector3.Lerp(startPos, endPos, progress);
			progress += .035f;
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
		}

		transform.GetChild(0).Find("Ceiling(Clone)").GetComponent<Ceiling>().canFall = true;
		transform.GetChild(0).Find("LandNoOptimization").name = "Land";
		for (int i = 0; i < transform.GetChild(0).childCount; i++)
		{
			Transform trans = transform.GetChild(0).GetChild(i);
			if (trans.name.Contains("Wall"))
				trans.name = "Wall";
		}

		// Unparenting before Destroy keeps the map piece alive. Optimization is scheduled only if
		// none is already pending.
		transform.GetChild(0).parent = null;	//unparent		

		if (!GenerateMap.optimizationScheduled)
			gm.StartCoroutine(gm.DelayOptimization(true, false));
		Destroy(gameObject);
		yield return null;
	}
}
