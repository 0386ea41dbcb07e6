using UnityEngine;

/// <summary>
/// Pause-screen component with no behaviour yet.
/// </summary>
public class PausedUI : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
