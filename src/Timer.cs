using UnityEngine.UI;
using UnityEngine;

public class Timer : MonoBehaviour
{
    public Text timerText;
    [HideInInspector] public static float startingTime;
    public static float totalSeconds;
    private bool showedNotification = false;

    private MainControl mc;
    private PossibleRooms mapOptions;
    public static bool keepCounting;

    void Start()
    {
        // Each scene load resets to 1200 seconds, which shows as 20:00.00.
        startingTime = 1200f;
        keepCounting = true;
        totalSeconds = startingTime;
        // Throws here if no object named MainControl exists in the scene.
        mc = GameObject.Find("MainControl").GetComponent<MainControl>();
    }

    void Update()
    {
        //decreasing the total seconds for each frame that occurs
        if (GenerateMap.haltAllGeneration == true && keepCounting == true) 
        {
            totalSeconds -= Time.deltaTime;
            timerText.color = Color.white;
        }

        //assigning relevant variables to their own float domains
        float minutes = Mathf.FloorToInt(totalSeconds / 60);
        // For 125.47 seconds this gives 02:05.47.
        float seconds = Mathf.FloorToInt(totalSeconds % 60);
        float milliseconds = Mathf.FloorToInt((totalSeconds - Mathf.FloorToInt(totalSeconds)) * 100);

        //inputting them into the text
        string text = "Waking up in " + minutes.ToString("00") + ":" + seconds.ToString("00") + "." + milliseconds.ToString("00");
        timerText.text = text;

        //making the timer give players the sense that they are close to time running out
        if (keepCounting == true && totalSeconds <= 180f) 
        {
            timerText.color = Color.red;

            if (showedNotification == false)
            {
                mc.InitiateNotification("C A U T I O N", "You are waking up soon.", true);
                showedNotification = true;
            }
        }
        else 
        {
            // Clearing the flag lets the caution show again if time drops below 180 later.
            showedNotification = false;
        }

        //When the timer gets to 0, activate ability.
        if (totalSeconds <= 0f) 
        {
            mc.InitiateNotification("Time to wake up...", string.Empty, true);
            PlayerSpecialAbilities.WakeUp();
            timerText.text = string.Empty;
        }

    }

    //activating completion on the timer
    public static void Completion() 
    {
        GameObject.Find("MainControl").GetComponent<Timer>().timerText.color = Color.green;
        keepCounting = false;
    }

    //activating player loss on the timer
    public static void Lose()
    {
        GameObject.Find("MainControl").GetComponent<Timer>().timerText.color = Color.red;
        keepCounting = false;
    }

}
