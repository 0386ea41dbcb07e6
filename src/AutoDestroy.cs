/*
 * Destroys the object after time plus a random offset within ±randomTime, and spawns
 * ObjectSpawnOnDestroy at that same moment. For example, time 5 with randomTime 1 gives a delay of
 * 4 to 6 seconds.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour 
{
	public float time;
	public float randomTime;

	[Header("Optional")]
	public GameObject ObjectSpawnOnDestroy;

	void Start () 
	{
		float time2 = time + Random.Range(-randomTime,randomTime);

		Invoke("DeathMethod", time2);
		Destroy(gameObject, time2);
	}

	void DeathMethod()
	{
		if (ObjectSpawnOnDestroy != null)
			Instantiate(ObjectSpawnOnDestroy, transform.position, Quaternion.identity);
	}
}
