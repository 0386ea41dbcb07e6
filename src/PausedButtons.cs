/*
 * Drives a pause-menu button's hover feedback, acting only under the controller scheme. Entering
 * restores the button's ID, records it on MainControl as the selected index, shows the shared
 * selector and plays a sound; leaving hides that selector.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PausedButtons : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    private buttonFunctions buttonFunction;
    public int buttonID;
    public AudioClip moveSelectionSound;
    private int startingID;
    private MainControl main;

    void Start()
    {
        main = GameObject.Find("MainControl").GetComponent<MainControl>();

        // Copied here so OnPointerEnter can reset the public buttonID to its starting value.
        startingID = buttonID;
    }

    public void OnPointerEnter(PointerEventData pointer)
    {
        if (ControlScheme.scheme == Controls.controller)
        {
            buttonID = startingID;
            // Stored zero-based, so a button with ID 3 selects index 2.
            main.buttonIDSelectedGlobal = buttonID - 1;
            main.controllerSelectorPauseMenu.SetActive(true);

            AudioManagerScript.PlaySound(moveSelectionSound, 1f, 1f);
        }

    }
    public void OnPointerExit(PointerEventData pointer)
    {
        if (ControlScheme.scheme == Controls.controller)
        {
            main.controllerSelectorPauseMenu.SetActive(false);
        }

    }
    public void OnPointerClick(PointerEventData pointer)
    {
        if (ControlScheme.scheme == Controls.controller)
        {
        }

    }
}
