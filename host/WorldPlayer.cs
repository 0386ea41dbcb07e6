using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The Player rig down to "Weapon Placement" and its weapons, the ladder hands, the player's
// ability prefabs, the item pickup prefab and "MainControl".
public static partial class World
{
    // Player.playerheight: the camera sits half of it above the body's centre. The body's box has
    // its bottom 1 below the centre, so a player standing on y = 0 is at y = 1, and its top at 2.2,
    // so the camera (y = 2) is inside it and its rays never hit the player's own body.
    public const float PlayerHeight = 2f;
    public const float PlayerSpeed = 12f;

    class WeaponSpec
    {
        public string obj, title;
        public WeaponType type;
        public int damage, maxCombo, alteration, wallBuster;
        public float knockback, reach, shake = 1f;
        public bool fire, ice, poison;
    }

    // Child index under "Weapon Placement" = weapon id (WeaponValues.weaponID, weaponArray index).
    static readonly WeaponSpec[] weapons =
    {
        new WeaponSpec { obj = "BasicSword", title = "Basic Sword", type = WeaponType.Sword, damage = 10, knockback = 10, reach = 5.5f, maxCombo = 3 },
        new WeaponSpec { obj = "IronHammer", title = "Iron Hammer", type = WeaponType.Hammer, damage = 18, knockback = 25, reach = 5f, maxCombo = 2, alteration = 2, wallBuster = 1, shake = 1.5f },
        new WeaponSpec { obj = "LongSpear", title = "Long Spear", type = WeaponType.Spear, damage = 12, knockback = 8, reach = 7.5f, maxCombo = 3, alteration = 1 },
        new WeaponSpec { obj = "Karambit", title = "Karambit", type = WeaponType.Karambit, damage = 7, knockback = 4, reach = 4f, maxCombo = 4, shake = 0.5f },
        new WeaponSpec { obj = "EmberBlade", title = "Ember Blade", type = WeaponType.Sword, damage = 11, knockback = 10, reach = 5.5f, maxCombo = 3, fire = true },
        new WeaponSpec { obj = "FrostBlade", title = "Frost Blade", type = WeaponType.Sword, damage = 11, knockback = 10, reach = 5.5f, maxCombo = 3, ice = true },
        new WeaponSpec { obj = "VenomKarambit", title = "Venom Karambit", type = WeaponType.Karambit, damage = 8, knockback = 4, reach = 4f, maxCombo = 4, poison = true, shake = 0.5f },
        new WeaponSpec { obj = "WallBreaker", title = "Wall Breaker", type = WeaponType.Hammer, damage = 16, knockback = 30, reach = 5f, maxCombo = 2, alteration = 2, wallBuster = 3, shake = 1.5f },
    };

    internal static GameObject BuildPlayer(Vector3 start, CanvasParts canvas)
    {
        GameObject player = Obj("Player");
        player.tag = "Player";
        player.transform.position = start;

        GameObject cam = Obj("PlayerCam", player.transform, new Vector3(0, PlayerHeight / 2, 0));
        cam.AddComponent<Camera>().fieldOfView = 60f;
        cam.AddComponent<Animator>().AddClip("Die", "Dead", 1f);

        // Its Start must run before Player.Start, which hides it.
        GameObject overlay = Obj("StatusOverlay", cam.transform, new Vector3(0, 0, 0.35f));
        Visual(overlay);
        StatusEffectOverlayOptions seo = overlay.AddComponent<StatusEffectOverlayOptions>();
        seo.poisonMaterial = Mat("Poison Overlay");
        seo.burnMaterial = Mat("Burn Overlay");
        seo.frozenSlowMaterial = Mat("Frozen Overlay");
        seo.webbedMaterial = Mat("Webbed Overlay");
        seo.shadowedMaterial = Mat("Shadowed Overlay");

        GameObject weaponCam = Obj("WeaponCam", cam.transform);
        weaponCam.AddComponent<Camera>().fieldOfView = 60f;
        GameObject placement = Obj("Weapon Placement", weaponCam.transform);
        // The light on the weapon in hand: on only while the weapon camera draws (off on a
        // ladder, in death), DisableWithWeaponVisual.
        GameObject weaponLight = Obj("Weapon Light", weaponCam.transform, new Vector3(0.5f, 0.5f, 0.5f));
        Light wl = weaponLight.AddComponent<Light>();
        wl.type = LightType.Point;
        wl.intensity = 0.8f;
        weaponLight.AddComponent<DisableWithWeaponVisual>();
        placement.AddComponent<AudioSource>();
        GameObject[] array = new GameObject[weapons.Length];
        for (int i = 0; i < weapons.Length; i++) array[i] = Weapon(weapons[i], placement.transform);
        WeaponDatabase wdb = placement.AddComponent<WeaponDatabase>();
        wdb.weaponArray = array;
        wdb.weaponSwings = Clips("Swing", 3);
        wdb.weaponThrusts = Clips("Thrust", 2);
        wdb.wallHits = Clips("Wall Hit", 2);
        wdb.wallBreaks = Clips("Wall Break", 2);
        wdb.critSound = Clip("Critical Hit");
        wdb.weaponPickupSFX = Clip("Weapon Pickup");

        Rigidbody rb = player.AddComponent<Rigidbody>();
        rb.mass = 1f;
        rb.useGravity = true;
        rb.freezeRotation = true;
        BoxCollider body = player.AddComponent<BoxCollider>();
        body.size = new Vector3(1f, 2.2f, 1f);
        body.center = new Vector3(0f, 0.1f, 0f);
        player.AddComponent<AudioSource>();

        Player p = player.AddComponent<Player>();
        p.speed = PlayerSpeed;
        p.playerheight = PlayerHeight;
        p.mouseSensitivity = 2.5f;
        p.footsteps = Clips("Footstep", 3);

        PlayerStats stats = player.AddComponent<PlayerStats>();
        stats.initial = new int[] { 100, 100, 10, 10, 5, 1 };
        stats.multiplier = new float[] { 1, 1, 1, 1, 1, 1 };

        PlayerHealth health = player.AddComponent<PlayerHealth>();
        health.healthBarMask = canvas.healthBarMask;
        health.healthBarDamage = canvas.healthBarDamage;
        health.healthBarTop = canvas.healthBarTop;
        health.healthImage = canvas.healthImage;
        health.healthImageBroken = Sprite("Health Broken");
        health.healthImageBrokenOutlined = Sprite("Health Broken Outlined");
        health.healthText = canvas.healthText;

        player.AddComponent<PlayerItemManager>();

        PlayerSpecialAbilities psa = player.AddComponent<PlayerSpecialAbilities>();
        psa.johnCena = Clip("John Cena");
        psa.explosionSound = Clip("Explosion");
        psa.trolleySnd = Clip("Trolley");
        psa.hurtSnd = Clip("Hurt");
        psa.trolleyThemeSong = Clip("Trolley Theme", 30f);
        psa.FangHeal = 10f;
        psa.FangChance = 10;
        psa.consumePercentageVB = 0.1f;
        // A fraction (PlayerItemManager.cs:222 makes it a percentage) and a percentage
        // (PlayerSpecialAbilities.cs:191): the items' texts say 5% each.
        psa.echoBarrierChance = 0.05f;
        psa.AuraEffectiveness = 5f;
        psa.spiderEggIncrements = 1;
        psa.shadowEssenceKillIncrease = 1;
        psa.explosion = ExplosionPrefab();
        psa.AuraObject = AuraPrefab();
        psa.echoBarrierObject = EchoBarrierPrefab();
        psa.activationNotificationBox = NotificationBoxPrefab();
        // spiderHatchling is an arachnid (an enemy): the dream builder sets it.
        return player;
    }

    // A weapon: WeaponControl, an Animator whose combo clips fire the swing events, a model, the
    // "HandHolding" hand (skin tone, hand rendering) and the "Hand"/"Hand"/"HandBase" chain that
    // ToggleHandLock holds still. The host's clips do not move it, so it is posed once: its up
    // axis (the swing direction) is the camera's forward, and it sits where the last of its nine
    // attack rays (the one WeaponControl.RaycastAttack reads the hit from) starts at the camera,
    // so a swing hits what the player looks at.
    static GameObject Weapon(WeaponSpec s, Transform placement)
    {
        GameObject w = Obj(s.obj, placement, new Vector3(0f, -0.5f, 1f));
        w.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        Visual(Obj("Model", w.transform));
        GameObject holding = Obj("HandHolding", w.transform);
        GameObject handMesh = Obj("HandMesh", holding.transform);
        Visual(Obj("Index", handMesh.transform));
        GameObject hand = Obj("Hand", w.transform);
        Obj("HandBase", Obj("Hand", hand.transform).transform);

        WeaponControl wc = w.AddComponent<WeaponControl>();
        wc.weaponName = s.title;
        wc.weaponSprite = Sprite(s.title);
        wc.type = s.type;
        wc.damage = s.damage;
        wc.knockback = s.knockback;
        wc.reach = s.reach;
        wc.maxCombo = s.maxCombo;
        wc.shakeIntensity = s.shake;
        wc.wallBuster = s.wallBuster;
        wc.canSmashTreasure = s.type == WeaponType.Hammer;
        wc.fireElement = s.fire;
        wc.iceElement = s.ice;
        wc.poisonElement = s.poison;

        // One clip per combo step (items can raise the combo to 4). A later step may start once
        // the current one passes 37.5% (0.17 s), so the hand lock is toggled on and off before that.
        Animator anim = w.AddComponent<Animator>();
        for (int step = 1; step <= 4; step++)
        {
            AnimatorClip clip = anim.AddClip("ComboCounterParameter=" + step, "Attack", 0.45f);
            clip.speedParameter = "AtkSpeedMultiplier";
            int alteration = s.alteration == 0 && step == 3 ? 1 : s.alteration;
            clip.AddEvent(0f, "ToggleHandLock")
                .AddEvent(0.05f, "InitiateAttack", alteration)
                .AddEvent(0.08f, "ForceForward", 2f)
                .AddEvent(0.15f, "ToggleHandLock")
                .AddEvent(0.3f, "CeaseAttack");
        }
        return w;
    }

    // "LadderHandL"/"LadderHandR": scene objects, active at load (Player.Start hides them).
    internal static void LadderHands(Vector3 start)
    {
        PlayerLadderHand left = LadderHand("LadderHandL", start + new Vector3(-1, 0, 1));
        PlayerLadderHand right = LadderHand("LadderHandR", start + new Vector3(1, 0, 1));
        left.otherHand = right.gameObject;
        right.otherHand = left.gameObject;
    }

    static PlayerLadderHand LadderHand(string name, Vector3 at)
    {
        GameObject h = Obj(name);
        h.transform.position = at;
        Visual(Obj("Hand Mesh", h.transform));
        Animator anim = h.AddComponent<Animator>();
        anim.AddClip("Grab", "Grab", 0.2f).AddEvent(0f, "setCanLerpToFalse");
        anim.AddClip("ReleaseHand", "Release", 0.2f).AddEvent(0.15f, "setCanLerpToTrue");
        PlayerLadderHand plh = h.AddComponent<PlayerLadderHand>();
        plh.stepList = new List<GameObject>();
        return plh;
    }

    // ---- prefabs ----

    // The item pickup (MainControl.item): a trigger on the root, a visual without a collider.
    internal static GameObject ItemPrefab()
    {
        GameObject p = Prefab("Item");
        BoxCollider bc = p.AddComponent<BoxCollider>();
        bc.isTrigger = true;
        bc.size = new Vector3(1.5f, 1.5f, 1.5f);
        GameObject visual = Prefab("Item Visual");
        Visual(visual);
        ItemValues iv = p.AddComponent<ItemValues>();
        iv.DefaultVisual = visual;
        iv.DefaultSprite = Sprite("Item");
        iv.ItemVisuals = new GameObject[34];
        iv.ItemSprites = new Sprite[34];
        for (int i = 0; i < 34; i++) iv.ItemSprites[i] = Sprite("Item " + i);
        return p;
    }

    static GameObject ExplosionPrefab()
    {
        GameObject p = Prefab("Explosion");
        SphereCollider sc = p.AddComponent<SphereCollider>();
        sc.isTrigger = true;
        sc.radius = 10f;
        Rigidbody rb = p.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        p.AddComponent<ColliderEffects>().TriggerOption = ColliderEffects.TriggerEnter.TExplosion;
        Particles(p);
        p.AddComponent<AutoDestroy>().time = 1.5f;
        return p;
    }

    static GameObject AuraPrefab()
    {
        GameObject bolt = Prefab("Aura Lightning");
        Particles(bolt);
        bolt.AddComponent<AutoDestroy>().time = 0.5f;

        GameObject p = Prefab("Aura Blast");
        AuraBlast ab = p.AddComponent<AuraBlast>();
        ab.auraParticleObject = bolt.GetComponent<ParticleSystem>();
        p.AddComponent<AutoDestroy>().time = 1f;
        return p;
    }

    static GameObject EchoBarrierPrefab()
    {
        GameObject p = Prefab("Echo Barrier");
        Visual(p);
        SphereCollider sc = p.AddComponent<SphereCollider>();
        sc.isTrigger = true;
        sc.radius = 1f;
        Rigidbody rb = p.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        p.AddComponent<EchoBarrier>();
        p.AddComponent<AutoDestroy>().time = 8f;
        return p;
    }

    // Instantiated without a parent: its own screen box with a child "Text".
    static GameObject NotificationBoxPrefab()
    {
        GameObject p = Prefab("Ability Notification");
        p.AddComponent<RectTransform>().sizeDelta = new Vector2(600, 60);
        Label("Text", p.transform, "", 0, 0, 600, 60);
        p.AddComponent<AutoDestroy>().time = 2f;
        return p;
    }

    // "MainControl": MainControl, ItemDatabase (first: its Awake fills the items MainControl.Start
    // reads), DreamStatistics and ResetScene (R reloads the scene). The dream builder adds Timer.
    internal static GameObject BuildMainControl(CanvasParts c, GameObject item)
    {
        GameObject go = Obj("MainControl");
        go.AddComponent<ItemDatabase>();
        go.AddComponent<ResetScene>();

        MainControl mc = go.AddComponent<MainControl>();
        mc.item = item;
        mc.DialogueObject = c.dialogue;
        mc.NotificationObject = c.notification;
        mc.InventoryObject = c.inventory;
        mc.PauseObject = c.pauseMenu.gameObject;
        mc.playerHud = c.playerHud.gameObject;
        mc.InventoryBoxes = c.inventoryBoxTemplate;
        mc.keyboardSprite = Sprite("Keyboard");
        mc.controllerSprite = Sprite("Controller");
        mc.selectionSound = Clip("Selection");

        DreamStatistics ds = go.AddComponent<DreamStatistics>();
        ds.endCard = c.endCard;
        ds.gameOverSprite = Sprite("Game Over");
        ds.victorySprite = Sprite("Victory");
        ds.textBeep = Clip("Text Beep", 0.05f);
        ds.scoreNormal = 100;
        ds.scoreElite = 300;
        ds.scoreItems = 50;
        ds.scoreWeapons = 75;
        ds.scoreSeconds = 5;
        ds.scoreBoss = 5000;
        return go;
    }
}
