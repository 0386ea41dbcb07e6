using UnityEngine;

// Scene 1, "Town": everything of World.Common, the ground, the townspeople, the
// journal, a lamp, a door, the bed and two pots. The player starts at (0, 1, 0) facing +z. The
// bed is one step to the left (x = -3), just ahead, the pots beyond it (x = -6 and -7.5).
// The rest stand in a row at z = 10, one every 3 units along +x, so walking forward and then
// strafing right (D) faces each in turn:
//   x = 0 William (tutorial), 3 Jimmy, 6 Alvin, 9 Henry, 12 Ryan, 15 Jacob, 18 the journal,
//   21 the lamp, 25 the door.
public static partial class World
{
    public static readonly Vector3 TownStart = new Vector3(0f, 1f, 0f);
    public const float TownRowZ = 10f;

    public static void Town()
    {
        Common(TownStart);

        GameObject ground = Box("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(200f, 1f, 200f));
        Visual(ground);

        // npcValue 0..5 pick the conversation (MainControl.InitiateDialogue).
        Townsperson(4, "William", 0f);
        Townsperson(0, "Jimmy", 3f);
        Townsperson(1, "Alvin", 6f);
        Townsperson(2, "Henry", 9f);
        Townsperson(3, "Ryan", 12f);
        Townsperson(5, "Jacob", 15f);
        // The dream journal: an "NPC" with value 6 whose interaction name is "journal".
        Townsperson(6, "journal", 18f);

        // E toggles the Light on the lamp itself; now and then it flickers down to 0.4 for 0.1 s
        // (LightFlicker: a 5% chance each frame).
        GameObject lamp = Box("Lamp", new Vector3(21f, 1.5f, TownRowZ), new Vector3(2f, 3f, 1f));
        Visual(lamp);
        Light light = lamp.AddComponent<Light>();
        light.type = LightType.Point;
        light.intensity = 1.5f;
        light.color = new Color(1f, 0.85f, 0.6f);
        LightFlicker flicker = lamp.AddComponent<LightFlicker>();
        flicker.flickerChance = 0.05f;
        flicker.flickerIntensity = 0.4f;

        Door(new Vector3(25f, 0f, TownRowZ));

        // Pressing E on it fades to black and loads the dream 1.25 s later. Tall enough that the
        // level view ray (camera at y = 2) meets it.
        GameObject bed = Box("Bed", new Vector3(-3f, 1.2f, 3.5f), new Vector3(2f, 2.4f, 2f));
        Visual(bed);

        Pot(new Vector3(-6f, 0f, 3.5f));
        Pot(new Vector3(-7.5f, 0f, 3.5f));
    }

    // A pot (tag "Destructible"): a blow shatters it (WeaponControl.cs:311). Its shards are child
    // meshes, which Destructible merges into the pot some seconds after it starts and scatters
    // when it shatters.
    public static void Pot(Vector3 bottomCenter)
    {
        GameObject pot = Box("Pot", bottomCenter + new Vector3(0f, 0.5f, 0f), new Vector3(0.8f, 1f, 0.8f));
        pot.tag = "Destructible";
        Visual(pot);
        for (int i = 0; i < 4; i++)
            Visual(Obj("Shard", pot.transform, new Vector3(i % 2 == 0 ? -0.2f : 0.2f, i < 2 ? -0.25f : 0.25f, 0f)));
        pot.AddComponent<Destructible>().shatterSound = Clip("Pot Shatter");
    }

    // The townspeople's clothes, by npcValue: one body, tinted on its own material copy
    // (ChangeMaterial).
    static readonly Color[] clothes =
    {
        new Color(0.2f, 0.4f, 0.8f), new Color(0.8f, 0.3f, 0.2f), new Color(0.3f, 0.6f, 0.3f), new Color(0.6f, 0.5f, 0.2f),
        new Color(0.5f, 0.3f, 0.6f), new Color(0.3f, 0.3f, 0.3f), new Color(0.55f, 0.4f, 0.25f),
    };

    // A townsperson: named "NPC" (Player dispatches on the collider name), with NPCValues.
    static void Townsperson(int value, string displayName, float x)
    {
        GameObject npc = Box("NPC", new Vector3(x, 1.5f, TownRowZ), new Vector3(2f, 3f, 1f));
        Visual(npc);
        npc.AddComponent<ChangeMaterial>().col = clothes[value];
        NPCValues nv = npc.AddComponent<NPCValues>();
        nv.npcValue = value;
        nv.name = displayName;
    }

    // A door in a frame: the root is the trigger (layer 2, Ignore Raycast) with DoorTriggerScript;
    // its child "DoorPivot" has DoorScript and the Animator with "open"/"close"; the pivot's child
    // 0 is the blocking collider, switched off while the player is in the trigger.
    static void Door(Vector3 bottomCenter)
    {
        GameObject root = Obj("Door");
        root.layer = DreamKit.IgnoreRaycast;
        root.transform.position = bottomCenter + new Vector3(0f, 1.5f, 0f);
        BoxCollider trigger = root.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(3f, 3f, 5f);

        GameObject pivot = Obj("DoorPivot", root.transform, new Vector3(-1.5f, 0f, 0f));
        GameObject leaf = Obj("DoorLeaf", pivot.transform, new Vector3(1.5f, 0f, 0f));
        leaf.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 0.2f);
        Visual(leaf);
        pivot.AddComponent<DoorScript>();
        Animator anim = pivot.AddComponent<Animator>();
        anim.AddClip("open", "Open", 0.5f);
        anim.AddClip("close", "Close", 0.5f);
        root.AddComponent<DoorTriggerScript>();

        // The frame's posts; their names contain "Wall", so a step into them is refused.
        Visual(Box("DoorFrameWall L", bottomCenter + new Vector3(-1.75f, 1.5f, 0f), new Vector3(0.5f, 3f, 1f)));
        Visual(Box("DoorFrameWall R", bottomCenter + new Vector3(1.75f, 1.5f, 0f), new Vector3(0.5f, 3f, 1f)));
    }
}
