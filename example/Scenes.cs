// The game's scenes, built in code as the engine would load them: the fewest objects their scripts need, blank
// placeholders for art, serialized fields set with Host.SetField. No scene files.
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds every scene of the game in code, with no scene files. Register names the four custom
/// layers and maps build indices 0, 1, 2 and 6 to builder methods; Program calls it before loading
/// level 0. Each builder runs inside Host.Build and makes GameObjects with Obj, Ui, Label and Btn.
/// Their serialized fields are then filled by name through Set and New, which hand name/value pairs
/// to Host.SetField. Race and Tutorial share BuildRace, and Tutorial adds its hints to the
/// StartBlock that BuildRace made. Prefabs such as blocks, coins, pawns, guns and bullets go
/// through Cached, so later loads reuse them until they are destroyed.
/// </summary>
public static class Scenes
{
    // Ragdoll.cs turns off collisions between layers 9 and 10 by number: the player and its ragdoll.
    // Unity's built-in "Ignore Raycast" layer keeps the trigger volumes out of unmasked queries.
    public const int IgnoreRaycastLayer = 2, RoadLayer = 8, PlayerLayer = 9, RagdollLayer = 10, CollideLayer = 11;

    // Track layout (metres along z). The pawn starts at PlayerStart; the start block runs from StartBlockZ for
    // StartLength; every random block is BlockLength long with a 2 m high obstacle ObstacleAt from its start.
    public const float StartBlockZ = -20f, StartLength = 230f, BlockLength = 150f, ObstacleAt = 100f, ObstacleHeight = 2f;
    /// <summary>
    /// BuildRace puts the PlayerController here and copies its z of 10 into the camera's start
    /// position, so the camera begins level with the pawn.
    /// </summary>
    public static readonly Vector3 PlayerStart = new Vector3(0f, 2f, 10f);

    /// <summary>
    /// Indexed by build index. Indices 3 to 5 are null because no scene is registered there.
    /// </summary>
    static readonly string[] levelNames = { "Splash", "MainMenu", "Race", null, null, null, "Tutorial_01" };

    public static string LevelName(int index)
    {
        // Out-of-range indices such as -1 or 7 give null instead of throwing, so Report prints
        // only the number.
        return index >= 0 && index < levelNames.Length ? levelNames[index] : null;
    }

    // Names the layers the scripts use and registers the scenes.
    public static void Register()
    {
        // The numbers come from the constants above, so the names always match the layers the
        // builders assign.
        Host.SetLayerName(RoadLayer, "Road");
        Host.SetLayerName(PlayerLayer, "Player");
        Host.SetLayerName(RagdollLayer, "Ragdoll");
        Host.SetLayerName(CollideLayer, "CollideObjects");
        // These indices match levelNames and the numbers MainMenu's buttons pass to LoadLevel: 2
        // for the race, 6 for the tutorial.
        Host.RegisterScene(0, "Splash", Splash);
        Host.RegisterScene(1, "MainMenu", MainMenu);
        Host.RegisterScene(2, "Race", Race);
        Host.RegisterScene(6, "Tutorial_01", Tutorial);
    }

    // ---------------- scenes ----------------

    // 0: the logo fades in over a black background while the menu loads underneath.
    public static void Splash()
    {
        // The renderers get no sprites; they exist only to fill SplashScreen's private "_logo" and
        // "_bg" fields.
        Host.Build(() =>
        {
            var splash = Obj("Splash", null, Vector3.zero);
            var bg = Obj("Background", splash, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            var logo = Obj("Logo", splash, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            // Set takes alternating field names and values, so each name must be followed directly
            // by its value.
            Set(splash.AddComponent<SplashScreen>(), "_logo", logo, "_bg", bg);
        });
    }

    // 1: the main menu with its panels, the music and the interstitial kept across levels.
    public static void MainMenu()
    {
        Host.Build(() =>
        {
            Obj("World", null, Vector3.zero, typeof(World));

            var music = Obj("MusicController", null, Vector3.zero, typeof(AudioSource)).AddComponent<MusicController>();
            // Track is a nested type of MusicController, looked up whether public or not, so its
            // instances are made with New and not a constructor.
            var track = Nested(typeof(MusicController), "Track");
            // The clips are silent. 44100 * 90 samples at 44100 Hz is 90 s of stereo, and the
            // second clip is 60 s. Only the first sets loop and loopsAmount; the second keeps
            // Track's defaults.
            Set(music, "randomFirstTrack", true, "trackList", new[]
            {
                New(track, "clip", AudioClip.Create("Track_01", 44100 * 90, 2, 44100, false), "loop", true, "loopsAmount", 1),
                New(track, "clip", AudioClip.Create("Track_02", 44100 * 60, 2, 44100, false))
            });

            // Named "Interisital" and holding DeathInteritial, both as spelled.
            Obj("Interisital", null, Vector3.zero, typeof(DeathInteritial));

            var canvas = Ui("Canvas", null);
            var menu = canvas.AddComponent<MainMenuCtrl>();
            var main = Ui("MainMenuPanel", canvas);
            var stages = Ui("StagesPanel", canvas);
            var settings = Ui("SettingsPanel", canvas);
            // The window gets its own text child, "MessageText", which is passed in as
            // message_text.
            var message = Ui("MessageWindow", canvas).AddComponent<UIMessageWindow>();
            Set(message, "_use_esc", true, "message_text", Label(message.gameObject, "MessageText"));
            Set(menu, "messageWindow", message, "mainMenuPanel", main, "stagesPanel", stages, "settingsPanel", settings);

            // Play, Tutorial and Stage1 load by build index: 2 is Race and 6 is Tutorial_01.
            Btn(main, "PlayButton", () => menu.LoadLevel(2));
            Btn(main, "TutorialButton", () => menu.LoadLevel(6));
            // These swap panels directly. No button here leads back to the main panel.
            Btn(main, "StagesButton", () => { main.SetActive(false); stages.SetActive(true); });
            Btn(main, "SettingsButton", () => { main.SetActive(false); settings.SetActive(true); });
            Btn(stages, "Stage1Button", () => menu.LoadLevel(2));
            Btn(settings, "ResetButton", () => menu.ResetPlayerPrefs());
            // Panels are hidden only after their buttons exist. GameObject.Find skips inactive
            // objects, so Stage1Button and ResetButton can only be found after their panel's
            // button has been clicked.
            stages.SetActive(false);
            settings.SetActive(false);
            message.gameObject.SetActive(false);
        });
    }

    // 2: the race level.
    public static void Race()
    {
        // Tutorial calls BuildRace inside its own Build instead, so its extra objects join the
        // same build.
        Host.Build(() => BuildRace());
    }

    // 6: the race level with the tutorial: a hint, one obstacle on the start block, its end; death replays it.
    public static void Tutorial()
    {
        Host.Build(() =>
        {
            // The tutorial UI hangs under the returned HUD canvas.
            var hud = BuildRace();
            // Finds the StartBlock that BuildRace has just placed, by name.
            var start = GameObject.Find("StartBlock");
            var tutor = Ui("Tutorial", hud).AddComponent<TutorialController>();
            var text = Label(tutor.gameObject, "TutorialMessage");
            // Starts disabled, and Report prints the tutorial message only while it is enabled and
            // non-empty.
            text.enabled = false;
            var arrow = Ui("TutorialArrow", tutor.gameObject).AddComponent<Image>();
            // Alpha 0 keeps the arrow invisible until ShowAndHideArrow runs.
            arrow.color = new Color(1f, 1f, 1f, 0f);
            // No listener is given, so the skip button's onClick stays empty.
            var skip = Btn(tutor.gameObject, "SkipButton", null);
            skip.gameObject.AddComponent<CanvasGroup>();
            Set(tutor, "text_Message", text, "image_arrow", arrow, "skipButton", skip);

            // The start block sits at z -20, so local 150 puts this obstacle at world z 130, 120 m
            // ahead of the pawn at z 10.
            Obstacle(start, 150f);
            // Local 60 is world z 40, 90 m before the obstacle. The message and the arrow, turned
            // 90 degrees, each show for 3 s.
            Trigger(start, "JumpHint", 60f, () =>
            {
                tutor.SetMessage("SWIPE UP TO JUMP");
                tutor.ShowAndHideMessage(3f);
                tutor.SetArrowRotation(90f);
                tutor.ShowAndHideArrow(3f);
            });
            // Local 175 is world z 155, 25 m past the obstacle and still inside the 230 m start
            // block.
            Trigger(start, "TutorialEnd", 175f, () =>
            {
                tutor.SetMessage("WELL DONE!");
                tutor.ShowMessage();
                tutor.EndTutorial();
            });
        });
    }

    // Builds the race level's objects (inside a Build); returns the HUD canvas.
    static GameObject BuildRace()
    {
        Obj("World", null, Vector3.zero, typeof(World));
        Obj("EventSystem", null, Vector3.zero, typeof(EventSystem));

        // The camera looks at the track from the side: its rig turns it, CameraFollow eases its local rotation.
        var rig = Obj("CameraRig", null, Vector3.zero);
        // The track runs along z at x 0. The rig is turned -90 degrees about y and the camera
        // stands at world x 15, so it sees the track side-on. The position is set after parenting,
        // so it is in world space.
        rig.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        var cam = Obj("Main Camera", rig, Vector3.zero, typeof(Camera), typeof(CameraFollow));
        cam.transform.position = new Vector3(15f, 3f, PlayerStart.z);
        // The MainCamera tag lets Camera.main find this camera.
        cam.tag = "MainCamera";

        // Its inputType is left at mouse (the host feeds the mouse).
        Obj("InputController", null, Vector3.zero).AddComponent<InputController>();

        // GParticle is a nested type. Each entry names a particle type and its pool size: 3, 5 and
        // 2 instances.
        var pgp = Nested(typeof(ParticlesManager), "GParticle");
        Set(Obj("ParticlesManager", null, Vector3.zero).AddComponent<ParticlesManager>(), "particlesTypes", new[]
        {
            New(pgp, "name", "HitStar", "particlePrefab", Cached("HitStar", () => ParticlePrefab("HitStar")), "poolSize", 3),
            New(pgp, "name", "FlashMedium", "particlePrefab", Cached("FlashMedium", () => ParticlePrefab("FlashMedium")), "poolSize", 5),
            New(pgp, "name", "WeaponUpgrade", "particlePrefab", Cached("WeaponUpgrade", () => ParticlePrefab("WeaponUpgrade")), "poolSize", 2)
        });

        // CoinPickup is 11025 samples at 44100 Hz, a quarter second. Small_Explosion is 1 s.
        Set(Obj("SoundsManager", null, Vector3.zero).AddComponent<SoundsManager>(),
            "audioMixerGroup", new AudioMixerGroup(new AudioMixer()), "sounds", new[]
            {
                New(typeof(Sound), "name", "CoinPickup", "audioClip", AudioClip.Create("CoinPickup", 11025, 1, 44100, false)),
                New(typeof(Sound), "name", "Small_Explosion", "audioClip", AudioClip.Create("Small_Explosion", 44100, 1, 44100, false))
            });

        // The coins flag is false, yet RoadBlock adds coins for the name "StartBlock" anyway.
        // Placed at z -20, the block covers z -20 to 210, and the pawn starts 30 m into it.
        var start = RoadBlock("StartBlock", StartLength, false, false, false);
        start.transform.position = new Vector3(0f, 0f, StartBlockZ);
        var bt = Nested(typeof(MapSpawner), "BlockType");
        // Coins and Birds blocks are 150 m long with coins and an obstacle, and only Birds sends a
        // bird. SafeBlock is a plain 100 m block with a pool of 1 and no randomSpawn. Each prefab
        // is built from a scene block through Host.MakePrefab, and only on first use.
        Set(Obj("MapSpawner", null, Vector3.zero).AddComponent<MapSpawner>(), "startBlock", start, "blocksTypes", new[]
        {
            New(bt, "name", "Coins", "block", Cached("CoinsBlock", () => Prefab(RoadBlock("CoinsBlock", BlockLength, true, true, false))), "blocksPoolSize", 2, "randomSpawn", true),
            New(bt, "name", "Birds", "block", Cached("BirdsBlock", () => Prefab(RoadBlock("BirdsBlock", BlockLength, true, true, true))), "blocksPoolSize", 2, "randomSpawn", true),
            New(bt, "name", "SafeBlock", "block", Cached("SafeBlock", () => Prefab(RoadBlock("SafeBlock", 100f, false, false, false))), "blocksPoolSize", 1)
        });

        // The two default pawns are listed apart from the transformer and dragon pawns, which the
        // booster buttons bring in.
        var player = Obj("PlayerController", null, PlayerStart).AddComponent<PlayerController>();
        Set(player, "defaultPawns", new[] { Cached("BikerPawn", BikerPawn), Cached("BearPawn", BearPawn) },
            "transformerPawn", Cached("TransformerPawn", TransformerPawn), "dragonPawn", Cached("DragonPawn", DragonPawn));

        // HUD, pause and end menus.
        var hud = Ui("HUD", null);
        var ui = hud.AddComponent<PlayerUIController>();
        var fade = Ui("UIFadePanel", hud).AddComponent<Image>();
        // The fade panel starts as fully transparent black. CameraImageEffects receives it through
        // its nested CameraFade value.
        fade.color = new Color(0f, 0f, 0f, 0f);
        Set(cam.AddComponent<CameraImageEffects>(), "cameraFade", New(typeof(CameraImageEffects.CameraFade), "fadePlane", fade));
        // The booster indices follow the button names: 0 shield, 1 dragon, 2 transformer.
        var pauseButton = Btn(hud, "PauseButton", () => ui.PauseGame());
        Btn(hud, "ShieldButton", () => player.TryUseBooster(0));
        Btn(hud, "DragonButton", () => player.TryUseBooster(1));
        Btn(hud, "TransformerButton", () => player.TryUseBooster(2));
        // GearButton sits on the Shift button's object, with Gear and GearHot as child images.
        var gear = Btn(hud, "ShiftButton", () => player.Shift()).gameObject.AddComponent<GearButton>();
        Set(gear, "gear", Ui("Gear", gear.gameObject).AddComponent<Image>(), "gearHot", Ui("GearHot", gear.gameObject).AddComponent<Image>());

        // Named "PauseMenu" so Program's PrintWindow can find it once it is shown.
        var pause = Ui("PauseMenu", hud).AddComponent<PauseMenuUI>();
        Set(pause, "blurPlane", Ui("Blur", pause.gameObject).AddComponent<RawImage>());
        Label(pause.gameObject, "PauseTitle", "PAUSE");
        Btn(pause.gameObject, "ResumeButton", () => ui.UnpauseGame());
        Btn(pause.gameObject, "RestartButton", () => ui.Restart());
        Btn(pause.gameObject, "MenuButton", () => ui.LoadMainMenu());
        Btn(pause.gameObject, "MusicButton", () => pause.TurnMusic());
        Btn(pause.gameObject, "SoundButton", () => pause.TurnSound());
        // Hidden only after its buttons are built; GameObject.Find returns it only while it is
        // active.
        pause.gameObject.SetActive(false);

        // The end menu gets two screenshot images, three labels and a leaderboard button that is
        // both wired and stored in a field.
        var end = Ui("EndMenu", hud).AddComponent<EndMenuUI>();
        var eg = end.gameObject;
        Set(end, "blurPlane", Ui("Blur", eg).AddComponent<RawImage>(), "pic1", Ui("Shot1", eg).AddComponent<RawImage>(),
            "pic2", Ui("Shot2", eg).AddComponent<RawImage>(), "coinsText", Label(eg, "EndCoins"), "scoreText", Label(eg, "EndScore"),
            "recordText", Label(eg, "EndRecord"), "leaderboardButton", Btn(eg, "LeaderboardButton", () => end.OnLeaderboard()));
        // Restart and Menu are wired to the same PlayerUIController methods as the pause menu's
        // buttons.
        Btn(eg, "EndRestartButton", () => ui.Restart());
        Btn(eg, "EndMenuButton", () => ui.LoadMainMenu());
        eg.SetActive(false);

        // DistanceText and CoinsText are the names Program's Report looks up. The booster amount
        // labels go in through the nested BoostersAmounts value.
        Set(ui, "distanceText", Label(hud, "DistanceText"), "coinsText", Label(hud, "CoinsText"), "pauseButton", pauseButton,
            "pauseMenu", pause, "endMenu", end, "boostersAmountTexts", New(Nested(typeof(PlayerUIController), "BoostersAmounts"),
                "shieldsAmountText", Label(hud, "ShieldsAmount"), "transformersAmountText", Label(hud, "TransformersAmount"),
                "dragonsAmountText", Label(hud, "DragonsAmount")));
        return hud;
    }

    // ---------------- track ----------------

    // A block: its trigger (the first collider), tall enough for a pawn flying over the road, attaches the next
    // block; VertexSnap points at its start and end; the road; coins; an obstacle; a trigger that sends a bird.
    // SafeBlock when named so, with its spawn point. The block and its triggers are on the Ignore Raycast layer.
    public static GameObject RoadBlock(string name, float length, bool coins, bool obstacle, bool flying)
    {
        // Assigned inside the lambda passed to Host.Build and returned after that call.
        GameObject block = null;
        Host.Build(() =>
        {
            block = Obj(name, null, Vector3.zero);
            // The layer is set before any child is made, so Obj copies Ignore Raycast to every
            // child. Road and Obstacle override it afterwards.
            block.layer = IgnoreRaycastLayer;
            // This is the block's first collider. Centre y 15 and height 30 span y 0 to 30, over z
            // 0 to 20 from the block's start.
            var trigger = block.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.center = new Vector3(0f, 15f, 10f);
            trigger.size = new Vector3(8f, 30f, 20f);
            Block b;
            // The exact name "SafeBlock" picks the SafeBlock component and adds a spawn point at
            // local (0, 2, 10).
            if (name == "SafeBlock")
            {
                b = block.AddComponent<SafeBlock>();
                Set(b, "SafeSpawnPoint", Obj("SafeSpawnPoint", block, new Vector3(0f, 2f, 10f)).transform);
            }
            else
                b = block.AddComponent<Block>();
            // AttachPoint is the End marker at local z equal to the length, and SnapToPoint is
            // Start at 0. For 150 m, End is at z 150.
            var snapInfo = Nested(typeof(VertexSnap), "VertexSnapInfo");
            Set(block.AddComponent<VertexSnap>(), "vertInfo", New(snapInfo,
                "AttachPoint", Obj("End", block, new Vector3(0f, 0f, length)).transform,
                "SnapToPoint", Obj("Start", block, Vector3.zero).transform));

            // A 1 m thick box centred at y -0.5 puts the road's top at y 0. For 230 m it is
            // centred at z 115 and spans z 0 to 230.
            var road = Obj("Road", block, new Vector3(0f, -0.5f, length / 2f), typeof(BoxCollider));
            road.layer = RoadLayer;
            road.GetComponent<BoxCollider>().size = new Vector3(8f, 1f, length);

            if (coins || name == "StartBlock")
            {
                var spawner = Obj("Coins", block, Vector3.zero).AddComponent<CoinsSpawner>();
                // With an obstacle the coins run from z 20 to 80, clear of the obstacle at 100.
                // Without one they run from 60 to 120.
                float from = obstacle ? 20f : 60f;
                spawner.coinPrefab = Cached("Coin", CoinPrefab);
                spawner.coinLinePoints = new[] { Obj("From", block, new Vector3(0f, 1f, from)).transform, Obj("To", block, new Vector3(0f, 1f, from + 60f)).transform };
                // Prefab, points and count are all set before SpawnCoins, which runs here while
                // the block is built.
                spawner.coinsCount = 6;
                spawner.SpawnCoins();
            }
            if (obstacle) Obstacle(block, ObstacleAt);
            if (flying)
            {
                // Centre y 0.6 and height 1.2 span the road surface to y 1.2. The bird spawns 90 m
                // further on at z 120, and only once.
                var fly = Obj("FlyingTrigger", block, new Vector3(0f, 0.6f, 30f), typeof(BoxCollider));
                fly.GetComponent<BoxCollider>().isTrigger = true;
                fly.GetComponent<BoxCollider>().size = new Vector3(8f, 1.2f, 1f);
                Set(fly.AddComponent<SpawnRandomFlyingObject>(), "Objects", new[] { Cached("Bird", BirdPrefab) },
                    "spawnPoint", Obj("BirdSpawn", block, new Vector3(0f, 2f, 120f)).transform, "OnlyOnce", true);
            }
        });
        return block;
    }

    // A 2 m high box across the road, tagged "collideObject", that dies when smashed.
    public static GameObject Obstacle(GameObject block, float z)
    {
        // Centre y 1 with height 2 rests the box on the road, spanning y 0 to 2.
        var box = Obj("Obstacle", block, new Vector3(0f, ObstacleHeight / 2f, z), typeof(BoxCollider), typeof(CollidingObject));
        box.GetComponent<BoxCollider>().size = new Vector3(8f, ObstacleHeight, 1f);
        box.tag = "collideObject";
        // Obj gave the box the block's Ignore Raycast layer, so this replaces it with
        // CollideObjects.
        box.layer = CollideLayer;
        return box;
    }

    // A trigger across the road that runs the action when the player enters it.
    static void Trigger(GameObject block, string name, float z, UnityAction action)
    {
        // The same 8 x 1.2 x 1 shape as FlyingTrigger.
        var go = Obj(name, block, new Vector3(0f, 0.6f, z), typeof(BoxCollider));
        go.GetComponent<BoxCollider>().isTrigger = true;
        go.GetComponent<BoxCollider>().size = new Vector3(8f, 1.2f, 1f);
        var ev = new UnityEvent();
        ev.AddListener(action);
        var t = go.AddComponent<ActivateOnTriggerEnter>();
        // The event goes straight into the public field. The "Objects" field gets an empty array.
        t.atTriggerEnterEvent = ev;
        Set(t, "Objects", new GameObject[0]);
    }

    public static GameObject CoinPrefab()
    {
        // Host.Prefab makes the object with its components, and the Mesh child is added inside
        // Host.Build.
        var coin = Host.Prefab("Coin", typeof(SphereCollider), typeof(Coin));
        coin.GetComponent<SphereCollider>().isTrigger = true;
        Host.Build(() => Obj("Mesh", coin, Vector3.zero));
        return coin;
    }

    public static GameObject BirdPrefab()
    {
        var bird = Host.Prefab("Bird", typeof(BoxCollider), typeof(Bird));
        // Tagged and layered like an obstacle, so birds count as collide objects.
        bird.tag = "collideObject";
        bird.layer = CollideLayer;
        Set(bird.GetComponent<Bird>(), "speed", 10f);
        return bird;
    }

    public static GameObject ParticlePrefab(string name)
    {
        var p = Host.Prefab(name, typeof(ParticleSystem), typeof(Particle));
        Set(p.GetComponent<Particle>(), "lifeTime", 1f);
        return p;
    }

    // ---------------- pawns ----------------

    // The bike rides on two wheels; its body and top colliders hit things; the rider's bones match the ragdoll's.
    public static GameObject BikerPawn()
    {
        GameObject root = Host.Prefab("BikerPawn");
        Host.Build(() =>
        {
            // The root's layer is set before its children are made, so Obj gives them all
            // PlayerLayer. The ragdoll then sets its own root to RagdollLayer.
            root.layer = PlayerLayer;
            var bike = Obj("Bike", root, Vector3.zero, typeof(Rigidbody), typeof(BoxCollider));
            bike.tag = "Player";
            bike.GetComponent<Rigidbody>().mass = 250f;
            var body = bike.GetComponent<BoxCollider>();
            body.size = new Vector3(0.6f, 1.2f, 1.8f);
            // A second collider 1 m above the bike's centre, also tagged "Player".
            var top = Obj("Top", bike, new Vector3(0f, 1f, 0f), typeof(BoxCollider));
            top.tag = "Player";
            top.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.8f, 0.8f);
            var trail = Obj("WindTrail", bike, Vector3.zero, typeof(TrailRenderer)).GetComponent<TrailRenderer>();
            // The trail starts disabled; the BikeShift value created below holds it.
            trail.enabled = false;
            var bicycle = bike.AddComponent<BasicBicycle>();
            // The wheels sit 0.8 m before and behind the bike's centre, 0.6 m below it.
            Set(bicycle, "RearWheel", Wheel(bike, "RearWheel", -0.8f), "FrontWheel", Wheel(bike, "FrontWheel", 0.8f),
                "centerOfMass", Obj("CenterOfMass", bike, new Vector3(0f, -0.3f, 0f)).transform,
                "bikeCol", body, "BikeTopBoxCol", top, "shifting", New(typeof(BikeShift), "windTrail", trail),
                "wheelAudio", bike.AddComponent<AudioSource>(), "thumpAudio", bike.AddComponent<AudioSource>(),
                "whooshAudio", bike.AddComponent<AudioSource>());
            // Host.GetField reads the bicycle's jumpTricks value, and Set changes one field on it.
            Set(Host.GetField(bicycle, "jumpTricks"), "forwardFlipStopDirection", Vector3.forward);

            // Character and ragdoll use the same bone layout at the same offset.
            var character = Bones(bike, "Character", new Vector3(0f, 0.8f, -0.2f));
            var ragdoll = MakeRagdoll(bike, new Vector3(0f, 0.8f, -0.2f));
            var aim = Obj("Aim", bike, new Vector3(0f, 1.2f, 0.3f), typeof(HandCtrl));
            // Bones makes Spine as child 0 of Character, with Head then Arm under it.
            // GetChild(0).GetChild(1) is therefore the Arm bone.
            Set(aim.GetComponent<HandCtrl>(), "planeDirection", Vector3.right, "targetBone", character.transform.GetChild(0).GetChild(1));
            var socket = Obj("GunSocket", aim, new Vector3(0f, 0f, 0.5f));

            // DefaultGun and the Guns list share the one cached "Gun" prefab. The camera offset is
            // 1.5 m and there is one shield booster.
            Set(root.AddComponent<BikerPawn>(), "bicycle", bicycle, "character", character.transform,
                "animation", New(typeof(PlayerAnimation), "animator", character.AddComponent<Animator>()),
                "PlayerGun", New(typeof(GunControllerClass.GunCtrl), "DefaultGun", Cached("Gun", Gun), "Guns", new[] { Cached("Gun", Gun) }, "GunSocket", socket.transform),
                "ignoreCollisionMask", Mask(CollideLayer), "cameraSettings", CamSettings(1.5f),
                "boosterSocket", bike.transform, "boosters", new[] { MakeShield(bike) });
        });
        return root;
    }

    // The bear runs on a sphere collider it adds itself, jumps, crouches and throws its weapon's bottles.
    public static GameObject BearPawn()
    {
        GameObject root = Host.Prefab("BearPawn", typeof(Rigidbody), typeof(Animator));
        Host.Build(() =>
        {
            root.layer = PlayerLayer;
            root.tag = "Player";
            root.GetComponent<Rigidbody>().mass = 80f;
            // FreezeRotation keeps physics from tipping the bear over.
            root.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
            var character = Bones(root, "Character", new Vector3(0f, 1f, 0f));
            var ragdoll = MakeRagdoll(root, new Vector3(0f, 1f, 0f));
            // The bottle weapon shares the cached "Bullet" prefab with the gun.
            var weapon = Obj("Bottles", root, new Vector3(0f, 1.5f, 0.5f)).AddComponent<Weapon>();
            Set(weapon, "BulletsType", Cached("Bullet", Bullet), "MuzzlePoint", Obj("Muzzle", weapon.gameObject, new Vector3(0f, 0f, 0.5f)).transform);
            // sphereColliderSettings is a nested type. Normal is radius 1 at y 1 and crouch is 0.5
            // at y 0.5, so both spheres touch y 0. "raduis" is the field name as spelled.
            var sphere = Nested(typeof(BearPawn), "sphereColliderSettings");
            Set(root.AddComponent<BearPawn>(), "baseDir", Vector3.forward, "roadLayer", Mask(RoadLayer), "walkLayers", Mask(RoadLayer),
                "weapon", weapon, "characterRoot", character.transform, "ragdoll", ragdoll,
                "normalSphereColliderSettings", New(sphere, "center", new Vector3(0f, 1f, 0f), "raduis", 1f),
                "crouchSphereColliderSettings", New(sphere, "center", new Vector3(0f, 0.5f, 0f), "raduis", 0.5f),
                "cameraSettings", CamSettings(2f), "boosterSocket", root.transform, "boosters", new[] { MakeShield(root) });
        });
        return root;
    }

    // The dragon flies above the road (no gravity; it moves itself) until its time is up.
    public static GameObject DragonPawn()
    {
        GameObject root = Host.Prefab("DragonPawn", typeof(Rigidbody), typeof(BoxCollider), typeof(Animator));
        Host.Build(() =>
        {
            root.layer = PlayerLayer;
            root.tag = "Player";
            // Gravity is off, so only the dragon's own movement holds its height.
            root.GetComponent<Rigidbody>().useGravity = false;
            root.GetComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 3f);
            Set(root.AddComponent<DragonPawn>(), "baseDir", Vector3.forward, "roadLayer", Mask(RoadLayer),
                "cameraSettings", CamSettings(3f), "boosterSocket", root.transform, "boosters", new[] { MakeShield(root) });
        });
        return root;
    }

    // The transformer walks forward smashing what it meets, then explodes.
    public static GameObject TransformerPawn()
    {
        GameObject root = Host.Prefab("TransformerPawn", typeof(Rigidbody), typeof(BoxCollider), typeof(Animator), typeof(AudioSource));
        Host.Build(() =>
        {
            root.layer = PlayerLayer;
            root.tag = "Player";
            root.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
            var box = root.GetComponent<BoxCollider>();
            // Centre y 1.5 and height 3 span the box from y 0 to 3.
            box.center = new Vector3(0f, 1.5f, 0f);
            box.size = new Vector3(2f, 3f, 2f);
            var explosion = Obj("Explosion", root, Vector3.zero, typeof(Animation));
            // The explosion child starts inactive.
            explosion.SetActive(false);
            Set(root.AddComponent<TransformerBooster>(), "mainMesh", Obj("MainMesh", root, Vector3.zero),
                "explosionAnim", explosion.GetComponent<Animation>(), "footSteps", root.GetComponent<AudioSource>(),
                "cameraSettings", CamSettings(5f), "boosterSocket", root.transform, "boosters", new[] { MakeShield(root) });
        });
        return root;
    }

    // A gun: shoots pooled bullets from its muzzle.
    public static GameObject Gun()
    {
        var gun = Host.Prefab("Gun", typeof(AudioSource), typeof(Weapon));
        // The muzzle is 0.5 m in front, and the gun's one AudioSource is the shoot audio.
        Host.Build(() => Set(gun.GetComponent<Weapon>(), "BulletsType", Cached("Bullet", Bullet),
            "MuzzlePoint", Obj("Muzzle", gun, new Vector3(0f, 0f, 0.5f)).transform, "shootAudio", gun.GetComponent<AudioSource>()));
        return gun;
    }

    public static GameObject Bullet()
    {
        var bullet = Host.Prefab("Bullet", typeof(Ammo));
        // Bullets get a mask of the CollideObjects layer only.
        Set(bullet.GetComponent<Ammo>(), "shootLayers", Mask(CollideLayer));
        return bullet;
    }

    static WheelInfo Wheel(GameObject bike, string name, float z)
    {
        // The wheel sits 0.6 m below the bike's centre with a 0.5 m radius and 0.3 m of
        // suspension.
        var wc = Obj(name, bike, new Vector3(0f, -0.6f, z), typeof(WheelCollider)).GetComponent<WheelCollider>();
        wc.radius = 0.5f;
        wc.suspensionDistance = 0.3f;
        // New returns object, so the result is cast to WheelInfo.
        return (WheelInfo)New(typeof(WheelInfo), "Wheel", wc);
    }

    // A rider's bones: root, Spine, and under it Head and Arm.
    static GameObject Bones(GameObject parent, string name, Vector3 pos)
    {
        // The creation order fixes the child indices that BikerPawn relies on: Spine is 0, and
        // under it Head is 0 and Arm is 1.
        var root = Obj(name, parent, pos);
        var spine = Obj("Spine", root, new Vector3(0f, 0.5f, 0f));
        Obj("Head", spine, new Vector3(0f, 0.6f, 0f));
        Obj("Arm", spine, new Vector3(0f, 0.4f, 0.3f));
        return root;
    }

    // The same bones as a ragdoll: a body on its root, on the ragdoll layer.
    static Ragdoll MakeRagdoll(GameObject parent, Vector3 pos)
    {
        var r = Bones(parent, "Ragdoll", pos);
        // The layer is set after Bones made the children, so only this root is on RagdollLayer.
        // Its bones keep the parent's layer.
        r.layer = RagdollLayer;
        r.AddComponent<Rigidbody>().mass = 10f;
        r.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1.5f, 0.5f);
        return r.AddComponent<Ragdoll>();
    }

    static Shield MakeShield(GameObject parent)
    {
        var go = Obj("Shield", parent, new Vector3(0f, 1f, 0f), typeof(SphereCollider));
        go.GetComponent<SphereCollider>().isTrigger = true;
        go.GetComponent<SphereCollider>().radius = 2f;
        // Both the collider and the object start off.
        go.GetComponent<SphereCollider>().enabled = false;
        var s = go.AddComponent<Shield>();
        go.SetActive(false);
        return s;
    }

    /// <summary>
    /// Only the height varies between pawns: 1.5 for the biker, 2 for the bear, 3 for the dragon
    /// and 5 for the transformer.
    /// </summary>
    static CameraSettings CamSettings(float height)
    {
        var s = new CameraSettings();
        s.sideSpeed = 10f;
        s.vertSpeed = 3f;
        s.Offset = new Vector3(0f, height, 0f);
        s.m_cameraMode = CameraSettings.CameraMode.steadycam;
        return s;
    }

    // ---------------- helpers ----------------

    // Prefabs made once and shared by every load of a level (made again after Host.Reset destroys them).
    static readonly System.Collections.Generic.Dictionary<string, GameObject> cache = new System.Collections.Generic.Dictionary<string, GameObject>();

    static GameObject Cached(string key, System.Func<GameObject> make)
    {
        GameObject go;
        // Unity's == treats a destroyed object as null, so a destroyed prefab is rebuilt. Keys are
        // shared: "Gun" twice in BikerPawn, "Bullet" by Gun and BearPawn, and "Coin" by every
        // block.
        if (!cache.TryGetValue(key, out go) || go == null) cache[key] = go = make();
        return go;
    }

    static GameObject Prefab(GameObject go) { return Host.MakePrefab(go); }

    static LayerMask Mask(int layer)
    {
        // A single-bit mask, so CollideLayer 11 gives 2048. The int converts implicitly to
        // LayerMask.
        LayerMask m = 1 << layer;
        return m;
    }

    static GameObject Obj(string name, GameObject parent, Vector3 localPosition, params System.Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            // The layer is copied only once, here, so later changes to the parent's layer do not
            // reach existing children.
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
        }
        // Set after parenting, so it is relative to the parent; for a root object it is the world
        // position.
        go.transform.localPosition = localPosition;
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    static GameObject Ui(string name, GameObject parent)
    {
        return Obj(name, parent, Vector3.zero, typeof(RectTransform));
    }

    static Text Label(GameObject parent, string name, string text = "")
    {
        // The default text is empty, which Report treats as no HUD.
        var t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(GameObject parent, string name, UnityAction click)
    {
        var go = Ui(name, parent);
        // The Image is added before the Button. A null click leaves onClick empty, as for
        // SkipButton.
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        if (click != null) b.onClick.AddListener(click);
        return b;
    }

    static System.Type Nested(System.Type owner, string name)
    {
        // Finds public and non-public nested types; an unknown name gives null.
        return owner.GetNestedType(name, BindingFlags.Public | BindingFlags.NonPublic);
    }

    // A serialized value (class or struct) with its fields set by name.
    static object New(System.Type type, params object[] fields)
    {
        // Passing true allows a non-public parameterless constructor. A struct comes back boxed,
        // and Set changes that same boxed copy, which is what gets returned.
        object value = System.Activator.CreateInstance(type, true);
        Set(value, fields);
        return value;
    }

    static void Set(object target, params object[] fields)
    {
        // Even entries are field names and each following entry is its value. Host.SetField
        // assigns each one by name.
        for (int i = 0; i < fields.Length; i += 2) Host.SetField(target, (string)fields[i], fields[i + 1]);
    }
}
