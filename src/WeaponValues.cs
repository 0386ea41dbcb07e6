/*
 * Renames its GameObject to "Weapon" on Start and holds weaponID as an Inspector value.
 */
using UnityEngine;

public class WeaponValues : MonoBehaviour {

	[Tooltip("The ID of the weapon to pair up with WeaponChoice.cs All the damage values/knockback/etc are done in WeaponControl.cs on the Player object.")]
	public int weaponID;


	
	// Use this for initialization
	void Start () {
		name = "Weapon";
	}

}
