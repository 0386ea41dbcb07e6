/*
 * Damages whatever an enemy-fired projectile touches, then removes the projectile. The spawner
 * sets dmg, shooter and poison. Start caches the shooter's in-game name so player damage can be
 * credited to it. OnTriggerEnter spawns an impact effect and routes damage to players, enemies,
 * walls and destructibles.
 */
using UnityEngine;

public class EnemyProjectile : MonoBehaviour {
    public ParticleSystem ImpactObject;
    [HideInInspector] public int dmg;
    [HideInInspector] public GameObject shooter; 
    [HideInInspector] public bool poison; 
    
    string shooterName;
    
    void Start () {
        // shooter must be set before Start runs and must carry an Enemy component.
        shooterName = shooter.GetComponent<Enemy>().inGameName;
        
    }

    void OnTriggerEnter(Collider col) {
        Vector3 velocity = GetComponent < Rigidbody>().velocity;

        // Ignores objects with the projectile's own name, its shooter and layer 2, Unity's Ignore
        // Raycast layer; without an ImpactObject nothing happens at all.
        if (ImpactObject != null && col.name != this.name && col.gameObject != shooter && col.gameObject.layer != 2) {
            GameObject particleImpact = Instantiate(ImpactObject.gameObject, transform.position, Quaternion.identity);

            if (shooter != null) {
                particleImpact.transform.LookAt(shooter.transform);
            }
            

            particleImpact.transform.position += transform.forward * 1.75f;

            var main = particleImpact.GetComponent<ParticleSystem>().main;
            ParticleSystem.MinMaxCurve startSpeed = main.startSpeed;
            main.startColor = GetComponent<Renderer>().material.color;
            // Particles start no slower than 7: a projectile moving at 20 gives 10, and one moving
            // at 10 gives 7.
            startSpeed.constantMin = Mathf.Max(7, velocity.magnitude / 2);
            main.startSpeed = startSpeed;

            if (col.tag == "Player") {
                GameObject player = col.gameObject;
                PlayerStats ps = player.GetComponent<PlayerStats>();
                
                ps.TakeDamage(dmg, 0, 0f, true, shooterName);
                PlayerSpecialAbilities.ExecuteAbility((int)SpecialAbilityID.EchoBarrier, new int[0], new GameObject[]{player, shooter});

                if (poison == true) {
                    player.GetComponent<Player>().ApplyStatusEffect(Effects.poison, 10f);
                }
            }
            else {
                if (col.CompareTag("Enemy")) {
                    Enemy e = Enemy.GetEnemyScript(col);
					
                    e.TakeDamage(dmg, 0f, false, transform.position, false, "enemy");
                    // Marking the hit as enemy means a kill here is only logged as external and is
                    // not counted in kill statistics.
                    e.lastHitBy = "enemy";

                    if (poison == true) {
                        e.AssignStatusEffect(Enemy.StatusEffect.poison, 4f, "enemy");
                    }
                }

                if (col.CompareTag("Structure")) {
                    col.GetComponent<Wall>().DamageWall(1);
                    col.GetComponent<Wall>().chainString = "enemy";
                }

                if (col.CompareTag("Destructible")) {
                    col.GetComponent<Destructible>().Shatter();
                }

                
            }

            
            // The projectile is removed on any contact that passes the first check.
            Destroy(gameObject);
        }
    }
}
