/*
 * Watches one boss eyeball. When the `Enemy` on its first child reaches zero health, whether from
 * damage or from `AITerror` zeroing it, it reacts once: it staggers the boss for 3 seconds, knocks
 * it back, trims 1% of its health, sprays blood and disables the eye's collider.
 */
using UnityEngine;

public class AITerrorEyeball : MonoBehaviour {
	AITerror terror;
	Enemy enemy;

	Enemy terrorEnemy;

	GameObject sack;
	GameObject player;

	Vector3 displacementForWatching;

	ParticleSystem eyeBloodSpout;

	bool triggeredDeath;

	int maxHealth;

	// Use this for initialization
	void Start () {
		enemy = transform.GetChild(0).GetComponent<Enemy>();
		// Expects to sit under the boss's "EyeballParent" child.
		terror = transform.parent.parent.GetComponent<AITerror>();
		terrorEnemy = terror.transform.GetComponent<Enemy>();
		player = GameObject.Find("Player").gameObject;
		eyeBloodSpout = transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>();

		maxHealth = enemy.health;
	}

	// Update is called once per frame
	void Update () {
		if(enemy.health <= 0){
			if(!triggeredDeath){		//Salt it.
				terror.Stagger(3);
				terrorEnemy.TakeKnockback(20, Vector3.zero);
				// For example, 1000 boss health becomes 990.
				terrorEnemy.health = Mathf.RoundToInt(terrorEnemy.health*0.99f);
				eyeBloodSpout.Play();
				transform.GetChild(0).GetComponent<Collider>().enabled = false;
				triggeredDeath = true;
				enemy.health -= Mathf.RoundToInt(maxHealth*0.005f);
			}
		}
	}
	void WatchPlayer(){
		if(player != null)
			transform.LookAt(player.transform);
	}
}
