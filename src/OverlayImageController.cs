/*
 * Each frame, steps the alpha of this object's black Image up while FadeToBlack is set and down
 * otherwise, clamped to 0–1.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverlayImageController : MonoBehaviour
{
    private Image img;
    public bool FadeToBlack;
    public float alphaCounter;

    void Start()
    {
        img = this.GetComponent<Image>();
        img.color = new Color(0, 0, 0, alphaCounter);
    }

    void Update()
    {
        if (FadeToBlack)
            alphaCounter += .025f;
        else
            alphaCounter -= .025f;

        // The cap of 1.5 is above full opacity (1), so from 1.5 it takes 20 steps of 0.025 to fall
        // back to 1.
        alphaCounter = Mathf.Clamp(alphaCounter, 0, 1.5f);
        img.color = new Color(0, 0, 0, alphaCounter);
    }
}
