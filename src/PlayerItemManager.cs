using UnityEngine;

public class PlayerItemManager : MonoBehaviour
{
    private PlayerStats stats;
    private PlayerSpecialAbilities special;
    private WeaponControl swordScript;
    private Rigidbody rb;

    private ItemDatabase idb;
    private float startingMass;

    public float[,] abilityValues = new float[50, 50];

    // Start is called before the first frame update
    void Start()
    {
        stats = GetComponent<PlayerStats>();
        special = GetComponent<PlayerSpecialAbilities>();
        // This depends on this exact child path under the player. Renaming any of these objects
        // breaks Start.
        swordScript = transform.Find("PlayerCam").Find("WeaponCam").Find("Weapon Placement").Find("BasicSword").GetComponent<WeaponControl>();
        rb = GetComponent<Rigidbody>();
        idb = GameObject.Find("MainControl").GetComponent<ItemDatabase>();

        // Sized to the item count so that item ids index into it directly.
        special.AbilitiesObtained = new bool[idb.itemStacks.Length];
        startingMass = rb.mass;
    }

    // Update is called once per frame
    void Update()
    {
        CycleThroughItems();
    }

    /// <summary>
    /// Runs every frame. It resets the combo, mass and ability values to their base, then rebuilds
    /// the values from owned items. Anything written to abilityValues elsewhere is wiped on the
    /// next frame.
    /// </summary>
    private void CycleThroughItems()
    {
        swordScript.maxCombo = 3;
        rb.mass = startingMass;
        // Row indices are fixed slots read by PlayerSpecialAbilities, for example row 6 for the
        // fang chance and heal, and row 8 for the barrier chance.
        abilityValues = new float[50,50];

        for (int i = 0; i <= idb.itemStacks.Length - 1; i++)
        {
            if (special.AbilitiesObtained[i] == true)
            {
                CycleThroughSpecialAbilities(i);
            }
        }
    }

    /// <summary>
    /// Applies the one-off effect of picking up the item with this id. Bonuses are whole
    /// percentages on top of the initial stats. stack is always 1 here, so repeated pickups add up
    /// through repeated calls.
    /// </summary>
    public void ExecuteItemByID(int id)
    {
        int playerBonusLength = stats.bonus.Length;
        int stack = 1;
        switch (id)
        {
            case 0: //Heart Drip
                stats.bonus[0] += (5 * stack);
                // Heals 5% of the base max health. The division is an integer division, so 5% of 90
                // gives 4.
                stats.RecoverHealth(Mathf.RoundToInt((stats.initial[0] * 5) / 100), true);
                break;
            case 1: //Wind Quiver
                stats.bonus[2] += (5 * stack);
                break;
            case 2: //Armor Plate
                stats.bonus[3] += (5 * stack);
                break;
            case 5: //Molten Rod
                stats.bonus[4] += (3 * stack);
                break;
            case 8:
                stats.knockbackMultiplier += (0.05f * stack);
                break;

            //BETA ITEMS
            case 10: //Dev Custom: OP Powahz
                stats.bonus[2] += (5000 * stack);
                break;
            case 11: //Dev Custom: OP Scaling 1
                stats.bonus[2] += (15 * stack);
                stats.bonus[3] += (15 * stack);
                stats.bonus[5] -= (15 * stack);
                break;

            //POST BETA ITEM
            case 13: //Pixie Powder Pepper
                stats.atkSpeedMultiplier += (0.03f * stack);
                break;
            case 14:
                stats.bonus[5] += (5 * stack); //5% more cdr
                break;

            //NEW ITEMS
            case 16: //Red Scroll
                //All stats up!
                for (int i = 0; i < playerBonusLength; i++)
                {
                    stats.bonus[i] += (5 * stack);
                }
                stats.RecoverHealth(Mathf.RoundToInt((stats.initial[0] * 5) / 100), true);
                break;
            case 19: //Bandalore's Core [PB]
                stats.jumpHeightMultiplier += (0.05f * stack);
                break;
            case 20: //Crimson Heart - death
                stats.bonus[0] += 30;
                stats.RecoverHealth(Mathf.RoundToInt((stats.initial[0] * 30) / 100), true);
                special.AbilitiesObtained[id] = true;
                PlayerSpecialAbilities.InitiateDisturbance();
                break;
            case 21: //Arachnid Ascension
                stats.bonus[2] += 30;
                stats.atkSpeedMultiplier += 0.1f;
                PlayerSpecialAbilities.InitiateDisturbance();
                break;

            //Final Resting Place
            case 22:
                for (int i = 0; i < playerBonusLength; i++)
                {
                    stats.bonus[i] += 25 * stack;
                }
                // Heals the gap between the final max and current health values as they stood
                // before this frame recomputes them. The new 25% bonus is not yet included.
                stats.RecoverHealth(Mathf.RoundToInt(stats.final[0] - stats.final[1]), true);
                special.AbilitiesObtained[id] = true;
                PlayerSpecialAbilities.InitiateDisturbance();
                break;

            case 23: //Voodo
                stats.knockbackMultiplier += 0.15f * stack;
                stats.bonus[2] += (5 * stack);
                break;
            case 25: //Final Boss - End of the game
                special.AbilitiesObtained[id] = true;
                PlayerSpecialAbilities.ExecuteAbility(id);
                break;
            case 27: //Crystal Shard attack increase
                stats.bonus[4] += 10 * stack;
                break;
            case 28: //Dandelion Fluff
                stats.extJumps += 1; //Add 1 additional jump
                special.AbilitiesObtained[id] = true;
                break;
            case 31: //Ballad of the Trolley
                special.AbilitiesObtained[id] = true;
                stats.bonus[3] += 200;
                stats.bonus[5] += 200;
                ColliderEffects newColliderEffects = gameObject.AddComponent<ColliderEffects>(); //Add in new collider effects
                newColliderEffects.TriggerOption = ColliderEffects.TriggerEnter.CTrolleyCollision;
                GameObject weaponPrefab = transform.Find("PlayerCam").Find("WeaponCam").Find("Weapon Placement").gameObject; //Reset weapon
                weaponPrefab.GetComponent<WeaponDatabase>().AssignNewWeapon(-1);
                AudioSource newSource = gameObject.AddComponent<AudioSource>();
                newSource.loop = true;
                newSource.clip = GetComponent<PlayerSpecialAbilities>().trolleySnd;
                newSource.volume = 0.25f;
                newSource.Play();
                AudioManagerScript.ReplaceMusic(GetComponent<PlayerSpecialAbilities>().trolleyThemeSong);
                break;
            case 33: //Void Candy - Atk Down, VS up
                special.AbilitiesObtained[id] = true;
                stats.bonus[3] -= (40 * stack);
                break;
            case 3:
            case 4:
            case 6:
            case 7:
            case 9:
            case 12:
            case 15:
            case 17:
            case 18:
            case 24:
            case 26:
            case 29:
            case 30:
            case 32:
                special.AbilitiesObtained[id] = true;
                break;
        }
        // Bonus index 1 is the current health slot, which Update never scales. A non-zero value
        // here would only sit unused in the multiplier array.
        stats.bonus[1] = 0; //Ensure bonus current health ts 0
    }

    //Previously ExecuteSpecialAbility - renamed/adapted
    private void CycleThroughSpecialAbilities(int id)
    {
        switch (id)
        {
            case 3: //Ancient Cane
                swordScript.maxCombo += idb.itemStacks[3];
                break;
            case 4:
                abilityValues[9, 0] += (idb.itemStacks[4]); //Amount
                break;
            case 6: //SOUND DISTORTION
                abilityValues[6, 0] += (special.FangChance * idb.itemStacks[6]); //Perc Chance
                abilityValues[6, 1] += (special.FangHeal * idb.itemStacks[6]); //Perc healed back
                break;

            case 7:
                // Stores the percentage as a rounded whole number. For example, 0.05 with 3 stacks
                // gives 15.
                abilityValues[4, 0] += Mathf.RoundToInt((special.consumePercentageVB * 100) * idb.itemStacks[7]);
                break;
            case 9:
                abilityValues[8, 0] += (special.echoBarrierChance * 100) * idb.itemStacks[9];
                break;
            case 12:
                break;
            case 15:
                break;
            case 17: //Vp Regen
                abilityValues[2, 0] += idb.itemStacks[17];
                break;
            case 18: //Stat Buff - Incendiary Embers
                break;
            case 20: //Mf drop rate
                abilityValues[1, 0] += 2f; //2% increase
                break;
            case 26: //Slime block bonus attack
                abilityValues[11, 0] += (3 * idb.itemStacks[26]);
                break;
            case 28: //Dandelion Fluff
                abilityValues[12, 0] += idb.itemStacks[28]; //1% damage bonus per fluff
                break;
            case 29:
                abilityValues[13, 0] += idb.itemStacks[29]; 
                break;
            case 30: //Pinkish undies - Aura Explosion
                abilityValues[15, 0] += (special.AuraEffectiveness * idb.itemStacks[30]); //Aura effective number
                break;
            case 32: //Arachnid Ovum: spawns a few eggs
                abilityValues[16, 0] += special.spiderEggIncrements * idb.itemStacks[32];
                break;
            case 33: //(33) Sloth's Core: atk up per shadow essence kill
                abilityValues[17, 0] += special.shadowEssenceKillIncrease * idb.itemStacks[33];
                break;

            default:
                break;
        }
    }
}
