using UnityEngine;

public class PlayerStats : MonoBehaviour
{
    [HideInInspector] public float knockbackMultiplier;
    [HideInInspector] public float atkSpeedMultiplier;
    [HideInInspector] public float jumpHeightMultiplier;
    [HideInInspector] public int extJumps;

    private int statLength;

    //INTERNAL VARIABLES
    [HideInInspector] public float[] cooldowns = new float[100];
    private Player playerScript;
    private PlayerHealth playerHealthScript;

    public float invincibilityTimer = 0; //Temporary invincibility - i frames because you have a million attacks
    /// <summary>
    /// Indices are 0 max health, 1 current health, 2 attack, 3 defense, 4 (meaning not shown), and
    /// 5 crit chance. The bonus, final and multiplier arrays are all resized to this length in
    /// Start.
    /// </summary>
    [SerializeField] public int[] initial = new int[6]; //STATLENGTH for player - Stats = 6
    [HideInInspector] public int[] bonus = new int[6];
    [HideInInspector] public int[] final = new int[6];
    public float[] multiplier = new float[6];

    void Start()
    {
        playerScript = GetComponent<Player>();
        playerHealthScript = GetComponent<PlayerHealth>();
        statLength = initial.Length;
        bonus = new int[statLength];
        final = new int[statLength];
        //NON Common Ability based
        knockbackMultiplier = 1;
        atkSpeedMultiplier = 1;
        jumpHeightMultiplier = 1;

        //INITIALIZE FINAL STATS
        for (int i = 0; i < statLength; i++)
        {
            final[i] = initial[i];
        }
    }

    // Update is called once per frame
    void Update()
    {
        invincibilityTimer -= Time.deltaTime;
        
        StaticStats();
        if (playerScript.state != States.dead && Timer.keepCounting)
        {
            PlayerSpecialAbilities.ExecuteAbility(17, null, null, false); //Vp regen
            PlayerSpecialAbilities.ExecuteAbility(20, null, null, false); //Labyrinths grace
            PlayerSpecialAbilities.ExecuteAbility(22, null, null, false); //Final Resting Place - healing only
            PlayerSpecialAbilities.ExecuteAbility(24, null, null, true); //ThenticaT - a living gauntlet is formed shard based
        }
        multiplier = new float[statLength];

        //INITIALIZE MULTIPLIERS FIRST
        for (int i = 0; i < statLength; i++)
        {
            multiplier[i] = ConvertToPercentage(bonus[i]);
        }

        //INITIALIZE FINAL Player VALUES
        for (int i = 0; i < statLength; i++)
        {
            // Current health is never scaled. It is changed only by RecoverHealth and TakeDamage.
            if(i != 1) //Current Health
                final[i] = Round(initial[i], multiplier[i]);
        }
    }

    private void LateUpdate()
    {
        // This runs after all Update calls, so a max health that drops this frame also caps the
        // current health.
        final[1] = Mathf.Clamp(final[1], 0, final[0]); //Keeps Player Health in check
    }

    private float ConvertToPercentage(int statBonus)
    {
        // A whole-number percentage, so a bonus of -15 gives 0.85.
        return 1 + (statBonus / 100.0f); //Returns percentage. 3% = 1.03
    }

    //Applies bonus percentage conversions to stats
    private int Round(int stat, float mult)
    {
        return Mathf.RoundToInt(stat * mult);
    }

    private void StaticStats()
    {
        initial[5] = 1;//Constant % - critical chance
        for(int i = 0; i < cooldowns.Length; i++)
        {
            cooldowns[i] -= Time.deltaTime; //Cooldown counters
        }
    }

    public void RecoverHealth(int amount, bool allowMaxHealthAlteration = true)
    {
        // At full health this does nothing, with no heal and no bar animation.
        if(final[1] < final[0])
        {
            int targetedMaxHP = amount; //For any item that makes maxium HP go up over time, store value here
            if (final[1] + amount > final[0])
            {
                amount = final[0] - final[1];
            }
            final[1] += amount;
            // The max health shown in the bar may be inflated by the heal amount. With false, the
            // real max is shown.
            if (!allowMaxHealthAlteration) { targetedMaxHP = 0; }
            final[1] = Mathf.Clamp(final[1], 0, final[0]);

            if (amount > 0)
                playerHealthScript.StartCoroutine(playerHealthScript.HandleHealth(0, final[1], final[0] + targetedMaxHP, Color.white, Color.green));
            else
                playerHealthScript.StartCoroutine(playerHealthScript.HandleHealth(0, final[1], final[0] + targetedMaxHP, Color.white, Color.red));
        }
    }

    //I-Frames prevent you form taking damage over and over again
    public void TakeDamage(int damage, int cooldownID = 0, float cooldownTime = 0, bool triggerFoV = true, string hitName = "_ERROR_")
    {
        if ((final[1] > 0 && playerScript.state != States.dead) && cooldowns[cooldownID] <= 0 && invincibilityTimer <= 0)
        {
            DreamStatistics.lastHitBy = hitName;
            // Half the defense, rounded down, is subtracted. A hit always deals at least 1.
            var defenseRetract = damage - Mathf.FloorToInt(final[3] / 2); //Defense diminishing enemy damage
            defenseRetract = Mathf.Clamp(defenseRetract, 1, 99999); //Defense can't restore more health than an attack can remove
            final[1] -= defenseRetract;
            if (triggerFoV)
                GetComponent<Player>().TriggerFoV();
            if (final[1] > 0)
                MainControl.Flash(0.7f, 0.75f, Color.red, 0.06f);
            else
                MainControl.Flash(1.5f, 1.5f, Color.red, 1);
            playerHealthScript.StartCoroutine(playerHealthScript.HandleHealth(defenseRetract, final[1], final[0], Color.white, Color.red));
            // The cooldown is per source id and counts down in StaticStats, blocking repeat hits
            // from the same source until it reaches 0.
            cooldowns[cooldownID] = cooldownTime;
        }
    }

    public void ResetCooldownID(int id)
    {
        cooldowns[id] = 0.0f;
    }
}
