/*
 * Applies damage, status effects, pushes and pulls when hazards, projectiles and physics objects
 * touch the player, enemies, walls and breakable props. Each instance acts only on the case chosen
 * by TriggerOption: trigger entries, optional per-frame trigger stays and physics collisions all
 * switch on that value. The dict of already-hit objects, the damage and obj fields and alteration
 * are shared by these handlers, and the black hole pull changes alteration as it runs. Spawning
 * code fills damage and obj on new copies, as the shadow ball does for its explosion.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColliderEffects : MonoBehaviour
{
    /// <summary>
    /// Objects already hit by this instance; checked before enemy or wall damage so each is hit
    /// once. Entries are never removed.
    /// </summary>
    private Dictionary<GameObject, bool> dict;
    private WeaponDatabase weaponDatabase;
    void Start()
    {
        dict = new Dictionary<GameObject, bool>();    
    }

    /// <summary>
    /// Passed on as the damage or status source and copied onto walls, so a hit can be credited to
    /// whoever started the chain.
    /// </summary>
    public string chainString = "player";

	/// <summary>
	/// The leading T marks cases handled as triggers and C those handled in OnCollisionEnter; a
	/// case under the wrong handler does nothing.
	/// </summary>
	public enum TriggerEnter
    {
        TExplosion, //Hologram
        CCeilingCompressor, //Hologram
        CCeilingCollapseOnEnemy, //Hologram
        CBloodClot, //From Blood Doll
        TLabyrinthDeathTrigger, //From Pathway Walls
        TSleepingMedication, //From Sleeping Medication
        TGolemHit, //From Golem, attached to either a hand or its feet
        TGolemShockwave, //From Golem, attached to golem and moves with some force after spawning, used during attacks
        CPhysicalBomb,
        TBombExplosion, //Attached to bomb explosion
        CTrolleyCollision, //From trolley
        TFireSource,
        TWebSource,
        CArachnid, //From arachnid egg
        TArachnidLeap, //From arachnid, attached to legs
        TShadowBall, //From Shadow Beast, special mechanic, destroys on enemy contact and spawns explosion
        TBlackHole //From Shadow Beast. Uses alteration. When true, creates explosion, when false pulls in target.

    }
    [Tooltip("Alteration Is meant to be used to expand the use of single triggerOption. Refer to the actual code for more details on each.")]
    public float alteration;

    [Tooltip("Checking every frame can be expensive, so toggle this with caution.")]
    public bool enableOnTriggerStay;

    public TriggerEnter TriggerOption;

    /// <summary>
    /// Set by the spawning code rather than the Inspector; several cases scale it, such as double
    /// for bomb hits on enemies.
    /// </summary>
    [HideInInspector]
    public int damage;

    [HideInInspector]
    public bool activateOnce;

    /// <summary>
    /// The owner of this hitbox; it is skipped for damage and push, and handed to EchoBarrier and
    /// spawned explosions.
    /// </summary>
    [HideInInspector]
    public GameObject obj;

    void OnTriggerEnter(Collider other)
    {
        switch (TriggerOption)
        {
            // Enemies and walls are hit once each through dict, walls for a fixed 4; destructibles
            // shatter on every entry.
            case TriggerEnter.TExplosion:
                if (other.tag == "Enemy")
                {
                    if (dict.ContainsKey(other.gameObject) == false)
                    {
                        dict.Add(other.gameObject, true); //no multishots allowed
                        GameObject.Find("Weapon Placement").GetComponent<WeaponDatabase>().SendExternalForceDamage(other, damage, false, "player");
                    }
                }
                if (other.tag == "Structure")
                {
                    if (dict.ContainsKey(other.gameObject) == false)
                    {
                        dict.Add(other.gameObject, true); //no multishots allowed
                        other.gameObject.GetComponent<Wall>().DamageWall(4);
                    }
                }
                if (other.CompareTag("Destructible"))
                {
                    other.GetComponent<Destructible>().Shatter();
                }
                break;
            case TriggerEnter.TLabyrinthDeathTrigger:
                if (other.tag == "Player")
                {
                    PlayerStats ps = GameObject.Find("Player").GetComponent<PlayerStats>();
                    // Damage comes from the player's own stats: with final[1] 100 and final[3] 25
                    // the hit is 100 + 12 = 112.
                    ps.TakeDamage(ps.final[1] + Mathf.FloorToInt(ps.final[3] / 2), 0, 0, false, "The Labyrinth");
                }
                if (other.CompareTag("Enemy"))
                {
                    Destroy(other.gameObject);
                }
                break;
            case TriggerEnter.TSleepingMedication:
                if (other.tag == "Player")
                {
                    // Adds a minute to the timer and removes the pickup so it counts once.
                    Timer.totalSeconds += 60;
                    Destroy(gameObject);
                }
                break;
            case TriggerEnter.TGolemHit:
                if (other.tag == "Player")
                {
                    PlayerStats ps = GameObject.Find("Player").GetComponent<PlayerStats>();
                    ps.TakeDamage(damage, 6, 0.5f, true, "Golem"); //hesitant this can kill the player
                    PlayerSpecialAbilities.ExecuteAbility(
                    (int)SpecialAbilityID.EchoBarrier, new int[] { }, new GameObject[] { other.gameObject, transform.parent.parent.gameObject }, true);
                    Vector3 dir = other.transform.position - transform.position;
                    // The offset is not normalized, so a contact 1.5 units away gives a velocity
                    // change of 6, ignoring the player's mass.
                    other.GetComponent<Rigidbody>().AddForce(dir * 4f, ForceMode.VelocityChange);
                }
                if (other.CompareTag("Enemy")) //Hopefully wont lead to a crash LOL
                {
                    // The owner is excluded so the golem cannot hurt itself, and dict limits each
                    // enemy to one hit.
                    if (other.gameObject != obj && dict.ContainsKey(other.gameObject) == false)
                    {
                        dict.Add(other.gameObject, true);
                        Enemy.GetEnemyScript(other.GetComponent<Collider>()).TakeDamage(damage, 50, false, other.transform.position, false, "player");
                    }
                }
                if (other.CompareTag("Structure"))
                {

                    // Walls are not tracked in dict, so each entry damages them again and marks
                    // the chain as "enemy".
                    other.GetComponent<Wall>().DamageWall(4);
                    other.GetComponent<Wall>().chainString = "enemy";
                }
                if (other.CompareTag("Destructible"))
                {
                    other.GetComponent<Destructible>().Shatter();
                }
                // Only the hitbox named SlamHitbox spawns a shockwave and shakes the camera, and
                // activateOnce limits that to the first trigger entry of this component.
                if (name == "SlamHitbox" && activateOnce == false)
                {
                    transform.parent.parent.GetComponent<AIGolem>().spawnShockwave(transform.position);

                    GameObject.Find("Player").GetComponent<Player>().GetShake(1, 0.925f);
                    activateOnce = true;
                }
                if (other.name == "Treasure")
                {
                    other.GetComponent<TreasureChest>().BreakChest();
                }
                break;
            case TriggerEnter.TGolemShockwave:
                if (other.CompareTag("Player"))
                {
                    PlayerStats ps = GameObject.Find("Player").GetComponent<PlayerStats>();
                    ps.TakeDamage(damage, 6, 0.5f, true, "Golem Shockwave"); //hesitant this can kill the player
                    PlayerSpecialAbilities.ExecuteAbility(
                    (int)SpecialAbilityID.EchoBarrier, new int[] { }, new GameObject[] { other.gameObject, obj }, true);
                }
                if (other.CompareTag("Structure"))
                {

                    other.GetComponent<Wall>().DamageWall(4);
                    other.GetComponent<Wall>().chainString = "enemy";
                }
                if (other.CompareTag("Destructible"))
                {
                    other.GetComponent<Destructible>().Shatter();
                }
                if (other.CompareTag("Enemy"))
                {
                    if (other.gameObject != obj && dict.ContainsKey(other.gameObject) == false)
                    {
                        dict.Add(other.gameObject, true);
                        Enemy.GetEnemyScript(other.GetComponent<Collider>()).TakeDamage(damage, 50, false, other.transform.position, false, "player");
                    }
                }
                // Bodies of mass 1000 or more are left in place. Non-enemies get a raw velocity
                // change: an offset of (2,0,0) becomes (2,3,0) * 3 = (6,9,0); enemies take
                // knockback instead.
                if (other.GetComponent<Rigidbody>() && other.gameObject != obj) //immune if its youself
                {
                    if (other.GetComponent<Rigidbody>().mass < 1000) //if its a rigidbody and exists and your immune from your own rigidbody
                    {
                        Vector3 pushDirection = other.transform.position - transform.position;
                        if (other.GetComponent<Enemy>() == null)
                        {
                            other.GetComponent<Rigidbody>().AddForce((pushDirection + (Vector3.up * 3)) * 3, ForceMode.VelocityChange); //id normally use .transform.up but doesnetork atm with the hierachy I created with the hand collider objects
                        }
                        else
                        {
                            other.GetComponent<Enemy>().TakeKnockback(2, pushDirection + (Vector3.up * 3));
                        }
                    }
                }
                break;
            case TriggerEnter.TBombExplosion:
                if (other.CompareTag("Player"))
                {
                    PlayerStats ps = GameObject.Find("Player").GetComponent<PlayerStats>();
                    ps.TakeDamage(damage, 8, 0, true, "Bomb Explosion");
                    PlayerSpecialAbilities.ExecuteAbility(
                    (int)SpecialAbilityID.EchoBarrier, new int[] { }, new GameObject[] { other.gameObject, obj }, true);
                    // The explosion is removed after hurting the player, so it cannot hit again.
                    Destroy(gameObject); //destroys itself afterwards
                }
                if (other.CompareTag("Structure"))
                {
                    other.GetComponent<Wall>().DamageWall(4);
                    other.GetComponent<Wall>().chainString = chainString; //preserves original trigger
                }
                if (other.CompareTag("Destructible"))
                {
                    other.GetComponent<Destructible>().Shatter();
                }
                if (other.CompareTag("Enemy"))
                {
                    if (dict.ContainsKey(other.gameObject) == false)
                    {
                        dict.Add(other.gameObject, true);
                        // Enemies take twice the damage field, credited to chainString.
                        Enemy.GetEnemyScript(other.GetComponent<Collider>()).TakeDamage(damage * 2, 50, false, other.transform.position, false, chainString); //preserves original trigger
                    }
                }
                if (other.GetComponent<Rigidbody>() && other.gameObject != obj) //immune if its youself
                {   //if its a rigidbody and exists and your immune from your own rigidbody
                    if (other.GetComponent<Rigidbody>().mass < 1000)
                    {
                        Vector3 pushDirection = other.transform.position - transform.position;
                        if (other.GetComponent<Enemy>() == null)
                        {
                            other.GetComponent<Rigidbody>().AddForce((pushDirection + (Vector3.up * 3)) * 3, ForceMode.VelocityChange); //id normally use .transform.up but doesnetork atm with the hierachy I created with the hand collider objects
                            other.GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.onUnitSphere * 3);
                        }
                        else
                        {
                            Enemy.GetEnemyScript(other.GetComponent<Collider>()).TakeKnockback(2, pushDirection + (Vector3.up * 3));
                        }
                    }
                }
                break;
            // Enemies always burn for 4; the player burns for 1.5 only when alteration is exactly
            // 1.
            case TriggerEnter.TFireSource:
                if (other.CompareTag("Enemy"))
                {
                    Enemy.GetEnemyScript(other.GetComponent<Collider>()).AssignStatusEffect(Enemy.StatusEffect.burned, 4, chainString);
                }
                if (alteration == 1)
                {
                   if (other.CompareTag("Player"))
                    {
                        other.GetComponent<Player>().ApplyStatusEffect(Effects.burned, 1.5f);
                    }
                }
                break;
            case TriggerEnter.TWebSource:
                if (other.CompareTag("Enemy"))
                {
                    Enemy.GetEnemyScript(other.GetComponent<Collider>()).AssignStatusEffect(Enemy.StatusEffect.webbed, 2, chainString);
                }
                if (other.CompareTag("Player"))
                {
                    other.GetComponent<Player>().ApplyStatusEffect(Effects.webbed, 2);
                    PlayerStats ps = GameObject.Find("Player").GetComponent<PlayerStats>();
                    // Player web damage is a fixed 15, not the damage field.
                    ps.TakeDamage(15, 7, 0.5f, true, "Arachnid Web");
                }
                break;
            case TriggerEnter.TArachnidLeap:
                if (other.CompareTag("Player"))
                {
                    PlayerStats ps = GameObject.Find("Player").GetComponent<PlayerStats>();
                    ps.TakeDamage(damage, 7, 0.5f, true, "Arachnid");
                    PlayerSpecialAbilities.ExecuteAbility(
                    (int)SpecialAbilityID.EchoBarrier, new int[] { }, new GameObject[] { other.gameObject, transform.parent.parent.gameObject }, true);
                }
                break;
            // Objects whose name contains BlackHole skip the player branch. Alteration 0 means a
            // bursting ball, any other value a concentrated one.
            case TriggerEnter.TShadowBall:
                if (other.CompareTag("Player"))
                {
                    if (name.Contains("BlackHole") == false)
                    {
                        // Read before the new effect is applied, so the concentrated variant only
                        // damages a player who was not already shadowed.
                        bool wasShadowed = other.GetComponent<Player>().status == Effects.shadowed;
                        other.GetComponent<Player>().ApplyStatusEffect(Effects.shadowed, 8);
                        other.GetComponent<Player>().StartCoroutine(other.GetComponent<Player>().InflictStun(1));
                        PlayerStats ps = GameObject.Find("Player").GetComponent<PlayerStats>();
                        if (alteration == 0)
                        {
                            ps.TakeDamage(damage, 4, 0.5f, true, "Sphere of Darkness");
                        }
                        else
                        {
                            if (!wasShadowed)
                            {
                                ps.TakeDamage(damage, 4, 0.5f, true, "Concentrated Darkness");
                            }
                        }

                        PlayerSpecialAbilities.ExecuteAbility(
                        (int)SpecialAbilityID.EchoBarrier, new int[] { }, new GameObject[] { other.gameObject, obj }, true);
                        if (alteration == 0)
                        {
                            GameObject subObj = Instantiate(obj.GetComponent<AIShadowBeast>().shadowBallExplosion, transform.position, Quaternion.identity);
                            subObj.transform.GetChild(0).GetComponent<ColliderEffects>().obj = obj;
                            // The burst deals two thirds of the ball's damage, rounded: 30 becomes
                            // 20.
                            subObj.transform.GetChild(0).GetComponent<ColliderEffects>().damage = Mathf.RoundToInt(damage / 1.5f);

                            Destroy(gameObject);
                        }
                        else //prevents multiple hits on player
                        {
                            // Removing the collider and this component stops further hits while
                            // the object itself remains.
                            Destroy(GetComponent<Collider>());
                            Destroy(GetComponent<ColliderEffects>());
                        }
                    }
                }
                if (alteration == 0) //hacky way to make it so the shadow doesnt destroy his own kind or when it hits another projectile like itself
                {
                    //Some issues where it destroys itself when it meets this shadowball LOL
                    if (other.CompareTag("Structure") || other.name.Contains("Land"))
                    {
                        // Terrain only bursts the ball once it is over 20 units from its owner, so
                        // a ball near the beast is not burst right away.
                        if (Vector3.Distance(transform.position, obj.transform.position) > 20)
                        {
                            GameObject subObj = Instantiate(obj.GetComponent<AIShadowBeast>().shadowBallExplosion, transform.position, Quaternion.identity);
                            subObj.transform.GetChild(0).GetComponent<ColliderEffects>().obj = obj;
                            subObj.transform.GetChild(0).GetComponent<ColliderEffects>().damage = Mathf.RoundToInt(damage / 1.5f);
                            Destroy(gameObject);
                        }
                    }
                }
                break;

        }
    }

    /// <summary>
    /// Runs each physics step for every overlapping collider, so it returns early unless enabled.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (enableOnTriggerStay == false)
        {
            return;
        }


        switch (TriggerOption)
        {
            case TriggerEnter.TBlackHole:
                // Alteration is the pull strength here: it is clamped to 0..8, moves the target at
                // 3 * alteration units per second, then grows by 0.1 per pulled object. At 5 the
                // pull is 15 units per second; the most a step can use is 8, or 24 units per
                // second.
                alteration = Mathf.Clamp(alteration, 0, 8); //the more you go in the more attraction it pushes
                if (other.CompareTag("Player"))
                {
                    Vector3 dir = transform.position - other.transform.position;
                    other.transform.position += dir.normalized * (3 * alteration) * Time.deltaTime;
                    alteration += 0.1f;
                }
                if (other.CompareTag("Enemy"))
                {
                    Enemy e = Enemy.GetEnemyScript(other.GetComponent<Collider>());
                    if (e != null)
                    {
                        // Enemies named Golem or Shadow Beast are not pulled.
                        if (e.inGameName != "Golem" && e.inGameName != "Shadow Beast")
                        {
                            Vector3 dir = transform.position - other.transform.position;
                            other.transform.position += dir.normalized * (3 * alteration) * Time.deltaTime;
                            alteration += 0.1f;
                        }
                    }
                }
                if (other.CompareTag("Destructible"))
                {
                    Vector3 dir = transform.position - other.transform.position;
                    other.transform.position += dir.normalized * (3 * alteration) * Time.deltaTime;
                    alteration += 0.1f;
                }
                break;
        }
    }

    void OnCollisionEnter(Collision other)
    {
        switch(TriggerOption)
        {
            case TriggerEnter.CCeilingCompressor:
                // Only a still kinematic ceiling named "Ceiling(Clone)" is released: it gains
                // gravity, is lifted 0.3, becomes dynamic, receives this body's velocity as a
                // force, is detached from its parent, and this object is removed.
                if (other.collider.name == "Ceiling(Clone)")
                {
                    Rigidbody rb = other.collider.GetComponent<Rigidbody>();
                    if (rb.isKinematic == true) //make sure it can do physics
                    {
                        rb.useGravity = true;
                        other.transform.position += Vector3.up * 0.3f;
                        rb.isKinematic = false;
                        rb.AddForce(GetComponent<Rigidbody>().velocity);
                        other.transform.parent = null; //may create some errors I didnt intend
                        Destroy(gameObject); //self desta
                    }
                }
                break;
            case TriggerEnter.CCeilingCollapseOnEnemy:
                if (other.collider.CompareTag("Enemy"))
                {
                    if (other.collider.name != "Treasure")
                    {
                        // Ceiling hits only count once map generation has halted and above 2.5
                        // speed.
                        if (GenerateMap.haltAllGeneration == true)
                        {
                            float velocity = GetComponent<Rigidbody>().velocity.magnitude;
                            if (velocity > 2.5f)
                            {
                                int mult;
                                if (name.Contains("Ceiling"))
                                {
                                    mult = 20;
                                }
                                else
                                {
                                    mult = 4;
                                }
                                velocity = Mathf.Clamp(velocity, 2.5f, 25);
                                MainControl.LogToOutput(name + " collided against " + other.collider.name + " with a magnitude of " + velocity);
                                // Damage is (int)speed * mult * clamp((int)alteration, 1, 100)
                                // with speed capped at 25: a ceiling at 6.7 with alteration 0
                                // deals 6 * 20 * 1 = 120.
                                GameObject.Find("Weapon Placement").GetComponent<WeaponDatabase>().SendExternalForceDamage(other.collider, (int)velocity * mult * (Mathf.Clamp((int)(alteration), 1, 100)), false, chainString);

                            }
                        }
                    }
                }
                if (other.collider.CompareTag("Destructible"))
                {
                    float velocity = GetComponent<Rigidbody>().velocity.magnitude;
                    // Destructibles break above speed 2 in this case.
                    if (velocity > 2)
                    {
                        other.collider.GetComponent<Destructible>().Shatter();
                    }
                }
                break;
            case TriggerEnter.CBloodClot:
                if (other.collider.tag == "Player")
                {
                    PlayerStats ps = GameObject.Find("Player").GetComponent<PlayerStats>();
                    ps.TakeDamage(damage, 5, 1.5f, true, "Terror Spikeball"); //2, 5, 1.5
                    // EchoBarrier runs only when a SpecialEffectWhileStanding on this object has
                    // its obj set.
                    if (GetComponent<SpecialEffectWhileStanding>() != null)
                    {
                        GameObject effector = GetComponent<SpecialEffectWhileStanding>().obj;
                        if (effector != null)
                        {
                            PlayerSpecialAbilities.ExecuteAbility(
                (int)SpecialAbilityID.EchoBarrier, new int[] { }, new GameObject[] { GameObject.Find("Player").gameObject, GetComponent<SpecialEffectWhileStanding>().obj }, true);

                        }
                    }

                }
                if (other.collider.CompareTag("Enemy"))
                {
                    // Enemy damage is defense * 2 plus the rounded damped speed: defense 10 at
                    // speed 8 gives 20 + 6 = 26. Colliders with no Enemy component resolve through
                    // EnemyShareScript.
                    float velocity = GetComponent<Rigidbody>().velocity.magnitude * 0.75f; //velocity becomes less strong cause it hits something soft
                    Enemy e = other.collider.GetComponent<Enemy>();
                    if (e == null)
                    {
                        //must be boss
                        e = other.collider.GetComponent<EnemyShareScript>().enemy;
                    }
                    e.TakeDamage((e.defense * 2 + Mathf.RoundToInt(velocity)), 35, false, new Vector3(), false, "player");
                }
                if (other.collider.name.Contains("Spikeball"))
                {
                    // Layer 0 is the default layer; the other spikeball is then pulled toward this
                    // one at twice its offset.
                    other.gameObject.layer = 0; //default because it automatically collides lol
                    other.gameObject.GetComponent<Rigidbody>().AddForce((transform.position - other.transform.position) * 2, ForceMode.VelocityChange);
                }
                if (other.collider.CompareTag("Destructible"))
                {
                    float velocity = GetComponent<Rigidbody>().velocity.magnitude;
                    if (velocity > 2.5f)
                    {
                        other.collider.GetComponent<Destructible>().Shatter();
                    }
                }
                break;
            case TriggerEnter.CPhysicalBomb:
                if (other.collider.name.Contains("Player"))
                {
                    //Should be deprecated, since the physical bomb explosion no longer requires a collision unlike the prototype
                }
                break;
            case TriggerEnter.CTrolleyCollision:
                if (other.collider.CompareTag("Structure"))
                {
                    other.collider.GetComponent<Wall>().DamageWall(4);
                    // The hit sound is read from a PlayerSpecialAbilities on this same object and
                    // played at half volume.
                    AudioManagerScript.PlaySound(GetComponent<PlayerSpecialAbilities>().hurtSnd, 0.5f);
                }
                if (other.collider.CompareTag("Destructible"))
                {
                    other.collider.GetComponent<Destructible>().Shatter();
                }
                if (other.collider.CompareTag("Enemy"))
                {
                    if (dict.ContainsKey(other.gameObject) == false)
                    {
                        dict.Add(other.gameObject, true);
                        // A flat 9999 hit, once per enemy through dict.
                        Enemy.GetEnemyScript(other.collider).TakeDamage(9999, 50, false, other.transform.position, false, "player");
                        AudioManagerScript.PlaySound(GetComponent<PlayerSpecialAbilities>().hurtSnd, 0.5f);
                    }
                }
                break;
            case TriggerEnter.CArachnid:
                // Any enemy takes 45, is feasted on and dies when canBeEaten is set, and the egg
                // is removed on that first contact either way.
                if (other.collider.CompareTag("Enemy"))
                {
                    Enemy e = Enemy.GetEnemyScript(other.collider);
                    e.TakeDamage(45, 0, false, other.transform.position, false, "player");
                    if (e.canBeEaten)
                    {
                        e.SpecialEnemiesFeasted();
                        e.InitiateDeath();
                    }
                    Destroy(gameObject);
                }
                break;



        }
    }
}
