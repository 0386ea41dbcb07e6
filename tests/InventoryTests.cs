using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Dreamer;

// Looking at and taking items, the inventory and the stat board in the Town (scene 1; a weapon's
// inspect box in the dream), with items placed the way the game drops them (MainControl.item,
// renamed "Item") or given by ItemDatabase.AddItemToPlayer. The player starts at (0, 1, 0) facing
// +z with the camera at y = 2.
public class InventoryTests
{
    const int Boots = 14, MagicalLamp = 28;

    static GameObject DropItem(int id, Vector3 at)
    {
        GameObject item = Object.Instantiate(Object.FindObjectOfType<MainControl>().item, at, Quaternion.identity);
        item.GetComponent<ItemValues>().ItemID = id;
        item.name = "Item";
        return item;
    }

    // Looking at an item shows the prompt and fills the inspect box; looking away clears both.
    [Fact]
    public void LookingAtAnItemShowsThePromptAndTheInspectBox()
    {
        var host = new GameHost(1);
        host.Start(1);
        DropItem(Boots, new Vector3(0f, 2f, 3f));
        Animator inspect = GameHost.FindByName("InspectBox").GetComponent<Animator>();

        Animator crosshair = GameHost.FindByName("Cursor").GetComponent<Animator>();

        host.Run("wait 1");
        Assert.Equal("'E' to interact with Item", Shown("InteractText"));
        Assert.True(crosshair.GetBool("Enabled"));
        Assert.True(inspect.GetBool("Interact"));
        Assert.Equal("Boots", Shown("Inspect Name"));
        Assert.Equal("Increases your movement speed by 5%.", Shown("Inspect Description"));

        host.Run("axis Mouse_X 10 4");
        Assert.Equal("", Shown("InteractText"));
        Assert.False(crosshair.GetBool("Enabled"));
        Assert.False(inspect.GetBool("Interact"));
    }

    // The weapon branch: with a sword equipped, the inspect box of a hammer's pickup (the
    // dream's own, from its weapon rack) marks each of its stats lime where higher and red where
    // lower, and the prompt offers a swap.
    [Fact]
    public void InspectBoxComparesAWeaponWithTheEquippedOne()
    {
        var host = Dream();
        Console(host, "GiveWeapon 0");
        GameObject hammer = Map.weaponSpawn.GetComponent<WeaponRack>().tierOneWeapons[1];
        Object.Instantiate(hammer, PlayerScript.cam.transform.position + Vector3.forward * 3f, Quaternion.identity);

        host.Run("wait 2");

        Assert.Equal("'E' to replace your weapon", Shown("InteractText"));
        Assert.Equal("Iron Hammer", Shown("Inspect Name"));
        Assert.Equal("Type: Hammer\n\nCombo: <color=red>2</color>\nDamage: <color=lime>18</color>\n"
            + "Knockback: <color=lime>25</color>\nReach: <color=red>5</color>", Shown("Inspect Description"));
    }

    // E on an item puts it in the first box with "x1", shows the notification, applies its
    // effect (Boots: +5% speed) to the stats on the HUD and counts it for the dream's tally.
    [Fact]
    public void PickingUpAnItemFillsABoxAndAppliesIt()
    {
        var host = new GameHost(1);
        host.Start(1);
        GameObject item = DropItem(Boots, new Vector3(0f, 2f, 3f));
        host.Run("wait 1");

        host.Run("key E");
        host.Run("wait 1");

        Assert.True(item == null);
        InventoryBox box = GameHost.FindByName("Inventory Box 0:0").GetComponent<InventoryBox>();
        Assert.Equal(Boots, box.boxItemID);
        Assert.Equal("x1", box.childTextQuantity.text);
        Assert.Equal("Item 14", box.GetComponent<Image>().sprite.name);
        Assert.Equal("-Acquired 'Boots'-", Shown("Notification"));
        Assert.Equal("Increases your movement speed by 5%.", Shown("Tooltip"));
        Assert.Equal(5, GameHost.FindByName("Player").GetComponent<PlayerStats>().bonus[5]);
        Assert.Contains("Speed: 1.79 m/s", Shown("Text"));
        Assert.Equal("-Items-\n(0%)\n(0%)\n(0%)\n(5%)\n(0%)", Shown("Text Percents"));
        Assert.Equal(1, DreamStatistics.itemsFound);
        host.Run("key W 30");
        host.Run("wait 1");
        Assert.Equal(6.3f, GameHost.FindByName("Player").transform.position.z, 1);
    }

    // The rules: a second copy adds to the same box (x2) and applies again; another item
    // takes the next box; an ability item lists its ability on the HUD with the stacked value.
    [Fact]
    public void SameItemStacksInItsBoxAndAnotherTakesTheNext()
    {
        var host = new GameHost(1);
        host.Start(1);
        DropItem(MagicalLamp, new Vector3(0f, 2f, 3f));
        host.Run("wait 1");
        host.Run("key E");
        DropItem(MagicalLamp, new Vector3(0f, 2f, 3f));
        host.Run("wait 1");
        host.Run("key E");
        DropItem(Boots, new Vector3(0f, 2f, 3f));
        host.Run("wait 1");
        host.Run("key E");
        host.Run("wait 5");

        InventoryBox first = GameHost.FindByName("Inventory Box 0:0").GetComponent<InventoryBox>();
        InventoryBox second = GameHost.FindByName("Inventory Box 0:1").GetComponent<InventoryBox>();
        Assert.Equal(MagicalLamp, first.boxItemID);
        Assert.Equal("x2", first.childTextQuantity.text);
        Assert.Equal(Boots, second.boxItemID);
        Assert.Equal("x1", second.childTextQuantity.text);
        Assert.Equal(-1, GameHost.FindByName("Inventory Box 0:2").GetComponent<InventoryBox>().boxItemID);
        Assert.Equal(2, GameHost.FindByName("Player").GetComponent<PlayerStats>().extJumps);
        Assert.Contains(">+2 midair jumps", Shown("Ability Text"));
        Assert.Equal(3, DreamStatistics.itemsFound);
    }

    // Q opens the inventory and stops time; hovering a filled box shows its tooltip on it,
    // hovering an empty one sends it away; Q closes the inventory again.
    [Fact]
    public void QOpensTheInventoryAndHoverShowsTheTooltip()
    {
        var host = new GameHost(1);
        host.Start(1);
        Object.FindObjectOfType<ItemDatabase>().AddItemToPlayer(Boots);

        host.Run("key Q");
        Assert.True(MainControl.inventoryOpen);
        Assert.Equal(0f, Time.timeScale);
        host.Run("hover Inventory_Box_0:0");

        Assert.Equal("Boots", Shown("Tooltip Name"));
        Assert.Equal("Increases your movement speed by 5%.", Shown("Tooltip Description"));
        Assert.Equal(GameHost.FindByName("Inventory Box 0:0").transform.localPosition,
            GameHost.FindByName("TooltipParent").transform.localPosition);
        host.Run("hover Inventory_Box_0:1");
        Assert.Equal(99999f, GameHost.FindByName("TooltipParent").transform.localPosition.x);
        host.Run("key Q");
        Assert.False(MainControl.inventoryOpen);
        Assert.Equal(1f, Time.timeScale);
    }

    // With a gamepad: B opens the inventory with the selector on the box of the last item
    // taken and its tooltip; the d-pad moves it box by box, and a move off the grid is dropped.
    [Fact]
    public void GamepadSelectorMovesOverTheBoxes()
    {
        var host = new GameHost(1);
        host.Start(1);
        ItemDatabase idb = Object.FindObjectOfType<ItemDatabase>();
        idb.AddItemToPlayer(Boots);
        idb.AddItemToPlayer(MagicalLamp);
        MainControl mc = Object.FindObjectOfType<MainControl>();
        Transform selector = GameHost.FindByName("ControllerSelector").transform;
        Input.SetJoystickNames(new[] { "Xbox Wireless Controller" });
        host.Run("key JoystickButton0");
        Assert.Equal(Controls.controller, ControlScheme.scheme);

        host.Run("key Joystick1Button1");
        host.Run("wait 1");
        Assert.True(MainControl.inventoryOpen);
        Assert.True(selector.gameObject.activeInHierarchy);
        Assert.Equal(1, mc.controllerBoxSelected);
        Assert.Equal("Magical Lamp", Shown("Tooltip Name"));
        host.Run("axis DpadHorizontal -1 2");
        Assert.Equal(0, mc.controllerBoxSelected);
        Assert.Equal("Boots", Shown("Tooltip Name"));
        Assert.Equal(GameHost.FindByName("Inventory Box 0:0").transform.localPosition + new Vector3(160f, -135f, 0f),
            selector.localPosition);
        host.Run("axis DpadVertical 1 2");
        Assert.Equal(0, mc.controllerBoxSelected);
    }

    // The rules between the inventory and the stat board: the stat board keeps Q from opening the
    // inventory and the open inventory keeps Tab from the stat board; talking to someone closes the
    // inventory and starts time again.
    [Fact]
    public void InventoryAndStatBoardExcludeEachOther()
    {
        var host = new GameHost(1);
        host.Start(1);
        MainControl mc = Object.FindObjectOfType<MainControl>();
        host.Run("key W 30");

        host.Run("key Tab");
        host.Run("key Q");
        Assert.False(MainControl.inventoryOpen);
        host.Run("key Tab");
        host.Run("key Q");
        host.Run("key Tab");
        Assert.True(MainControl.inventoryOpen);
        Assert.False(mc.toggleStats);

        host.Run("key E");
        Assert.True(mc.inConversation);
        Assert.False(MainControl.inventoryOpen);
        Assert.Equal(1f, Time.timeScale);
    }

    // Tab slides the stat board in, stops time and holds the player; Tab again undoes it.
    [Fact]
    public void TabShowsTheStatBoard()
    {
        var host = new GameHost(1);
        host.Start(1);
        GameObject player = GameHost.FindByName("Player");
        Transform hud = GameHost.FindByName("Hud").transform;
        Vector3 rest = hud.localPosition;

        host.Run("key Tab");
        host.Run("key W 40");

        Assert.True(Object.FindObjectOfType<MainControl>().toggleStats);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(157f, hud.localPosition.x, 0);
        Assert.Equal(0f, player.transform.position.z, 2);
        host.Run("key Tab");
        host.Run("wait 40");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(rest.x, hud.localPosition.x, 0);
    }
}
