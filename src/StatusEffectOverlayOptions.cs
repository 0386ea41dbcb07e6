/*
 * Keeps five status-effect materials assigned in the Inspector and swaps this object's renderer
 * material to whichever one a caller passes.
 */
using UnityEngine;

public class StatusEffectOverlayOptions : MonoBehaviour
{
    public Material poisonMaterial;
    public Material burnMaterial;
    public Material frozenSlowMaterial;
    public Material webbedMaterial;
    public Material shadowedMaterial;

    private Renderer rend;
    // Start is called before the first frame update
    private void Start()
    {
        // ChangeMaterial needs this lookup from Start to have run first.
        rend = GetComponent<Renderer>();
    }

    public void ChangeMaterial(Material mat)
    {
        rend.material = mat;
    }

}
