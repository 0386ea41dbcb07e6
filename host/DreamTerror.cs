using UnityEngine;
using UnityEngine.UI;

// Below the labyrinth: the "DeathTrigger", and the Terror's pit with
// its platforms, flesh floor, boundary and the Terror itself with its HUD. The console's
// "TransportPlayer TerrorPit" drops the player at (0, -152, -55), onto a platform.
public static class DreamTerror
{
    public static readonly Vector3 PitCentre = new Vector3(0f, -160f, 0f);
    const float PlatformTop = -157f;     // platforms: 140 x 140 around the centre, in 7 x 7 pieces
    const float FleshTop = -171f;        // the Terror does no contact damage below -166 (AITerror.cs:513)
    const float ArenaHalf = 80f;

    public static void Build(World.Parts parts, DreamEnemies enemies)
    {
        DeathTrigger();
        GameObject pit = Pit();
        GameObject terror = Terror(parts, enemies, pit);
        Floor(terror);
    }

    // A wide trigger far below everything (ColliderEffects.TLabyrinthDeathTrigger): it hurts the
    // player who falls in and removes enemies. On layer 2 (Ignore Raycast), rays pass it:
    // SpawnPillar's 3000-unit ray then finds nothing under open void (GeneratedPieceData.cs:652).
    static void DeathTrigger()
    {
        GameObject dt = DreamKit.Scene("DeathTrigger").Tagged("Untagged", DreamKit.IgnoreRaycast).At(new Vector3(0f, -300f, 0f));
        dt.Box(new Vector3(4000f, 20f, 4000f), default(Vector3), true);
        dt.AddComponent<ColliderEffects>().TriggerOption = ColliderEffects.TriggerEnter.TLabyrinthDeathTrigger;
    }

    // "Terror's Pit" (AITerror.cs:100): "Particles", "IndividualLand" (the platforms the
    // despair dive smashes, each named with "Land"), "Pillars", "Pipes" and walls whose colour
    // the insight phase shifts (textureManipulation, AITerror.cs:353).
    static GameObject Pit()
    {
        GameObject pit = DreamKit.Scene("Terror's Pit").At(PitCentre);

        DreamKit.Scene("Particles", pit).Particles(true, 5f);

        GameObject lands = DreamKit.Scene("IndividualLand", pit);
        float piece = 20f;
        for (int x = -3; x <= 3; x++)
            for (int z = -3; z <= 3; z++)
            {
                GameObject land = DreamKit.Scene("Land", lands)
                    .At(new Vector3(x * piece, PlatformTop - 1f - PitCentre.y, z * piece))
                    .Scaled(new Vector3(piece, 2f, piece));
                land.Visual(new Color(0.3f, 0.15f, 0.15f));
                land.Box(Vector3.one);
            }

        GameObject pillars = DreamKit.Scene("Pillars", pit);
        GameObject pipes = DreamKit.Scene("Pipes", pit);
        for (int i = 0; i < 4; i++)
        {
            float sx = (i % 2 == 0 ? 1f : -1f) * 60f, sz = (i < 2 ? 1f : -1f) * 60f;
            GameObject column = DreamKit.Scene("Pillar", pillars).At(new Vector3(sx, 0f, sz)).Scaled(new Vector3(4f, 40f, 4f));
            column.Visual(new Color(0.35f, 0.2f, 0.2f));
            column.Box(Vector3.one);
            DreamKit.Scene("Pipe", pipes).At(new Vector3(sx * 0.5f, 15f, sz)).Scaled(new Vector3(1.5f, 30f, 1.5f))
                .Visual(new Color(0.4f, 0.3f, 0.3f));
        }

        for (int i = 0; i < 4; i++)
        {
            Vector3 side = Quaternion.Euler(0f, 90f * i, 0f).Rotate(Vector3.forward);
            GameObject wall = DreamKit.Scene("PitWall", pit)
                .At(side * (ArenaHalf + 2f))
                .Scaled(i % 2 == 0 ? new Vector3(2f * ArenaHalf, 80f, 2f) : new Vector3(2f, 80f, 2f * ArenaHalf));
            wall.Visual(new Color(0.4f, 0.25f, 0.25f));
            wall.Box(Vector3.one);
            textureManipulation tm = wall.AddComponent<textureManipulation>();
            tm.targetColor = new Color(0.8f, 0.1f, 0.1f);
            tm.yMove = 0.2f;
        }

        // AITerror.cs:508: the despair fallback fires when the Terror enters one of these.
        for (int i = 0; i < 4; i++)
        {
            Vector3 side = Quaternion.Euler(0f, 90f * i, 0f).Rotate(Vector3.forward);
            GameObject b = DreamKit.Scene("TerrorBoundary", pit).Tagged("Untagged", DreamKit.IgnoreRaycast)
                .At(side * (ArenaHalf - 4f))
                .Scaled(i % 2 == 0 ? new Vector3(2f * ArenaHalf, 120f, 4f) : new Vector3(4f, 120f, 2f * ArenaHalf));
            b.Box(Vector3.one, default(Vector3), true);
        }
        GameObject below = DreamKit.Scene("TerrorBoundary", pit).Tagged("Untagged", DreamKit.IgnoreRaycast)
            .At(new Vector3(0f, FleshTop - 8f - PitCentre.y, 0f)).Scaled(new Vector3(2f * ArenaHalf, 4f, 2f * ArenaHalf));
        below.Box(Vector3.one, default(Vector3), true);
        return pit;
    }

    // "FleshFloor" hurts whoever stands on it (Player.cs:943) until the Terror dies
    // (Enemy.cs:405); "Acidic Flesh" is its scrolling surface (Enemy.cs:404).
    static void Floor(GameObject terror)
    {
        GameObject floor = DreamKit.Scene("FleshFloor").At(new Vector3(PitCentre.x, FleshTop - 1f, PitCentre.z))
            .Scaled(new Vector3(2f * ArenaHalf + 8f, 2f, 2f * ArenaHalf + 8f));
        floor.Box(Vector3.one);
        SpecialEffectWhileStanding hurt = floor.AddComponent<SpecialEffectWhileStanding>();
        hurt.damage = 4f;
        hurt.nameOfObject = "Flesh";
        hurt.obj = terror;

        GameObject acid = DreamKit.Scene("Acidic Flesh").At(new Vector3(PitCentre.x, FleshTop + 0.05f, PitCentre.z))
            .Scaled(new Vector3(2f * ArenaHalf + 8f, 0.1f, 2f * ArenaHalf + 8f));
        acid.Visual(new Color(0.5f, 0.8f, 0.2f));
        acid.AddComponent<textureManipulation>().yMove = 0.5f;
    }

    // The Terror: passive until hit; then eyeballs (insight), mouths (hunger) and blood clots
    // and dives (despair). Tag "Enemy" and layer 9; Enemy.Start renames it "Enemy", which the
    // boundary check relies on. Its death drops item 25, the victory.
    static GameObject Terror(World.Parts parts, DreamEnemies enemies, GameObject pit)
    {
        Color flesh = new Color(0.55f, 0.1f, 0.15f);
        GameObject terror = DreamKit.Scene("Terror").Tagged("Enemy", DreamKit.EnemyLayer)
            .At(PitCentre + new Vector3(0f, 8f, 0f));
        terror.Ball(4f);
        Rigidbody rb = terror.Body(false, false, 50f);
        rb.freezeRotation = true;
        rb.drag = 2f;
        terror.AddComponent<AudioSource>().playOnAwake = false;

        DreamKit.Scene("Flesh", terror).Scaled(new Vector3(8f, 8f, 8f)).Visual(flesh);
        DreamKit.Scene("EyeballParent", terror);
        DreamKit.Scene("TeethParent", terror);
        GameObject invincible = DreamKit.Scene("Invincible", terror);
        ParticleSystem invPs = invincible.Particles(true, 1f);
        ParticleSystem.MainModule invMain = invPs.main;
        invMain.playOnAwake = false;

        Enemy e = terror.AddComponent<Enemy>();
        e.inGameName = "The Terror";
        e.health = 3000;
        e.attack = 25;
        e.defense = 8;
        e.knockbackAbsorption = 90;
        e.enemyTier = Enemy.etier.boss;
        e.DeathOption = Enemy.DeathOptions.Vanish;
        e.particleColor = flesh;
        enemies.Equip(e);
        e.deathExplosion = DreamKit.Effect("TerrorDeath", 2f).GetComponent<ParticleSystem>();
        e.itemDropList.Add(25);
        e.itemDropChance.Add(100f);
        e.hit = World.Clip("Terror Hit", 0.3f);
        e.deathSnd = World.Clip("Terror Death", 2f);

        AITerror ai = terror.AddComponent<AITerror>();
        ai.terrorPit = pit;
        ai.screech = World.Clip("Screech", 1.5f);
        ai.vomitClip = World.Clip("Vomit", 1f);
        ai.EyeballExplosionAudio = World.Clip("Eyeball Pop", 0.3f);
        ai.invicible = invPs;
        ai.landDestructionSystem = DreamKit.Effect("LandDestruction", 2f).GetComponent<ParticleSystem>();
        ai.Eyeball = Eyeball(enemies, flesh);
        ai.EyeballExplosion = DreamKit.Effect("EyeballExplosion", 1f);
        ai.BloodClot = BloodClot(flesh);
        ai.numOfEyeballs = 5;
        ai.numBloodClots = 5;
        ai.bloodClotDamage = 20;
        ai.Mouth = Mouth();
        ai.numOfMouths = 6;
        Hud(parts, ai);
        return terror;
    }

    // One eye on a stalk (AITerrorEyeball): the root turns, child 0 is the eye that takes hits
    // (its Enemy dies "Custom": AITerrorEyeball handles it), and its child 0 spouts blood.
    static GameObject Eyeball(DreamEnemies enemies, Color flesh)
    {
        GameObject nerve = DreamKit.Prefab("Optic Nerve");
        nerve.AddComponent<AITerrorEyeball>();
        GameObject eye = DreamKit.Prefab("Eyeball", nerve).Tagged("Enemy").At(new Vector3(0f, 0f, 7f)).Scaled(new Vector3(2f, 2f, 2f));
        eye.Visual(Color.white);
        eye.Ball(0.5f);
        Enemy e = eye.AddComponent<Enemy>();
        e.inGameName = "Eye of the Terror";
        e.health = 150;
        e.attack = 10;
        e.defense = 2;
        e.enemyTier = Enemy.etier.boss;
        e.DeathOption = Enemy.DeathOptions.Custom;
        e.particleColor = flesh;
        enemies.Equip(e);
        DreamKit.Prefab("BloodSpout", eye).Particles(false, 1f);
        return nerve;
    }

    // A spiked clot the despair phase sprays (ColliderEffects.CBloodClot); the name holds
    // "Spikeball" so clots pull each other and weapons can bat them (WeaponControl.cs:277).
    static GameObject BloodClot(Color flesh)
    {
        GameObject clot = DreamKit.Prefab("BloodClot Spikeball").Scaled(new Vector3(1.2f, 1.2f, 1.2f));
        clot.Visual(flesh);
        clot.Ball(0.5f);
        clot.Body(true);
        clot.AddComponent<ColliderEffects>().TriggerOption = ColliderEffects.TriggerEnter.CBloodClot;
        clot.DiesAfter(8f);
        return clot;
    }

    // A biting mouth of the hunger phase (AITerrorTeeth): its box bites between the clip's
    // enableBite and disableBite events.
    static GameObject Mouth()
    {
        GameObject mouth = DreamKit.Prefab("Mouth").Tagged("Untagged", DreamKit.IgnoreRaycast);
        mouth.Box(new Vector3(3f, 3f, 8f), new Vector3(0f, 0f, 4f), true);
        Animator anim = mouth.AddComponent<Animator>();
        anim.AddClip("attack", "Bite", 0.6f).AddEvent(0.15f, "enableBite").AddEvent(0.45f, "disableBite");
        mouth.AddComponent<AITerrorTeeth>();
        DreamKit.Prefab("Teeth", mouth).At(new Vector3(0f, 0f, 5f)).Scaled(new Vector3(2f, 1f, 3f)).Visual(Color.white);
        return mouth;
    }

    // "TerrorHud" on PlayerHud (AITerror.cs:103 finds it by "Terror" in the name; Start hides
    // it, the first hit shows it): the pulsing profile and the health slider with "Fill Area"/"Fill".
    static void Hud(World.Parts parts, AITerror ai)
    {
        GameObject hud = World.Ui("TerrorHud", parts.playerHud, 900, 120, 0, 420);
        GameObject title = World.Ui("TerrorName", hud.transform, 600, 40, 0, 40);
        Text name = title.AddComponent<Text>();
        name.text = "The Terror";
        name.alignment = TextAnchor.MiddleCenter;

        GameObject profile = World.Ui("TerrorProfile", hud.transform, 100, 100, -400, 0);
        profile.AddComponent<Image>().color = new Color(0.55f, 0.1f, 0.15f);
        profile.AddComponent<ScaleLerping>();
        ai.terrorProfileHud = profile.GetComponent<Image>();

        GameObject bar = World.Ui("TerrorHealth", hud.transform, 700, 30, 50, 0);
        Slider slider = bar.AddComponent<Slider>();
        slider.value = 1f;
        GameObject fillArea = World.Ui("Fill Area", bar.transform, 700, 30);
        GameObject fill = World.Ui("Fill", fillArea.transform, 700, 30);
        fill.AddComponent<Image>().color = new Color(0.8f, 0.1f, 0.1f);
        ai.terrorHealthHud = slider;
    }
}
