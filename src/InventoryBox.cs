using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One of the inventory boxes that MainControl adds at run time. Holds the id of the item shown in
/// the box and its "xN" label, and shows the item's tooltip in the inventory's "TooltipParent".
/// </summary>
public class InventoryBox : MonoBehaviour, IPointerEnterHandler
{
    public int boxItemID = -1; // -1 = empty
    public Text childTextQuantity;

    void Awake()
    {
        // The box is added at run time, so it finds its own label: the first child with a Text.
        for (int i = 0; i < transform.childCount && childTextQuantity == null; i++)
        {
            childTextQuantity = transform.GetChild(i).GetComponent<Text>();
        }
    }

    /// <summary>
    /// Moves the inventory's "TooltipParent" onto this box and fills its first Text with the item's
    /// name and its second with the description. An empty box sends the tooltip away instead.
    /// </summary>
    public void DisplayHelpBox()
    {
        Transform tooltip = transform.parent.Find("TooltipParent");
        if (boxItemID == -1)
        {
            tooltip.localPosition = new Vector3(99999, 99999, 99999);
            return;
        }
        Item item = GameObject.Find("MainControl").GetComponent<ItemDatabase>().items[boxItemID];
        Text[] texts = tooltip.GetComponentsInChildren<Text>();
        if (texts.Length > 1)
        {
            texts[0].text = item.name;
            texts[1].text = item.description;
        }
        tooltip.localPosition = transform.localPosition;
        // Last sibling, so the tooltip draws above every box.
        tooltip.SetSiblingIndex(tooltip.parent.childCount - 1);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // With a gamepad the selector shows the tooltip (MainControl.MoveControllerSelector).
        if (ControlScheme.scheme == Controls.keyboard)
        {
            DisplayHelpBox();
        }
    }
}
