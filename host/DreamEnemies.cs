using System.Collections.Generic;
using UnityEngine;

// The dream's enemy prefabs and what they spawn. Their Animators carry host
// clips that fire the animation events each AI waits for. Enemy.Start renames every enemy "Enemy"
// (a mimic "Treasure"), so the prefab names only show in `find` before they wake.
public class DreamEnemies
{
    public GameObject slime, poisonSlime, redWisp, blueWisp, arachnid, golem, mimic, shadowBeast;
    GameObject serpentPack;

    // Shared by every Enemy: the hit and death particles and the four status effects, which
    // Enemy.CureStatusEffect finds again by their clone names.
    ParticleSystem swordImpact, deathExplosion;
    GameObject burning, freezing, poisoning, webbed;

    public static DreamEnemies Make(World.Parts parts)
    {
        DreamEnemies kit = new DreamEnemies();
        kit.Shared();
        kit.slime = kit.Slime("Slime", new Color(0.3f, 0.9f, 0.3f), false);
        kit.poisonSlime = kit.Slime("Poison Slime", new Color(0.6f, 0.3f, 0.8f), true);
        kit.redWisp = kit.Wisp("Red Wisp", new Color(1f, 0.35f, 0.1f), Enemy.etier.normal);
        kit.blueWisp = kit.Wisp("Blue Wisp", new Color(0.2f, 0.5f, 1f), Enemy.etier.elite);
        kit.arachnid = kit.Arachnid(false);
        // The Arachnid Ovum item (PlayerSpecialAbilities.cs:202) hatches these for the player.
        parts.player.GetComponent<PlayerSpecialAbilities>().spiderHatchling = kit.Arachnid(true);
        kit.golem = kit.Golem();
        kit.mimic = kit.Mimic();
        kit.shadowBeast = kit.ShadowBeast();
        kit.serpentPack = SerpentPack();
        return kit;
    }

    void Shared()
    {
        swordImpact = DreamKit.Effect("SwordImpact", 0.5f).GetComponent<ParticleSystem>();
        deathExplosion = DreamKit.Effect("DeathExplosion", 1f).GetComponent<ParticleSystem>();
        burning = StatusEffect("EnemyBurningEffect", false);
        freezing = StatusEffect("EnemyFreezingEffect", false);
        poisoning = StatusEffect("EnemyPoisonEffect", false);
        // The web is left where it was cast (Enemy.cs:527), so it clears itself.
        webbed = StatusEffect("EnemyWebbedEffect", true);
    }

    static GameObject StatusEffect(string name, bool selfDestroy)
    {
        GameObject go = DreamKit.Prefab(name);
        go.Particles(true, 1f);
        if (selfDestroy) go.DiesAfter(2.5f);
        return go;
    }

    // The Enemy component and what every enemy needs: tag, AudioSource, effect prefabs,
    // five immunity slots (Enemy.cs:593 indexes by StatusEffect) and matching drop lists.
    Enemy Base(GameObject root, string inGameName, int health, int attack, int defense, Color color,
        Enemy.DeathOptions death, Enemy.etier tier, int layer = 0)
    {
        root.Tagged("Enemy", layer);
        root.AddComponent<AudioSource>().playOnAwake = false;
        Enemy e = root.AddComponent<Enemy>();
        e.inGameName = inGameName;
        e.health = health;
        e.attack = attack;
        e.defense = defense;
        e.knockbackAbsorption = 20;
        e.DeathOption = death;
        e.enemyTier = tier;
        color.a = 1f;
        e.particleColor = color;
        Equip(e);
        e.scaleAcceleration = 0.05f;
        e.edibleScaleY = 0.35f;
        e.hit = World.Clip(inGameName + " Hit", 0.3f);
        e.deathSnd = World.Clip(inGameName + " Death", 0.6f);
        return e;
    }

    // The shared effect prefabs and empty drop lists (also for the Terror).
    public void Equip(Enemy e)
    {
        e.swordImpact = swordImpact;
        e.deathExplosion = deathExplosion;
        e.burning = burning;
        e.freezing = freezing;
        e.poisoning = poisoning;
        e.webbed = webbed;
        e.itemDropList = new List<int>();
        e.itemDropChance = new List<float>();
    }

    static void Drops(Enemy e, params float[] idAndChance)
    {
        for (int i = 0; i + 1 < idAndChance.Length; i += 2)
        {
            e.itemDropList.Add((int)idAndChance[i]);
            e.itemDropChance.Add(idAndChance[i + 1]);
        }
    }

    // A slime: hops toward the player and lobs slime balls (AISlime); a poison slime's balls
    // poison what they hit (AISlime.applyPoison). Its centre sits 1 above its base, so the
    // ground ray from 0.65 below the centre finds "Land" (AISlime.cs:34).
    GameObject Slime(string inGameName, Color color, bool poison)
    {
        GameObject root = DreamKit.Prefab(inGameName.Replace(" ", "")).Scaled(new Vector3(2f, 2f, 2f));
        root.Visual(color);
        root.Ball(0.5f);
        root.Body(true).freezeRotation = true;
        Enemy e = Base(root, inGameName, 60, 8, 2, color, Enemy.DeathOptions.Shrink, Enemy.etier.normal);
        e.edible = true;
        Drops(e, 2, 20);

        GameObject ball = DreamKit.Prefab("SlimeBall").Scaled(new Vector3(0.6f, 0.6f, 0.6f));
        ball.Visual(color);
        ball.Ball(0.5f, true);
        ball.Body(true);
        ball.AddComponent<EnemyProjectile>().ImpactObject = DreamKit.Effect("SlimeSplash", 0.6f).GetComponent<ParticleSystem>();
        ball.DiesAfter(8f);

        AISlime ai = root.AddComponent<AISlime>();
        ai.hopHeight = 6f;
        ai.hopCoolDown = 2.25f;
        ai.moveSpeed = 40f;
        ai.sightRange = 30f;
        ai.slimeBallCoolDown = 3.5f;
        ai.slimeBall = ball;
        ai.applyPoison = poison;
        return root;
    }

    // A wisp: floats, keeps its distance and rings the player with mines that burst into a
    // burning (Red) or freezing (Blue) area (AIWisp).
    GameObject Wisp(string inGameName, Color color, Enemy.etier tier)
    {
        GameObject root = DreamKit.Prefab(inGameName.Replace(" ", "")).Scaled(new Vector3(1.5f, 1.5f, 1.5f));
        root.Visual(color);
        root.Ball(0.5f);
        root.Body(false).freezeRotation = true;
        Enemy e = Base(root, inGameName, tier == Enemy.etier.elite ? 120 : 70, 6, 3, color,
            Enemy.DeathOptions.Shrink, tier, DreamKit.WispLayer);
        Drops(e, 18, 10);
        // Its flame burns upward (the emitter's forward up) however the wisp turns to face the
        // player (AIWisp.cs:341): Static resets its world rotation every frame.
        GameObject flame = DreamKit.Prefab("Flame", root).At(new Vector3(0f, 0.4f, 0f));
        flame.Particles(true, 1f);
        Static upright = flame.AddComponent<Static>();
        upright.rotation = true;
        upright.rotValues = new Vector3(-90f, 0f, 0f);

        // The mines fall and land around the player; the heat area is laid on the ground under
        // where they landed (AIWisp.cs:153, 219).
        GameObject mine = DreamKit.Prefab("FireMine").Tagged("Untagged", DreamKit.WispLayer).Scaled(new Vector3(0.5f, 0.5f, 0.5f));
        mine.Visual(color);
        mine.Ball(0.5f);
        mine.Body(true);
        mine.AddComponent<FireMine>();

        GameObject gate = DreamKit.Prefab("ParticleGate");
        gate.Particles(true, 1f);

        GameObject heat = DreamKit.Prefab("FireMineHeatArea");
        heat.AddComponent<MeshFilter>();
        heat.AddComponent<MeshRenderer>().sharedMaterial = DreamKit.Mat(color, "HeatArea");
        heat.AddComponent<SpecialEffectWhileStanding>();
        DreamKit.Prefab("Particles", heat).Particles(true, 2f);

        AIWisp ai = root.AddComponent<AIWisp>();
        ai.mineObject = mine;
        ai.particleGate = gate;
        ai.fireMineHeatArea = heat;
        ai.moveSpeed = 4f;
        ai.mineCount = 6;
        ai.lingerExplosionTime = 4f;
        ai.sightDist = 35f;
        ai.StayAwayDistance = 7f;
        ai.defaultMineCoolDown = 1f;
        ai.timedExplosion = 1.75f;
        ai.chasePlayer = tier == Enemy.etier.elite;
        return root;
    }

    // An arachnid (AIArachnid): walks walls and floors, lays eggs, leaps. Child 0 "ArachnidModel"
    // holds the Animator and its events; "Hitboxes" child 0 is the leap hitbox. It dies "Custom":
    // its "CommitDeathpacito" clip fires Die, which webs and ends it. The hatchling is the
    // player's own small spider (PlayerSpecialAbilities.spiderHatchling); nothing sets its death
    // trigger (AIArachnid.cs:107 is the enemy branch only), so it shrinks away.
    GameObject Arachnid(bool isHatchling)
    {
        Color color = isHatchling ? new Color(0.8f, 0.8f, 0.8f) : new Color(0.35f, 0.15f, 0.4f);
        GameObject root = DreamKit.Prefab(isHatchling ? "SpiderHatchling" : "Arachnid");
        if (isHatchling) root.Scaled(new Vector3(0.5f, 0.5f, 0.5f));
        root.Box(new Vector3(2f, 1f, 2f));
        root.Body(true);
        Enemy e = Base(root, isHatchling ? "Spider Hatchling" : "Arachnid", isHatchling ? 30 : 90, isHatchling ? 20 : 12, 4,
            color, isHatchling ? Enemy.DeathOptions.Shrink : Enemy.DeathOptions.Custom, Enemy.etier.normal);
        if (isHatchling)
        {
            // Weapons, auras and other hatchlings skip it; it bites on contact.
            root.tag = "Untagged";
            root.AddComponent<ColliderEffects>().TriggerOption = ColliderEffects.TriggerEnter.CArachnid;
        }
        else
        {
            Drops(e, 32, 8);
        }

        GameObject model = DreamKit.Prefab("ArachnidModel", root).Scaled(new Vector3(2f, 0.8f, 2f));
        model.Visual(color);
        Animator anim = model.AddComponent<Animator>();
        anim.AddClip("CommitDeathpacito", "Dying", 0.5f).AddEvent(0.4f, "Die");
        anim.AddClip("LayEgg", "LayEgg", 0.6f).AddEvent(0.3f, "LayEgg");
        anim.AddClip("Leap", "Leap", 0.5f);
        anim.AddClip("Walking", "Moving", 1f);
        anim.AddClip("TurnOnSpot", "Turning", 0.5f);
        model.AddComponent<AIArachnidAnimationEvents>();

        GameObject hitboxes = DreamKit.Prefab("Hitboxes", root);
        GameObject leap = DreamKit.Prefab("LeapHitbox", hitboxes).Tagged("Untagged", DreamKit.IgnoreRaycast);
        leap.Box(new Vector3(2.4f, 1.4f, 2.4f), default(Vector3), true);
        leap.AddComponent<ColliderEffects>().TriggerOption = ColliderEffects.TriggerEnter.TArachnidLeap;

        AIArachnid ai = root.AddComponent<AIArachnid>();
        ai.hatchling = isHatchling;
        ai.LeapAnticipationLength = 0.9f;
        ai.moveSpd = isHatchling ? 8f : 4f;
        ai.sightRange = 35f;
        ai.maxEggs = isHatchling ? 0 : 1;
        ai.alerted = World.Clip("Arachnid Alerted");
        ai.leapCueSound = World.Clip("Arachnid Leap");
        ai.turnSound = World.Clip("Arachnid Turn");
        if (!isHatchling)
        {
            ai.spiderEgg = SpiderEgg(root);
            ai.spiderWebObject = SpiderWeb();
        }
        return root;
    }

    // The egg hatches (TimedEvent.HatchSpider) into another arachnid; a weapon can bat it away by
    // its name (WeaponControl.cs:277).
    static GameObject SpiderEgg(GameObject arachnidPrefab)
    {
        GameObject egg = DreamKit.Prefab("SpiderEggProjectile").Scaled(new Vector3(0.8f, 1f, 0.8f));
        egg.Visual(new Color(0.9f, 0.9f, 0.8f));
        egg.Ball(0.5f);
        egg.Body(true);
        TimedEvent te = egg.AddComponent<TimedEvent>();
        te.execution = TimedEvent.Execution.HatchSpider;
        te.timeArray = new float[] { 2f, 4f, 6f };
        te.explosion = arachnidPrefab;
        te.bombSFX = World.Clip("Egg Hatch");
        return egg;
    }

    static GameObject SpiderWeb()
    {
        GameObject web = DreamKit.Prefab("SpiderWeb").Tagged("Untagged", DreamKit.IgnoreRaycast).Scaled(new Vector3(4f, 0.2f, 4f));
        web.Visual(Color.white);
        web.Box(Vector3.one, default(Vector3), true);
        web.AddComponent<ColliderEffects>().TriggerOption = ColliderEffects.TriggerEnter.TWebSource;
        web.DiesAfter(6f);
        return web;
    }

    // A golem (AIGolem): walks by its "Moving" clip's MoveForward events, punches close and
    // slams further off; the slam hitbox raises a shockwave. Child 0 "GolemModel" holds the
    // Animator, its events and the body parts that scatter when it dies.
    GameObject Golem()
    {
        Color stone = new Color(0.5f, 0.45f, 0.4f);
        GameObject root = DreamKit.Prefab("Golem");
        root.Box(new Vector3(3f, 5f, 3f), new Vector3(0f, 2.5f, 0f));
        Rigidbody rb = root.Body(true, false, 20f);
        rb.freezeRotation = true;
        rb.drag = 2f;
        Enemy e = Base(root, "Golem", 300, 18, 8, stone, Enemy.DeathOptions.Shrink, Enemy.etier.elite, DreamKit.EnemyLayer);
        e.edible = true;
        e.knockbackAbsorption = 80;
        e.edibleBoxColliderCenter = new Vector3(0f, 1f, 0f);
        e.edibleBoxColliderSize = new Vector3(3f, 2f, 3f);
        Drops(e, 11, 25, 23, 10);

        GameObject model = DreamKit.Prefab("GolemModel", root);
        Animator anim = model.AddComponent<Animator>();
        anim.AddClip("PunchTrigger", "Immovable", 1.1f)
            .AddEvent(0.25f, "MoveForward")
            .AddEvent(0.45f, "EnableHitbox", 0)
            .AddEvent(0.75f, "DisableHitbox", 0);
        anim.AddClip("SlamTrigger", "Immovable", 1.6f)
            .AddEvent(0.8f, "EnableHitbox", 1)
            .AddEvent(1.1f, "DisableHitbox", 1);
        anim.AddClip("Moving", "Moving", 0.8f)
            .AddEvent(0.05f, "MoveForward")
            .AddEvent(0.45f, "MoveForward");
        model.AddComponent<AIGolemAnimationEvents>();
        DreamKit.Prefab("Body", model).At(new Vector3(0f, 2.5f, 0f)).Scaled(new Vector3(2.5f, 3f, 2f)).Visual(stone);
        DreamKit.Prefab("Head", model).At(new Vector3(0f, 4.5f, 0f)).Scaled(new Vector3(1.2f, 1f, 1.2f)).Visual(stone);
        DreamKit.Prefab("ArmL", model).At(new Vector3(-1.8f, 2.5f, 0.5f)).Scaled(new Vector3(0.9f, 2.5f, 0.9f)).Visual(stone);
        DreamKit.Prefab("ArmR", model).At(new Vector3(1.8f, 2.5f, 0.5f)).Scaled(new Vector3(0.9f, 2.5f, 0.9f)).Visual(stone);

        // Hitbox index = child order (AIGolemAnimationEvents.cs:14): 0 punch, 1 slam.
        GameObject hitboxes = DreamKit.Prefab("Hitboxes", root);
        Hitbox(hitboxes, "PunchHitbox", new Vector3(0f, 2.5f, 2.5f), new Vector3(3f, 3f, 3f), root);
        Hitbox(hitboxes, "SlamHitbox", new Vector3(0f, 0.5f, 3f), new Vector3(4f, 2f, 4f), root);

        AIGolem ai = root.AddComponent<AIGolem>();
        ai.moveSpeed = 5f;
        ai.golemShockwave = Shockwave();
        return root;
    }

    static void Hitbox(GameObject parent, string name, Vector3 at, Vector3 size, GameObject owner)
    {
        GameObject hb = DreamKit.Prefab(name, parent).Tagged("Untagged", DreamKit.IgnoreRaycast).At(at);
        hb.Box(size, default(Vector3), true);
        ColliderEffects ce = hb.AddComponent<ColliderEffects>();
        ce.TriggerOption = ColliderEffects.TriggerEnter.TGolemHit;
        ce.obj = owner;
    }

    // root -> child 0 -> child 0 -> the stick triggers (AIGolem.cs:151), spreading out.
    static GameObject Shockwave()
    {
        GameObject root = DreamKit.Prefab("GolemShockwave");
        root.DiesAfter(1.2f);
        GameObject ring = DreamKit.Prefab("Ring", root);
        AutoScale grow = ring.AddComponent<AutoScale>();
        grow.x = grow.z = true;
        grow.scalingSpd = 6f;
        GameObject sticks = DreamKit.Prefab("Sticks", ring);
        for (int i = 0; i < 8; i++)
        {
            float a = i * (float)System.Math.PI / 4f;
            GameObject stick = DreamKit.Prefab("Stick", sticks).Tagged("Untagged", DreamKit.IgnoreRaycast)
                .At(new Vector3(Mathf.Cos(a) * 2f, 0.5f, Mathf.Sin(a) * 2f));
            stick.Box(new Vector3(1.5f, 1f, 1.5f), default(Vector3), true);
            stick.AddComponent<ColliderEffects>().TriggerOption = ColliderEffects.TriggerEnter.TGolemShockwave;
        }
        return root;
    }

    // A mimic (AIMimic): a chest that flees and throws bombs once disturbed. Child 0 holds the
    // Animator: "Startled" and the chained "Attack" clips keep it in the "Move" state (each
    // Attack clip outlasts the 1.75 s throw interval, AIMimic.cs:70); "Relax" ends it.
    GameObject Mimic()
    {
        Color gold = new Color(0.8f, 0.6f, 0.2f);
        GameObject root = DreamKit.Prefab("Mimic");
        root.Box(new Vector3(2f, 1.2f, 1.4f));
        root.Body(true).freezeRotation = true;
        Base(root, "Mimic", 120, 10, 5, gold, Enemy.DeathOptions.Vanish, Enemy.etier.elite);

        GameObject model = DreamKit.Prefab("MimicModel", root).Scaled(new Vector3(2f, 1.2f, 1.4f));
        model.Visual(gold);
        Animator anim = model.AddComponent<Animator>();
        anim.AddClip("Relax", "Idle", 0.3f);
        anim.AddClip("Startled", "Move", 1.8f);
        anim.AddClip("Attack", "Move", 1.8f).AddEvent(0.1f, "Attack");
        model.AddComponent<AIMimicAnimationEvents>();

        AIMimic ai = root.AddComponent<AIMimic>();
        ai.movementSpeed = 6f;
        ai.disturbed = World.Clip("Mimic Disturbed");
        ai.projectiles = new GameObject[] { Bomb() };
        return root;
    }

    // A timed bomb (TimedEvent.BombExplode): ticks, then bursts into a TBombExplosion trigger
    // that takes its damage from the bomb's ColliderEffects.
    static GameObject Bomb()
    {
        GameObject blast = DreamKit.Prefab("BombExplosion").Tagged("Untagged", DreamKit.IgnoreRaycast);
        blast.Ball(4f, true);
        blast.AddComponent<ColliderEffects>().TriggerOption = ColliderEffects.TriggerEnter.TBombExplosion;
        blast.Particles(false, 0.5f);
        blast.DiesAfter(0.4f);

        GameObject bomb = DreamKit.Prefab("Bomb").Scaled(new Vector3(0.8f, 0.8f, 0.8f));
        bomb.Visual(Color.black);
        bomb.Ball(0.5f);
        bomb.Body(true);
        bomb.AddComponent<ColliderEffects>().TriggerOption = ColliderEffects.TriggerEnter.CPhysicalBomb;
        TimedEvent te = bomb.AddComponent<TimedEvent>();
        te.execution = TimedEvent.Execution.BombExplode;
        te.timeArray = new float[] { 0.75f, 1.5f, 2.25f };
        te.explosion = blast;
        te.bombSFX = World.Clip("Bomb");
        return bomb;
    }

    // The Shadow Beast (AIShadowBeast), woken by the fifth engraving 4 below a cell. It travels
    // under the floor, so its model stands 6 above its root. Child 0 -> child 0 holds the Animator
    // (bools "Laser" and "Shadow Ball", trigger "Hurt") and the "Eye".
    GameObject ShadowBeast()
    {
        Color dark = new Color(0.1f, 0.05f, 0.15f);
        GameObject root = DreamKit.Prefab("ShadowBeast");
        root.Box(new Vector3(3f, 4f, 3f), new Vector3(0f, 6f, 0f));
        root.Body(false, true);
        Enemy e = Base(root, "Shadow Beast", 800, 15, 10, new Color(0.4f, 0.1f, 0.6f), Enemy.DeathOptions.Shrink, Enemy.etier.boss);
        e.knockbackAbsorption = 100;
        Drops(e, 33, 100);

        GameObject origin = DreamKit.Prefab("ShadowModel", root).At(new Vector3(0f, 6f, 0f));
        GameObject body = DreamKit.Prefab("Body", origin).Scaled(new Vector3(3f, 4f, 3f));
        body.Visual(dark);
        Animator anim = body.AddComponent<Animator>();
        anim.AddClip("Hurt", "Hurt", 0.3f);
        // Stoplaser clears "Laser" 3.5 s after InitLaser; the clip then plays out to EndLaser.
        anim.AddClip("Laser", "Laser", 4f).AddEvent(0.1f, "InitLaser").AddEvent(3.9f, "EndLaser");
        // The charge clears "Shadow Ball" after about a second; the clip then releases the ball.
        anim.AddClip("Shadow Ball", "ShadowBall", 1.5f).AddEvent(0.1f, "InitShadowBall").AddEvent(1.4f, "ReleaseShadowBall");
        body.AddComponent<AIShadowBeastAnimationEvents>();
        DreamKit.Prefab("Eye", body).At(new Vector3(0f, 0.2f, 0.55f)).Scaled(new Vector3(0.3f, 0.15f, 0.1f)).Visual(Color.red);

        AIShadowBeast ai = root.AddComponent<AIShadowBeast>();
        body.GetComponent<AIShadowBeastAnimationEvents>().shadowBeast = ai;
        ai.awakenSnd = World.Clip("Beast Awakens", 2f);
        ai.eyeLaserSnd = World.Clip("Eye Laser", 1f);
        ai.shadowBallSnd = World.Clip("Shadow Ball", 1f);

        // Haul lifts a cell parented under it: no children of its own (Haul.cs:20 reads child 0).
        GameObject haul = DreamKit.Prefab("HaulParticles");
        haul.Particles(true, 3f);
        haul.AddComponent<Haul>();
        ai.HaulParticles = haul.GetComponent<ParticleSystem>();

        ai.laserTelegraph = DreamKit.Effect("LaserTelegraph", 0.5f);

        GameObject laser = DreamKit.Prefab("EyeLaser");
        laser.AddComponent<EyeLaser>();
        DreamKit.Prefab("Beam", laser).Particles(true, 4f);
        ai.laser = laser;

        GameObject ball = DreamKit.Prefab("ShadowBall");
        ball.Visual(dark);
        ball.Ball(0.5f, true);
        ball.DiesAfter(10f);
        ai.shadowBall = ball;

        GameObject explosion = DreamKit.Prefab("ShadowBallExplosion");
        explosion.DiesAfter(0.6f);
        GameObject burst = DreamKit.Prefab("Burst", explosion).Tagged("Untagged", DreamKit.IgnoreRaycast);
        burst.Ball(4f, true);
        burst.Particles(false, 0.5f);
        ColliderEffects burstFx = burst.AddComponent<ColliderEffects>();
        burstFx.TriggerOption = ColliderEffects.TriggerEnter.TShadowBall;
        burstFx.alteration = 1f;
        ai.shadowBallExplosion = explosion;

        GameObject hole = DreamKit.Prefab("ShadowBallBlackHole").Tagged("Untagged", DreamKit.IgnoreRaycast);
        hole.Ball(6f, true);
        hole.AddComponent<FollowOtherObject>();
        ColliderEffects pull = hole.AddComponent<ColliderEffects>();
        pull.TriggerOption = ColliderEffects.TriggerEnter.TBlackHole;
        pull.enableOnTriggerStay = true;
        pull.alteration = 1f;
        ai.shadowBallBlackHole = hole;
        return root;
    }

    // The pack two serpents make (AISerpentPack): no body of its own, it sums its serpents'
    // health; packs within 10 combine into a new one from packTie. Named so that its clones
    // carry "PackManager" before their Start names them (AISerpent.cs:44 reads AISerpent from
    // any other "Serpent"). Tag "Enemy", by which serpents and packs find each other; no
    // collider, since every collider tagged "Enemy" is taken for an Enemy (Enemy.cs:746).
    static GameObject SerpentPack()
    {
        GameObject pack = DreamKit.Prefab("Serpent PackManager").Tagged("Enemy");
        pack.AddComponent<AISerpentPack>().packTie = pack;
        return pack;
    }

    // Serpents, scene objects in one room of the labyrinth: nothing spawns them. Two
    // pairs 3 apart pair off into packs (within 5, AISerpent.cs:13), the pairs more than 5 apart
    // but their packs within 10, so the packs then combine. Tag "Enemy", no collider (as above).
    public void Serpents(Vector3 room)
    {
        Vector3[] at =
        {
            new Vector3(-3.5f, 0f, -3.5f), new Vector3(-3.5f, 0f, -0.5f),
            new Vector3(3.5f, 0f, 0.5f), new Vector3(3.5f, 0f, 3.5f),
        };
        for (int i = 0; i < at.Length; i++)
        {
            GameObject serpent = DreamKit.Scene("Serpent").Tagged("Enemy").At(room + at[i]).Scaled(new Vector3(0.5f, 0.5f, 2f));
            serpent.Visual(new Color(0.2f, 0.5f, 0.3f));
            AISerpent ai = serpent.AddComponent<AISerpent>();
            ai.packTie = serpentPack;
            ai.health = 30 + 10 * i;
        }
    }
}
