using UnityEngine;

/// <summary>
/// This object is attached to the "button groups" - the overarching object that'll group
/// the possible choices for multiple option buttons.
/// </summary>
public class buttonValues : MonoBehaviour
{ 
    public menuButton.buttonTypes type;

    public menuButton.menuOccupy menu;

    public string maintext;

    public string subText;




    /// <summary>
    /// Order, default keys and axes used when setting up key binding buttons.
    /// </summary>
    [Header("Possibly very helpful shit")]
    public int buttonOrderID;
    
    public KeyCode defaultKey;
    
    public KeyCode defaultKeyAlt;

    public string defaultAxis;

    public string defaultAxisAlt;




    /// <summary>
    /// multipleOptionChoice is the chosen index into multipleOptionChoices.
    /// </summary>
    [Header("Multiple Options")]
    public string[] multipleOptionChoices;
    public int multipleOptionChoice;

}
