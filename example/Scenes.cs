// The host's scenes, built in code as the scene files would hold them: objects, components and
// their serialized fields. No game logic lives here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each scene builder creates objects through Make, which records every object by name in Shown.
/// Button entries go into Buttons, and Build empties both before each load so they describe only
/// the current scene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These layer numbers are turned into LayerMask bits by shifting: walls give 1 &lt;&lt; 9 =
    /// 512, enemies 1 &lt;&lt; 10 = 1024, and walls plus player 512 + 256 = 768.
    /// </summary>
    public const int PlayerLayer = 8, WallLayer = 9, EnemyLayer = 10;

    /// <summary>What each UI button of the loaded scene does, with the object that shows it.</summary>
    public static readonly Dictionary<string, (GameObject Shown, Action Press)> Buttons = new Dictionary<string, (GameObject, Action)>();

    /// <summary>The loaded scene's objects that `show` reads, by name.</summary>
    public static readonly Dictionary<string, GameObject> Shown = new Dictionary<string, GameObject>();

    /// <summary>
    /// Build sets this before the builder runs, and Show uses it to choose which report to print.
    /// </summary>
    public static string Current { get; private set; }

    /// <summary>
    /// Board reads this while a scene is being built, so Register has to run before any scene
    /// loads.
    /// </summary>
    static string s_ServiceUrl;

    public static void Register(string serviceUrl)
    {
        s_ServiceUrl = serviceUrl;
        // Both shaders are registered here so that the Shader.Find calls in BuildWheel and
        // BuildGame can find them.
        foreach (var shader in new[] { "Sprites/Flash", "Hidden/Motion Blur" })
        {
            Shader.Register(shader);
        }
        // Each builder runs again on every load, so reloading a scene creates a fresh set of
        // objects.
        SceneManager.Register("Menu", () => Build("Menu", BuildMenu));
        SceneManager.Register("Game", () => Build("Game", BuildGame));
        SceneManager.Register("Wheel", () => Build("Wheel", BuildWheel));
    }

    static void Build(string name, Action builder)
    {
        Current = name;
        // The dictionaries are emptied first so that entries for objects of the previous scene do
        // not remain available to show and ui.
        Buttons.Clear();
        Shown.Clear();
        builder();
    }

    /// <summary>An object at a world position, under parent, with the given components.</summary>
    public static GameObject Make(string name, Vector3 position, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            // Parenting happens before the position is set, so the position given is a world
            // position, not an offset from the parent.
            go.transform.parent = parent.transform;
        }
        go.transform.position = position;
        foreach (var type in components)
        {
            go.AddComponent(type);
        }
        // A later object with the same name replaces the earlier entry. For example, of the four
        // objects named "Wall", only the last one, at (12.5, 0), remains in Shown.
        Shown[name] = go;
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        // The label is placed at the origin under its parent, and its text defaults to empty.
        var label = Make(name, Vector3.zero, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Button(string name, GameObject parent, Action press)
    {
        var button = Make(name, Vector3.zero, parent);
        // A press may be registered as null and then replaced later; BuildMenu does this for
        // Update and ShowControls.
        Buttons[name] = (button, press);
        return button;
    }

    /// <summary>
    /// The clip holds only a name. Show prints the music clip's name from it.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    static GameObject Board()
    {
        var board = Make("Leaderboard Object", Vector3.zero, null, typeof(dreamloLeaderBoard));
        // Each chained Set names one of the component's serialized fields. These codes must match
        // the boards passed to the service in Program.Main.
        board.GetComponent<dreamloLeaderBoard>().Set("m_ServiceUrl", s_ServiceUrl).Set("m_PrivateCode", "scores-private")
            .Set("m_PublicCode", "scores-public").Set("m_VersionPublicCode", "version-public");
        return board;
    }

    static void BuildMenu()
    {
        Make("Mouse", Vector3.zero, null, typeof(MouseStuff));
        var canvas = Make("Canvas", Vector3.zero, null);
        // The Update button starts hidden. It appears only if the version board's first entry
        // names a version other than "1_0_0", the underscore form used by the board's entries.
        var update = Button("Update", canvas, null);
        update.SetActive(false);
        var checker = Make("Version Checker", Vector3.zero, null, typeof(VersionChecker)).GetComponent<VersionChecker>();
        checker.Set("m_LeaderBoardObject", Board()).Set("m_VersionNumber", "1_0_0").Set("m_UpdateButton", update)
            .Set("m_UpdateText", Label("Update Text", update));
        // This entry replaces the null press registered on the line that created the button.
        Buttons["Update"] = (update, checker.OpenItchWebsite);
        // The press looks up its own entry when it runs, which lets it reach the LoadSceneButton
        // added to the same object after registration.
        Button("Play", canvas, () => Buttons["Play"].Shown.GetComponent<LoadSceneButton>().LoadScene("Game")).AddComponent<LoadSceneButton>();
        Button("Quit", canvas, () => Buttons["Quit"].Shown.GetComponent<QuitButton>().Quit()).AddComponent<QuitButton>();
        var controls = Make("Controls", Vector3.zero, canvas);
        controls.SetActive(false);
        // ShowControls and HideControls both drive this one SetObjectActiveButton, passing true
        // and false.
        var toggle = Button("ShowControls", canvas, null).AddComponent<SetObjectActiveButton>().Set("m_Target", controls);
        Buttons["ShowControls"] = (toggle.gameObject, () => toggle.OnButtonPress(true));
        // HideControls sits under Controls, so ui can press it only while Controls is shown.
        Buttons["HideControls"] = (Make("HideControls", Vector3.zero, controls), () => toggle.OnButtonPress(false));
    }

    static void BuildWheel()
    {
        var wheel = Make("Wheel", Vector3.zero, null, typeof(Rigidbody), typeof(Renderer), typeof(ExampleWheelController));
        var renderer = wheel.GetComponent<Renderer>();
        // The material is built from the shader registered in Register. Show reads _MotionAmount
        // from the renderer's material.
        renderer.sharedMaterial = new Material(Shader.Find("Hidden/Motion Blur"));
        wheel.GetComponent<ExampleWheelController>().Set("acceleration", 20f).Set("motionVectorRenderer", renderer);
    }

    static void BuildGame()
    {
        var prefabs = Make("Prefabs", Vector3.zero, null);
        // The Prefabs parent is inactive, so the templates built under it stay inactive in the
        // hierarchy. Only copies made from them act in the game.
        prefabs.SetActive(false);
        var enemyShot = Projectile("Enemy Projectile", prefabs, false);
        // The enemy shot is marked to ignore other enemies. The player's final shot, built next,
        // is marked to penetrate.
        enemyShot.GetComponent<Projectile>().Set("m_IgnoreOtherEnemies", true);
        var lastShot = Projectile("Last Projectile", prefabs, true);
        lastShot.GetComponent<Projectile>().Set("m_Penetrate", true);
        var shot = Projectile("Player Projectile", prefabs, true);
        var splatter = Make("Blood Splatter", Vector3.zero, prefabs, typeof(SpriteRenderer));
        var spray = Effect("Blood Spray", prefabs);
        var hurt = Effect("Hurt Effect", prefabs);
        var corpse = Make("Corpse", Vector3.zero, prefabs, typeof(SpriteRenderer));
        var drop = Make("Drop", Vector3.zero, prefabs, typeof(SpriteRenderer), typeof(AddForceOnSpawn), typeof(RotateOverTime));
        // The drop gets force ranges from -100 to 100 on both axes and an angular range from -90
        // to 90, with drag 5 and a rotation speed of 90.
        drop.GetComponent<AddForceOnSpawn>().Set("m_XMin", -100f).Set("m_XMax", 100f).Set("m_YMin", -100f).Set("m_YMax", 100f)
            .Set("m_AngularMin", -90f).Set("m_AngularMax", 90f);
        drop.GetComponent<Rigidbody2D>().drag = 5;
        drop.GetComponent<RotateOverTime>().Set("m_RotationSpeed", 90f);
        var blink = Make("Blink", Vector3.zero, prefabs, typeof(SpriteRenderer), typeof(DeleteAfterDelay));
        blink.GetComponent<DeleteAfterDelay>().Set("m_Delay", 0.3f);
        var popup = Make("Score Popup", Vector3.zero, prefabs, typeof(Text), typeof(ScorePopup), typeof(DeleteAfterDelay));
        // The popup's Text is given to ScorePopup, along with two colours and an interval of 0.1.
        // The copy's DeleteAfterDelay is set to 1 s.
        popup.GetComponent<ScorePopup>().Set("m_Text", popup.GetComponent<Text>()).Set("m_ColorOne", new Color(1, 1, 0))
            .Set("m_ColorTwo", new Color(1, 0, 0)).Set("m_ColorInterval", 0.1f);
        popup.GetComponent<DeleteAfterDelay>().Set("m_Delay", 1f);
        var notice = Make("New High Score", Vector3.zero, prefabs, typeof(Text), typeof(DeleteAfterDelay));
        notice.GetComponent<Text>().text = "New high score!";
        notice.GetComponent<DeleteAfterDelay>().Set("m_Delay", 2f);

        // Enemy reads these statics. They must be assigned before the first Enemy call below, or
        // every enemy would get null effects and material.
        s_Flash = new Material(Shader.Find("Sprites/Flash"));
        s_Hurt = hurt;
        s_Splatter = splatter;
        s_Corpse = corpse;
        s_Drop = drop;
        var enemy = Enemy("Enemy", prefabs, Vector3.zero, enemyShot);
        enemy.GetComponent<PursuePlayer>().Set("m_DefaultState", true).Set("m_DefaultAlertState", true);
        // Passing a null shot gives the boss a RaycastGun instead of a ProjectileGun. Its health
        // is then raised to 5 and its score worth to 500.
        var boss = Enemy("Boss", prefabs, Vector3.zero, null);
        boss.GetComponent<PursuePlayer>().Set("m_DefaultState", true).Set("m_DefaultAlertState", true);
        boss.GetComponent<EnemyHealth>().Set("m_MaxHealth", 5f).Set("m_ScoreWorth", 500);
        var portal = Make("Boss Portal", Vector3.zero, prefabs, typeof(LocalSpawner));
        // The portal is a template under Prefabs that is given the boss as its only possible
        // spawn, with a spawn delay of 2.
        portal.GetComponent<LocalSpawner>().Set("m_PossibleSpawns", new[] { boss }).Set("m_SpawnDelay", 2f);

        // The HUD: texts, rings and the buttons that appear at game over.
        var canvas = Make("Canvas", Vector3.zero, null);
        var anim = Make("Multiplier Anim", Vector3.zero, canvas, typeof(Animator));
        var ring = Make("Multiplier Ring", Vector3.zero, canvas, typeof(Image)).GetComponent<Image>();
        var chainRing = Make("Combo Ring", Vector3.zero, canvas, typeof(Image)).GetComponent<Image>();
        var particles = Make("Multiplier Particles", Vector3.zero, canvas, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        // Only the counter popup gets a Number label. The cancel and achieved popups pass null for
        // m_Number.
        var counter = Counter("Achievement Counter", prefabs, true);
        var cancel = Counter("Achievement Cancel", prefabs, false);
        var achieved = Counter("Achievement Popup", prefabs, false);
        var panel = Make("Leaderboard Panel", Vector3.zero, canvas, typeof(Leaderboard));
        var rows = new Text[3][];
        for (int column = 0; column < 3; column++)
        {
            rows[column] = new Text[5];
            for (int i = 0; i < 5; i++)
            {
                // Column 0 holds positions, column 1 usernames and column 2 scores, with five rows
                // each. The labels are named like "Row 3 1" for row 3, column 1.
                rows[column][i] = Label("Row " + (i + 1) + " " + column, panel);
            }
        }
        panel.GetComponent<Leaderboard>().Set("m_PositionTexts", rows[0]).Set("m_UsernameTexts", rows[1]).Set("m_ScoreTexts", rows[2]);
        // The panel starts hidden and is shown through the Leaderboard toggle button.
        panel.SetActive(false);
        var board = Board();
        // The board writes the rows it reads from the service into this panel's Leaderboard.
        board.GetComponent<dreamloLeaderBoard>().Set("m_Leaderboard", panel.GetComponent<Leaderboard>());
        var restart = Button("Restart", canvas, () => Buttons["Restart"].Shown.GetComponent<LoadSceneButton>().LoadScene("Game"));
        restart.AddComponent<LoadSceneButton>();
        // Restart and the Leaderboard toggle start hidden. They are handed to GameOver below as
        // m_RestartButton and m_ToggleLeaderboardButton.
        restart.SetActive(false);
        var toggle = Button("Leaderboard", canvas, () => Buttons["Leaderboard"].Shown.GetComponent<ToggleObjectsButton>().Toggle());
        toggle.AddComponent<ToggleObjectsButton>().Set("m_ToToggle", new[] { panel }).Set("m_StringRoot", "Leaderboard")
            .Set("m_ButtonText", Label("Leaderboard Text", toggle, "Show Leaderboard"));
        toggle.SetActive(false);
        var pauseMenu = Make("Pause Menu", Vector3.zero, canvas);
        pauseMenu.SetActive(false);
        // PauseMenu lives on its own active object, and the inactive Pause Menu object is passed
        // to it as m_MenuObject.
        var pause = Make("Pause", Vector3.zero, null, typeof(PauseMenu)).GetComponent<PauseMenu>().Set("m_MenuObject", pauseMenu);
        // Resume calls PauseMenu.RestartGame on the object built just above.
        Button("Resume", pauseMenu, pause.RestartGame);
        Button("Menu", pauseMenu, () => Buttons["Menu"].Shown.GetComponent<LoadSceneButton>().LoadScene("Menu")).AddComponent<LoadSceneButton>();

        var music = Make("Music", Vector3.zero, null, typeof(MusicManager));
        music.GetComponent<AudioSource>().clip = Clip("Arena Theme");
        music.GetComponent<AudioSource>().volume = 0.8f;
        Make("SFX", Vector3.zero, null, typeof(SFX));

        // The arena: walls round a 24 x 14 field centred on the origin.
        foreach (var (x, y, w, h) in new[] { (0f, 7.5f, 26f, 1f), (0f, -7.5f, 26f, 1f), (-12.5f, 0f, 1f, 16f), (12.5f, 0f, 1f, 16f) })
        {
            var wall = Make("Wall", new Vector3(x, y), null, typeof(BoxCollider2D));
            wall.layer = WallLayer;
            wall.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
        }

        // The player, its gun, the crosshair and the ammo icons.
        var player = Make("Player", Vector3.zero, null, typeof(Movement), typeof(Aim), typeof(PlayerHealth), typeof(CapsuleCollider2D));
        player.tag = "Player";
        player.layer = PlayerLayer;
        var feet = player.GetComponent<CapsuleCollider2D>();
        // The collider covers a 0.4 by 0.3 patch centred 0.5 below the player's centre.
        feet.offset = new Vector2(0, -0.5f);
        feet.size = new Vector2(0.4f, 0.3f);
        var sprite = Make("Player Sprite", Vector3.zero, player, typeof(SpriteRenderer), typeof(Animator));
        player.GetComponent<AnimController>().Set("sprite", sprite);
        player.GetComponent<Movement>().Set("acceleration", 50f).Set("maxSpeed", 5f).Set("brakeFactor", 10f);
        // The player has 1 health, is worth 0 score and 0 multiplier, and drops nothing.
        Health(player.GetComponent<PlayerHealth>(), 1, 0, 0, hurt, splatter, corpse, new GameObject[0]);
        var gun = Make("Player Gun", new Vector3(0, 0.2f), player, typeof(ProjectileGun));
        Gun(gun.GetComponent<ProjectileGun>(), shot, lastShot, 600, 4);
        // The crosshair starts 3 units right of the player, which matches the crosshairDistance of
        // 3 given to Aim.
        var crosshair = Make("Crosshair", new Vector3(3, 0), null, typeof(SpriteRenderer));
        var icons = new GameObject[4];
        var shells = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // The icons sit at x = -11, -10.5, -10 and -9.5 on y = 6.5, just inside the top-left
            // corner of the field.
            icons[i] = Make("Ammo Icon " + i, new Vector3(-11 + i * 0.5f, 6.5f), canvas, typeof(SpriteRenderer));
            // One spent-shell object is built per ammo icon, four in all, matching m_MaxAmmo. Each
            // starts inactive.
            shells[i] = Make("Spent Shell " + i, Vector3.zero, canvas, typeof(AddForceOnSpawn), typeof(MakeInactiveAfterDelay));
            shells[i].GetComponent<AddForceOnSpawn>().Set("m_XMin", -50f).Set("m_XMax", 50f).Set("m_YMin", 100f).Set("m_YMax", 150f)
                .Set("m_AngularMin", -360f).Set("m_AngularMax", 360f);
            shells[i].GetComponent<MakeInactiveAfterDelay>().Set("m_Delay", 1f);
            shells[i].SetActive(false);
        }
        // m_EnemyLayers is 1 << 10 = 1024, the enemy layer set in Enemy.
        player.GetComponent<Aim>().Set("crosshair", crosshair).Set("crosshairDistance", 3f).Set("footColliderMinWidth", 0.2f)
            .Set("footColliderMaxWidth", 0.6f).Set("m_FireInterval", 0.15f).Set("m_FastInterval", 0.05f).Set("m_MaxAmmo", 4)
            .Set("m_AmmoIcons", icons).Set("m_SpentAmmo", shells).Set("m_TeleportDistance", 4f).Set("m_EnemyLayers", (LayerMask)(1 << EnemyLayer))
            .Set("m_TeleportSprite", blink).Set("m_TeleportBloodSpray", spray).Set("m_TeleportPopup", popup)
            .Set("m_TeleportSFX", Clip("Blink")).Set("m_TeleportVolume", 1f).Set("m_TeleportSquish", Clip("Squish"))
            .Set("m_SquishVolume", 1f).Set("m_TeleMultiBlip", Clip("Multi Blip")).Set("m_MultiBlipVolume", 1f).Set("m_Weapon", gun);

        // The camera rig follows the target between the player and the crosshair.
        var target = Make("Camera Target", Vector3.zero, null, typeof(CameraTarget));
        target.GetComponent<CameraTarget>().Set("m_MinDistanceRatio", 0.3f).Set("anchor", player).Set("limit", crosshair);
        var rig = Make("Camera Rig", Vector3.zero, null, typeof(CameraFollow));
        var cam = Make("Main Camera", new Vector3(0, 0, -10), rig, typeof(Camera));
        cam.tag = "MainCamera";
        // With orthographicSize 5.625 the view is 11.25 units tall, which makes it 20 units wide
        // at a 16:9 aspect.
        cam.GetComponent<Camera>().orthographicSize = 5.625f;
        var follow = rig.GetComponent<CameraFollow>();
        follow.target = target;
        follow.horizontalBound = 1;
        follow.verticleBound = 1;
        follow.cameraSpeed = 0.1f;
        follow.shakeSpeed = 20;
        follow.shakeDampening = 1;
        follow.cam = cam;

        // The GameManager's object holds the score, game over, high score and achievements.
        var centre = Make("Field Centre", Vector3.zero, null);
        var manager = Make("Game Manager", Vector3.zero, null, typeof(Score), typeof(GameOver), typeof(LocalHighScore),
            typeof(AchievementTracker), typeof(GameManager));
        // The GameManager gets the same leaderboard object that GameOver's leaderboard button and
        // the rows depend on.
        manager.GetComponent<GameManager>().Set("m_FieldCentre", centre.transform).Set("m_Player", player)
            .Set("m_MusicPlayer", music).Set("m_DreamloObject", board);
        manager.GetComponent<Score>().Set("m_MultiplierDecaySpeed", 0.5f).Set("m_MultiplierGracePeriod", 1.5f)
            .Set("m_ScoreText", Label("Score Text", canvas, "0")).Set("m_MultiplierText", Label("Multiplier Text", canvas))
            .Set("m_MultiplierRing", ring).Set("m_ChainInterval", 2f).Set("m_ChainText", Label("Combo Text", canvas))
            .Set("m_ChainRing", chainRing).Set("m_NewHighScoreObject", notice).Set("m_AnimObject", anim)
            .Set("m_MultiplierParticles", particles).Set("m_MultiplierBlip", Clip("Blip Up")).Set("m_BlipVolume", 1f)
            .Set("m_MultiplierBlipDown", Clip("Blip Down")).Set("m_BlipVolumeDown", 1f).Set("m_ScorePopup", popup);
        manager.GetComponent<GameOver>().Set("m_SlowDownTime", 1f).Set("m_EndMusic", Clip("Game Over Theme"))
            .Set("m_RestartButton", restart).Set("m_ToggleLeaderboardButton", toggle);
        manager.GetComponent<LocalHighScore>().Set("m_HighScoreText", Label("High Score Text", canvas, "HS: 0"));
        // m_BulletsToSwitch uses the SpriteRenderers of the same ammo icons that Aim receives.
        manager.GetComponent<AchievementTracker>().Set("m_RequiredAmount", 3).Set("m_Counter", counter).Set("m_Cancel", cancel)
            .Set("m_Popup", achieved).Set("m_AchievementJingle", Clip("Jingle")).Set("m_JingleVolume", 1f)
            .Set("m_BulletsToSwitch", Array.ConvertAll(icons, i => i.GetComponent<SpriteRenderer>()))
            .Set("m_NewBulletIcon", new Sprite { name = "Golden Bullet" });

        // Waves land four units right of the start, where a blink to the right reaches them.
        var spawner = Make("Spawner", new Vector3(4, 0), null, typeof(Spawner));
        // Enemy waves and the boss portal use the spawner's position at (4, 0) with areas of 0.5
        // and 3. The intervals are 4 and 60, and the score unit is 1000.
        spawner.GetComponent<Spawner>().Set("m_ToSpawn", enemy).Set("m_Width", 0.5f).Set("m_Height", 0.5f).Set("m_Interval", 4f)
            .Set("m_ScoreUnit", 1000f).Set("m_ToSpawnBoss", portal).Set("m_BossWidth", 3f).Set("m_BossHeight", 3f).Set("m_BossInterval", 60f);

        // The guard patrols the top left, across the way up from the start.
        var points = new[] { Make("Patrol Point A", new Vector3(-9, 4.25f), null).transform, Make("Patrol Point B", new Vector3(-4, 4.25f), null).transform };
        // The guard has no parent, so it is live in the scene from the start, unlike the Enemy and
        // Boss templates under Prefabs. It starts near Patrol Point A.
        var guard = Enemy("Guard", null, new Vector3(-9, 4.5f), enemyShot);
        // The state priorities across the enemy are Stun 0, FireWeapon 1, PursuePlayer 2 and
        // Patrol 3. Only the guard's Patrol is set as its default state; its PursuePlayer is set
        // only as the default alert state.
        guard.AddComponent<Patrol>().Set("m_DefaultState", true).Set("m_StatePriority", 3).Set("m_PatrolPoints", points);
        guard.GetComponent<PursuePlayer>().Set("m_DefaultAlertState", true);
    }

    static GameObject Projectile(string name, GameObject prefabs, bool playerBullet)
    {
        var projectile = Make(name, Vector3.zero, prefabs, typeof(Projectile), typeof(Rigidbody2D), typeof(CircleCollider2D));
        projectile.tag = "Ghost";
        var collider = projectile.GetComponent<CircleCollider2D>();
        // The collider is a trigger with radius 0.2.
        collider.isTrigger = true;
        collider.radius = 0.2f;
        var marker = Make(name + " Killed Player", Vector3.zero, projectile, typeof(SpriteRenderer));
        marker.SetActive(false);
        // The explosion is a separate template under Prefabs, not a child of the projectile. It is
        // used for both m_Explosion and m_PeneExplosion.
        var explosion = Make(name + " Explosion", Vector3.zero, prefabs, typeof(DeleteAfterDelay));
        explosion.GetComponent<DeleteAfterDelay>().Set("m_Delay", 0.2f);
        projectile.GetComponent<Projectile>().Set("m_Damage", 1f).Set("m_MaxDistance", 30f)
            .Set("m_VisualObject", Make(name + " Visual", Vector3.zero, projectile, typeof(SpriteRenderer)))
            .Set("m_KilledPlayerIndicator", marker).Set("m_Explosion", explosion).Set("m_PeneExplosion", explosion)
            .Set("m_PlayerBullet", playerBullet).Set("m_EnemyLayers", (LayerMask)(1 << EnemyLayer));
        return projectile;
    }

    static GameObject Effect(string name, GameObject prefabs)
    {
        // The particles are set to stop after 0.3 s, and the object is set to delete after 5 s.
        var effect = Make(name, Vector3.zero, prefabs, typeof(ParticleSystem), typeof(StopParticlesAfterDelay), typeof(DeleteAfterDelay));
        effect.GetComponent<StopParticlesAfterDelay>().Set("m_Delay", 0.3f);
        effect.GetComponent<DeleteAfterDelay>().Set("m_Delay", 5f);
        return effect;
    }

    static GameObject Counter(string name, GameObject prefabs, bool numbered)
    {
        var counter = Make(name, Vector3.zero, prefabs, typeof(AchievementCounter), typeof(DeleteAfterDelay));
        // When numbered is false, m_Number is set to null and no Number label is created.
        counter.GetComponent<AchievementCounter>().Set("m_Message", Label(name + " Message", counter))
            .Set("m_Number", numbered ? Label(name + " Number", counter) : null);
        counter.GetComponent<DeleteAfterDelay>().Set("m_Delay", 1.5f);
        return counter;
    }

    static void Health(Health health, float maxHealth, int worth, float multiplierWorth, GameObject hurt, GameObject splatter, GameObject corpse, GameObject[] drops)
    {
        // All health components share these settings: 1 to 3 blood splatters, a wall mask of 1 <<
        // 9 = 512, and the single splatter template.
        health.Set("m_MaxHealth", maxHealth).Set("m_HurtSpawn", hurt).Set("m_ScoreWorth", worth).Set("m_MultiplierWorth", multiplierWorth)
            .Set("m_MinSplatters", 1).Set("m_MaxSplatters", 3).Set("m_Walls", (LayerMask)(1 << WallLayer))
            .Set("m_PossibleSpawns", drops).Set("m_PossibleBloodSplatters", new[] { splatter }).Set("m_Corpse", corpse);
    }

    static void Gun(Weapon gun, GameObject projectile, GameObject last, float force, float kickBack)
    {
        // The origin is the gun's own transform. The projectile fields are written only for a
        // ProjectileGun, so a RaycastGun ignores the projectile, last and force arguments.
        gun.Set("origin", gun.transform).Set("m_BulletVolume", 0.5f).Set("m_RegularBullet", Clip("Shot")).Set("m_LastBullet", Clip("Last Shot"))
            .Set("m_MinimumDistance", 5f).Set("m_KickBackAmount", kickBack);
        if (gun is ProjectileGun)
        {
            gun.Set("projectile", projectile).Set("m_LastProjectile", last).Set("force", force);
        }
    }

    static Material s_Flash;
    static GameObject s_Hurt, s_Splatter, s_Corpse, s_Drop;

    /// <summary>An enemy with a ProjectileGun firing shot (a RaycastGun when shot is null), PursuePlayer, FireWeapon and Stun.</summary>
    static GameObject Enemy(string name, GameObject parent, Vector3 position, GameObject shot)
    {
        var enemy = Make(name, position, parent, typeof(AIAgent), typeof(FireWeapon), typeof(Stun), typeof(EnemyHealth), typeof(CircleCollider2D));
        enemy.layer = EnemyLayer;
        enemy.GetComponent<CircleCollider2D>().radius = 0.4f;
        var visual = Make(name + " Visual", position, enemy, typeof(SpriteRenderer), typeof(Animator), typeof(AIAnimController));
        // Every enemy visual shares the one Flash material created in BuildGame.
        visual.GetComponent<SpriteRenderer>().sharedMaterial = s_Flash;
        visual.GetComponent<AIAnimController>().Set("aiAgent", enemy);
        // The gun type depends on shot. A null shot gives a RaycastGun with a disabled
        // LineRenderer, a range of 10 and a blocking mask of walls plus player (768). Any other
        // shot gives a ProjectileGun with force 300 and no kickback.
        var gun = Make(name + " Gun", position, enemy, typeof(AudioSource), shot != null ? typeof(ProjectileGun) : typeof(RaycastGun));
        var weapon = gun.GetComponent<Weapon>().Set("m_3DSound", true);
        Gun(weapon, shot, shot, 300, 0);
        if (shot == null)
        {
            gun.AddComponent<LineRenderer>().enabled = false;
            weapon.Set("m_MaxRange", 10f).Set("m_BlockedBy", (LayerMask)(1 << WallLayer | 1 << PlayerLayer)).Set("m_LineDuration", 0.2f);
        }
        enemy.GetComponent<AIAgent>().Set("m_VisualObject", visual).Set("m_Weapon", gun);
        // The sight mask covers walls and the player, 512 + 256 = 768.
        LayerMask sight = 1 << WallLayer | 1 << PlayerLayer;
        enemy.GetComponent<FireWeapon>().Set("m_StatePriority", 1).Set("canSee", sight).Set("m_WindUpDuration", 0.6f)
            .Set("m_FlashInterval", 0.1f).Set("m_RetriggerHiatus", 2f);
        enemy.GetComponent<Stun>().Set("m_StatePriority", 0);
        enemy.AddComponent<PursuePlayer>().Set("m_StatePriority", 2).Set("m_StateDuration", 3f).Set("m_PathUpdateInterval", 0.5f)
            .Set("canSee", sight);
        // Each enemy starts with 1 health, is worth 100 score and 0.5 multiplier, and may drop the
        // single Drop template.
        Health(enemy.GetComponent<EnemyHealth>(), 1, 100, 0.5f, s_Hurt, s_Splatter, s_Corpse, new[] { s_Drop });
        enemy.GetComponent<EnemyHealth>().Set("m_Container", enemy);
        return enemy;
    }
}
