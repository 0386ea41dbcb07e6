/*
 * Keeps a beam on the eye's position and turns it toward the player each frame. Every physics step
 * it raycasts up to 200 units and stretches the particle shape to the hit. A player hit applies
 * the shadowed effect, a stun and damage. The first player hit also runs the echo barrier with the
 * player and the eye. The spawner must set eye and damage.
 */
using UnityEngine;

public class EyeLaser : MonoBehaviour 
{
    [HideInInspector]
    public GameObject eye;
    [HideInInspector]
    public int damage;
    ParticleSystem ps;
    ParticleSystem.ShapeModule psShape;
    GameObject player;

    Vector3 spawnPos;
    bool canBeReflected = true;

	// Use this for initialization
	void Start () 
	{
        canBeReflected = true;
        player = GameObject.FindGameObjectWithTag("Player");
        ps = transform.GetChild(0).GetComponent<ParticleSystem>();
        psShape = ps.shape;
        spawnPos = transform.position;              
	}
	
	// Update is called once per frame
	void Update () 
	{
        transform.position = eye.transform.position;

        // The beam aims one unit below the player's position. A Lerp factor of 5.5 times deltaTime
        // closes about 0.09 of the remaining turn per frame at 60 fps.
        Quaternion targetRot = Quaternion.LookRotation((player.transform.position - Vector3.up) - transform.position);
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, Time.deltaTime * 5.5f);
	}

    void FixedUpdate()
    {
        Ray ray = new Ray(transform.position, transform.forward);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 200.0f))
        {
            float dist = hit.distance;
            psShape.position = Vector3.zero;
            // The emitter shape is stretched along z to the hit distance and centred at half of
            // it. For example, a hit at 20 gives scale 20 at z 10, so the beam spans from the eye
            // to the hit.
            psShape.scale = new Vector3(1.0f, 1.0f, dist);
            psShape.position += new Vector3(0, 0, dist / 2.0f);

            if (hit.collider.CompareTag("Player"))
            {
                hit.collider.GetComponent<Player>().ApplyStatusEffect(Effects.shadowed, 8);
                hit.collider.GetComponent<Player>().StartCoroutine(hit.collider.GetComponent<Player>().InflictStun(1f));
                hit.collider.GetComponent<PlayerStats>().TakeDamage(damage, 4, 30f, true, "Shadow Beast Laser");
                // The echo barrier runs only on this laser's first player hit. The other effects
                // repeat on every physics step the ray touches the player.
                if (canBeReflected)
                {
                    PlayerSpecialAbilities.ExecuteAbility((int)SpecialAbilityID.EchoBarrier, null, new GameObject[2] { hit.collider.gameObject, eye.gameObject }, true);
                    canBeReflected = false;
                }
            }
        }
    }
}
