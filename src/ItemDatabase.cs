/*
 * Builds the item catalogue in code and holds the player's per-item stack counts and inventory
 * slot contents. CreateItems rebuilds the master list, numbering each item by its insertion order.
 * It then sizes itemStacks and inventory to match and sorts the items into per-tier lists. Because
 * of ExecuteInEditMode it also runs in the editor. AddItemToPlayer records a pickup: it raises the
 * stack count, puts the id in the first matching or empty inventory slot, selects that slot on
 * MainControl and runs the item's effect on the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class ItemDatabase : MonoBehaviour
{
    /// <summary>
    /// An item's index here equals its itemid, and that id also indexes itemStacks.
    /// </summary>
    public List<Item> items = new List<Item>();

    /// <summary>
    /// Copies held per item id; every rebuild replaces the array, which zeroes all counts.
    /// </summary>
    public int[] itemStacks = new int[1];
    /// <summary>
    /// Item id per inventory slot, with -1 meaning empty. It is sized to the catalogue length, but
    /// AddItemToPlayer scans only as many slots as MainControl has inventory boxes.
    /// </summary>
    public int[] inventory = new int[1];

    public List<Item> itemsCommon = new List<Item>();
    public List<Item> itemsUncommon = new List<Item>();
    public List<Item> itemsRare = new List<Item>();
    public List<Item> itemsUnique = new List<Item>();
    public List<Item> itemsExtraOrdinary = new List<Item>();

    /// <summary>
    /// Ids passed to RemoveItems; those items still remain in items and in the tier lists.
    /// </summary>
    public List<int> NoFindItemList = new List<int>();

    /// <summary>
    /// Start calls CreateItems again, which resets the stacks and the inventory a second time.
    /// </summary>
    void Awake()
    {
        CreateItems();
    }

    // Use this for initialization
    void Start()
    {
        CreateItems();
    }

    // Update is called once per frame
    void Update()
    {
        // Outside play mode this holds on every editor update, so the catalogue is rebuilt each
        // time; during play it rebuilds only if items is empty.
        if (items.Count <= 0 || !Application.isPlaying)
        {
            CreateItems();
        }
    }

    /// <summary>
    /// Entries are added in a fixed order, and that order defines the ids. Inserting an entry
    /// mid-list shifts every later id, including the ids that RemoveItems refers to.
    /// </summary>
    void CreateItems()
    {
        items = new List<Item>();
        itemsCommon.Clear();
        itemsUncommon.Clear();
        itemsRare.Clear();
        itemsUnique.Clear();
        itemsExtraOrdinary.Clear();
        NoFindItemList.Clear();
        // These are positions in the NewItem sequence below, where 0 is the first entry.
        RemoveItems(new int[] { 2, 3, 4, 8, 10, 11, 15, 18, 19, 24, 25, 31, 32, 33 });
        // Entries that pass no tier default to Common.
        NewItem("Blessed Artery", "Increases Max Life by 5%.");
        NewItem("Knights' Booklet", "Increases your Attack stat by 5%.");
        NewItem("Jelly Coating", "Increases your Defense stat by 5%.");
        NewItem("Relentless Core of the Labyrinth", "Adds 1 more hit to your combo.", Item.tiers.Rare);
        NewItem("The Man, The Myth, The Legend, John Cena Himself", "Blasts the John Cena Theme whenever you kill an enemy.\n*VOLUME WARNING*", Item.tiers.Unique);
        NewItem("Rabbits' Foot", "Increases your Luck stat by 3%.");
        NewItem("Broken Fang", "Each hit you land has a 10% chance to heal you 10% of the damage you dealt.", Item.tiers.Rare);
        NewItem("Vulture Brain", "Feast on corpses of certain organisms to recover health. Feasting substitutes normal means of \"killing\".", Item.tiers.Unique);
        NewItem("Gauntlet", "Improves knockback by 5%.", Item.tiers.Uncommon);
        NewItem("Echo Barrier", "When you take damage, you gain a 5% chance to reflect damage back to the enemy.", Item.tiers.Uncommon);
        NewItem("Whatever the hell name I can give this", "Increases your attack stat by 5000%.", Item.tiers.Unique);
        NewItem("Golem Fragment", "Attack increases by 15%; Defense increases by 15%; Speed decreases by 15%", Item.tiers.Rare);
        NewItem("Fiery Essence", "Defeated enemies will explode dealing damage to nearby foes and destroying nearby environment. Each additional Fiery Essence will improve the effectiveness of the explosion.", Item.tiers.Unique);
        NewItem("Scarf", "Increases your attack speed by 3%.", Item.tiers.Uncommon);
        NewItem("Boots", "Increases your movement speed by 5%.");
        NewItem("Secret", "Hello friend. Thanks for playing around with the dev console.\n In fact, just for that, type in \"JokesAndPuns\" in the console.", Item.tiers.Rare);
        NewItem("Lifeblood", "Improves all base stats by 5%.", Item.tiers.Unique);
        NewItem("Purity", "Regenerates 1% of your life every 10 seconds.", Item.tiers.Uncommon);
        NewItem("Wisp Vision", "Allows you to see in the eyes of a Wisp. Walls become slightly transparent when you walk up to them.", Item.tiers.Rare);
        NewItem("Ancient Dust", "Increases your jump height by 5%.", Item.tiers.Uncommon);
        NewItem("Angelic Core of the Labyrinth", "One of a kind.\nGrants a 30% boost to your max life, and heals you for 2% of your health every 3 seconds.", Item.tiers.ExtraOrdinary);
        NewItem("Demonic Core of the Labyrinth", "One of a kind.\nGrants a 30% boost to your attack stat, and a 10% boost to your attack speed.", Item.tiers.ExtraOrdinary);
        NewItem("Accursed Core of the Labyrinth", "One of a kind.\nYou lose 1% of your health per second, but every base stat is boosted by 25%.", Item.tiers.ExtraOrdinary);
        NewItem("Paw of the Behemoth", "Increases knockback by 15% and increases your attack by 5%", Item.tiers.Rare);
        NewItem("Infinity Gauntlet", "Wipes out half the f**kin' labyrinth");
        NewItem("nothing", "Wake up", Item.tiers.ExtraOrdinary);
        NewItem("Ancient Amulet", "Whenever you acquire a new weapon, you acquire a 3% boost to your attack stat.", Item.tiers.Uncommon);
        NewItem("Emerald Ring", "Increases luck by 10%", Item.tiers.Uncommon);
        NewItem("Magical Lamp", "Additional jump midair.", Item.tiers.Rare);
        NewItem("Spiked Boots", "Gain the ability to deal damage by jumping onto enemies. The damage increases with the more Spiked Boots you possess.", Item.tiers.Unique);
        NewItem("Unstable Aura", "Upon striking an enemy, unleash aura towards every enemy around you for 5% of the damage dealt.", Item.tiers.Unique);
        NewItem("Tom's Hat", "Cosplay as Trolley Tom. Movement speed and Defense increases by 200%. You can't NOT move, and you instantly destroy any enemies and stuctures you run into, and your voice is also slightly different.", Item.tiers.Unique);
        NewItem("Spider Egg", "Spiders are born from defeated enemies.", Item.tiers.Rare);
        NewItem("Shadow Essence", "Decreases defense by 40%; Grow stronger with each kill.", Item.tiers.ExtraOrdinary);



        // New arrays start all stack counts at zero; the loop then marks each slot empty and fills
        // the tier lists.
        itemStacks = new int[items.Count];
        inventory = new int[items.Count];
        for (int i = 0; i < items.Count; i++)
        {

            inventory[i] = -1;

            switch (items[i].tier)
            {
                case Item.tiers.Common:
                    itemsCommon.Add(items[i]);
                    break;
                case Item.tiers.Uncommon:
                    itemsUncommon.Add(items[i]);
                    break;
                case Item.tiers.Rare:
                    itemsRare.Add(items[i]);
                    break;
                case Item.tiers.Unique:
                    itemsUnique.Add(items[i]);
                    break;
                case Item.tiers.ExtraOrdinary:
                    // The match is by exact name, so these two ExtraOrdinary items stay out of the
                    // tier pool but keep their place and id in items. Renaming either one would
                    // let it into the pool.
                    if (items[i].name != "nothing" && items[i].name != "Shadow Essence")
                        itemsExtraOrdinary.Add(items[i]);
                    break;
            }
        }
    }

    /// <summary>
    /// The id is the list length before the add, so the first item gets 0, the second 1, and so on.
    /// </summary>
    void NewItem(string name, string description, Item.tiers tier = Item.tiers.Common)
    {
        Item newItem = new Item(name, description, tier);
        newItem.itemid = items.Count;
        items.Add(newItem);
    }

    void RemoveItems(int[] allInts)
    {
        foreach (int i in allInts)
        {
            NoFindItemList.Add(i);
        }
    }

    /// <summary>
    /// itemID must be a valid index into itemStacks, and objects named MainControl and Player must
    /// exist with these components for the lookups to succeed.
    /// </summary>
    public void AddItemToPlayer(int itemID)
    {
        MainControl mainControl = GameObject.Find("MainControl").GetComponent<MainControl>();
        itemStacks[itemID] += 1;

        int newSlot = 0;
        // Slots are checked in order. Example: with inventory [5, -1, …], picking id 5 selects
        // slot 0, and picking id 7 puts it in slot 1. If every scanned slot holds another item,
        // nothing is placed or selected, but the stack count and effect still apply.
        for (int inventories = 0; inventories < mainControl.InventoryBoxList.Count; inventories++)
        {
            if (inventory[inventories] == itemID)
            {
                mainControl.controllerBoxSelected = inventories;
                break;
            }
            else if (inventory[inventories] == -1)
            {
                newSlot = inventories;
                inventory[newSlot] = itemID;
                // Keeps the UI box's id in step with the inventory array.
                mainControl.InventoryBoxList[newSlot].GetComponent<InventoryBox>().boxItemID = itemID;
                mainControl.controllerBoxSelected = newSlot;
                break;
            }
        }
        // The effect runs on every pickup, repeats included, and the found counter rises each
        // time.
        GameObject.Find("Player").GetComponent<PlayerItemManager>().ExecuteItemByID(itemID);
        DreamStatistics.itemsFound++;
    }
}
