using UnityEngine.SceneManagement;
using UnityEngine;


public class ResetScene : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R) && !MainControl.consoleOpen)
        {
            // Reloading by name restarts the scene that is open now, whichever it is.
            Scene scene = SceneManager.GetActiveScene(); //Reference to the active scene.
            SceneManager.LoadScene(scene.name); //Load the active scene.
            WeaponDatabase.weaponIdEquipped = -1;
        }

    }
}
