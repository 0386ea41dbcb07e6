using UnityEngine;
//note to self, types vs onMenu are used to find exactly what this button does 
//and where this button is. The ID needs to be used in a switch in order to do
//what this is programmed to do.
public class menuButton 
{
    public string buttonText;
    public string buttonSubtext;
    public buttonTypes type;
    public menuOccupy onMenu;
    /// <summary>
    /// Used in a switch together with type and onMenu to decide what the button does.
    /// </summary>
    public int functionalityID;
    

    public enum buttonTypes
    {
        singleAction, toggle, slider, multipleOptions, keyBind
    }

    public enum menuOccupy
    {
        titleMenu, pauseMenu, options, quitConfirmation, visuals, controls, audio, 
        /// <summary>
        /// numberOfRealTypes counts the menus before it and is not itself a menu.
        /// </summary>
        scoringSystemWin, scoringSystemLose, controls2, supportDevelopment, numberOfRealTypes
    }

    public menuButton(menuOccupy partOf, string maintext, string subText, 
        buttonTypes newType, int idPassedIn, Object[] allImportantValues)
    {
        buttonText = maintext;
        buttonSubtext = subText;
        type = newType;
        onMenu = partOf;
        functionalityID = idPassedIn;
    }
}
