using UnityEngine;
using System.Collections.Generic;

public class WeaponDatabase : MonoBehaviour {

	/// <summary>
	/// Static, so the equipped id is shared by every instance; -1 means no weapon.
	/// </summary>
	public static int weaponIdEquipped = -1;
	[HideInInspector]public int damage;
	[HideInInspector]public float knockback;
	public GameObject[] weaponArray = new GameObject[1];
	[HideInInspector]public List<GameObject> weaponHands = new List<GameObject>();
	public AudioClip[] weaponSwings;
	public AudioClip[] weaponThrusts;
	public AudioClip[] wallHits;
	public AudioClip[] wallBreaks;

	public AudioClip critSound;
	public AudioClip weaponPickupSFX;

	AudioSource src;
	PlayerStats playerStats;


	int backupAudioComponentCount = 7;
	/// <summary>
	/// Only the first backupAudioComponentCount slots are created and used; the last slot stays
	/// null.
	/// </summary>
	AudioSource[] backupAudioComponents = new AudioSource[8];

	void Awake(){
		//Deactivate any and all weapons in the scene on awakening because there's probably a bunch of weapons on the test assembly.
		for (int i = 0; i < weaponArray.Length; i++) {
			int count = weaponArray [i].transform.childCount;
			for(int j = 0; j < count; j++){
				GameObject obj = weaponArray[i].transform.GetChild(j).gameObject;
				if(obj.name.Contains("HandHolding")){
					weaponHands.Add(obj);
				}
			}

			weaponArray [i].SetActive (false);
		}
	}

	void Start(){
		src = GetComponent<AudioSource> ();
		playerStats = GameObject.Find("Player").GetComponent<PlayerStats> ();
		//Fire off a bunch of audiosource components so that I can avoid overlaping audio bugs
		for (int i = 0; i < backupAudioComponentCount; i++) {
			backupAudioComponents [i] = gameObject.AddComponent<AudioSource> ();
		}
	}
	public void AssignNewWeapon(int id){
		//Assign a new weapon with a given id
		for (int i = weaponArray.Length, j = 0; j < i; j++) {
			weaponArray [j].SetActive (false);
		}
		// id -1 leaves every weapon hidden and plays no pickup sound.
		if (id != -1) {
			weaponArray [id].SetActive (true);
			AudioManagerScript.PlaySound (weaponPickupSFX, 1f, 1f);
		}
		weaponIdEquipped = id;
	}

	public void SendDamage(RaycastHit target, Enemy targetEnemyScript = null){
		Enemy enemyScriptTemp = target.collider.gameObject.GetComponent<Enemy>();
		Vector3 hitPoint = target.point;
		if (targetEnemyScript != null) {
			enemyScriptTemp = targetEnemyScript;
		}
		// targetEnemyScript takes priority over the collider's own Enemy, which lets shared child
		// colliders forward damage to their parent enemy.
		enemyScriptTemp.TakeDamage (damage, knockback, true, hitPoint, true, "player");
	}

	public void SendExternalForceDamage(Collider target, int dmg = 1, bool inheritPlayerAttack = true, string damagedBy = "player"){
		Enemy targetEnemyScript = Enemy.GetEnemyScript(target);
		// Damage is credited to damagedBy, with near-zero knockback.
		targetEnemyScript.TakeDamage (dmg, 0.001f, inheritPlayerAttack, default(Vector3), false, damagedBy);

		GameObject go = Instantiate (targetEnemyScript.swordImpact.gameObject, target.transform.position, Quaternion.identity);
		ParticleSystem.MainModule ps = go.GetComponent<ParticleSystem>().main;
		ps.startColor = targetEnemyScript.particleColor;
	}

	public void PlayWeaponSound(AudioClip[] clips, float optionalPitchShift = 1){
		//Some sounds come in packs (sword swings) and soem sounds are single\
		//This thing can handle whatever is thrown into the packs param
		int clipIndex = Random.Range(0, clips.Length); //random index of the claip collection to play
		AudioClip clip = clips [clipIndex];

		// If all pooled sources are playing, the sound is dropped rather than cutting one off.
		for (int i = 0; i < backupAudioComponentCount; i++) {
			if (backupAudioComponents [i].isPlaying == false) {
				backupAudioComponents [i].pitch = optionalPitchShift;
				backupAudioComponents [i].clip = clip;
				backupAudioComponents [i].volume = MainControl.sfxVol;
				backupAudioComponents [i].Play ();
				break;
			}
		}
	}
}
