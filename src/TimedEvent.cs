/*
 * Counts time from start. Each timeArray entry, once reached, fires tick particles, or a shake if
 * no particles are set. After the last entry the object spins randomly every frame and runs
 * ExplosionMethod once. That method freezes physics, waits 0.1 seconds, and spawns the explosion
 * prefab configured for a bomb or a spider hatch. It then plays a sound when the Player is near
 * and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TimedEvent : MonoBehaviour 
{
    public enum Execution { BombExplode, HatchSpider };
    public Execution execution;
	
    [Tooltip("Particles that spawn when the obj hits certain time")]
	public ParticleSystem tickParticles;
	[Tooltip("An array of times, the last index will cause it to trigger the execution Event")]
	public float[] timeArray;
	[Tooltip("GameObject that spawns when the time runs out")]
	public GameObject explosion;
    public AudioClip bombSFX;
	private bool[] passedIndexes;
	private float timepassed;
	private bool exploding;

    [HideInInspector]
    public int extraVariableStorage;

	// Use this for initialization
	void Start () 
	{
		// There is one flag per entry so each tick fires once. timeArray must not be empty, since
		// Update reads its last flag.
		passedIndexes = new bool[timeArray.Length];
	}
	
	// Update is called once per frame
	void Update () 
	{
		timepassed += Time.deltaTime;

		for (int i = 0; i < timeArray.Length; i++)
		{
			// Several entries passed in one frame each fire. Entries need not be sorted, but only
			// the last index triggers the explosion.
			if (timepassed >= timeArray[i] && !passedIndexes[i])
			{
				passedIndexes[i] = true;

				if (tickParticles != null)
				{
					Instantiate(tickParticles.gameObject, transform.position, Quaternion.identity);
				}
				else	//Shake effect
					StartCoroutine(Shake());
			}
		}

		// Reaching the last time starts ExplosionMethod once; the object keeps shaking every frame
		// until it is destroyed after the 0.1 second wait.
		if (passedIndexes[timeArray.Length-1])
		{
			transform.Rotate(Random.onUnitSphere * 4.0f);
			if (!exploding)
				StartCoroutine(ExplosionMethod());
		}
	}

	IEnumerator ExplosionMethod()
	{
		exploding = true;
		GetComponent<Collider>().enabled = false;
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().isKinematic = true;
		// With collider and physics off, the object stays in place while it grows 10% during the
		// 0.1 second wait.
		transform.localScale *= 1.1f;

		yield return new WaitForSeconds(0.1f);

		GameObject exp = Instantiate(explosion, transform.position, Quaternion.identity);
        if (execution == Execution.BombExplode)
        {
            // The bomb's explosion gets a reference to this object and a copy of its own
            // ColliderEffects damage.
            exp.GetComponent<ColliderEffects>().obj = gameObject;
            exp.GetComponent<ColliderEffects>().damage = GetComponent<ColliderEffects>().damage;
        }
        else if (execution == Execution.HatchSpider)
        {
            exp.GetComponent<AIArachnid>().inRange = true;
            // The hatched spider gets one fewer egg than the stored value; for example, 3 stored
            // gives maxEggs 2.
            exp.GetComponent<AIArachnid>().maxEggs = extraVariableStorage-1;
            exp.transform.GetChild(0).GetComponent<Animator>().SetBool("Walking", true);
        }

        //Play Sound
        if (Mathf.Abs(transform.position.y - GameObject.Find("Player").transform.position.y) < 100)
        {
            // Screen shake applies only to bombs. Both the shake and the sound need the Player
            // within 100 units vertically.
            if (execution == Execution.BombExplode)
            {
                GameObject player = GameObject.Find("Player");
                player.GetComponent<Player>().GetShake(1.4f, 0.77f);
            }
            AudioManagerScript.PlaySound(bombSFX, 0.65f, 1.0f);
        }


        Destroy(gameObject);

		yield return null;
	}

	IEnumerator Shake()
	{
		int i = 0;
		while(i < 20)
		{
			// Int Random.Range excludes 10, so each tilt is -10 to 9 degrees on x and z. Twenty
			// tilts 0.035 seconds apart last about 0.7 seconds and are not undone.
			transform.Rotate(new Vector3(Random.Range(-10,10), 0, Random.Range(-10,10)));
			i++;
			yield return new WaitForSeconds(0.035f);
		}
        yield return null;
	}
}
