/*
 * Holds the player's item-ability flags and carries them out through static entry points that find
 * the player by tag and read its components. PlayerItemManager sets entries of AbilitiesObtained
 * and rebuilds the abilityValues totals each frame. ExecuteAbility reads those totals and the
 * stack counts in ItemDatabase to heal, spawn objects or change stat bonuses, and it does nothing
 * for abilities that are not obtained. Timed effects keep per-ability timers in regen, which
 * PlayerStats advances each frame. InitiateDisturbance sets a static flag and starts a coroutine
 * that tears down map pieces in pairs, and WakeUp widens the camera until it ends the run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Its value matches the ExecuteAbility case that spawns barriers, so the enum can stand in for the
/// raw id 9.
/// </summary>
public enum SpecialAbilityID { EchoBarrier = 9 } // Echo Barrier runs on the "player was hurt by" hook

public class PlayerSpecialAbilities : MonoBehaviour
{
    [HideInInspector] public int editorToolBarInt;

    /// <summary>
    /// This is static, so it is shared across every instance and kept between scenes until Start
    /// resets it in a new dream.
    /// </summary>
    public static bool labyrinthWasDisturbed = false;

    //MISC
    public bool[] AbilitiesObtained = new bool[1];
    /// <summary>
    /// Rows are indexed by item id. Column 0 is the elapsed timer, column 1 the interval and column
    /// 2 the amount healed, and RegenEffect rewrites all three.
    /// </summary>
    [HideInInspector] public float[,] regen = new float[0, 0];

    public AudioClip johnCena;

    //ABILITIES
    //Ability 6 - Fang Emblem
    public float FangHeal;
    /// <summary>
    /// Percent chance per stack. PlayerItemManager multiplies it by the stack count into
    /// abilityValues[6, 0], which ExecuteAbility rolls against.
    /// </summary>
    public int FangChance;

    //Ability 7 - Veinrot Bulb
    public float consumePercentageVB;

    //Ability 9 - Echo Barrier
    public GameObject echoBarrierObject;
    /// <summary>
    /// A fraction that becomes a percentage per stack in abilityValues[8, 0]; 0.05 with two stacks
    /// gives 10.
    /// </summary>
    public float echoBarrierChance;

    //Ability 12 - Celebratory Rocket
    public GameObject explosion;
    public AudioClip explosionSound;

    //Ability 30 - Unbreakable Underwear
    public float AuraEffectiveness;
    public GameObject AuraObject;

    //Ability 32 - Arachnid Ovum
    public GameObject spiderHatchling;
    public int spiderEggIncrements;

    //Ability 33 - Sloth's Core
    public int shadowEssenceKillIncrease;

    public AudioClip trolleySnd;
    public AudioClip hurtSnd;
    public AudioClip trolleyThemeSong;

    public GameObject activationNotificationBox;

    private GameObject mc;
    bool infGauntlet = false; //Bool used to make sure this isn't stacked

    private void Start()
    {
        // Only a scene with build index 2 clears the static flag; loading any other scene keeps
        // its value.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 2)
            labyrinthWasDisturbed = false;
        ItemDatabase idb = GameObject.Find("MainControl").GetComponent<ItemDatabase>();
        // PlayerItemManager.Start also assigns a new array of this length, so whichever Start runs
        // later leaves every flag false.
        AbilitiesObtained = new bool[idb.itemStacks.Length];
        regen = new float[idb.items.Count, 3];
        // ExecuteAbility and showNotification reach the ItemDatabase through this field on the
        // player's instance, so they need this Start to have run first.
        mc = GameObject.Find("MainControl");
    }

    //ID's 6, 7, 9, are based off times eaten
    //id 12 - rocket launcher
    //ID 17 - Vp Regen
    //ID 20 - Veinfull Heart
    //ID 22 - healing only
    //ID 24 - super explosion
    //ID 26 - Slime Block
    //ID 30 - extra explosion damage
    //id 32 - spawns a number of babies
    //id 33 - Sloth's core - shadow essence kill passive atk
    public static void ExecuteAbility(int AbilityID, int[] ExtraInts = null, GameObject[] objs = null, bool showNotification = true)
    {
        // Each static call searches the scene by tag. It works from any caller but needs a tagged
        // Player with these three components.
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        PlayerSpecialAbilities pSA = playerObj.GetComponent<PlayerSpecialAbilities>();
        PlayerStats pS = playerObj.GetComponent<PlayerStats>();
        PlayerItemManager pIM = playerObj.GetComponent<PlayerItemManager>();
        ItemDatabase idb = pSA.mc.GetComponent<ItemDatabase>();
        // Unobtained abilities fall through silently, which lets PlayerStats call the regen ids
        // every frame. An id outside the array throws.
        if (pSA.AbilitiesObtained[AbilityID])
        {
            switch (AbilityID)
            {
                // The stack count is passed as the volume, and PlaySound scales it by the global
                // effects volume, so three stacks play at triple volume before scaling.
                case 4: //John Cena - random sound
                    pSA.PlaySound(pSA.johnCena, 1, idb.itemStacks[4]);
                    break;
                case 6: //FANGS - heal back part of the damage
                    // The roll rounds a 0–1 value to 0..100, and 0 and 100 each get half weight.
                    // With a 10% total, rolls 0 to 10 pass, about 10.5% of the time.
                    if (Mathf.RoundToInt(Random.value * 100) <= pIM.abilityValues[6, 0])
                    {
                        var hpPercentageRecoup = pIM.abilityValues[6, 1] / 100;
                        // ExtraInts[0] is the damage taken. With a 20% heal total and 17 damage,
                        // 3.4 rounds up to 4. Cases 6, 7 and 30 need ExtraInts to be non-null.
                        float amountOfHpRecoup = (ExtraInts[0] * hpPercentageRecoup);
                        int amountHealed = Mathf.CeilToInt(amountOfHpRecoup);
                        pS.RecoverHealth(amountHealed, false);
                        // The call is class-qualified because ExecuteAbility's own bool parameter
                        // is named showNotification and would hide the method.
                        PlayerSpecialAbilities.showNotification(AbilityID, showNotification);
                    }
                    break;
                case 7: //VEINROT - heals life
                    int damageNum = ExtraInts[0];
                    // Heals damage × consumePercentageVB × stacks, rounded: 20 damage with 0.1 and
                    // three stacks heals 6.
                    pS.RecoverHealth(Mathf.RoundToInt(damageNum * pSA.consumePercentageVB * idb.itemStacks[7]), false);
                    break;
                case 9: //ECHO - spawn barriers
                    // The comparison is strictly less than, so a total of 10 passes rolls 0 to 9.
                    // objs[0] supplies the spawn point and objs[1] the barrier's target.
                    if (Mathf.RoundToInt(UnityEngine.Random.value * 100) < pIM.abilityValues[8, 0])
                    {
                        GameObject barrier = Instantiate(pSA.echoBarrierObject, objs[0].transform.position, Quaternion.identity);
                        // Looking at a point five units straight above tilts the barrier to face
                        // upward.
                        barrier.transform.LookAt(objs[0].transform.position + Vector3.up * 5);
                        barrier.GetComponent<EchoBarrier>().target = objs[1];
                        PlayerSpecialAbilities.showNotification(AbilityID, showNotification);
                    }
                    break;
                case 12:
                    AudioManagerScript.PlaySound(pSA.explosionSound);
                    GameObject explosion = Instantiate(pSA.explosion, objs[0].transform.position, Quaternion.identity);
                    // Each stack widens the radius by 3 and adds 2 to the attack-based damage, so
                    // two stacks give radius 16 and damage final[2] + 4.
                    explosion.GetComponent<SphereCollider>().radius = 10 + (3 * idb.itemStacks[12]);
                    explosion.GetComponent<ColliderEffects>().damage = pS.final[2] + (2 * idb.itemStacks[12]);
                    ParticleSystem.MainModule main = explosion.GetComponent<ParticleSystem>().main;
                    main.startSpeedMultiplier = idb.itemStacks[12];
                    main.startSizeMultiplier = idb.itemStacks[12];
                    break;
                //ID 17 - Vp Regen
                case 17:
                    // Heals the stack count every 10 seconds.
                    pSA.RegenEffect(AbilityID, 10f, idb.itemStacks[AbilityID]);
                    break;
                //ID 20 - Veinfull Heart - +2% mf
                case 20:
                    // Heals 2 every 3 seconds.
                    pSA.RegenEffect(AbilityID, 3, 2);
                    break;
                //ID 22 - HEALING ONLY
                case 22:
                    // An amount of −1 rounds up to −1 and RecoverHealth adds it, so while health
                    // is below max this takes 1 health each second and records the label as the
                    // last hit.
                    pSA.RegenEffect(AbilityID, 1, -1, "Accursed Core of the Labyrinth");
                    break;
                //ID 24 - super explosion
                case 24:
                    // The per-instance flag lets this block run once, even though PlayerStats
                    // calls id 24 every frame.
                    if (!pSA.infGauntlet)
                    {
                        GameObject activationAura = Instantiate(pSA.explosion, playerObj.transform.position, Quaternion.identity);
                        ParticleSystem.MainModule main2 = activationAura.GetComponent<ParticleSystem>().main;
                        main2.startSizeMultiplier = 1000;
                        main2.startSpeedMultiplier *= 5;
                        main2.loop = true;
                        GameObject[] blocks = GameObject.FindGameObjectsWithTag("Mappiece");
                        int nPos = blocks.Length;
                        // Half the pieces, rounded down: 7 pieces give 3. Fewer than two pieces
                        // give 0, and then nothing is destroyed.
                        int halfSize = blocks.Length / 2;
                        List<int> positionList = new List<int>();
                        // Draws distinct indices by rejection. The loop ends because halfSize
                        // never exceeds the number of distinct indices, and Random.Range's int
                        // form excludes nPos.
                        while(positionList.Count < halfSize)
                        {
                            var testingAmount = Random.Range(0, nPos);
                            if (!positionList.Contains(testingAmount)) { positionList.Add(testingAmount); }
                        }
                        foreach (var v in positionList)
                            Destroy(blocks[v].gameObject);
                        pSA.infGauntlet = true;
                    }
                    break;
                case 25: //End of the gmae - trigger win
                    // A living player gets a shake and a delayed end-game load after 4.5 seconds.
                    // A dead one gets only a shake with 0 as its second argument.
                    if(playerObj.GetComponent<Player>().state != States.dead)
                    {
                        playerObj.GetComponent<Player>().GetShake(0.5f, 1.075f);
                        playerObj.GetComponent<Player>().Invoke("LoadEndGameScene", 4.5f);
                    }
                    else
                    {
                        playerObj.GetComponent<Player>().GetShake(0.5f, 0);
                    }
                    break;
                case 26: //Slime Block - Additional Atk Dmg
                    // Adds 3 per stack to the attack bonus on every trigger and never removes it,
                    // so bonuses pile up; PlayerStats turns +6 into a ×1.06 factor.
                    pS.bonus[2] += (int)pIM.abilityValues[11, 0];
                    PlayerSpecialAbilities.showNotification(AbilityID, showNotification);
                    break;
                case 30: //Undies - Explode
                    GameObject undiesExpl = Instantiate(pSA.AuraObject, objs[0].transform.position, Quaternion.identity);
                    undiesExpl.GetComponent<AuraBlast>().enemySpawn = objs[0];
                    // ExtraInts[0] is scaled by the effectiveness total as a percentage: 40 with a
                    // total of 25 gives 10.
                    float dmgVal = (ExtraInts[0] * (pIM.abilityValues[15,0] / 100));
                    undiesExpl.GetComponent<AuraBlast>().damage = Mathf.CeilToInt(dmgVal);
                    break;
                case 32: //Arachnid Ovum
                    // The count is a stack total from PlayerItemManager.
                    int amount = (int)pIM.abilityValues[16, 0];
                    for (int i = 0; i < amount; i++)
                    {
                        // Integer division: 7 hatchlings are placed 51° apart, covering 357°. The
                        // division sits inside the loop, so a count of 0 never divides by zero.
                        float theta = 360 / amount; //hatchlings spread over 360 degrees
                        GameObject spiderHatchling = Instantiate(pSA.spiderHatchling, objs[0].transform.position, Quaternion.identity);
                        spiderHatchling.transform.Rotate(new Vector3(0, theta * i, 0));
                    }
                    break;

                case 33: //Sloth's Core
                    pS.bonus[2] += (int)pIM.abilityValues[17, 0];
                    break;

                default:
                    // Obtained ids that have no case here, such as 3 or 28, log this if executed;
                    // their effects come from PlayerItemManager's per-frame totals instead.
                    Debug.Log(AbilityID + " does not have a valid ability attached to it");
                    break;
            }
        }
    }

    //USEFUL FUNCTIONS
    public static bool CheckItem(int id)
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        PlayerSpecialAbilities pSA = playerObj.GetComponent<PlayerSpecialAbilities>();
        // Throws for an id outside the array, which is sized from the item database.
        return pSA.AbilitiesObtained[id];
    }

    /// <summary>
    /// An AbilityID of −1 shows negativeOneText instead of an item name. show defaults to false, so
    /// callers must pass true for anything to appear.
    /// </summary>
    public static void showNotification(int AbilityID, bool show = false, string negativeOneText = "")
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        PlayerSpecialAbilities pSA = playerObj.GetComponent<PlayerSpecialAbilities>();
        ItemDatabase idb = pSA.mc.GetComponent<ItemDatabase>();

        if (show)
        {
            // Spawned at the prefab's own position; the prefab needs a child named Text.
            GameObject notification = Instantiate(pSA.activationNotificationBox);
            string displayedText; //The name of the item popped up
            if(AbilityID != -1)
            {
                displayedText = idb.items[AbilityID].name + " activated!";
            }
            else
            {
                displayedText = negativeOneText; //Prints what player typed instead
            }
            notification.transform.Find("Text").GetComponent<Text>().text = displayedText;
        }
    }

    private void PlaySound(AudioClip clip, float pitch = 1.0f, float volume = 1.0f)
    {
        // Uses the first AudioSource on this object and plays nothing if there is none.
        AudioSource asrc = GetComponent<AudioSource>();
        if (asrc != null)
        {
            asrc.clip = clip;
            asrc.PlayOneShot(clip, volume * MainControl.sfxVol);
        }
    }

    //Pass in ID, time between heals, amount healed
    private void RegenEffect(int AbilityID, float interval, float value, string lastHitlabel = "_Error_")
    {
        // Looks up the player's instance again instead of using this one, so the timers always
        // land in the player's regen table.
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        PlayerSpecialAbilities pSA = playerObj.GetComponent<PlayerSpecialAbilities>();
        PlayerStats pS = playerObj.GetComponent<PlayerStats>();

        float maxValue = value;
        float intervalPerActivation = interval;
        
        pSA.regen[AbilityID, 1] = intervalPerActivation; //Change interval reference
        pSA.regen[AbilityID, 2] = maxValue; //Change max value if needed

        // Advances once per call, so when called each frame it measures real time. Example: with
        // an interval of 3 at 60 fps it heals after about 180 frames. Resetting to 0 drops any
        // leftover time.
        pSA.regen[AbilityID, 0] += Time.deltaTime; //Increments over time --> Healing Over Time
        if (pSA.regen[AbilityID, 0] >= pSA.regen[AbilityID, 1])
        {
            // Rounds up, so a fractional amount never heals less than asked.
            pS.RecoverHealth(Mathf.CeilToInt(pSA.regen[AbilityID, 2]), false);
            if(lastHitlabel != "_Error_")
                DreamStatistics.lastHitBy = lastHitlabel;
            pSA.regen[AbilityID, 0] = 0;
        }
    }

    /// <summary>
    /// Sets the static flag at once, but the map teardown begins only after the coroutine's
    /// 0.75-second delay.
    /// </summary>
    public static void InitiateDisturbance()
    {
        labyrinthWasDisturbed = true;
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        PlayerSpecialAbilities pSA = playerObj.GetComponent<PlayerSpecialAbilities>();
        // Same huge looping particle aura as case 24 of ExecuteAbility.
        GameObject activationAura = Instantiate(pSA.explosion, playerObj.transform.position, Quaternion.identity);
        ParticleSystem.MainModule main = activationAura.GetComponent<ParticleSystem>().main;
        main.startSizeMultiplier = 1000;
        main.startSpeedMultiplier *= 5;
        main.loop = true;
        // Runs on the player's component, so the coroutine stops if that object is disabled or
        // destroyed.
        pSA.StartCoroutine(pSA.DestroyLabyrinth()); //Invokes super-delay
    }

    public IEnumerator DestroyLabyrinth()
    {
        yield return new WaitForSeconds(0.75f);
        GameObject[] pieces = GameObject.FindGameObjectsWithTag("Mappiece");

        for (int i = 0; i < pieces.Length; i++)
        {
            // Spared pieces are nulled in the array so the loop below skips them.
            if(pieces[i].transform.parent != null)
            {
                // Pieces under the AltarTower (or a stair) are marked null and spared.
                if (pieces[i].transform.parent.name == "AltarTower" || pieces[i].transform.parent.name.Contains("Stair")) { pieces[i] = null; }
            }
        }

        // Walks from the end two at a time, one pair every 0.065 seconds, so 10 pieces take 5
        // steps. After each pair the map's DelayOptimization is restarted.
        for (int i = pieces.Length - 1; i >= 0; i -= 2)
        {
            if (pieces[i] != null) { Destroy(pieces[i].gameObject); }
            // The i > 0 check covers odd counts: with 5 pieces the steps remove 4 and 3, then 2
            // and 1, then 0 alone.
            if (i > 0 && pieces[i - 1] != null) { Destroy(pieces[i - 1].gameObject); }
            GenerateMap GM = GameObject.FindObjectOfType<GenerateMap>();
            GM.StartCoroutine(GM.DelayOptimization(true, true));
            yield return new WaitForSeconds(0.065f);
        }
        yield return null;
    }

    //Called by altar to load end game screen
    public static void WakeUp()
    {
        // Finds the player by name, not tag. Each call below 150° adds 27° per second of frame
        // time, so a view at 60° grows past 150° in about 3.3 seconds.
        GameObject player = GameObject.Find("Player");
        if (player.transform.Find("PlayerCam").GetComponent<Camera>().fieldOfView > 150)
        {
            // Once past the limit, the view is frozen at the camera's current angles and the
            // player is set dead before the stats screen shows. Later calls repeat this branch.
            player.GetComponent<Player>().lockCameraRotation = player.GetComponent<Player>().cam.transform.eulerAngles;
            player.GetComponent<Player>().state = States.dead;
            player.GetComponent<Player>().cam.transform.Find("WeaponCam").GetComponent<Camera>().enabled = false;
            player.GetComponent<Rigidbody>().isKinematic = true;
            player.GetComponent<Rigidbody>().useGravity = false;
            player.GetComponent<Collider>().enabled = true;
            DreamStatistics.ShowStats(false, true);
        }
        else
        {
            player.transform.Find("PlayerCam").GetComponent<Camera>().fieldOfView += (27 * Time.deltaTime); //Increase FoV
        }
    }
}
