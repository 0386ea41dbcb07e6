using UnityEngine;

/// <summary>
/// Marks the title scene's camera. ControlScheme looks it up to tell that the title screen is
/// showing; it has no members of its own.
/// </summary>
public class TitleCameraScript : MonoBehaviour
{
}
