/*
 * Data record for a collectible with name, description and rarity tier; the constructor leaves
 * itemid at 0, so ItemDatabase.NewItem assigns it.
 */
using UnityEngine;

public class Item
{
    public string name;
    public string description;
    public tiers tier;
    public int itemid;

    public Item(string newName, string newDescription, tiers newTier)
    {
        name = newName;
        description = newDescription;
        tier = newTier;
    }

    public enum tiers
    {
        Common,
        Uncommon,
        Rare,
        Unique,
        ExtraOrdinary
    }
}
