/*
 * Scrolls a renderer's main texture offset and, once `enableTextureColorChange` is set (for
 * example by `AITerror` on the pit walls), fades its colour toward `targetColor`.
 */
using UnityEngine;

public class textureManipulation : MonoBehaviour {
	Renderer rend;
	[Header("Texture Movement")]
	public float xMove;
	public float yMove;

	public bool alwaysAnimate;

	[Header("Texture Color")]
	public Color targetColor;


	bool enableTextureMovement;

	[HideInInspector]
	public bool enableTextureColorChange;

	GameObject player;

	// Use this for initialization
	void Start () {
		rend = GetComponent<Renderer>();
		player = GameObject.FindGameObjectWithTag("Player");
		enableTextureMovement = true;
	}
	
	// Update is called once per frame
	void Update() {
        if (Mathf.Abs(yMove) + Mathf.Abs(xMove) > 0)
        {
            if (enableTextureMovement || alwaysAnimate || player == null)
            {
                // For example, `xMove` 3 scrolls 0.2 texture units per second.
                float moveX = xMove * Time.deltaTime / 15f;
                float moveY = yMove * Time.deltaTime / 15f;
                rend.material.mainTextureOffset += new Vector2(moveX, moveY);
            }
        }

		if(enableTextureColorChange){
			Color c = rend.material.color;
			// Only red is compared. The fade stops for good once the red channel is within 0.02 of
			// the target's, or as soon as it starts at or above it.
			if(targetColor.r - rend.material.color.r > 0.02f){
				rend.material.color = Color.Lerp(rend.material.color, targetColor, Time.deltaTime/2.5f);
			}else{
				enableTextureColorChange = false;
			}
		}
	}
	
	void PlayerDistCheck(){
		// Texture movement is switched on within 100 units of the player and off beyond that.
		if(Vector3.Distance(transform.position, player.transform.position) < 100){
			enableTextureMovement = true;
		}else{
			enableTextureMovement = false;
		}
	}
}
