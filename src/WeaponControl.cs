using UnityEngine;
using UnityEngine.SceneManagement;

public class WeaponControl : MonoBehaviour {

	//Decides what kind of weapon we are using.
	public WeaponType type;

	//The sprite of the weapon
	public Sprite weaponSprite;
	public int damage;

   
	public int maxCombo;
	public float knockback;
    [Tooltip("If toggled, the attacking raycasts come out towards transform.right as opposed to transform.up")]
    public bool rightAttack;


    [Header("Special Traits")]
    [Tooltip("Permits the weapon to smash and break treasure chests as an optional alternative to simply opening them")]
    public bool canSmashTreasure;




    [Tooltip("Extra damage done to walls")]
    public int wallBuster;


    [Tooltip("Permits the weapon to burn enemies when they physically land a hit.")]
    public bool fireElement;
     [Tooltip("Permits the weapon to freeze enemies when they physically land a hit.")]
    public bool iceElement;
     [Tooltip("Permits the weapon to poison enemies when they physically land a hit.")]
    public bool poisonElement;


	[Range(0,1.5f)]
	public float shakeIntensity = 1;
	//Animation states
	private int swordint;
	//Attack detect
	public string weaponName = "Default Name";
	public float reach = 5.5f;
	bool detectHits;
	private PossibleRooms mapPool;
	private Animator animator;
	AnimatorStateInfo animStateInfo;
	private WeaponDatabase weaponDatabase;
	private MapData mapData;
	private System.Collections.Generic.Dictionary<GameObject, bool> hitDict;
	private Player player;
    private PlayerStats stats;
	Transform handPrimary;

	Quaternion handRotationLockPrimary;
	Quaternion memorizeRotation;
	bool handLockBool = false, canPlaySound;

	void Start () {
		// Swings add keys and LateUpdate clears them whenever detectHits is off, so each collider
		// can be damaged at most once per active swing window.
		hitDict = new System.Collections.Generic.Dictionary<GameObject, bool> (); //Stops a sword collider from damaging an enemy more than once per swing.
		animator = GetComponent<Animator> ();
		weaponDatabase = transform.parent.GetComponent<WeaponDatabase> ();
		// Assumes a fixed four-level parent chain from the weapon up to the Player object;
		// reparenting the weapon rig breaks this lookup.
		player = transform.parent.parent.parent.parent.GetComponent<Player>();
		stats = player.GetComponent<PlayerStats>();
		handPrimary = transform.Find ("Hand");
		mapData = FindObjectOfType<MapData> ();
	}

	//Update
	void Update(){
		//Update the weapon database with the animation-dependent variables for damage and knockback
		weaponDatabase.damage = damage;
		// Copied every frame because animation can change damage and knockback mid-swing, and
		// WeaponDatabase.SendDamage reads these copies.
		weaponDatabase.knockback = knockback;

        animator.SetFloat("AtkSpeedMultiplier", stats.atkSpeedMultiplier);
		//Fetches what animation the animator is currently playing
		animStateInfo = animator.GetCurrentAnimatorStateInfo(0);
		//Cancels weapon-swings that are able to be cancelled
		AttackPrompts ();
	}

	/// <summary>
	/// Called from animation events; alteration 0 plays a swing, 1 a thrust, 2 a swing at pitch
	/// 0.9. canPlaySound limits this to one sound until CeaseAttack runs again.
	/// </summary>
	void InitiateAttack(int alteration){
		detectHits = true;
		
		if(player.state == States.normal && canPlaySound){
		if(alteration == 0){weaponDatabase.PlayWeaponSound(weaponDatabase.weaponSwings, 1);}
		else if(alteration == 1){weaponDatabase.PlayWeaponSound(weaponDatabase.weaponThrusts, 1);}
		else if(alteration == 2){weaponDatabase.PlayWeaponSound(weaponDatabase.weaponSwings, 0.9f);}
			canPlaySound = false;}
	}

	void CeaseAttack(){
		canPlaySound = true;
		detectHits = false;
	}

	void AttackPrompts () {
		// Short names: i is progress through the current state, o means the idle-tagged state, y
		// means a transition is running, u means attack is held.
		float i = animStateInfo.normalizedTime;
		bool o = animStateInfo.IsTag ("Idle");
		bool y = animator.IsInTransition (0);
        bool u = MenuCreation.controlDictionary["Primary Attack"];

		animator.SetBool ("PlayerMoving", player.isMoving);

		if(MainControl.inventoryOpen){animator.SetBool("PlayerMoving", false);}
		//Sets the animator to idle when finished with the last move in the combo chain
		if (o && !y) {
			swordint = 0;
			animator.SetInteger ("ComboCounterParameter", 0);
			CeaseAttack ();
		}
		//Primary attack with left-mouse button
		if (transform.parent.parent.GetComponent<Camera> ().enabled && u && swordint < maxCombo && !player.prohibitAttack) {
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;

			// A new combo step is accepted once the current swing passes 37.5 percent of its
			// state, or from idle; the second clause lets an attack start while idle is still
			// blending into walking.
			if ((i > 0.375f || o) && !y || (y && animator.GetBool ("PlayerMoving") && o && animator.GetInteger("ComboCounterParameter") == 0)) {
				// Cleared before each new swing so the next combo step can hit the same targets
				// again.
				hitDict.Clear ();
				SwordSwing ();
				// Hit detection stays off until the swing animation calls InitiateAttack.
				CeaseAttack ();
			}
		}
	}
	void SwordSwing () { //Initiates sword swings in a combo chain.
		swordint++;
		animator.SetInteger ("ComboCounterParameter", swordint);
	}
	void LateUpdate () {
		if (detectHits == true) {
			RaycastAttack ();
		} else if (hitDict != null) {
			hitDict.Clear (); //Stops a sword collider from damaging an enemy more than once per swing.
		}
		// Runs in LateUpdate so the locked rotation overrides whatever the animator wrote this
		// frame.
		if (handLockBool) {
			//Olds the rotation of the primary weapon-holding hand constant.
			//This is important for weapons that have no hand mesh.
			handPrimary.rotation = handRotationLockPrimary;
			//This fits the hand-mesh to the aforementioned transform
			handPrimary.Find ("Hand").rotation = handRotationLockPrimary;
			//This a workaround for the HandBase object that Mixing Rig maintains.
			handPrimary.Find ("Hand").Find ("HandBase").rotation = handRotationLockPrimary;		
		}
	}

	void RaycastAttack () {
		float lng = reach;

		// Used as ~4 below, which inverts the integer bits, so only the bit with value 4 (layer 2)
		// is excluded; it is not a layer index shift.
		int layerMask = 4; //does not raycast against raycast-only objects
		Vector3 fwd; //determine which vector counts as "forward" in terms of the attack
		Vector3 check; //determine which vector for thrusts

		if (rightAttack) {fwd = transform.right; check = transform.up;  } 
		else {fwd = transform.up; check = transform.right;} 

		if(animStateInfo.IsTag("ReverseAttack")){ //allow the player to swing backwards
			fwd = -transform.up;
		}

		float space = 1; //distance that the raycast is spaced away from the player's body
		Vector3 startPoint = transform.position - fwd * space; //ray spawns away from the player

		// With space 1 and reach 5.5 the rays reach 6.5 units from a start 1 unit behind the
		// weapon, giving 5.5 units in front.
		lng ++; //Because the rays start behind the weapon, the range is extended to compensate.

		//cast a bunch of rays with different points of origin to help with zones in which the player can't hit
		Ray ray1 = new Ray (startPoint, fwd * lng);
		Ray ray2 = new Ray (startPoint + transform.forward, fwd * lng);
		Ray ray3 = new Ray (startPoint - transform.forward, fwd * lng);
		Ray ray4 = new Ray (startPoint + check, fwd * lng);
		Ray ray5 = new Ray (startPoint - check, fwd * lng);
		Ray ray6 = new Ray (startPoint + check/2, fwd * lng);
		Ray ray7 = new Ray (startPoint - check/2, fwd * lng);
		Ray ray8 = new Ray (startPoint + transform.forward/2, fwd * lng);
		Ray ray9 = new Ray (startPoint - transform.forward/2, fwd * lng);
		RaycastHit enemyHit, rayHit;

		// A cast writes its out value even when it misses, so each ray writes into rayHit and only
		// a hit is copied to enemyHit: the last cast that hits supplies the collider handled
		// below; earlier hits only count toward the hit flag.
		bool hit = Physics.SphereCast (ray1, 3, out enemyHit, 1, ~layerMask);
		if (Physics.Raycast (ray1, out rayHit, lng, ~layerMask)) { hit = true; enemyHit = rayHit; }
		if (Physics.Raycast (ray2, out rayHit, lng, ~layerMask)) { hit = true; enemyHit = rayHit; }
		if (Physics.Raycast (ray3, out rayHit, lng, ~layerMask)) { hit = true; enemyHit = rayHit; }
		if (Physics.Raycast (ray4, out rayHit, lng, ~layerMask)) { hit = true; enemyHit = rayHit; }
		if (Physics.Raycast (ray5, out rayHit, lng, ~layerMask)) { hit = true; enemyHit = rayHit; }
		if (Physics.Raycast (ray6, out rayHit, lng, ~layerMask)) { hit = true; enemyHit = rayHit; }
		if (Physics.Raycast (ray7, out rayHit, lng, ~layerMask)) { hit = true; enemyHit = rayHit; }
		if (Physics.Raycast (ray8, out rayHit, lng, ~layerMask)) { hit = true; enemyHit = rayHit; }
		if (Physics.Raycast (ray9, out rayHit, lng, ~layerMask)) { hit = true; enemyHit = rayHit; }

		if (hit) {
			if (enemyHit.collider != null) {
				//Formerly this statement had nestled if-branches that searched for the target hit to have particular values.
				//However specific enemies through their prefabs grouped different objects with different names and tags from the actual objects that they expected.
				// As a result it makes much more sense for the base Enemy object to have a child with the proper objects from which these values could be dervived.
				//This prevents the detection aspect of weapons from moving between objects.

				if (enemyHit.collider.tag == "Enemy") {
					Enemy targetEnemyScript;
					targetEnemyScript = enemyHit.collider.GetComponent<Enemy>();
					if(targetEnemyScript == null){
						if(enemyHit.collider.GetComponent<EnemyShareScript>()){
							targetEnemyScript = enemyHit.collider.GetComponent<EnemyShareScript> ().enemy;
						}
						else{
							// Colliders tagged Enemy that have neither Enemy nor EnemyShareScript
							// end the whole hit check for this frame, so later branches such as
							// Torch are skipped.
							return;
						}
					}

					// Dead enemies are not added to hitDict, so they stay eligible but are ignored
					// while health is 0 or below.
					if (!hitDict.ContainsKey(enemyHit.collider.gameObject) && targetEnemyScript.health > 0){
						hitDict.Add(enemyHit.collider.gameObject, true);

						weaponDatabase.SendDamage (enemyHit, targetEnemyScript);
						player.GetShake (shakeIntensity, 0.925f);
						
						//Elemental Effects
						if (fireElement) {
							targetEnemyScript.AssignStatusEffect (Enemy.StatusEffect.burned, 4, "player");
						}
						if (iceElement) {
							targetEnemyScript.AssignStatusEffect (Enemy.StatusEffect.frozen, 4, "player");
						}
						if (poisonElement) {
							targetEnemyScript.AssignStatusEffect (Enemy.StatusEffect.poison, 8, "player");
						}
					}
				}
				if (enemyHit.collider.tag == "Structure") {
					if (!hitDict.ContainsKey(enemyHit.collider.gameObject)){
					hitDict.Add(enemyHit.collider.gameObject, true);

					if (enemyHit.collider.GetComponent<Wall> () != null) {
						Wall targetWall = enemyHit.collider.gameObject.GetComponent<Wall>();
						// Walls always take at least 1 damage; wallBuster adds to it, so a
						// wallBuster of 2 deals 3.
						targetWall.DamageWall(1+ wallBuster);
						GameObject hitParticle = Instantiate (mapData.hitParticles.gameObject, enemyHit.point, Quaternion.identity);
						hitParticle.transform.LookAt (player.transform.position);
					}
					}
				}
				if (enemyHit.collider.name == "Treasure" && canSmashTreasure) {
					enemyHit.transform.GetComponent<TreasureChest> ().BreakChest ();
				}
				if (enemyHit.collider.name.Contains ("Slimeball")) {
					Destroy (enemyHit.collider.gameObject);
				}
				if (enemyHit.collider.name.Contains ("Spikeball") || enemyHit.collider.name.Contains ("Bomb") || enemyHit.collider.name.Contains ("SpiderEggProjectile")) {
					// Moving the projectile to layer 0 lets it leave its original layer's
					// collision rules after it is batted back.
					enemyHit.collider.gameObject.layer = 0; //Projectile layer is set to "default"
					enemyHit.collider.GetComponent<Rigidbody>().AddForce (player.cam.transform.forward * knockback * 1.5f, ForceMode.Impulse);

					if (enemyHit.collider.name.Contains ("SpiderEggProjectile")) {
						Destroy (enemyHit.transform.gameObject);
					} else {
						// Marks the projectile as player-owned so its later hits are credited to
						// the player.
						enemyHit.collider.GetComponent<ColliderEffects> ().chainString = "player";
					}
				}
				//Torches bat back
				if(enemyHit.collider.CompareTag("Torch")){
					Rigidbody torchBody = enemyHit.transform.GetComponent<Rigidbody>();
					torchBody.isKinematic = false;
					torchBody.useGravity = true;
					// Pushes along the camera view plus a quarter of the torch's own forward, at
					// half the weapon knockback.
					torchBody.AddForce ((player.cam.transform.forward + enemyHit.transform.forward/4) * knockback/2, ForceMode.Impulse);
					torchBody.AddTorque (enemyHit.transform.forward * 2);
					enemyHit.collider.gameObject.layer = 0;// Torch layer set to "default"
					enemyHit.collider.transform.GetChild(0).gameObject.layer = 0; //Flame layer is set to "default"
					if (enemyHit.collider.name != "Weapon") {
						enemyHit.collider.enabled = false;
					}
					// Detached so the torch flies independently of whatever it was mounted on.
					enemyHit.transform.parent = null;

				}


				if (enemyHit.collider.CompareTag ("Destructible")) {
					enemyHit.collider.GetComponent<Destructible>().Shatter ();
				}
			}
		}
	}

	void ForceForward(float moveForce){
		float camY = player.cam.transform.eulerAngles.x;
		// Reads the raw quaternion x component, not an angle; the lunge is applied only while the
		// camera pitch keeps that value under 0.525. camY is not used.
		if(Mathf.Abs(player.cam.transform.rotation.x) < 0.525f){
			player.GetComponent<Rigidbody>().AddForce(player.transform.forward * moveForce, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// Does nothing when the weapon has no Hand child, so LateUpdate never reads a null
	/// handPrimary.
	/// </summary>
	public void ToggleHandLock(){
		if (handPrimary != null) {
			handLockBool = !handLockBool;
		}
	}
}
