/*
 * Holds an enemy's stats and runs its damage, status effect and death handling. Hits come in
 * through TakeDamage, which lowers health but does not end the enemy itself. Update then sees
 * health at or below zero and calls DeathTrigger and SpecialEnemiesTrigger on every frame. The
 * chosen death style can therefore play out over several frames before InitiateDeath spawns
 * effects, drops items, records the kill and destroys the object. AssignStatusEffect and
 * CureStatusEffect share the status field and speedAI, and each cure undoes the speed change its
 * effect made. Repeating Burn and Poison invokes feed damage back through TakeDamage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour {
    [HideInInspector]
    public int editorToolBarInt;
    public string inGameName;
    /// <summary>
    /// Reset to 1 in Start, then changed by status effects: burning doubles it, freezing divides it
    /// by 3 and webbing sets it to 0.
    /// </summary>
    public float speedAI = 1f;
    public enum etier {
        normal,
        elite,
        boss,
        Samurai,
    }

    public etier enemyTier;
    public int health;
    public int attack;
    public int defense;

    /// <summary>
    /// Percent of knockback ignored: 0 takes it in full, 100 cancels it, and 25 keeps three
    /// quarters of it.
    /// </summary>
    [Range(0, 100)] public int knockbackAbsorption;
    public AudioClip hit;
    public float hitPitch = 1f;
    public AudioClip deathSnd;

    //Death variables
    [Header("Death")] public DeathOptions DeathOption;

    public enum DeathOptions {
        Vanish,
        Shrink,
        Flatten,
        Custom
    }

    public Color particleColor;
    public ParticleSystem swordImpact;
    public ParticleSystem deathExplosion;

    public bool edible;
    public bool triggeredDeathTrigger;
    public Vector3 edibleBoxColliderCenter = new Vector3(0f, 0f, 0f);
    public Vector3 edibleBoxColliderSize = new Vector3(1f, 1f, 1f);
    /// <summary>
    /// Flatten keeps squashing the Y scale while it is at or above this value; once it drops below,
    /// the edible trigger collider is added.
    /// </summary>
    public float edibleScaleY;
    /// <summary>
    /// Amount taken off the Y scale on each frame of the Flatten death.
    /// </summary>
    public float scaleAcceleration;
    /// <summary>
    /// Set from the X scale in Start; Shrink removes 4.5% of it from every axis on each frame.
    /// </summary>
    public float originalScale;
    /// <summary>
    /// Swapped in once by the Custom death option, then cleared.
    /// </summary>
    public Mesh deathMesh;

    //References
    [Header("References")] public GameObject burning;

    //References
    [Header("References")] public GameObject freezing;

    //References
    [Header("References")] public GameObject poisoning;

    //References
    [Header("References")] public GameObject webbed;

    //Status effect inflictor
    [HideInInspector] public string statusInflictor = "player";
    /// <summary>
    /// Set by each TakeDamage call; InitiateDeath counts the kill for statistics only when this
    /// reads player, in any letter case.
    /// </summary>
    public string lastHitBy;
    //Item drops
    public List<int> itemDropList = new List<int>();
    /// <summary>
    /// Percent chances matched by index to itemDropList, so this list needs at least as many
    /// entries.
    /// </summary>
    public List<float> itemDropChance = new List<float>();

    //Private
    [HideInInspector] public bool canBeEaten;
    /// <summary>
    /// Starting health captured in Start and handed to ability 7 when the enemy is eaten.
    /// </summary>
    int maxHealth;
    public enum StatusEffect {
        normal,
        burned,
        frozen,
        poison,
        webbed
    }

    [HideInInspector] public StatusEffect status = StatusEffect.normal;

    // Immunity to enemy status effects
    public bool[] effectImmune = new bool[5];

    Rigidbody rb;
    MeshFilter meshFilter;

    /// <summary>
    /// Caches components and records maxHealth and originalScale before any damage or shrinking
    /// changes them. The object is renamed to Enemy, or to Treasure when an AIMimic is attached,
    /// replacing its scene name.
    /// </summary>
    void Start() {
        // Overrides any inspector value, so status effects start scaling from 1.
        speedAI = 1f;
        rb = GetComponent<Rigidbody>();

        meshFilter = GetComponent<MeshFilter>();

        name = "Enemy";

        maxHealth = health;
        originalScale = transform.localScale.x;

        if (GetComponent<AIMimic>()) {
            name = "Treasure";
        }

        
    }

    /// <summary>
    /// Death is detected here rather than in TakeDamage, so both death methods keep running on
    /// every frame until the object is destroyed.
    /// </summary>
    void Update() {
        if (health <= 0) {
            DeathTrigger();
            SpecialEnemiesTrigger();
        }
        
    }

    /// <summary>
    /// Ignored once health is at or below zero. Damage is sentDamage plus the player's final[2]
    /// when addPlayerAttackToDamage is set. Defense is subtracted, the result is clamped to
    /// 1..200000, and it is doubled on a crit. For example, 10 sent plus 15 attack against 30
    /// defense gives -5, which is clamped to 1, or 2 on a crit. Health is lowered last, after
    /// abilities have seen finalDamage.
    /// </summary>
    public void TakeDamage(int sentDamage,
        float knockbackForce = 0f,
        bool addPlayerAttackToDamage = true,
        Vector3 impactPoint = new Vector3(),
        bool allowCrit = false,
        string damagedBy = "player") {
        if (health > 0) {
            lastHitBy = damagedBy;
            
            PlayHurtSound(hit);

            // Expects an object tagged Player that carries PlayerStats; every hit looks it up
            // again.
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            PlayerStats ps = player.GetComponent<PlayerStats>();
            // final[4] is read as a percent chance, so 12 means a roll below 0.12. It is rolled on
            // every hit but only counts when allowCrit is true.
            bool criticalHit = UnityEngine.Random.value < ps.final[4] / 100f;

            Vector3 heightOfImpact;
            // A zero impact point means none was given, so particles spawn at the enemy's own
            // position; a real hit exactly at the world origin is handled the same way.
            if (impactPoint == Vector3.zero) {
                heightOfImpact = transform.position;
            } else {
                heightOfImpact = impactPoint;
            }

            int damage = sentDamage;
            if (addPlayerAttackToDamage) {
                damage += ps.final[2];
            }


            if (swordImpact != null) {
                GameObject particleSword = Instantiate(swordImpact.gameObject, heightOfImpact, Quaternion.identity);
                var main = particleSword.GetComponent<ParticleSystem>().main;
                main.startColor = particleColor;
            }

            // A Terror only staggers when the hit carries knockback.
            if (GetComponent<AITerror>() && knockbackForce > 0) {
                GetComponent<AITerror>().Stagger(0.75f);
            }

            // Any hit on a living mimic calls TriggerMimic.
            if (GetComponent<AIMimic>()) {
                GetComponent<AIMimic>().TriggerMimic();
            }

            if (GetComponent<AIShadowBeast>()) {
                GetComponent<AIShadowBeast>().HurtMethod();
            }

           // For example, 40 damage against 10 defense gives 30; defense above the damage still
           // leaves 1.
           int finalDamage = damage - defense;
            
           finalDamage = Mathf.Clamp(finalDamage, 1, 200000);
           
            
            if (allowCrit) {
                if (criticalHit) {
                    finalDamage *= 2;
                    MainControl.Flash(.6f, .5f, Color.white, .015f);

                    // The crit sound sits on WeaponDatabase under a fixed chain of named children
                    // below the Player, and renaming any of them breaks this lookup.
                    WeaponDatabase wd = GameObject.FindGameObjectWithTag("Player").transform
                        .Find("PlayerCam").Find("WeaponCam").Find("Weapon Placement")
                        .GetComponent<WeaponDatabase>();

                    


                    PlayHurtSound(wd.critSound, true);
                    PlayerSpecialAbilities.showNotification(-1, true, "<i>Critical Hit!</i>");
                    // Crits push 1.5 times as hard: a force of 10 becomes 15 before the player
                    // multiplier and absorption are applied.
                    TakeKnockback(knockbackForce: knockbackForce * 1.5f);
                }
                else {
                    TakeKnockback(knockbackForce: knockbackForce);
                }
            }
            else {
                TakeKnockback(knockbackForce: knockbackForce);
            }

            // Abilities 6 and 30 only run for hits that include the player's attack, so Burn,
            // Poison and projectile hits, which all pass false, never trigger them.
            if (addPlayerAttackToDamage) {
                PlayerSpecialAbilities.ExecuteAbility(6, new[] {finalDamage});
                PlayerSpecialAbilities.ExecuteAbility(30, new[] {finalDamage}, new GameObject[] {this.gameObject});
            }
            
            // Health can go well below zero; Update treats any value at or below zero as dead.
            health -= finalDamage;
        }
    }

    /// <summary>
    /// Does nothing without a Rigidbody. Force is knockbackForce times the player's
    /// knockbackMultiplier times the share not absorbed: 10 at multiplier 1 with 25 absorption
    /// gives 7.5. A zero direction pushes along the player's facing. A given direction is not
    /// normalized, so its length also scales the impulse.
    /// </summary>
    public void TakeKnockback(float knockbackForce = 0f, Vector3 forceDirection = new Vector3()) {
        if(rb != null) {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            PlayerStats ps = player.GetComponent<PlayerStats>();

            float baseForce = knockbackForce * ps.knockbackMultiplier;
            float force = baseForce * ((100 - knockbackAbsorption) / 100f);

            if (forceDirection == Vector3.zero) {
                rb.AddForce(player.transform.forward * force, ForceMode.Impulse);
                
            }
            else {
                rb.AddForce(forceDirection * force, ForceMode.Impulse);
            }
        }

        
    }

    /// <summary>
    /// Plays only while GenerateMap.haltAllGeneration is true and the enemy has an AudioSource,
    /// though the clip is played through AudioManagerScript rather than that source. Unlocked
    /// sounds play at full volume with this enemy's hitPitch.
    /// </summary>
    void PlayHurtSound(AudioClip clip, bool lockPitch = false) {
        if (GenerateMap.haltAllGeneration) {
            AudioSource AS = GetComponent<AudioSource>();

            if (AS != null && clip != null) {
                if (!lockPitch) {
                    AudioManagerScript.PlaySound(clip, 1f, hitPitch);
                }
                else {
                    // A locked pitch plays at 0.6 volume, whatever this enemy's hitPitch.
                    AudioManagerScript.PlaySound(clip, .6f, 1f);
                }
            }
        }
    }

    /// <summary>
    /// Called on every frame while dead, so each case must tolerate repeats. Shrink scales down a
    /// step per frame, Flatten squashes until edibleScaleY, Vanish dies at once and Custom swaps
    /// its mesh a single time. Gravity is switched off first.
    /// </summary>
    void DeathTrigger() {
        if (rb != null) {
            rb.useGravity = false;
        }

        //Check powers in here

        if (PlayerSpecialAbilities.CheckItem(7) && edible) {
            // With item 7 held, every edible enemy is flattened instead of using its own death
            // option, which also turns off the golem shatter in SpecialEnemiesTrigger.
            DeathOption = DeathOptions.Flatten;
        }

        status = StatusEffect.normal;

        switch (DeathOption) {
            case DeathOptions.Shrink:
                // Only the first Collider found is disabled.
                GetComponent<Collider>().enabled = false;
                if (rb != null) {
                    GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
                }

                // With a uniform starting scale of 2, each frame removes 0.09 per axis, so the sum
                // reaches zero on the 23rd frame and the enemy dies.
                transform.localScale -= new Vector3(originalScale * 0.045f, originalScale * 0.045f,
                    originalScale * 0.045f);

                // The sum of the three axes, not each axis alone, decides when Shrink is finished.
                float x = transform.localScale.x + transform.localScale.y + transform.localScale.z;
                if (x <= 0f) {
                    InitiateDeath();
                }

                break;
            case (DeathOptions.Flatten):
                // Skipped once the edible trigger exists, so the collider added below is not
                // disabled again on later frames.
                if (!canBeEaten) {
                    foreach (Collider c in GetComponents<Collider>()) {
                        c.enabled = false;
                    }
                }

                Ray ray = new Ray(transform.position, Vector3.down);
                RaycastHit hit;
                // With ground within 100 units below, the enemy is placed half a unit above it,
                // upright and frozen; with no ground hit it is not moved.
                if (Physics.Raycast(ray, out hit, 100f)) {
                    transform.position = hit.point + Vector3.up * .5f;
                    transform.rotation = Quaternion.identity;
                    if (rb != null) {
                        rb.constraints = RigidbodyConstraints.FreezeAll;
                        rb.velocity = Vector3.zero;
                    }
                }

                float yScale = transform.localScale.y;

                // Squashes by scaleAcceleration each frame until Y drops below edibleScaleY; the
                // Flatten case does not call InitiateDeath.
                if (yScale >= edibleScaleY) {
                    transform.localScale -= new Vector3(0f, scaleAcceleration, 0f);
                }
                else if (!canBeEaten) {
                    // canBeEaten lets this block run once, so only one edible trigger is added.
                    canBeEaten = true;
                    BoxCollider edibleCollider = gameObject.AddComponent<BoxCollider>();

                    edibleCollider.isTrigger = true;
                    Vector3 edibleBoxColSize = edibleCollider.size;
                    Vector3 edibleBoxColCenter = edibleCollider.center;

                    // Other enemies use the configured center and size. A Terror instead grows the
                    // box it got when added by 5.3, 8.5 and 5.3 and raises its center by 0.65.
                    if (GetComponent<AITerror>() == null) {
                        edibleCollider.center = edibleBoxColliderCenter;
                        edibleCollider.size = edibleBoxColliderSize;
                    }
                    else {
                        edibleBoxColCenter = new Vector3(edibleBoxColCenter.x,
                                                         edibleBoxColCenter.y + .65f,
                                                         edibleBoxColCenter.z);

                        edibleBoxColSize = new Vector3(edibleBoxColSize.x + 5.3f,
                                                       edibleBoxColSize.y + 8.5f,
                                                       edibleBoxColSize.z + 5.3f);

                        edibleCollider.size = edibleBoxColSize;
                        edibleCollider.center = edibleBoxColCenter;
                    }
                }

                break;
            case (DeathOptions.Vanish):
                // Only the first Collider is disabled before the object is destroyed.
                GetComponent<Collider>().enabled = false;
                InitiateDeath();
                break;

            case (DeathOptions.Custom):
                if (deathMesh != null) {
                    // Clearing deathMesh stops later frames from assigning it again; Custom does
                    // not destroy the enemy.
                    meshFilter.mesh = deathMesh;
                    deathMesh = null;
                }

                break;
        }
    }

    /// <summary>
    /// Runs on each frame alongside DeathTrigger and handles enemies that need extra teardown. A
    /// wisp sets off its mines on every call, while the Terror and golem blocks guard against
    /// repeats: the first marks the boss dead and the second removes the AIGolem component.
    /// </summary>
    void SpecialEnemiesTrigger() {
        //wisp
        if (GetComponent<AIWisp>() != null) {
            GetComponent<AIWisp>().ExplodeMines();
        }

        //terror, once: a death that takes several frames finds it dead on the next ones
        if (GetComponent<AITerror>() != null && GetComponent<AITerror>().state != BossState.dead) {
            
            GetComponent<AITerror>().disruptAICounter = Mathf.Infinity;
            int hudCount = GameObject.Find("PlayerHud").transform.childCount;
            // Destroy waits until the end of the frame, so child indices stay valid while this
            // loop removes every HUD child whose name contains Terror.
            for (int i = 0; i < hudCount; i++) {
                if (GameObject.Find("PlayerHud").transform.GetChild(i).name.Contains("Terror")) {
                    Destroy(GameObject.Find("PlayerHud").transform.GetChild(i).gameObject);
                }
            }


            // Marking the boss dead is what keeps this block from running again on the next frame.
            GetComponent<AITerror>().state = BossState.dead;
            AudioManagerScript.StopMusic();
            Timer.Completion();

            // Expects objects named Acidic Flesh and FleshFloor to exist in the scene.
            GameObject.Find("Acidic Flesh").GetComponent<textureManipulation>().yMove = 0;
            GameObject.Find("FleshFloor").GetComponent<SpecialEffectWhileStanding>().damage = 0;
        }

        //golem
        if (GetComponent<AIGolem>() != null) {
            GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
            Transform model = transform.Find("GolemModel");

            // The shatter only happens when item 7 is not held and the enemy is edible; otherwise
            // the golem is left to the death option run in DeathTrigger.
            if (!PlayerSpecialAbilities.CheckItem(7) && edible) {
                // Children are copied to a list first because unparenting each one would shift the
                // indices the loop reads.
                List<GameObject> children = new List<GameObject>();
                for (int i = 0; i < model.childCount; i++) {
                    children.Add(model.GetChild(i).gameObject);
                }

                foreach (GameObject go in children) {
                    // Each piece becomes its own physics object, flung in a random direction at
                    // speed 20 and set to spawn deathExplosion after 1.2 seconds, so
                    // deathExplosion must be assigned.
                    go.transform.parent = null;
                    Rigidbody rb1 = go.AddComponent<Rigidbody>();
                    rb1.mass = rb1.mass * .99f;
                    rb1.AddForce(UnityEngine.Random.onUnitSphere * 20f, ForceMode.VelocityChange);
                    SphereCollider sc = go.AddComponent<SphereCollider>();
                    ColliderEffects ce = go.AddComponent<ColliderEffects>();
                    ce.TriggerOption = ColliderEffects.TriggerEnter.CCeilingCollapseOnEnemy;
                    AutoDestroy ad = go.AddComponent<AutoDestroy>();
                    ad.ObjectSpawnOnDestroy = deathExplosion.gameObject;
                    ad.time = 1.2f;
                }

                InitiateDeath();
            }

            for (int i = 0; i < GetComponent<AIGolem>().transform.Find("Hitboxes").childCount; i++) {
                Destroy(GetComponent<AIGolem>().transform.Find("Hitboxes").gameObject);
            }

            // Removing AIGolem stops this block from running on later frames, since Destroy takes
            // effect after the current frame.
            Destroy(GetComponent<AIGolem>());
            GetComponent<Rigidbody>().freezeRotation = true;
            Destroy(model.GetComponent<Animator>());
        }

        if (GetComponent<AIMimic>() != null) {
            GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
            // Stops the mimic and freezes its model's animation; the Animator is expected on the
            // first child.
            transform.GetChild(0).GetComponent<Animator>().enabled = false;
        }
    }

    IEnumerator RestartTimeScale() {
        // Waits in real time, so the second still passes when timeScale is low or zero, then sets
        // timeScale back to 1.
        yield return new WaitForSecondsRealtime(1f);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Ends the enemy by eating: ability 7 receives the starting health, a golem model shatters,
    /// and InitiateDeath runs the normal death path, drops included.
    /// </summary>
    public void FeastedUpon() {
        PlayerSpecialAbilities.ExecuteAbility(7, new[] {maxHealth});
        SpecialEnemiesFeasted();
        InitiateDeath();
    }

    public void SpecialEnemiesFeasted() {
        // Finds a golem by its first child being named GolemModel rather than by an AIGolem
        // component, which SpecialEnemiesTrigger may already have removed.
        if (transform.childCount > 0 && transform.GetChild(0).name == "GolemModel") {
            Transform model = transform.Find("GolemModel");

            List<GameObject> children = new List<GameObject>();
            for (int i = 0; i < model.childCount; i++) {
                children.Add(model.GetChild(i).gameObject);
            }

            foreach (GameObject go in children) {
                go.transform.parent = null;
                Rigidbody rb = go.AddComponent<Rigidbody>();
                rb.mass = rb.mass * .99f;
                rb.AddForce(UnityEngine.Random.onUnitSphere * 20f, ForceMode.VelocityChange);
                SphereCollider sc = go.AddComponent<SphereCollider>();
                ColliderEffects ce = go.AddComponent<ColliderEffects>();
                ce.TriggerOption = ColliderEffects.TriggerEnter.CCeilingCollapseOnEnemy;
                AutoDestroy ad = go.AddComponent<AutoDestroy>();
                ad.ObjectSpawnOnDestroy = deathExplosion.gameObject;
                ad.time = 1.2f;
            }
        }
    }

    /// <summary>
    /// Walks itemDropList in order and drops at most one of its items, the first whose roll
    /// succeeds. The roll is a value from 0 to 100 compared against the entry's chance plus the
    /// player's final[4]. With a chance of 30 and final[4] of 5, rolls up to 35 drop the item.
    /// </summary>
    void DropItem() {
        for (int i = 0; i < itemDropList.Count; i++) {
            PlayerStats ps = GameObject.Find("Player").GetComponent<PlayerStats>();
            float chance = UnityEngine.Random.value * 100f;

            if (chance <= itemDropChance[i] + ps.final[4]) {
                GameObject item = GameObject.Find("MainControl").GetComponent<MainControl>().item;
                GameObject itemInst = Instantiate(item, transform.position + Vector3.up * 3f, Quaternion.identity);

                Vector3 camPos = GameObject.FindGameObjectWithTag("Player").transform.Find("PlayerCam").transform.position;

                // The item starts 3 units above the enemy and is then raised or lowered to camera
                // height; for a Terror it is placed 3 units in front of the camera instead.
                itemInst.transform.position = new Vector3(itemInst.transform.position.x, camPos.y, itemInst.transform.position.z);
                

                if (GetComponent<AITerror>() != null) {
                    itemInst.transform.position = camPos + GameObject.FindGameObjectWithTag("Player").transform.Find("PlayerCam").transform.forward * 3f;
                }

                itemInst.GetComponent<ItemValues>().ItemID = itemDropList[i];
                itemInst.name = "Item";
                // Stops after the first drop from the list.
                break;
            }
        }


        //All mimics drop a random item (outside of the item drop list)
        if (GetComponent<AIMimic>() != null) {
            // A mimic's bonus drop comes on top of any list drop. It is picked at random from
            // itemsUnique and rerolled while its id is in NoFindItemList.
            MainControl mc = GameObject.Find("MainControl").GetComponent<MainControl>();
            int chosenItem = UnityEngine.Random.Range(0, mc.GetComponent<ItemDatabase>().itemsUnique.Count);

            while (mc.GetComponent<ItemDatabase>().NoFindItemList
                .Contains(mc.GetComponent<ItemDatabase>().itemsUnique[chosenItem].itemid)) {
                chosenItem = UnityEngine.Random.Range(0, mc.GetComponent<ItemDatabase>().itemsUnique.Count);
            }

            GameObject itemInst = Instantiate(mc.item, transform.position + Vector3.up * 3f, Quaternion.identity);

            itemInst.GetComponent<ItemValues>().ItemID =
                mc.GetComponent<ItemDatabase>().itemsUnique[chosenItem].itemid;
            itemInst.name = "Item";
        }
    }

    /// <summary>
    /// Runs the death abilities, spawns the explosion, drops items, plays the death sound and
    /// records the kill, then destroys the object. The ability calls receive this object while it
    /// still exists.
    /// </summary>
    public void InitiateDeath() {
        PlayerSpecialAbilities.ExecuteAbility(4);

        PlayerSpecialAbilities.ExecuteAbility(12, new int[0], new GameObject[] {this.gameObject});
        PlayerSpecialAbilities.ExecuteAbility(32, new int[0], new GameObject[] {this.gameObject});

        if (deathExplosion != null) {
            GameObject explosion = Instantiate(deathExplosion.gameObject, gameObject.transform.position, Quaternion.identity);
            
            // A fully transparent particleColor leaves the prefab's own start color in place.
            if (particleColor.a != 0) {
                var main = explosion.GetComponent<ParticleSystem>().main;
                main.startColor = particleColor;
            }
                
        }

        DropItem();

        AudioManagerScript.PlaySound(deathSnd, .85f);
        
       
        
        
        // Kills credited to anything other than the player are only logged. Only the elite and
        // normal tiers are counted, so boss and Samurai kills leave the statistics unchanged.
        if (lastHitBy.ToLower() == "player") {
            PlayerSpecialAbilities.ExecuteAbility(33);
            //Sync up this kill with statistics
            if (enemyTier == etier.elite) {
                DreamStatistics.enemiesKilledElite++;
            }
            else {
                if (enemyTier == etier.normal) {
                    DreamStatistics.enemiesKilledNormal++;
                }
            }
        }
        else {
            MainControl.LogToOutput("Enemy was killed by an external force; not the player.");
        }
        
        Destroy(this.gameObject);
    }

    /// <summary>
    /// An effect is refused when the enemy is immune, the enemy or player is dead, or
    /// haltAllGeneration is false. It lands only on an enemy with no effect, or as burning over
    /// freezing; every other combination is ignored, including reapplying the same effect.
    /// </summary>
    public void AssignStatusEffect(StatusEffect effect, float duration = Mathf.Infinity, string chainString = "player") {
        // effectImmune is indexed by the enum value, so its five entries line up with normal,
        // burned, frozen, poison and webbed in that order.
        if (!effectImmune[(int) effect]) {
            if (health > 0) {
                if (GameObject.Find("Player").GetComponent<Player>().state != States.dead) {
                    //so enemies don't use this script during scene loads
                    if (GenerateMap.haltAllGeneration) {
                        //Current effect checker (the player may not be allowed to stack multiple effects.
                        
                        bool noEffect = (status == StatusEffect.normal);
                        bool burnOnFrozen = (status == StatusEffect.frozen && effect == StatusEffect.burned);

                        bool compute   = false;

                        compute        |= noEffect;

                        compute        |= burnOnFrozen;
                        
                        if (compute) {
                            statusInflictor = chainString;
                            
                            // Curing first undoes the old effect's speed change: frozen at 1 gives
                            // 0.33, the cure returns it to 1, and burning then doubles it to 2.
                            CureStatusEffect();
                            status = effect;
                            switch (effect) {
                                case StatusEffect.burned:
                                    AudioManagerScript.PlaySound(GameObject.Find("AudioManager")
                                        .GetComponent<AudioManagerScript>().burned);
                                    GameObject burnInst =
                                        Instantiate(burning, transform.position,
                                            Quaternion.identity);
                                    burnInst.transform.parent = transform;
                                    speedAI *= 2f;
                                    // Cancelling before InvokeRepeating keeps a single Burn loop,
                                    // which ticks at once and then every half second.
                                    CancelInvoke("Burn");
                                    InvokeRepeating("Burn", 0, .5f);
                                    break;

                                case StatusEffect.frozen:
                                    AudioManagerScript.PlaySound(GameObject.Find("AudioManager")
                                        .GetComponent<AudioManagerScript>().frozenSlow);
                                    speedAI /= 3f;
                                    var instance1 = Instantiate(freezing, transform.position, Quaternion.identity);
                                    instance1.transform.parent = transform;
                                    break;

                                case StatusEffect.poison:
                                    AudioManagerScript.PlaySound(GameObject.Find("AudioManager")
                                        .GetComponent<AudioManagerScript>().poisoned);
                                    var instance2 = Instantiate(poisoning, transform.position, Quaternion.identity);
                                    instance2.transform.parent = transform;
                                    CancelInvoke("Poison");
                                    // Cancelling first keeps a single Poison loop, which ticks at
                                    // once and then every 1.5 seconds.
                                    InvokeRepeating("Poison", 0, 1.5f);
                                    break;

                                case StatusEffect.webbed:
                                    var web = Instantiate(webbed, transform.position, Quaternion.identity);
                                    web.transform.parent = transform;
                                    AudioManagerScript.PlaySound(GameObject.Find("AudioManager")
                                        .GetComponent<AudioManagerScript>().webbed);

                                    // Webbing sets speed to 0 rather than scaling it, and its cure
                                    // sets speed back to exactly 1.
                                    speedAI = 0f;
                                    break;
                            }

                            // Replaces any earlier timed cure, so the newest duration is the one
                            // that counts.
                            CancelInvoke("CureStatusEffect");
                            Invoke("CureStatusEffect", duration);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reverses what AssignStatusEffect did for the current status and removes its visual child.
    /// The child is found by the name Unity gives an instantiated copy, which is the prefab name
    /// plus (Clone). Renaming the effect prefabs would therefore leave the visuals in place.
    /// </summary>
    public void CureStatusEffect() {
        switch (status) {
            case StatusEffect.burned:
                speedAI /= 2f;
                if (transform.Find("EnemyBurningEffect(Clone)") != null) {
                    Destroy(transform.Find("EnemyBurningEffect(Clone)").gameObject);
                    CancelInvoke("Burn");
                }

                break;

            case StatusEffect.frozen:
                speedAI *= 3f;
                if (transform.Find("EnemyFreezingEffect(Clone)") != null) {
                    Destroy(transform.Find("EnemyFreezingEffect(Clone)").gameObject);
                }

                break;

            case StatusEffect.poison:
                if (transform.Find("EnemyPoisonEffect(Clone)") != null) {
                    Destroy(transform.Find("EnemyPoisonEffect(Clone)").gameObject);
                    CancelInvoke("Poison");
                }

                break;

            case StatusEffect.webbed:
                speedAI = 1f;
                if (transform.Find("EnemyWebbedEffect(Clone)") != null) {
                    Destroy(transform.Find("EnemyWebbedEffect(Clone)").gameObject);
                }

                break;
        }

        status = StatusEffect.normal;
    }

    void Burn() {
        // Deals 50 damage per tick without the player's attack or crits, credited to
        // statusInflictor; against 20 defense that is 30 every half second.
        TakeDamage(50, 0f, false, transform.position, false, statusInflictor);
        // When a tick kills, the burn visual and loop are stopped here, since the death itself
        // waits for Update.
        if (health <= 0) {
            Destroy(transform.Find("EnemyBurningEffect(Clone)").gameObject);
            CancelInvoke("Burn");
        }
    }

    void Poison() {
        // Deals 80 damage every 1.5 seconds without the player's attack or crits; against 20
        // defense that is 60 per tick.
        TakeDamage(80, 0f, false, transform.position, false, statusInflictor);
        if (health <= 0) {
            Destroy(transform.Find("EnemyPoisonEffect(Clone)").gameObject);
            CancelInvoke("Poison");
        }
    }

    /// <summary>
    /// Resolves a collider to its Enemy, falling back to the EnemyShareScript link for colliders on
    /// objects that lack one. A null collider is logged with the calling method's name and yields
    /// null, so callers have to check the result.
    /// </summary>
    public static Enemy GetEnemyScript(Collider enemyinQuestion) {
        if (enemyinQuestion != null) {
            Enemy e;

            e = enemyinQuestion.GetComponent<Enemy>();

            if (e == null) {
                e = enemyinQuestion.GetComponent<EnemyShareScript>().enemy;
            }

            return e;
        }

        MainControl.LogToOutput("Could not find an enemy on " + "null"
        + "\nDetails...\nCalled from" + new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name);
        return null;
    }
}
