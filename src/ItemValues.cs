/*
 * Spawns the paired item's visual as a child of this object. It uses the item's own prefab one
 * unit lower, or DefaultVisual at this position when that entry is null; ItemVisuals needs an
 * entry at ItemID.
 */
using UnityEngine;

public class ItemValues : MonoBehaviour
{
    [Tooltip("The ID of the item to pair with")]
    public int ItemID;
    public GameObject DefaultVisual;
    public Sprite DefaultSprite;
    public GameObject[] ItemVisuals;
    public Sprite[] ItemSprites;
    private MeshFilter MeshFilter;

    void Start()
    {
        if (ItemVisuals[ItemID] != null)
            Instantiate(ItemVisuals[ItemID], transform.position + new Vector3(0, -1, 0), Quaternion.identity, transform);
        else
            Instantiate(DefaultVisual, transform.position, Quaternion.identity, transform);
    }
}
