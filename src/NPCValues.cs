/*
 * Stores per-NPC Inspector data: an integer and a display name.
 */
using UnityEngine;

public class NPCValues : MonoBehaviour
{
    [Tooltip("This will help define what NPC should have what conversation")]
    public int npcValue;

    /// <summary>
    /// Hides the inherited Object.name when read through an NPCValues reference.
    /// </summary>
    [Tooltip("Interaction Name")]
    public string name = "NPC";

}
