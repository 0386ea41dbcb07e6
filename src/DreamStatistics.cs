/*
 * Tracks run statistics in static counters and shows the end-of-run score screen. ShowStats hides
 * the HUD and reveals the end card on the instance attached to MainControl. It then starts
 * DisplayEndText, which freezes gameplay, adds one score line at a time with a beep, saves a new
 * high score to PlayerPrefs and finally enables the buttons. Update fades the card in and, once
 * canAdvance is set, maps gamepad buttons to MainControl button IDs. Start resets the counters and
 * refills the tip lists for each scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DreamStatistics : MonoBehaviour
{
    public Sprite gameOverSprite;
    public Sprite victorySprite;
    public UnityEngine.UI.Image endCard;
    
    [HideInInspector] public float numberOfPoofs = Mathf.Infinity;

    public AudioClip textBeep;

    /// <summary>
    /// These lists are static, so they outlive scene loads. Each one must hold at least one entry
    /// when DisplayEndText picks a random tip from it.
    /// </summary>
    public static List<string> gameplayTips = new List<string>();
    public static List<string> gameplayTipsWin = new List<string>();

    /// <summary>
    /// This gates the gamepad shortcuts in Update. Start and ShowStats leave it false until the
    /// tally finishes.
    /// </summary>
    public static bool canAdvance = false;

    /// <summary>
    /// These are points per unit. Each counter is multiplied by its weight, scoreSeconds is
    /// multiplied by whole seconds of Timer.totalSeconds, and scoreBoss is added once on victory.
    /// </summary>
    [Header("Scoring")]

    public int scoreNormal;

    public int scoreElite;

    public int scoreItems;

    public int scoreWeapons;

    public int scoreSeconds;

    public int scoreBoss;

    /// <summary>
    /// This is the fade progress for the end card. ShowStats does not reset it; it starts at 0 with
    /// each new instance.
    /// </summary>
    private float alphaCount;

    /// <summary>
    /// Shown after "Killed by:" on a loss that is not caused by running out of time.
    /// </summary>
    public static string lastHitBy;

    /// <summary>
    /// These are the run counters. Start zeroes them, and DisplayEndText reads them for both the
    /// score and the saved high-score breakdown.
    /// </summary>
    public static int enemiesKilledNormal;
    public static int enemiesKilledElite;
    public static int itemsFound;
    public static int weaponsFound;
    public static int totalScore;
    /// <summary>
    /// Loaded from the PlayerPrefs key PlayerHighScore with a default of 0, so the first finished
    /// run with a positive total sets the record.
    /// </summary>
    public static int highScore;

    /// <summary>
    /// ShowStats sets this flag, which chooses the victory scoring, end text, buttons and tip list.
    /// </summary>
    public bool victoryVar;

    public bool outOfTimeVar;

    private void Start()
    {
        // The lists are static, so they are cleared first. Otherwise each scene load would append
        // another copy of every tip.
        gameplayTips.Clear();
        gameplayTipsWin.Clear();
        gameplayTips.Add("You can attack torches on the walls to launch them off the wall. Use this to ignite flammable enemies like Slimes!");
        gameplayTips.Add("Items get more powerful the further out you are from the center, so explore the outskirts of the Labyrinth!");
        gameplayTips.Add("Taking the core at the peak of the Labyrinth will cause a disturbance in the Labyrinth and slowly disintegrate itself from the edges. Watch out!");
        gameplayTips.Add("Luck determines the rate at which you land critical hits. It also increases the chance for enemies to drop items.");
        gameplayTips.Add("Weapon Chambers spawn throughout the Labyrinth that contain new weapons to be discovered!");
        gameplayTips.Add("Ceilings will deal an immense amount of damage towards enemies when they fall on them.");
        gameplayTips.Add("Fiery Essence is an item that will cause enemies to explode upon death. Be cautious using this item on the ceiling.");
        gameplayTips.Add("Wisps will trigger their fire trap early when killed, so stay as far away as you can when killing them.");
        gameplayTips.Add("Every item stacks in the game, with no limit. Check your stats menu to see all of your current abilities and stat boosts!");
        gameplayTips.Add("The frozen status effect is extremely dangerous to obtain, as it heavily decreases your mobility, and prohibits you from attacking.");
        gameplayTips.Add("If you hear an Arachnid preparing to leap, the best way to avoid it is to hide behind a wall; They are very quick with the leap, and can throw you off the Labyrinth with ease.");
        gameplayTips.Add("Activating a certain number of suspcious engravings in the Labryinth walls will awaken a new creature.");
        gameplayTipsWin.Add("If you take a screenshot of this screen, and send it to the developer on Discord, you can get a special role indicating that you completed the game!");

        canAdvance = false;
        endCard.gameObject.SetActive(false);

        enemiesKilledNormal = 0;
        enemiesKilledElite = 0;
        itemsFound = 0;
        weaponsFound = 0;
        totalScore = 0; 
        // Every instance takes its card from the instance on MainControl, so ShowStats, Update and
        // DisplayEndText all work on that one card.
        endCard = GameObject.Find("MainControl").GetComponent<DreamStatistics>().endCard;

        highScore = PlayerPrefs.GetInt("PlayerHighScore", 0);
    }

    public void Update()
    {
        if (endCard.gameObject.activeSelf)
        {
            // Alpha rises by half the unscaled frame time, so the card goes from clear to fully
            // opaque in about two seconds, also once the tally stops time. The fade keeps running
            // until alpha passes 1.
            if (endCard.GetComponent<UnityEngine.UI.Image>().color.a <= 1)
            {
                Color tempCol = endCard.GetComponent<UnityEngine.UI.Image>().color;
                endCard.GetComponent<UnityEngine.UI.Image>().color = new Color(tempCol.r, tempCol.g, tempCol.b, alphaCount);
                alphaCount += Time.unscaledDeltaTime / 2;
            }
        }
        // After the tally, gamepad buttons trigger MainControl button IDs. On a loss, button 0
        // sends 91 and button 1 sends 92. On victory, button 0 sends 93 and button 1 does nothing.
        // These match the "A" and "B" captions written at the end of DisplayEndText.
        if (canAdvance)
        {
            if (Input.GetKeyDown(KeyCode.JoystickButton0))
            {
                if (victoryVar)
                {
                    GameObject.Find("MainControl").GetComponent<MainControl>().ExecuteButtonByID(93);
                }
                else
                {
                    GameObject.Find("MainControl").GetComponent<MainControl>().ExecuteButtonByID(91);
                }
            }
            if (Input.GetKeyDown(KeyCode.JoystickButton1))
            {
                if (!victoryVar)
                {
                    GameObject.Find("MainControl").GetComponent<MainControl>().ExecuteButtonByID(92);
                }
            }
        }
    }

    /// <summary>
    /// Shows the end card with the statistics of the run
    /// </summary>
    public static void ShowStats(bool victory = false, bool outOfTime = false)
    {
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            SceneManager.LoadScene(1);
        }
        // This runs only while the card is hidden, so further calls during the end screen do
        // nothing.
        if (!GameObject.Find("MainControl").GetComponent<DreamStatistics>().endCard.gameObject.activeSelf)
        {
            AudioManagerScript.StopMusic();

            // Every child of Canvas is deactivated to clear the HUD before the card is shown.
            int hudElements = GameObject.Find("Canvas").transform.childCount;

            for (int i = 0; i < hudElements; i++)
            {
                GameObject.Find("Canvas").transform.GetChild(i).gameObject.SetActive(false);
            }

            GameObject.Find("MainControl").GetComponent<DreamStatistics>().victoryVar = victory;
            GameObject.Find("MainControl").GetComponent<DreamStatistics>().outOfTimeVar = outOfTime;

            // End card appear
            GameObject.Find("MainControl").GetComponent<DreamStatistics>().endCard.gameObject.SetActive(true);
            Color tempCol = GameObject.Find("MainControl").GetComponent<DreamStatistics>().endCard.GetComponent<UnityEngine.UI.Image>().color;
            // Alpha starts at 0 here so the fade in Update begins from a clear card.
            GameObject.Find("MainControl").GetComponent<DreamStatistics>().endCard.GetComponent<UnityEngine.UI.Image>().color = new Color(tempCol.r, tempCol.g, tempCol.b, 0);

            if (victory)
            {
                // Only a victory swaps the sprite; a loss keeps the sprite the card already has.
                GameObject.Find("MainControl").GetComponent<DreamStatistics>().endCard.GetComponent<UnityEngine.UI.Image>().sprite = GameObject.Find("MainControl").GetComponent<DreamStatistics>().victorySprite;
            }
            // Both button groups stay hidden until DisplayEndText finishes. The coroutine below is
            // started by its string name, so renaming DisplayEndText requires changing that string
            // too.
            GameObject.Find("MainControl").GetComponent<DreamStatistics>().endCard.transform.Find("Buttons").gameObject.SetActive(false);
            GameObject.Find("MainControl").GetComponent<DreamStatistics>().endCard.transform.Find("ButtonsWin").gameObject.SetActive(false);

            // End tips appear
            GameObject.Find("MainControl").GetComponent<DreamStatistics>().StartCoroutine("DisplayEndText");
        }
    }


    private IEnumerator DisplayEndText()
    {
        string txt = "";

        endCard.transform.Find("EndText").GetComponent<UnityEngine.UI.Text>().text = txt;
        endCard.transform.Find("TipText").GetComponent<UnityEngine.UI.Text>().text = "";

        // Every score part is computed up front from the counters at this moment. On a loss,
        // scoreEB and scoreT stay 0.
        int scoreEN = scoreNormal * enemiesKilledNormal;
        int scoreEE = scoreElite * enemiesKilledElite;
        int scoreI = scoreItems * itemsFound;
        int scoreW = scoreWeapons * weaponsFound;
        int scoreEB = 0;
        int scoreT = 0;

        if (victoryVar)
        {
            scoreEB = scoreBoss;
        }

        // The waits use real time so the sequence keeps running after timeScale is set to 0 below,
        // which freezes gameplay during the tally.
        yield return new WaitForSecondsRealtime(1.5f);
        Time.timeScale = 0;

        if (!victoryVar)
        {
            if (!outOfTimeVar)
            {
                txt += $"Killed by: {lastHitBy}";
            }
            else
            {
                txt += "Time to wake up";
            }
        }
        else
        {
            // Elapsed time is startingTime minus totalSeconds. For example, 125.5 gives 2 minutes,
            // 5 seconds and a fractional part of 50, shown as 02:05.50.
            int minutesElapsed = Mathf.FloorToInt(Timer.startingTime - Timer.totalSeconds) / 60;
            int secondsElapsed = Mathf.FloorToInt(Timer.startingTime - Timer.totalSeconds) % 60;
            int millisecondsElapsed = Mathf.FloorToInt((Timer.startingTime - Timer.totalSeconds - Mathf.FloorToInt(Timer.startingTime - Timer.totalSeconds)) * 100);

            int totalSecondsInt = Mathf.FloorToInt(Timer.startingTime - Timer.totalSeconds);

            // The time score uses the floor of Timer.totalSeconds, not the elapsed time. For
            // example, 300.8 with scoreSeconds 10 gives 3000.
            scoreT = (Mathf.FloorToInt(Timer.totalSeconds)) * scoreSeconds;
            txt += "Completed in: " + minutesElapsed.ToString("00") + ":" + secondsElapsed.ToString("00") + "." + millisecondsElapsed.ToString("00") + $" = {scoreT.ToString("N0")}";
        }
        SetText(txt);

        yield return new WaitForSecondsRealtime(0.5f);

        // On victory the defeated terror counts as one extra foe, both in the shown total and in
        // the saved enemy figure.
        int terrorCount = 0;
        if (victoryVar)
        {
            terrorCount = 1;
        }
        // The weights and counts are shown next to each product, for example "Normal: 100 x 20 =
        // 2,000".
        txt += "\n\nFoes defeated: " + (enemiesKilledNormal + enemiesKilledElite + terrorCount);
        txt += $"\n\tNormal: {scoreNormal} x {enemiesKilledNormal} = {scoreEN.ToString("N0")}";
        txt += $"\n\tElite: {scoreElite} x {enemiesKilledElite} = {scoreEE.ToString("N0")}";
        if (victoryVar)
        {
            txt += $"\n\tTerror: {scoreEB}";
        }
        SetText(txt);

        yield return new WaitForSecondsRealtime(0.5f);
        txt += $"\nItems Found: {scoreItems} x {itemsFound} = {scoreI.ToString("N0")}";
        SetText(txt);

        yield return new WaitForSecondsRealtime(0.5f);
        txt += $"\nWeapons Found: {scoreWeapons} x {weaponsFound} = {scoreW.ToString("N0")}";
        SetText(txt);

        yield return new WaitForSecondsRealtime(1.5f);
        // A loss gets two newlines and a victory one before the total. Outside console use, one
        // more newline is added.
        if (!victoryVar)
        {
            txt += "\n\n";
        }
        else
        {
            txt += "\n";
        }
        if (!MainControl.consoleUsage)
        {
            txt += "\n";
        }
        // For example, 20 normal foes at weight 100 and 2 elite foes at weight 500, with nothing
        // else, give 2,000 + 1,000 = 3,000.
        int tot = scoreEN + scoreEE + scoreI + scoreW + scoreEB + scoreT;
        txt += $"Total Score: {tot.ToString("N0")}";

        Timer.Lose();

        // High scores are saved only outside console use. A new record stores the total with its
        // breakdown and beeps at pitch 1.2; otherwise the beep uses pitch 0.8.
        if (!MainControl.consoleUsage)
        {
            if (tot > highScore)
            {
                // The saved time is elapsed whole seconds, unlike the time score, which uses
                // Timer.totalSeconds.
                int finalSeconds = Mathf.FloorToInt(Timer.startingTime - Timer.totalSeconds);
                PlayerPrefs.SetInt("PlayerHighScore", tot);
                PlayerPrefs.SetInt("PlayerHighScoreEnemies", enemiesKilledNormal + enemiesKilledElite + terrorCount);
                PlayerPrefs.SetInt("PlayerHighScoreEnemiesElite", enemiesKilledElite);
                PlayerPrefs.SetInt("PlayerHighScoreItems", itemsFound);
                PlayerPrefs.SetInt("PlayerHighScoreWeapons", weaponsFound);
                PlayerPrefs.SetInt("PlayerHighScoreTime", finalSeconds);

                if (victoryVar)
                {
                    PlayerPrefs.SetInt("PlayerHighScoreDefeatedTerror", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("PlayerHighScoreDefeatedTerror", 0);
                }
                txt += " (New Highscore!)";
                SetText(txt, 1.2f);
            }
            else
            {
                SetText(txt, 0.8f);
            }
        }
        else
        {
            // No space is added before this suffix, so it follows the number directly.
            txt += "(Developer Console)";
            SetText(txt, 0.5f);
        }

        // Status effects are cured on every object tagged Enemy that yields an Enemy script.
        foreach (GameObject foe in (GameObject.FindGameObjectsWithTag("Enemy")))
        {
            Enemy foeScript = Enemy.GetEnemyScript(foe.GetComponent<Collider>());
            if (foeScript != null)
            {
                foeScript.CureStatusEffect();
            }
        }

        // After another 1.5 s of real time, gameplay time resumes and the cursor is freed unless
        // the gamepad scheme is active.
        yield return new WaitForSecondsRealtime(1.5f);
        Time.timeScale = 1;
        if (ControlScheme.scheme != Controls.controller)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        // From here on, Update accepts the gamepad shortcuts.
        canAdvance = true;

        if (!victoryVar)
        {
            endCard.transform.Find("Buttons").gameObject.SetActive(true);

            // With a gamepad, the button captions are rewritten to name the pad buttons that
            // Update listens for.
            if (ControlScheme.scheme == Controls.controller)
            {
                endCard.transform.Find("Buttons").Find("RealWorld").GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "\"A\" to wake up";
                endCard.transform.Find("Buttons").Find("Restart").GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "\"B\" to restart";
            }
        }
        else
        {
            endCard.transform.Find("ButtonsWin").gameObject.SetActive(true);
            if (ControlScheme.scheme == Controls.controller)
            {
                endCard.transform.Find("ButtonsWin").Find("Proceed").GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "\"A\" to proceed";
            }
        }

        if (!victoryVar)
        {
            // Random.Range with ints excludes the upper bound, so with 12 tips the index runs from
            // 0 to 11.
            endCard.transform.Find("TipText").GetComponent<UnityEngine.UI.Text>().text = "Tip: " + gameplayTips[Random.Range(0, gameplayTips.Count)];
        }
        else
        {
            endCard.transform.Find("TipText").GetComponent<UnityEngine.UI.Text>().text = "Tip: " + gameplayTipsWin[Random.Range(0, gameplayTipsWin.Count)];
        }
        yield return null;
    }

    private void SetText(string txt, float pitch = 1)
    {
        // Each call replaces the whole text, so callers pass the accumulated string. The pitch
        // defaults to 1, and the final line uses it to mark a record or console run.
        AudioManagerScript.PlaySound(textBeep, 1, pitch);

        endCard.transform.Find("EndText").GetComponent<UnityEngine.UI.Text>().text = txt;
    }
}
