using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class Destructible : MonoBehaviour{
	public AudioClip shatterSound;
	bool shattered = false;
	List<GameObject> childrenArray = new List<GameObject>();

	public void Start(){
		// The random delay of up to 10 seconds spreads mesh combining across frames; Shatter
		// before it runs combines the pot first.
		Invoke ("CombinePot", Random.Range (0.0f, 10.0f));
	}

	public void Shatter(){
		if (!shattered) {
			shattered = true;
			// Build index 0 never shatters and the pot is not destroyed there.
			if (SceneManager.GetActiveScene ().buildIndex != 0) {
				AudioManagerScript.PlaySound (shatterSound, 0.6f, 1f);
				if (childrenArray.Count == 0)
					CombinePot ();
				for (int i = 0; i < childrenArray.Count; i++) {
					childrenArray [i].SetActive (true);
					childrenArray [i].gameObject.AddComponent<SphereCollider> ();
					childrenArray [i].gameObject.AddComponent<Rigidbody> ();
					childrenArray [i].GetComponent<Rigidbody> ().AddForce (Random.onUnitSphere * 10);
					// Pieces detach and delete themselves after about two seconds.
					Destroy (childrenArray [i].gameObject, Random.Range (1.85f, 2.2f));
					childrenArray [i].transform.parent = null;
				}
				Destroy (gameObject);
			}
		}
	}

	void CombinePot(){
		Vector3 backupPosition = transform.position;
		Quaternion backupRotation = transform.rotation;
		Vector3 backupScale = transform.localScale;
		// Moving to the origin, unrotated and unscaled, first makes the baked world matrices
		// relative to this object, so the combined mesh lines up once the transform is restored.
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;

		// Includes this object's own MeshFilter, so it is also deactivated inside the loop and
		// reactivated below.
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];

		for( int i = 0; i < meshFilters.Length; i++ ){
			childrenArray.Add(meshFilters[i].gameObject);
			combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
			combine[i].mesh = meshFilters[i].mesh;
			meshFilters[i].gameObject.SetActive(false);
		}

		GetComponent<MeshFilter>().mesh = new Mesh();
		GetComponent<MeshFilter>().mesh.CombineMeshes(combine);

		gameObject.SetActive(true);
		transform.position = backupPosition;
		transform.rotation = backupRotation;
		transform.localScale = backupScale;
	}

}
