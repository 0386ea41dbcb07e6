/*
 * Stretches a spawned particle gate between this mine and `nextMineOver`. `SpawnGate` needs
 * `psToSpawn` and `nextMineOver` set first, and every third frame after that the gate is reshaped
 * so it follows either mine moving.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireMine : MonoBehaviour {
	float detonateSeconds;

	[HideInInspector]
	public AIWisp wispParent;
	[HideInInspector]
	public List<GameObject> fireMineCollection;
	[HideInInspector]
	public Vector3 spawnVector;
	[HideInInspector]
	public GameObject psToSpawn;
	[HideInInspector]
	public GameObject nextMineOver;

	GameObject ps;

	public void SpawnGate(){
		ps = Instantiate(psToSpawn, transform.position, Quaternion.identity, transform);
		SetScaling();
	}
	void Update(){
		if(ps != null && Time.frameCount % 3 == 0){
			SetScaling();
		}
	}
	void SetScaling(){
		//Set Scaling
		Vector3 middlePosition = (nextMineOver.transform.position + transform.position)/2;
		// For mines 10 units apart, the shape scale becomes (1, 1, 10) and the gate sits 5 units
		// from each.
		float scaling = Vector3.Distance(transform.position, nextMineOver.transform.position);

		ParticleSystem psys = ps.GetComponent<ParticleSystem>();
		var shape = psys.shape;
		Vector3 psScale = shape.scale;
		psScale = new Vector3(1, 1, scaling);
		shape.scale = psScale;

		// The gate is aimed at the next mine, then moved to the world midpoint between the two
		// mines.
		ps.transform.localPosition = Vector3.zero;
		ps.transform.LookAt(nextMineOver.transform.position);
		ps.transform.position = middlePosition;
	}
}
