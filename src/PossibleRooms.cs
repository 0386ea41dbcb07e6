/*
 * Holds the shared prefab pools, materials and settings that every MapPiece reads, and runs the
 * global clock that ends generation. Each frame, time drops by one, while MapPiece calls keep
 * resetting it, so the room phase lasts as long as pieces keep spawning. When it runs out, or the
 * tagged piece count passes MaxRoomCount, the phase switches to dead ends and an 18-frame
 * countdown starts. At its end haltAllGeneration is set, which makes every MapPiece disable
 * itself, and all walls and land are merged into two combined meshes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PossibleRooms : MonoBehaviour {
	public int MinMapSize;
	public int MaxMapSize;

	public GameObject[] possibleRooms = new GameObject[5];
	public GameObject[] possibleDeadEnds = new GameObject[4];
	public GameObject[] possibleStairs = new GameObject[4];
	public GameObject[] possibleEnemies = new GameObject[3];
	public GameObject[] possibleEliteEnemies = new GameObject[3];
	public GameObject ceiling;
	public GameObject treasure;
	public GameObject torch;
	public GameObject pot;
	public GameObject pillar;
	public GameObject weaponChamber;
	public GameObject altar;
	public Vector2[] coordinateRange = new Vector2[3];

	public Material wallMaterial;
	public Material landMaterial;
	public Material ceilingMaterial;
	public Material terrorLandMaterial;
	public GameObject wallDetailPlane;

	public GameObject destructionSystem;
	public ParticleSystem destructionParticles;
	public PhysicMaterial wallPhysMaterial;

	public List<GameObject> weaponListTier1 = new List<GameObject>();
	public List<GameObject> weaponListTier2 = new List<GameObject>();

	public List<float> weaponListTier1Rarity = new List<float>();
	public List<float> weaponListTier2Rarity = new List<float>();

	/// <summary>
	/// Set to rooms only in Start, so once the dead-end phase begins it stays.
	/// </summary>
	[HideInInspector]
	public process RoomGenerationProcess;

	/// <summary>
	/// Counts frames, not seconds; MapPiece sets it to 12 on every spawnRoom call and 30 on a
	/// chamber.
	/// </summary>
	[HideInInspector]
	public float time;

	[HideInInspector]
	public float timeAfterDeadEnds;

	[HideInInspector]
	public bool haltAllGeneration;
	[HideInInspector]
	public bool startCountdownToHaltGeneration;

	/// <summary>
	/// Targets for the combined meshes, found once in Start; OneTimeOptimize needs them.
	/// </summary>
	private Transform wallMeshObj;
	private Transform landMeshObj;

	public int MaxRoomCount = 300;
	/// <summary>
	/// Snapshot filled by PrepForOptimization and read by OneTimeOptimize.
	/// </summary>
	Wall[] allWallComponents;

	GameObject[] allMapPieces;

	[HideInInspector]
	public int customEditorToolbar;
	// Use this for initialization
	void Start ()
	{
		time = 20;
		RoomGenerationProcess = process.rooms;
		wallMeshObj = GameObject.Find ("EveryWallMesh").transform;
		landMeshObj = GameObject.Find ("EveryLandMesh").transform;
	}

	// Update is called once per frame
	void Update ()
	{
		if (!haltAllGeneration) {
			var mapPieces = GameObject.FindGameObjectsWithTag ("Mappiece");

			if (time > 0) {
				time--;
			} else {
				RoomGenerationProcess = process.deadEnds;
				// The guard makes the 18-frame countdown start only once, whichever trigger fires
				// first.
				if(!startCountdownToHaltGeneration)
				{
					timeAfterDeadEnds = 18;
					startCountdownToHaltGeneration = true;
				}
			}

			// With the default of 300, the 301st tagged piece triggers the switch.
			if(mapPieces.Length > (MaxRoomCount))
			{
				RoomGenerationProcess = process.deadEnds;
				if(!startCountdownToHaltGeneration)
				{
					timeAfterDeadEnds = 18;
					startCountdownToHaltGeneration = true;
				}
			}

			if(startCountdownToHaltGeneration)
			{
				timeAfterDeadEnds--;
				if(timeAfterDeadEnds <= 0)
				{
					// Runs once, the frame the countdown reaches zero.
					if (!haltAllGeneration) {
						haltAllGeneration = true;
						PrepForOptimization ();
						OneTimeOptimize (true, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Must run before OneTimeOptimize, which combines only the walls and pieces captured here;
	/// anything spawned afterwards is left out.
	/// </summary>
	public static void PrepForOptimization ()
	{
		var script = GameObject.Find ("MapOptions").GetComponent<PossibleRooms> ();

		script.allWallComponents = FindObjectsOfType<Wall> ();
		script.allMapPieces = GameObject.FindGameObjectsWithTag ("Mappiece");
	}

	/// <summary>
	/// Meshes are combined in world space through each localToWorldMatrix. The originals only lose
	/// their renderers, so their colliders and Wall components keep working.
	/// </summary>
	public static void OneTimeOptimize (bool fixWalls = false, bool fixLand = false)
	{
		var script = GameObject.Find ("MapOptions").GetComponent<PossibleRooms> ();

		if (fixWalls) {
			var allMeshes = new List<GameObject> ();
			var meshFilters = new List<MeshFilter> ();

			// Only components on objects whose names contain "Wall" are merged.
			foreach (var wall in script.allWallComponents) {
				if (wall != null && wall.name.Contains ("Wall")) {
					allMeshes.Add (wall.gameObject);
					meshFilters.Add (wall.GetComponent<MeshFilter> ());
				}
			}

			var finalMesh = new CombineInstance[allMeshes.Count];

			for (int i = 0; i < meshFilters.Count; i++) {
				finalMesh [i].mesh = meshFilters [i].sharedMesh;
				finalMesh [i].transform = meshFilters [i].transform.localToWorldMatrix;
				meshFilters [i].gameObject.GetComponent<MeshRenderer> ().enabled = false;
			}

			// A fresh mesh is assigned on each call, so a repeat call replaces the previous
			// combination instead of adding to it.
			script.wallMeshObj.GetComponent<MeshFilter> ().mesh = new Mesh ();
			script.wallMeshObj.GetComponent<MeshFilter> ().mesh.CombineMeshes (finalMesh);
			script.wallMeshObj.gameObject.SetActive (true);
		}

		if (fixLand) {
			var allMeshes = new List<GameObject> ();
			var meshFilters = new List<MeshFilter> ();

			foreach (var mPiece in script.allMapPieces) {
				if (mPiece != null && mPiece.transform.Find ("Land") != null) {
					if (!mPiece.GetComponent<MapPiece> ().preventLandTexture) {
						// Pieces parented under a weapon chamber, and pieces using the terror
						// material, stay out of the merge and keep their own renderers.
						if (mPiece.transform.parent == null || !mPiece.transform.parent.name.Contains ("Weapon Chamber")) {
							allMeshes.Add (mPiece.transform.Find ("Land").gameObject);
							meshFilters.Add (mPiece.transform.Find ("Land").GetComponent<MeshFilter> ());
						}
					}
				}
			}

			var finalMesh = new CombineInstance[allMeshes.Count];

			for (int i = 0; i < meshFilters.Count; i++) {
				finalMesh [i].mesh = meshFilters [i].sharedMesh;
				finalMesh [i].transform = meshFilters [i].transform.localToWorldMatrix;
				meshFilters [i].gameObject.GetComponent<MeshRenderer> ().enabled = false;
			}

			script.landMeshObj.GetComponent<MeshFilter> ().mesh = new Mesh ();
			script.landMeshObj.GetComponent<MeshFilter> ().mesh.CombineMeshes (finalMesh);
			script.landMeshObj.gameObject.SetActive (true);
		}
	}

	public IEnumerator DelayOptimization (bool fixWalls, bool fixLand)
	{
		// Waits for the end of the frame before combining. It only runs when started as a
		// coroutine.
		yield return new WaitForEndOfFrame ();
		OneTimeOptimize (fixWalls, fixLand);
		yield return null;
	}
}
