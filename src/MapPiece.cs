/*
 * Builds one tile of a procedurally grown dungeon and grows the map outward from it. Start dresses
 * the tile with a ceiling, materials and Wall components on the Land children, and decides from
 * the tile's name whether it is a dead end. It then rolls for a weapon chamber, treasure or enemy,
 * and removes other pieces' walls that touch it. Update then raycasts from the tile centre each
 * frame and calls spawnRoom wherever a side is open, drawing prefabs from the shared PossibleRooms
 * pool on MapOptions. Each spawnRoom call resets that pool's timer, and once the pool halts
 * generation each piece disables its own Update.
 */
using UnityEngine;

public class MapPiece : MonoBehaviour {
	public float ceilingHeight = 9f;
	public GameObject compressor;
	public Material[] wallBreakage = new Material[3];

	[Header("Advanced Settings")]
	public bool overrideDefaultChecks;
	public bool preventCeilingSpawn;
	public float spawnRoomExtraHeight;
	public bool preventTreasureAndEnemies;
	public bool preventWeaponChamberSpawning;
	public bool forceEnemySpawn;
	public bool forceWeaponSpawn;
	public bool forceTreasureSpawn;
	public bool spawnAltar;
	public bool preventLandTexture;
	public bool stairCanSpawnStairs = true;

	[Header("Open Sides")]
	public bool positiveX;
	public bool negativeX;
	public bool positiveZ;
	public bool negativeZ;

	private GameObject landChild;

	private GameObject roomEnemy;

	private GameObject roomTreasure;

	/// <summary>
	/// Half the land's x scale, so a ray reaches from the tile centre to its edge; for example, a
	/// scale of 20 gives 10. A side counts as open when nothing is hit within this distance.
	/// </summary>
	private float rayCheckDistance;

	private Vector3 rayStart;
	private Transform tf;

	private float xScale;

	private float zScale;
	private Vector3 originalPosition;
	private bool deadEnd;
	/// <summary>
	/// Only gates the override (open-side flag) path in Update; the raycast path ignores it.
	/// </summary>
	private bool canSpawnRoom;

	[HideInInspector] public bool playerOnTop;
	/// <summary>
	/// Cleared every 20th frame by LateUpdate and read by DynamicDip, so whatever sets it must keep
	/// setting it to hold the dip.
	/// </summary>
	public bool dipDown;

	private PossibleRooms mapPool;

	// Use this for initialization
	private void Start() {
		// The tag makes this piece visible to PossibleRooms, for its piece count and mesh
		// combining, and to SpawnChamber.
		gameObject.isStatic = true;
		tag = "Mappiece";
		var allMapPieces = GameObject.FindGameObjectsWithTag("Mappiece");
		canSpawnRoom = true;
		tf = GetComponent<Transform>();
		// The piece needs a direct child named Land: its scale sets the tile size and its children
		// are treated as walls.
		landChild = tf.Find("Land").gameObject;
		landChild.gameObject.isStatic = true;
		landChild.layer = 17;

		//prepare pool information
		mapPool = GameObject.Find("MapOptions").GetComponent<PossibleRooms>();

		rayStart = tf.position;

		// get the sizes for oppotunity within the map
		var scale = landChild.transform.localScale;
		xScale = scale.x;
		zScale = scale.z;

		//cache this objects original position
		originalPosition = transform.position;

		//calculate ray length
		rayCheckDistance = xScale / 2;

		//spawn ceiling
		if (!preventCeilingSpawn) {
			// SpawnEnemy later looks up a child named "Ceiling(Clone)" for ceiling spawns, which
			// is why the ceiling is parented to this piece.
			var tempObj = Instantiate(mapPool.ceiling, tf.position + new Vector3(0, ceilingHeight, 0), Quaternion.identity, gameObject.transform);
			tempObj.GetComponent<Ceiling>().compressorObject = compressor;
			tempObj.GetComponent<Renderer>().material = mapPool.ceilingMaterial;
			tempObj.tag = "Structure";
			tempObj.layer = 17;

			tempObj.AddComponent<Wall>();
			var aComp = tempObj.GetComponent<Wall>();
			aComp.durability = 4;
		}

		//change the texture for the land
		if (!preventLandTexture) {
			// Pieces using the terror material are also left out of the combined land mesh in
			// OneTimeOptimize, so they keep this material.
			landChild.GetComponent<Renderer>().material = mapPool.landMaterial;
		} else {
			landChild.GetComponent<Renderer>().material = mapPool.terrorLandMaterial;
		}

		//change texture for each wall
		var localChildren = landChild.transform.childCount;
		// Every direct child of Land becomes a wall with durability 4, the Structure tag, and the
		// pool's shared wall material and physics material.
		for (var a = 0; a < localChildren; ++a) {
			var child = landChild.transform.GetChild(a).gameObject;
			child.AddComponent<Wall>();

			child.tag = "Structure";

			child.GetComponent<Renderer>().material = mapPool.wallMaterial;
			var bcomp = child.GetComponent<Wall>();
			if (bcomp != null) {
				bcomp.durability = 4;
				bcomp.compressor = compressor;
				bcomp.physicsMaterial = mapPool.wallPhysMaterial;
			}
		}

		//check if this is a deadend
		deadEnd = gameObject.name.Contains("-x+x+z");
		// Together with the line above, a piece is a dead end when its name contains any of these
		// four patterns. Dead ends roll treasure at 70%, always place a pillar in SpawnPillar, and
		// skip the far-distance enemy boost.
		deadEnd |= gameObject.name.Contains("+x-z+z");
		deadEnd |= gameObject.name.Contains("-x-z+z");
		deadEnd |= gameObject.name.Contains("-x+x-z");
		//end of deadend check

		//every map piece will have a chance to spawn a treasure chest or an enemy
		if (!overrideDefaultChecks && !preventTreasureAndEnemies) {
			// A scheduled chamber takes the place of treasure and enemies. Otherwise treasure is
			// rolled first, and only a failed treasure roll leads to the 22.5% enemy roll.
			if (!WillSpawnChamber()) {
				if (!SpawnTreasure()) {
					SpawnEnemy(0.225f);
				}
			}
		} else {
			// Forced enemies come from the elite list at chance 1, but still need that list to be
			// non-empty.
			if (forceEnemySpawn) {
				SpawnEnemy(1f, true);
			}

			if (forceTreasureSpawn) {
				var go = Instantiate(mapPool.treasure, transform.position + Vector3.up * 0.94f, Quaternion.identity);
				go.name = "Treasure";
				roomTreasure = go;
			}
		}

		//random spawn the altar
		if (spawnAltar) {
			SpawnAltar();
		}

		//Check for other walls nearby and destroy them
		if (!overrideDefaultChecks) {
			// Only pieces without the override flag clear neighbouring walls.
			CheckForOtherWalls();
		}
	}

	// Update is called once per frame
	private void Update() {
		// Once generation halts, the component disables itself, which stops all further raycasts
		// from this piece.
		if (mapPool != null) {
			if (!mapPool.haltAllGeneration) {
				//Create an opening unless the situation disallows it
				if (!overrideDefaultChecks) {
					// create ray orientations around the transform
					var xA = new Ray(rayStart, -tf.right); // -x
					// Each ray is paired below with a full-tile offset in the same direction and
					// the opposite side's pattern; for example, the -x ray places a neighbour at x
					// - xScale and rejects candidates whose name contains "+x".
					var xB = new Ray(rayStart, tf.right); // +x
					var zA = new Ray(rayStart, -tf.forward); // -z
					var zB = new Ray(rayStart, tf.forward); // +z

					//left
					CheckOpening(xA, -xScale, 0, "+x");

					//right
					CheckOpening(xB, xScale, 0, "-x");

					//top
					CheckOpening(zA, 0, -zScale, "+z");

					//bottom
					CheckOpening(zB, 0, zScale, "-z");
				} else {
					// canSpawnRoom is read once per frame, so every flagged side is tried in the
					// same frame. From the next frame on, nothing spawns once any call has cleared
					// it.
					if (canSpawnRoom && stairCanSpawnStairs) {
						if (positiveX) {
							spawnRoom(tf.position + new Vector3(xScale, spawnRoomExtraHeight, 0), "-x");
						}
						if (positiveZ) {
							spawnRoom(tf.position + new Vector3(0, spawnRoomExtraHeight, zScale), "-z");
						}
						if (negativeX) {
							spawnRoom(tf.position + new Vector3(-xScale, spawnRoomExtraHeight, 0), "+x");
						}
						if (negativeZ) {
							spawnRoom(tf.position + new Vector3(0, spawnRoomExtraHeight, -zScale), "+z");
						}
					}
				}
			} else {
				enabled = false;
			}
		}
	}

	private void LateUpdate() {
		// With frameCount 40, 60 and so on, the flag drops every 20 frames.
		if (Time.frameCount % 20 == 0) {
			dipDown = false;
		}
	}

	//check if we should open in this direction
	private void CheckOpening(Ray ray, float xval, float zval, string prevention) {
		RaycastHit rayInfo;
		// A miss within rayCheckDistance means the side is open. A hit never spawns, and only logs
		// when the collider's name contains "Room".
		if (!Physics.Raycast(ray, out rayInfo, rayCheckDistance)) {
			spawnRoom(tf.position + new Vector3(xval, spawnRoomExtraHeight, zval), prevention);
		} else if (rayInfo.collider.name.Contains("Room")) {
			Debug.Log("Hit a collider, parent of the collider is " + rayInfo.transform.parent);
		}
	}

	//spawn a different room
	private void spawnRoom(Vector3 pos, string preventionString) {
		// Pushes the pool's frame countdown back up on every call, even when nothing is placed,
		// which delays PossibleRooms' switch to the dead-end phase.
		mapPool.time = 12f;
		// The integer Random.Range excludes its upper bound, so a pool of 5 gives indices 0 to 4.
		var roomIndex = Random.Range(0, mapPool.possibleRooms.Length);
		var testpiece = GameObject.Find("CentralPiece");
		if (Vector3.Distance(tf.position, testpiece.transform.position) < mapPool.MinMapSize) {
			roomIndex = Random.Range(0, mapPool.possibleRooms.Length);
		}
		var deadEndIndex = 0;
		// In the dead-end phase the draw is made against possibleDeadEnds instead.
		if (mapPool.RoomGenerationProcess == process.deadEnds) {
			// In the dead end phase an index is drawn against the dead end array, which may be a
			// different length; the room index stays for the stair path.
			deadEndIndex = Random.Range(0, mapPool.possibleDeadEnds.Length);
		}

		GameObject tempObj;

		// Tries for a staircase 20% of the time, or 85% when this piece is itself a staircase.
		var spawnStairWhenPossible = !name.Contains("Staircase") ? Random.value <= 0.2f : Random.value <= 0.85f;

		//extra check to make sure stairs are getting their fair spawn rate
		var spawnStairs = false;
		// With no staircase in the pool, the stair attempt is turned off so the normal branch
		// runs.
		foreach (var t in mapPool.possibleRooms) {
			if (t.name.Contains("Staircase")) {
				spawnStairs = true;
			}
		}

		if (!spawnStairs) {
			spawnStairWhenPossible = false;
		}
		//end of additional staircase check

		if (!spawnStairWhenPossible) {
			// In the room phase, a drawn staircase or a candidate matching the prevention pattern
			// places nothing, yet canSpawnRoom is still cleared. In the dead-end phase it is
			// cleared only when a piece is placed.
			if (mapPool.RoomGenerationProcess != process.deadEnds) {
				if (!mapPool.possibleRooms[roomIndex].name.Contains(preventionString) && !mapPool.possibleRooms[roomIndex].name.Contains("Staircase")) {
					tempObj = Instantiate(mapPool.possibleRooms[roomIndex], pos, Quaternion.identity);
				}
				canSpawnRoom = false;
			} else {
				if (!mapPool.possibleDeadEnds[deadEndIndex].name.Contains(preventionString)) {
					tempObj = Instantiate(mapPool.possibleDeadEnds[deadEndIndex], pos, Quaternion.identity);
					canSpawnRoom = false;
				}
			}
		} else if (spawnStairWhenPossible && !mapPool.possibleRooms[roomIndex].name.Contains(preventionString) && mapPool.possibleRooms[roomIndex].name.Contains("Staircase")) {
			// This branch places only when the random index happened to land on a staircase
			// without the prevention pattern; otherwise the call does nothing and the raycast path
			// retries next frame.
			tempObj = Instantiate(mapPool.possibleRooms[roomIndex], pos, Quaternion.identity);
			canSpawnRoom = false;
		}
	}

	//there is a chance the player will find a chest underneath them (although a deadend will always have wall)
	private bool SpawnTreasure() {
		// Returns true when treasure was handled, which tells Start to skip its enemy roll; a null
		// treasure prefab always returns false.
		if (mapPool.treasure != null) {
			// Dead ends place a chest at the centre 70% of the time, and otherwise make a
			// guaranteed enemy roll; both cases return true.
			if (deadEnd) {
				if (Random.value <= 0.7f) {
					var go = Instantiate(mapPool.treasure, transform.position + Vector3.up * 0.94f, Quaternion.identity);
					go.name = "Treasure";
					roomTreasure = go;
					return true;
				}
				SpawnEnemy(1);
				return true;
			}

			// Each check draws a fresh Random.value. The offset stays within xScale/2.25 of the
			// centre, for example ±8.89 for a scale of 20.
			if (Random.value <= 0.04f && !name.Contains("Staircase")) {
				var xVal = Random.Range(-xScale / 2.25f, xScale / 2.25f);
				var zVal = Random.Range(-zScale / 2.25f, zScale / 2.25f);
				var go = Instantiate(mapPool.treasure, transform.position + Vector3.up * 0.94f + new Vector3(xVal, 0, zVal), Quaternion.identity);
				go.name = "Treasure";
				roomTreasure = go;
				return true;
			}

			if (Random.value <= 0.0255f && !name.Contains("Central")) {
				// Placed above the ceiling height and not stored in roomTreasure, so SpawnChamber
				// won't remove it.
				var go = Instantiate(mapPool.treasure, transform.position + Vector3.up * ceilingHeight + Vector3.up * 0.94f, Quaternion.identity);
				go.name = "Treasure";
				return true;
			}
			return false;
		} 
			return false;
		
	}

	// spawn an enemy so long as we are a sufficient distance from origin in addition
	// to other factors
	private void SpawnEnemy(float chance = 0.225f, bool eliteEnemy = false) {
		GameObject[] toSpawn;

		if (eliteEnemy) {
			toSpawn = mapPool.possibleEliteEnemies;
		} else {
			toSpawn = mapPool.possibleEnemies;
		}

		// An empty list means no enemy, even with a forced chance of 1.
		if (toSpawn.Length != 0) {
			var distFromP = Vector3.Distance(transform.position, Vector3.zero);
			// Ordinary rolls need the piece more than 70 units from the world origin. A chance of
			// 1 or more skips that distance check.
			if (distFromP > 70 || chance >= 1) {
				if (distFromP > 300 && !deadEnd) {
					// Far pieces raise the default roll from 0.225 to 0.3375.
					chance *= 1.5f;
				}
				if (Random.value <= chance) {
					float spawnHeight;
					var toSpawnIndex = Random.Range(0, toSpawn.Length);
					if (toSpawn[toSpawnIndex].name.Contains("Slime")) {
						spawnHeight = 2f;
					} else if (toSpawn[toSpawnIndex].name.Contains("Golem")) {
						spawnHeight = 1.65f;
					} else if (toSpawn[toSpawnIndex].name.Contains("Arachnid")) {
						spawnHeight = 1.15f;
					} else {
						spawnHeight = 3.33f;
					}
					var spawnPosition = transform.position;
					// One in three non forced enemies starts at the ceiling, on pieces that spawned
					// one.
					if (Random.Range(0, 3) == 0 && chance < 1f && !preventCeilingSpawn) {
						spawnPosition = transform.Find("Ceiling(Clone)").position;
					}
					roomEnemy = Instantiate(toSpawn[toSpawnIndex], spawnPosition + new Vector3(0, spawnHeight, 0), Quaternion.identity);
				}
			}
		}
	}




	private void SpawnPillar() {
		// Dead ends always get a pillar; other pieces get one 1.5% of the time.
		if (Random.value < 0.015f || deadEnd) {
			if (mapPool.pillar != null) {
				Instantiate(mapPool.pillar, transform.position - new Vector3(0, 0.5f, 0), Quaternion.identity);
			}
		}
	}

	//method for spawning the altar object
	private void SpawnAltar() {
		var go = Instantiate(mapPool.altar, transform.position + Vector3.up * 0.39f, Quaternion.identity);
		go.name = "Altar";
	}

	private void SpawnChamber() {
		// Aborts if any piece named as a weapon chamber lies within 150 units.
		var allMapPieces = GameObject.FindGameObjectsWithTag("Mappiece");
		var allChambers = new System.Collections.Generic.List<GameObject>();
		foreach (var t in allMapPieces) {
			if (t.name.Contains("Weapon Chamber")) {
				allChambers.Add(t);
			}
		}

		foreach (var obj in allChambers) {
			var distance = Vector3.Distance(obj.transform.position, transform.position);
			if (distance < 150f) {
				return;
			}
		}

		if (roomTreasure != null) {
			Destroy(roomTreasure.gameObject);
		}

		// Hides and disables the land so the chamber's own floor takes over, and drops it to layer
		// 0.
		landChild.GetComponent<Renderer>().enabled = false;
		landChild.GetComponent<Collider>().enabled = false;
		landChild.layer = 0;
		var chamber = Instantiate(mapPool.weaponChamber, transform.position, Quaternion.identity);

		chamber.tag = "Mappiece";

		var rays = new Ray[4];
		rays[0] = new Ray(transform.position - transform.up, -transform.right);
		rays[1] = new Ray(transform.position - transform.up, -transform.forward);
		rays[2] = new Ray(transform.position - transform.up, transform.right);
		rays[3] = new Ray(transform.position - transform.up, transform.forward);

		var index = 0;

		// rotate weapon chamber until the way is clear for the player

		chamber.transform.Rotate(0, 90 * Random.Range(1, 4), 0);

		// The chamber first turns by 90, 180 or 270 degrees. Each try casts one unit down from
		// just above the ladder's top cap, turning 90 degrees when that spot is empty or a wall.
		// After 8 tries, which are two full turns, the chamber ends at its starting angle if no
		// turn was clear.
		for (; index < 8; index++) {
			var direction = chamber.transform.Find("Ladder").Find("Top Cap");
			var ray = new Ray(direction.position + direction.right * -0.975f + direction.up, Vector3.down * 5f);

			RaycastHit hit;

			if (!Physics.Raycast(ray, out hit, 1f)) {
				chamber.transform.Rotate(0, 90, 0);
			} else {
				if (hit.collider.name.Contains("Wall")) {
					chamber.transform.Rotate(0, 90, 0);
				} else {
					break;
				}
			}
		}
	}

	/// <summary>
	/// Progress is the distance to CentralPiece over MinMapSize; for example, 120 over 200 gives
	/// 0.6, which passes. A passing piece then has a one in four chance.
	/// </summary>
	private bool WillSpawnChamber() {
		if (!preventWeaponChamberSpawning) {
			var getCentralPiece = GameObject.Find("CentralPiece");
			var main = GameObject.Find("MainControl");
			var mapOptions = GameObject.Find("MapOptions");

			var distanceFromPoint = Vector3.Distance(transform.position, getCentralPiece.transform.position);

			var mapSize = mapOptions.GetComponent<PossibleRooms>().MinMapSize;

			var progress = distanceFromPoint / mapSize;

			if (progress >= .5f) {
				if (Random.Range(0, 4) == 2) {
					// Holds the pool's countdown at 30 so the room phase lasts until the chamber
					// is placed 0.35 seconds later.
					mapPool.time = 30;
					Invoke("SpawnChamber", 0.35f);
					return true;
				}
				return false;
			}
			return false;
			
		} else {
			return false;
		}
	}

	private void CheckForOtherWalls() {
		// The rays start one unit above the piece centre and reach to the tile edge.
		var rayStart = transform.position + Vector3.up;
		var rays = new Ray[4];
		rays[0] = new Ray(rayStart, -tf.right); // -x
		rays[1] = new Ray(rayStart, tf.right); // +x
		rays[2] = new Ray(rayStart, tf.forward); // +z
		rays[3] = new Ray(rayStart, -tf.forward); // -z

		RaycastHit rayCastInfo;

		for (var index = 0; index < 4; index++) {
			if (Physics.Raycast(rays[index], out rayCastInfo, rayCheckDistance) && rayCastInfo.collider.name.Contains("Wall")) {
				// A wall's parent is Land and Land's parent is its piece. A hit on this piece's
				// own wall is ignored.
				var tempObj = rayCastInfo.transform.parent.parent.gameObject;

				if (tempObj != gameObject) {
					// Walls are only destroyed on pieces with no parent, so pieces nested under
					// another object keep their walls.
					if (rayCastInfo.transform.parent.parent.parent == null) {
						Destroy(rayCastInfo.collider.gameObject);
					}

				}
			}
		}

	}

	//try to dip this MapPiece down to make a more dynamic world
	private void DynamicDip() {
		// Moves the piece at one unit per second down to 0.1 below its start height while dipDown
		// is set, then back up. Each step can pass the limit by one frame's movement.
		var minOffset = originalPosition.y - 0.1f;

		if (dipDown) {
			if (transform.position.y > minOffset) {
				transform.position += Vector3.down * Time.deltaTime;
			}
		} else {
			if (transform.position.y < originalPosition.y) {
				transform.position += Vector3.up * Time.deltaTime;
			}
		}
	}
}
