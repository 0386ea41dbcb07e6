/*
 * Controls one mouth spawned by `AITerror` during hunger. The bite collider is only live between
 * `enableBite` and `disableBite`, and is switched off after one hit on "Player", which takes twice
 * the boss's attack. Bites come on a repeating random interval plus occasional frenzy bursts.
 */
using UnityEngine;

public class AITerrorTeeth : MonoBehaviour {
	BoxCollider col;
	Animator anim;
	float craze;

	Enemy terrorEnemyScript;

	GameObject player;
	// Use this for initialization
	void Start () {
		player = GameObject.Find("Player");
		col = GetComponent<BoxCollider>();
		anim = GetComponent<Animator>();
		col.enabled = false;

		// Expects to sit under the boss's "TeethParent" child.
		terrorEnemyScript = transform.parent.parent.GetComponent<Enemy>();

		// The interval is drawn once, between 1.5 and 5 seconds.
		InvokeRepeating("TriggerBite", 0, Random.Range(1.5f, 5f));
	}
	void Update(){
		craze--;
		if(craze > 0){
			anim.SetTrigger("attack");
		}else if (craze < Random.Range(-180, -30)*5){
			craze = 90;
		}
	}

	void TriggerBite(){
		anim.SetTrigger("attack");
	}

	public void enableBite(){
		col.enabled = true;
	}
	public void disableBite(){
		col.enabled = false;
	}

	public void OnTriggerEnter(Collider other){
		if(other.name == "Player"){
			Debug.Log ("Deal Damage to the player----message seed: " + Random.value);
            PlayerStats pStats = other.GetComponent<PlayerStats>();
            pStats.TakeDamage(terrorEnemyScript.attack*2, 4, 0.5f, true, "Terror tee-- hey wait. This isn't in the game. How the hell did you manage to die to something nonexistent!?");
            col.enabled = false;
		}
	}
}
