/*
 * Tints its renderer's material `_Color` once, then disables itself.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class ChangeMaterial : MonoBehaviour {
	public Color col;
	
	// Use this for initialization
	void Start () {
		GetComponent<Renderer>().material.SetColor("_Color", col);
		enabled = false;
	}
}
