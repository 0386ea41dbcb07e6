/*
 * Animates a loading caption by stepping through four strings with growing trailing dots every
 * quarter second. Once GenerateMap.haltAllGeneration is true, it hides the caption and the sibling
 * image named "Loading".
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneratingText : MonoBehaviour
{
    private Image img;
    private Text text;
    private PossibleRooms mainGeneration;
    private float counter;
    private int textCounter;
    private string[] texts = new string[4];

    private void Start()
    {
        img = transform.parent.Find("Loading").GetComponent<Image>();

        text = GetComponent<Text>();

        texts[0] = "Falling asleep";
        texts[1] = "Falling asleep.";
        texts[2] = "Falling asleep..";
        texts[3] = "Falling asleep...";
    }

    private void Update()
    {
        // The counter rises at twice real time, so 0.5 is reached after 0.25 s. Once generation
        // halts the counter is never reset, so the hide branch runs on every later frame.
        counter += Time.deltaTime * 2;
        if (counter >= .5f)
        {
            if (!GenerateMap.haltAllGeneration)
            {
                counter = 0;
                textCounter += 1;
                if (textCounter == texts.Length)
                    textCounter = 0;

                text.text = texts[textCounter];
            }
            else
            {
                img.gameObject.SetActive(false);
                text.gameObject.SetActive(false);
            }
        }
    }
}
