/*
 * Runs a multi-phase boss whose phase comes from its health and whose movement always works the
 * same way: every phase writes `destination`, and `MoveSmoothly` eases toward it. The boss starts
 * passive until `Stagger` wakes it into insight and shows its HUD. After that, `Update` turns the
 * health fraction into a state through `EnterState`, which runs each state's one-time setup from
 * `InitiateStateOneTimeAction` once only. Insight circles the spawn point. The two transitions
 * blow up the eyeballs or remove the mouths. Hunger lunges at the player. Despair alternates
 * roaming to rally points, which fires blood clot volleys, with shockwave dives that destroy land
 * pieces through `OnTriggerEnter`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AITerror : MonoBehaviour {
	[Header("References")]
	public GameObject terrorPit;
	public AudioClip screech;
	public ParticleSystem invicible;	//Whilst moving.
	public Image terrorProfileHud;
	public Slider terrorHealthHud;

    /// <summary>
    /// Spawn position. It is the center of the insight circle, the base for every rally point, and
    /// where transition2 returns.
    /// </summary>
    Vector3 origin;
    /// <summary>
    /// Shared target. Every phase writes it and only `MoveSmoothly` reads it.
    /// </summary>
    Vector3 destination;
    Transform playertf;
    GameObject targetLand;

    List<GameObject> terrorEyes = new List<GameObject>();
    List<GameObject> pitLandPieces = new List<GameObject>();
    List<GameObject> pitLandPillars = new List<GameObject>();
    List<GameObject> pitLandPipes = new List<GameObject>();
    Vector3 targetRally;

    GameObject evilParticles;
    Vector3[] rallyPoints = new Vector3[8];

    /// <summary>
    /// The slider fill colour captured in `Start`, so `FlashSlider` can restore it after flashing
    /// white.
    /// </summary>
    private Color def = default(Color);
    public GameObject Eyeball;
	public GameObject EyeballExplosion;
	public AudioClip EyeballExplosionAudio;
	[Header("Hunger")]
	public int numOfMouths;
	public GameObject Mouth;

	
	[Header("Insight")]
	public int numOfEyeballs = 5;
	List<GameObject> eyeList = new List<GameObject>();

	[Header("Despair")]
	public GameObject BloodClot;
	public int numBloodClots = 5;
	public int bloodClotDamage = 20;
	public AudioClip vomitClip;
	List<GameObject> teethList = new List<GameObject>();

	Enemy enemy;

	[HideInInspector]
	public float disruptAICounter;
	bool reverseCircle;
	float reverseCircleTimer;
	float maxHealth;
	float timeForCircle;
	float despairActionTimer;
	float despairActionCounter;
	float hungerActionTimer;
	/// <summary>
	/// Indexed by `BossState` cast to int. With six entries, any state value of 6 or more would
	/// throw in `EnterState`.
	/// </summary>
	bool [] transitionedTo = new bool[6];


	public ParticleSystem landDestructionSystem;

	public BossState state;
	HungerActions currentHungerAction;
	DespairActions currentDespairAction;

	float timeInTransition1;
	float timeInTransition2;

    SphereCollider col;

	Vector3 recoverLandVector;

	private GameObject terrorHud;

    private void Start() {
        col = GetComponent<SphereCollider>();
        enemy = GetComponent<Enemy>();
        // Every health band in `Update` is a fraction of this starting health.
        maxHealth = enemy.health;

		origin = transform.position;
		state = BossState.passive;

        // Needs the slider to have a "Fill Area" child with a "Fill" child that has an `Image`.
        def = terrorHealthHud.transform.Find("Fill Area").Find("Fill").GetComponent<Image>().color;

        playertf = GameObject.Find("Player").transform;
		// The timer only counts down inside `AIHunger`, so the first lunge comes 7 seconds after
		// hunger begins.
		hungerActionTimer = 7;

		reverseCircleTimer = Random.Range(10, 20);
        evilParticles = GameObject.Find("Terror's Pit").transform.Find("Particles").gameObject;
        evilParticles.SetActive(false);

        // Hides every HUD child whose name contains "Terror". If several match, the last one found
        // is kept, and `Stagger` later shows it.
        int hudCount = GameObject.Find("PlayerHud").transform.childCount;
        for (int i = 0; i < hudCount; i++)
        {
            if (GameObject.Find("PlayerHud").transform.GetChild(i).name.Contains("Terror"))
            {
                terrorHud = GameObject.Find("PlayerHud").transform.GetChild(i).gameObject;
                terrorHud.SetActive(false);
            }
        }

		//Setup Eyeballs
		for(int i = 0; i < numOfEyeballs; i++){
			// Each Euler angle lands between -359 and 359, so each eyeball gets its own random
			// orientation.
			Vector3 randomEulerVector = Random.onUnitSphere*359;
			GameObject instantiatedEyeball = 
				Instantiate(Eyeball, transform.position, Quaternion.Euler(randomEulerVector), transform.Find("EyeballParent"));
			eyeList.Add(instantiatedEyeball);

			instantiatedEyeball.SetActive(false);
		}



        // These lists are filled from the pit's children. Shockwaves later pick targets from
        // `pitLandPieces` and remove pieces from it as they are destroyed.
        int pitlandpieceCount = terrorPit.transform.Find("IndividualLand").childCount;
        int pitlandpillarCount = terrorPit.transform.Find("Pillars").childCount;
        int pitlandpipeCount = terrorPit.transform.Find("Pipes").childCount;
        for (int i = 0; i < pitlandpieceCount; i++){
            pitLandPieces.Add(terrorPit.transform.Find("IndividualLand").GetChild(i).gameObject);
		}
		for (int i = 0; i < pitlandpillarCount; i++){
            pitLandPillars.Add(terrorPit.transform.Find("Pillars").GetChild(i).gameObject);
		}
		for (int i = 0; i < pitlandpipeCount; i++){
            pitLandPipes.Add(terrorPit.transform.Find("Pipes").GetChild(i).gameObject);
		}

        // Must run after `origin` is set, because every rally point is an offset from it.
        AssignRallyPoints();
    }


	private void Update(){

		// Re-finds "Player" every fifth frame, so `playertf` follows whichever object carries that
		// name.
		if(Time.frameCount % 5 == 0) playertf = GameObject.Find("Player").transform;

		//Keep Timers going
		disruptAICounter-=Time.deltaTime;
		disruptAICounter = Mathf.Clamp(disruptAICounter, 0, 2);


		//Keep health UI Bar updated.
		if(state >= BossState.insight){
			//Health Hud
			terrorHealthHud.value = enemy.health/maxHealth;

			//Keep up with what state you're in.
			if(enemy.health >= maxHealth*0.8f){
				// Health bands: 80% and above is insight, 50-80% is transition1 until six seconds of
				// transition1 have passed, then hunger, and below 50% is transition2 until six seconds
				// of transition2 have passed, then despair. States already entered are ignored, so
				// the boss never moves backwards.
				EnterState((int)BossState.insight);
			}else if(enemy.health >= maxHealth*0.5f){
				// Example: with maxHealth 1000 and health 600, the boss stays in transition1 until
				// timeInTransition1 passes 6, then goes to hunger.
				if(timeInTransition1 > 6)EnterState((int)BossState.hunger);
				else EnterState((int)BossState.transition1);
			}else {
				if(timeInTransition2 > 6)EnterState((int)BossState.despair);
				else EnterState((int)BossState.transition2);
			}
		}
		switch(state){
			case BossState.insight: 	AIInsight(); break;
		 	// Transition1 only moves when not staggered, but transition2 ignores
		 	// `disruptAICounter`.
		 	case BossState.transition1: timeInTransition1 += Time.deltaTime; if(disruptAICounter <= 0)MoveSmoothly(1); break;
			case BossState.hunger: 		AIHunger(); break;
			case BossState.transition2: timeInTransition2 += Time.deltaTime; MoveSmoothly(1); break; 
			case BossState.despair: AIDespair(); break;
		}
	}


	/// <summary>
	/// `Vector3.Slerp` clamps its fraction to 1. At 60 fps with `speedAI` 1 and multiplier 1, the
	/// boss covers about 1/60 of the remaining interpolation each frame, and a large enough product
	/// snaps it straight to the target.
	/// </summary>
	void MoveSmoothly(float speedMultiplier = 1){
		transform.position = Vector3.Slerp(transform.position, destination, Time.deltaTime*speedMultiplier*enemy.speedAI);
	}
	void AIInsight(){
		if(disruptAICounter <= 0){
			// The boss circles `origin` at radius 50.
			destination = Circle(origin, 0.75f, 50);
			// `floatHeight` runs from 0 to 30. Only above 24 (|sin| > 0.8) is the boss lifted, for
			// example by 20 units when `floatHeight` is 30 and `speedAI` is 1.
			float floatHeight = Mathf.Abs(Mathf.Sin(timeForCircle*0.25f)*30);
			if(floatHeight > 24){
				destination.y += (floatHeight/1.5f)*enemy.speedAI;
			}
			MoveSmoothly();
		}
	}
	void AIHunger(){
		hungerActionTimer-=Time.deltaTime;
		transform.rotation = Quaternion.identity;

		// Alternates between 4 seconds of following and 1.5 seconds of pause.
		if(hungerActionTimer <= 0){
			if(currentHungerAction == HungerActions.none){
				currentHungerAction = HungerActions.follow;
				hungerActionTimer = 4;
			}
			else {
				currentHungerAction = HungerActions.none;
				hungerActionTimer = 1.5f;
			}
		}

		switch (currentHungerAction){
		case HungerActions.follow:
			if(disruptAICounter <= 0){
				// Re-targets the player's position only every 20th frame, so the lunge aims at a
				// slightly stale position.
				if(Time.frameCount % 20 == 0) destination = playertf.position;
				// The speed rises as the follow window runs out: timer 4 gives 1, timer 2 gives 2,
				// and below 1.6 it caps at 2.5. Inside follow the timer is always above 0, because
				// 0 switches to none above.
				MoveSmoothly(Mathf.Min(4/hungerActionTimer, 2.5f));
			}
			break;
		case HungerActions.none: break;
		}
	}

	void AIDespair(){
		// The action timer only runs while no action is active. A shockwave ends through
		// `AIDespairShockWaveRecover`, not through this timer.
		if(currentDespairAction == DespairActions.none){
			despairActionTimer -= Time.deltaTime;
			if(despairActionTimer <= 0){
				targetRally = Vector3.zero;
				targetLand = null;
				// Counter values 1 to 3 give 2-second roam legs, and 4 and 5 give shockwaves,
				// after which it resets to 0. The pattern is three roams, then two shockwaves.
				// Clearing `targetRally` and `targetLand` makes the next action choose a fresh
				// target.
				despairActionCounter++;

				if(despairActionCounter % 4 == 0 || despairActionCounter % 5 == 0){
					currentDespairAction = DespairActions.shockwave;
					despairActionTimer = 5;
					if(despairActionCounter == 5) despairActionCounter = 0;
				}
				else{
					currentDespairAction = DespairActions.none;
					despairActionTimer = 2;
				}
			}}

		switch (currentDespairAction){
			case DespairActions.none: AIDespairRoam(); break;
			case DespairActions.shockwave: AIDespairShockWave(); break;
			case DespairActions.spikes: AIDespairSpikes(); break;
		}
	}
	void AIDespairRoam(){
		targetLand = null;
		// `Vector3.zero` marks "no rally point chosen", so a point is picked once per roam leg.
		if(targetRally == Vector3.zero){
			targetRally = rallyPoints[Random.Range(0, rallyPoints.Length)];
			destination = targetRally;

            // Each new rally leg fires one blood clot volley 1.75 seconds later.
            Invoke("AIDespairSpikes", 1.75f);
		}
		MoveSmoothly(2);
	}

	void AIDespairShockWave(){
		// Clears the roam target so the next roam picks a new rally point.
		targetRally = Vector3.zero;
		if(targetLand == null){
			// Any land piece still standing; this needs at least one.
			targetLand = pitLandPieces[Random.Range(0, pitLandPieces.Count)];
			// The boss hovers 5 units above the chosen piece while preparing.
			destination = targetLand.transform.position+Vector3.up*5;


			//Parameter 1 (start invoke after x seconds) is how long he takes before actually hitting the ground.
			InvokeRepeating("AIDespairShockWavePreparing", 2, 0.05f);
		}

		MoveSmoothly();

	}
	void AIDespairShockWavePreparing(){
		destination = targetLand.transform.position+Vector3.up*5;
		// Bobs from 0 to 100 units above the hover point.
		destination.y += Mathf.Abs(Mathf.Sin(Time.time)*10)*10;

		float vertDistFromTarget = Mathf.Abs(transform.position.y - targetLand.transform.position.y);
		// Once the boss is more than 50 units above or below the target piece, the dive starts.
		if(vertDistFromTarget > 50){
            Invoke("AIDespairShockWaveExecution",0f);
		}
		MoveSmoothly(2);
	}
	void AIDespairShockWaveExecution(){
		CancelInvoke("AIDespairShockWavePreparing");

        invicible.Play();

        // A trigger collider lets the boss pass into the land so `OnTriggerEnter` fires and
        // destroys the piece.
        col.isTrigger = true;

		// Aims 25 units below the piece, so the dive goes through it.
		destination = targetLand.transform.position+Vector3.down*25;
	}
	void AIDespairShockWaveRecover(){
		// Snaps to the recorded landing point, then turns the collider solid again and rises 25
		// units. Either the land hit (after 1 second) or the boundary trigger calls this.
		transform.position = recoverLandVector;
		CancelInvoke("AIDespairShockWavePreparing");
        invicible.Stop();

        col.isTrigger = false;

        currentDespairAction = DespairActions.none;
		destination = recoverLandVector + Vector3.up*25;
	}


	void AIDespairSpikes(){
		GetComponent<AudioSource>().PlayOneShot(vomitClip, MainControl.sfxVol);
		// Each clot is aimed at the player and then rotated by random angles of up to 360 on every
		// axis, so the impulse of 30.5 goes in a largely random direction.
		for(int i = 0; i < numBloodClots; i++){
            GameObject bloodClotCopy = Instantiate(BloodClot, transform.position, Quaternion.identity);
            SpecialEffectWhileStanding se = bloodClotCopy.AddComponent<SpecialEffectWhileStanding>();
            se.obj = this.gameObject;
			bloodClotCopy.transform.LookAt(playertf.position);
			bloodClotCopy.transform.Rotate(Random.onUnitSphere*360);
			bloodClotCopy.GetComponent<Rigidbody>().AddForce(bloodClotCopy.transform.forward*30.5f, ForceMode.Impulse);
			bloodClotCopy.GetComponent<ColliderEffects>().damage = bloodClotDamage;
			bloodClotCopy.GetComponent<ColliderEffects>().chainString = "enemy";
		}
	}


	void InitiateStateOneTimeAction (BossState newState){
		switch(newState){
			case BossState.insight: {
				foreach(GameObject g in eyeList){
					g.gameObject.SetActive(true);
				}

                // `origin` only changes in `Start`, so this gives the same points as before.
                AssignRallyPoints();

                evilParticles.SetActive(true);

				int childCount = terrorPit.transform.childCount;
				for(int i = 0; i < childCount; i++){
					// Every pit child named with "Wall" must have a `textureManipulation`.
					// Enabling it starts that wall's colour fade.
					if(terrorPit.transform.GetChild(i).name.Contains("Wall")){
						terrorPit.transform.GetChild(i).GetComponent<textureManipulation>().enableTextureColorChange = true;
					}
				}
			}break;
			case BossState.hunger:{
				// Integer division: 7 mouths give 51 degrees each, leaving a gap. A count of 0
				// throws `DivideByZeroException`.
				float degreesOfX = (360)/numOfMouths;
				for(int i = 0; i < numOfMouths; i++){
					GameObject instantiatedMouth = Instantiate(Mouth, 
						transform.position, Quaternion.identity, transform.Find("TeethParent"));
					// Each mouth is tilted 90 on X, turned by its slot on Y, and raised 0.25 units
					// plus up to ±0.35 of jitter.
					instantiatedMouth.transform.Rotate(90, degreesOfX*(i), 0);
					instantiatedMouth.transform.position += Vector3.up*0.25f + Vector3.up*Random.Range(-0.35f, 0.35f);

					teethList.Add(instantiatedMouth);
				}

			}break;
			case BossState.despair:{}break;
			case BossState.transition1:{
			//Things to Lerp
			terrorProfileHud.GetComponent<ScaleLerping>().speed *= 1.5f;
			terrorProfileHud.GetComponent<ScaleLerping>().minScaleMultiplier	*= 0.875f;
			terrorProfileHud.GetComponent<ScaleLerping>().maxScaleMultiplier	*= 1.125f;
			destination = transform.position + Vector3.up*2;
			foreach(GameObject g in eyeList){
				// Zero health makes each `AITerrorEyeball` run its death reaction. Its `Stagger`
				// call adds no pause here, because the state is already transition1.
				g.transform.GetChild(0).GetComponent<Enemy>().health = 0;
			}
			GetComponent<Rigidbody>().velocity = Vector3.up*4;

			// Pops the eyeballs one by one after a screech. `eyeList` is emptied as they go.
			StartCoroutine("ExplodeEyeball");
			}break;
			case BossState.transition2:{		
			//Things to Lerp
			terrorProfileHud.GetComponent<ScaleLerping>().speed *= 2.1f;
			terrorProfileHud.GetComponent<ScaleLerping>().minScaleMultiplier	*= 0.775f;
			terrorProfileHud.GetComponent<ScaleLerping>().maxScaleMultiplier	*= 1.225f;
            GetComponent<AudioSource>().PlayOneShot(screech, MainControl.sfxVol);
            GameObject.Find("Player").gameObject.GetComponent<Player>().GetShake(4.0f, 0.965f);
			foreach(GameObject g in teethList){
				// `teethList` keeps the destroyed entries. Nothing reads it afterward.
				Destroy(g.gameObject);
			}

			// Transition2 moves back to the spawn point.
			destination = origin;
			}break;
		}
	}

	void EnterState(int stateIndexToTransitionTo){
		// Once a state's flag is set, later calls for it do nothing. After `Stagger` sets insight
		// directly, the next `Update` still finds the flag unset and runs insight's setup once.
		if(!transitionedTo[stateIndexToTransitionTo]){					//Can't transition to the same scene something went wrong.
			state = (BossState)stateIndexToTransitionTo;				//Do it now.
			InitiateStateOneTimeAction(state);							//Do something once in your state.
			transitionedTo[stateIndexToTransitionTo] = true;
		}
	}


	Vector3 Circle(Vector3 centerPoint, float speed = 10, float radius = 1){
		// `timeForCircle` also drives the float height in `AIInsight`.
		timeForCircle+=Time.deltaTime;
		reverseCircleTimer -= Time.deltaTime;
		// `Random.Range` with ints returns 10 to 19 seconds between flips.
		if(reverseCircleTimer < 0){
			reverseCircleTimer = Random.Range(10, 20);
			reverseCircle = !reverseCircle;
		}

		Vector3 targetDestination = centerPoint;
		if(!reverseCircle){
			targetDestination += Vector3.forward *Mathf.Sin(timeForCircle*speed*enemy.speedAI)*radius;
			targetDestination += Vector3.right *Mathf.Cos(timeForCircle*speed*enemy.speedAI)*radius;
		}else {
			// Negating both offsets puts the target on the opposite side of the circle. The angle
			// keeps advancing at the same rate.
			targetDestination -= Vector3.forward *Mathf.Sin(timeForCircle*speed*enemy.speedAI)*radius;
			targetDestination -= Vector3.right *Mathf.Cos(timeForCircle*speed*enemy.speedAI)*radius;
		}

		return targetDestination;
	}




	//Special Coroutines for "Insight" Phase
	IEnumerator ExplodeEyeball(){
		yield return new WaitForSeconds(0.5f);
		GetComponent<AudioSource>().PlayOneShot(screech, MainControl.sfxVol);
		GameObject.Find("Player").gameObject.GetComponent<Player>().GetShake(4.0f, 0.985f);
		yield return new WaitForSeconds(2);


		// Each pop grows the eye by 1.3, then destroys it 0.05 seconds later with an explosion at
		// its first child. The gap between pops is 0.15/`speedAI`, for example 0.1 seconds at
		// `speedAI` 1.5.
		while(eyeList.Count > 0){
			GameObject nextEye = eyeList[0];
			nextEye.transform.localScale *= 1.3f;
			GetComponent<AudioSource>().PlayOneShot(EyeballExplosionAudio, MainControl.sfxVol);
			yield return new WaitForSeconds(0.05f);
			eyeList.Remove(nextEye);
			Instantiate(EyeballExplosion, nextEye.transform.GetChild(0).position, nextEye.transform.rotation);
			
			Destroy(nextEye);
			GameObject.Find("Player").gameObject.GetComponent<Player>().GetShake(1.55f, 0.667f);
			yield return new WaitForSeconds(0.15f/enemy.speedAI);	//"Calmer" Bosses are marginally slower. "Angrier" ones are faster.
		}
		yield return null;

	}

	public void Stagger(float staggerTime){
		if(state != BossState.transition1){		//Dont create a funky noise when transitioning
			disruptAICounter += staggerTime;
		}
		// The first stagger wakes a passive boss, shows the HUD, and starts the boss music. The
		// health bar flashes on every stagger.
		if(state == BossState.passive){
			state = BossState.insight;
            terrorHud.SetActive(true);
            AudioManagerScript.InitiateBossMusic();
		}
		StartCoroutine("FlashSlider");
	}

	IEnumerator FlashSlider(){
		Image img = terrorHealthHud.transform.Find("Fill Area").Find("Fill").GetComponent<Image>();
		if(img != null){
			img.color = Color.white;
			yield return new WaitForSeconds(0.1f);
			img.color = def;
		}
	}







	private void OnTriggerEnter(Collider other){
		// Only reacts during a shockwave, when `targetLand` is set. The landing point comes from
		// `targetLand`, but the piece actually touched is the one removed and destroyed. `Destroy`
		// is deferred to the end of the frame, so `other.transform` is still valid on the next
		// line.
		if(other.name.Contains("Land") && targetLand != null){
			recoverLandVector = targetLand.transform.position;
			pitLandPieces.Remove(other.gameObject);
			Destroy(other.gameObject);

			Instantiate(landDestructionSystem, other.transform.position, Quaternion.Euler(-90,0,0));
			despairActionTimer = 3.5f;

			Invoke("AIDespairShockWaveRecover", 1);
		}
		// Leaving the arena boundary in despair ends the dive at once, at the boss's own x and z
		// and the player's height.
		if(other.name == "TerrorBoundary" && name == "Enemy" && state == BossState.despair){
			despairActionTimer = 3.5f;

			recoverLandVector = new Vector3(transform.position.x, playertf.position.y, transform.position.z);
			AIDespairShockWaveRecover();
		}
	}
	void OnCollisionEnter(Collision col){
		if(col.collider.name == "Player"){
			// Contact damage and the EchoBarrier ability only apply while the boss is above y =
			// -166.
			if(transform.position.y > -166){
                PlayerStats pStats = GameObject.Find("Player").GetComponent<PlayerStats>();

                pStats.TakeDamage(enemy.attack, 4, 1.5f, true, "Terror");

                int[] data = new int[] { };
                GameObject[] p = new GameObject[] { playertf.gameObject, gameObject };
                PlayerSpecialAbilities.ExecuteAbility((int)SpecialAbilityID.EchoBarrier, data, p, true);
            }
		}
	}

	void AssignRallyPoints(){
		// Four points lie on the axes (±52 forward, ±60 right) and four on diagonals at (±30,
		// ±20).
		rallyPoints[0] = origin + Vector3.forward * 52;
		rallyPoints[1] = origin + Vector3.forward * -52;
		rallyPoints[2] = origin + Vector3.right * 60;
		rallyPoints[3] = origin + Vector3.right * -60;
		rallyPoints[4] = origin + Vector3.right * 30 + Vector3.forward * 20;
		rallyPoints[5] = origin + Vector3.right * 30 + Vector3.forward * -20;
		rallyPoints[6] = origin + Vector3.right * -30 + Vector3.forward * 20;
		rallyPoints[7] = origin + Vector3.right * -30 + Vector3.forward * -20;
	}
}
