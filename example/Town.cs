/*
 * Builds scene 2, the town, and the spirit prefabs that Managers requests through SpiritPrefab by
 * index 0 to 7. Town uses the player from Gameplay and adds footsteps, terrain, the phone and
 * heart monitor, and ambient hazards. It also builds the objects each spirit's story uses: the
 * grave, the shrine with its cutscenes, the smoke waypoints, the wolves, the moth torches and the
 * chaser. Cross-references are passed in the init callbacks of Add. The phone's notification light
 * is found by tag, so it relies on Gameplay having run first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>The town (scene 2) and the spirits' prefabs that the SpiritManager spawns there.</summary>
public static partial class Scenes
{
    /// <summary>
    /// Eight points trace a 20 x 20 square loop between (50, 50) and (70, 70) in steps of 10. The
    /// smoke prefab starts at the first point, and Town places the tagged waypoints on all eight.
    /// </summary>
    static readonly Vector3[] SmokeRoute =
    {
        new Vector3(50, 0, 50), new Vector3(60, 0, 50), new Vector3(70, 0, 50), new Vector3(70, 0, 60),
        new Vector3(70, 0, 70), new Vector3(60, 0, 70), new Vector3(50, 0, 70), new Vector3(50, 0, 60),
    };

    static GameObject SpiritPrefab(int index)
    {
        // The index follows the order of SpiritNames.
        switch (index)
        {
            case 0: return RaincoatPrefab();
            case 1: return SmokePrefab();
            case 2: return LakePrefab();
            case 3: return WolfPrefab("WolfOne", new Vector3(-60, 0, -40));
            case 4: return WolfPrefab("WolfTwo", new Vector3(-60, 0, 30));
            // The moth prefab is tagged "Moth" and gets its completion dialogue.
            case 5: return Add<MothController>(Prefab("MothSpirit", "Moth"), m =>
                m.completeText = Talk("Moth", new[] { "All four are burning.", "I can see the way now." })).gameObject;
            // The default case covers indices 6 and 7. Spaces are removed from the name, giving
            // "ChaserSpirit" and "TwinsSpirit".
            default: return Prefab(SpiritNames[index].Replace(" ", "") + "Spirit");
        }
    }

    static GameObject RaincoatPrefab()
    {
        var raincoat = Prefab("RaincoatSpirit", "RaincoatSpirit");
        // The raincoat prefab starts at y = -50, the same spot as RaincoatHidingPoint in Town.
        raincoat.transform.position = new Vector3(0, -50, 0);
        Audio(raincoat);
        Add<MeshRenderer>(Obj("RaincoatBody", raincoat, at: new Vector3(0, 1, 0)));
        return raincoat;
    }

    static GameObject SmokePrefab()
    {
        var smoke = Prefab("SmokeSpirit");
        smoke.transform.position = SmokeRoute[0];
        Audio(smoke);
        // The smoke spirit's box is solid, and it also gets a NavMeshAgent and a
        // SenseSingleTarget.
        Box(smoke, new Vector3(1, 2, 1), trigger: false);
        Add<NavMeshAgent>(smoke);
        Add<SenseSingleTarget>(smoke);
        var body = Obj("SmokeBody", smoke, at: new Vector3(0, 1, 0));
        Add<MeshRenderer>(body);
        Add<SmokeMonsterAiController>(smoke, m =>
        {
            // The body object goes into a private field through reflection; the three step clips
            // and the talk dialogue follow.
            Set(m, "body", body);
            m.audioClips = new[] { Clip("SmokeStep0"), Clip("SmokeStep1"), Clip("SmokeStep2") };
            m.TalkDialogue = Talk("Smoke", new[] { "Who are you?", "I have been walking so long.", "Thank you for stopping me." });
        });
        return smoke;
    }

    static GameObject LakePrefab()
    {
        var lake = Prefab("LakeSpirit");
        lake.transform.position = new Vector3(60, 0, -60);
        // The lake's 4 x 3 x 4 trigger and four-second song sit at (60, 0, -60).
        Box(lake, new Vector3(4, 3, 4));
        Audio(lake, "LakeSong", 4);
        Add<LakeCutscene>(lake, l => l.cutsceneDialogue = Talk("Lake", new[] { "The water is so cold.", "You found me.", "I can leave the lake now." }));
        return lake;
    }

    /// <summary>A wolf; wolf one carries the ColliderChecker trigger that the player meets it in.</summary>
    static GameObject WolfPrefab(string name, Vector3 at)
    {
        // Each wolf is tagged with its own name, "WolfOne" or "WolfTwo".
        var wolf = Prefab(name + "Spirit", name);
        wolf.transform.position = at;
        Audio(wolf);
        Add<Animator>(wolf);
        // Only wolf one gets the meeting child. The ColliderChecker's init puts a 12 x 3 x 12
        // trigger on that child's own object.
        if (name == "WolfOne") Add<ColliderChecker>(Obj("WolfMeeting", wolf), c => Box(c.gameObject, new Vector3(12, 3, 12)));
        return wolf;
    }

    static void Town()
    {
        var (player, prompt) = Gameplay(Vector3.zero);
        // The door leads back to scene 1, the house.
        Changer("HouseDoor", 1, new Vector3(0, 0, -20), "Press E to go home");

        // The footstep audio plays from the player itself, with two clips for each surface: stone,
        // dirt and grass.
        Audio(player);
        Add<CheckTerrainTexture>(player);
        Add<FootSteps>(player, f =>
        {
            f.stoneClips = new[] { Clip("StoneStep0", 0.3f), Clip("StoneStep1", 0.3f) };
            f.dirtClips = new[] { Clip("DirtStep0", 0.3f), Clip("DirtStep1", 0.3f) };
            f.grassClips = new[] { Clip("GrassStep0", 0.3f), Clip("GrassStep1", 0.3f) };
        });
        // Each terrain is 200 units wide from its corner, so the town covers x = -100 to 100 and
        // the forest x = 100 to 300, matching the Forest trigger of width 200 centred at x = 200.
        Terrain("TownTerrain", new Vector3(-100, 0, -100), 0, 3);
        Terrain("ForestTerrain", new Vector3(100, 0, -100), 1, 4);

        // The heartbeat object is the player's child, so it moves with them, and starts at a value
        // of 80.
        var heart = Obj("HeartbeatController", player, tag: "HeartbeatController");
        Audio(heart, "Heartbeat", 1.5f);
        Add<PerceptionManager>(heart, p => p.HeartBeatValue = 80);

        // Child 0 is the player camera, and the phone is attached to it.
        var camera = player.transform.GetChild(0).gameObject;
        var phone = Obj("Phone", camera, tag: "Phone", at: new Vector3(0.3f, -0.6f, 0.5f));
        // The phone's renderer gets two materials.
        Add<MeshRenderer>(phone, r => r.materials = new[] { new Material(), new Material() });
        var screen = Obj("PhoneScreen", phone);
        var flashlight = Obj("Flashlight", phone);
        Add<Light>(flashlight);
        Add<SmartphoneController>(phone, p =>
        {
            Set(p, "UpPoint", new Vector3(0.3f, -0.2f, 0.5f));
            p.Phonecanvas = new[] { screen };
            p.FlashLight = flashlight;
            p.NotificationLight = GameObject.FindGameObjectWithTag("NotificationLight");
        });

        var battery = Obj("BatteryIcon", screen);
        Add<Image>(battery);
        // The battery controller takes four sprites, Battery0 to Battery3, as an array.
        Add<BatteryImageController>(battery, b => b.BatterySprites = Sprites("Battery", 4).ToArray());
        var light = Obj("FlashlightIcon", screen);
        Add<Image>(light);
        Add<FlashlightImageController>(light, f => { f.FlashlightOnSprite = new Sprite("FlashlightOn"); f.FlashlightOffSprite = new Sprite("FlashlightOff"); });
        Add<OutsideTextMessageChecker>(Obj("OutsideTextMessageChecker"));

        var monitor = Obj("HeartMonitor");
        Add<Animator>(monitor);
        var heartCanvas = Obj("HeartCanvas", monitor);
        Add<TMPro.TextMeshProUGUI>(Obj("HeartRate", heartCanvas));
        Add<HeartBeatTextChanger>(monitor, h => h.HeartCanvas = heartCanvas);

        // The spawn is the player's child, placed 4 units behind them, so it follows the player.
        var behind = Obj("BehindPlayerSpawn", player, at: new Vector3(0, 0, -4));
        Audio(behind);
        var vanish = Prefab("VanishParticle");
        // The six spawn points become RaincoatSpawn0 to RaincoatSpawn5; the last two lie in the
        // forest's x range.
        var spawns = new[] { new Vector3(-20, 0, -30), new Vector3(20, 0, -30), new Vector3(-40, 0, -10), new Vector3(40, 0, -10), new Vector3(150, 0, -50), new Vector3(170, 0, -60) }
            .Select((p, i) => Obj("RaincoatSpawn" + i, at: p).transform).ToList();
        var raincoat = Obj("RainCoatController", tag: "RainCoatController");
        Add<Animator>(raincoat);
        Add<RaincoatSpiritController>(raincoat, r =>
        {
            r.HidingPoint = Obj("RaincoatHidingPoint", at: new Vector3(0, -50, 0)).transform;
            r.SpawnPoints = spawns;
            // The position timer runs from 2 to 4, and PlayerDistance is set to 5 through
            // reflection.
            r.ChangePosTimerMin = 2;
            r.ChangePosTimerMax = 4;
            Set(r, "PlayerDistance", 5f);
            r.BehindPlayerSpawn = behind;
            r.AppearNoise = Clip("RaincoatAppear", 1);
            // The vanish particle is the ParticleSystem added to the VanishParticle prefab object.
            r.VanishParticle = Add<ParticleSystem>(vanish);
        });

        var forest = Obj("Forest", at: new Vector3(200, 0, 0));
        Box(forest, new Vector3(200, 20, 200));
        // Ambient sets playOnAwake, and this call turns it back off, so the forest wind does not
        // start on load.
        Ambient(forest, "ForestWind").playOnAwake = false;
        Add<EnterFroestArea>(forest);

        // The 30 x 10 x 30 shrine area is centred on the shrine at z = 40.
        var shrineArea = Obj("ShrineArea", at: new Vector3(0, 0, 40));
        Box(shrineArea, new Vector3(30, 10, 30));
        Add<EnterShrineArea>(shrineArea);

        var car = Obj("CarAlarm", at: new Vector3(70, 0, 0));
        // The alarm clip loops, and its set-off and cooldown ranges are private fields set through
        // reflection.
        Audio(car, "CarAlarm", 1).loop = true;
        Add<Animator>(Obj("CarLights", car));
        Add<CarAlarmController>(car, c =>
        {
            Set(c, "MinSetOffTime", 3f);
            Set(c, "MaxSetOffTime", 5f);
            Set(c, "ResetCoolDownMin", 2f);
            Set(c, "ResetCoolDownMax", 3f);
        });

        var lamp = Obj("StreetLight", at: new Vector3(-10, 0, 0));
        var bulb = Obj("StreetLamp", lamp);
        Add<Light>(bulb);
        Ambient(bulb, "LampBuzz");
        // isFlicker is a private field, set to true through reflection.
        Add<StreetLight>(lamp, l => Set(l, "isFlicker", true));

        var scareSpot = Obj("ScareSpot", at: new Vector3(30, 0, -30));
        Audio(scareSpot);
        var scareTrigger = Obj("ScareTrigger", scareSpot);
        Box(scareTrigger, new Vector3(2, 3, 2));
        var figure = Obj("ScareFigure", scareSpot);
        Add<Image>(figure, i => i.sprite = new Sprite("ShadowFigure"));
        // The trigger is a child of the scare spot, and the figure image is a sibling of it. The
        // timer is set to 5 through reflection.
        Add<JumpScare>(scareTrigger, j => { j.clip = Clip("JumpScareSting", 1); j.scareObject = figure; Set(j, "timer", 5f); });

        var fog = Obj("FogZone", at: new Vector3(-80, 0, 0));
        Box(fog, new Vector3(4, 3, 4));
        Add<FogChanger>(fog, f => Set(f, "FogChangeAmount", 100f));

        var rain = Obj("RainFollow");
        // The rain particles and rain sound start inactive under the follower.
        Obj("RainParticles", rain, active: false);
        Ambient(Obj("RainSound", rain, active: false), "RainOutside");
        Add<FollowPlayer>(rain, f => { f.player = player; f.newColour = new Color(0.6f, 0.6f, 0.8f); });

        // The 1000 x 1000 death plane lies at y = -30, below the solid ground box at y = -2.5.
        var deathPlane = Obj("DeathPlane", at: new Vector3(0, -30, 0));
        Box(deathPlane, new Vector3(1000, 1, 1000));
        Add<DeathPlane>(deathPlane);
        Add<RotateToFacePlayer>(Obj("Scarecrow", at: new Vector3(10, 0, 10)));
        Box(Obj("Ground", at: new Vector3(0, -2.5f, 0)), new Vector3(600, 1, 600), trigger: false);
        var follower = Obj("TargetFollower");
        // The mouse target places the TargetFollower object.
        Add<UnityStandardAssets.SceneUtils.PlaceTargetWithMouse>(Obj("MouseTarget", at: new Vector3(0, 0, 30)), p => p.setTargetOn = follower);

        var grave = Obj("GraveSite", at: new Vector3(-30, 0, 10));
        Box(grave, new Vector3(3, 3, 3));
        var stone = Obj("Gravestone", grave);
        // The raised position sits 0.5 units up, tilted -10 degrees about x.
        var up = Obj("GraveUpPosition", grave, at: new Vector3(0, 0.5f, 0));
        up.transform.rotation = Quaternion.Euler(-10, 0, 0);
        var talkPoint = Obj("RaincoatTalkPoint", at: new Vector3(-30, 0, 14));
        Add<GraveInteractDialogue>(grave, g =>
        {
            g.InteractCanvas = prompt;
            g.storyDialogue = Talk("Raincoat", new[] { "This grave has your name on it.", "I waited in the rain for you.", "I can rest now." });
            g.completedDialogue = Talk("Raincoat", new[] { "The grave is quiet now.", "She is at rest." });
            g.graveUpPosition = up.transform;
            g.raincoatTalkPosition = talkPoint.transform;
            g.Grave = stone;
        });

        var shrine = Obj("Shrine", at: new Vector3(0, 0, 40));
        // The shrine's 6 x 4 x 6 trigger starts disabled.
        Box(shrine, new Vector3(6, 4, 6)).enabled = false;
        Audio(shrine, "TwinsTheme", 5);
        Add<TwinsCutsceneStarter>(shrine, t =>
        {
            // Five cutscenes are set, one for each stage the twins speak at.
            t.FirstCutscene = Talk("Twins", new[] { "Hello?", "We are the twins. Free the two spirits nearest to you." });
            t.SecondCutscene = Talk("Twins", new[] { "They are free.", "Now find the lake and the wolves." });
            t.ThirdCutscene = Talk("Twins", new[] { "Three more at rest.", "Light the moth's torches." });
            t.FourthCutscene = Talk("Twins", new[] { "The moth is free.", "Something will chase you now. Lead it here." });
            t.finalCutscene = Talk("Twins", new[] { "All of them are free.", "So are we. Goodbye." });
        });
        // x = -4 gives ShrineTorch1 and x = 4 gives ShrineTorch2. Each is tagged ShrineLight and
        // holds an inactive Flame.
        foreach (var x in new[] { -4, 4 }) Obj("Flame", Obj("ShrineTorch" + (x < 0 ? 1 : 2), tag: "ShrineLight", at: new Vector3(x, 0, 40)), active: false);
        // The unlit torch stands 5 units behind the shrine, also with an inactive Flame.
        Obj("Flame", Obj("UnlitTorch", tag: "UnlitTorch", at: new Vector3(0, 0, 45)), active: false);

        // The waypoints are numbered 1 to 8 and each gets a 2 x 3 x 2 trigger.
        for (int i = 0; i < SmokeRoute.Length; i++) Box(Obj("SmokeWayPoint" + (i + 1), tag: "SmokeWayPoint", at: SmokeRoute[i]), new Vector3(2, 3, 2));
        // The wolves use their own prompt rather than the shared interact prompt.
        var wolfPrompt = Obj("WolfPrompt", active: false);
        Label("WolfPromptText", wolfPrompt, "Press E");
        Add<WolfAiController>(Obj("WolfAI", tag: "WolfAI"), w =>
        {
            w.InteractCanvas = wolfPrompt;
            w.interactDialogue = Talk("Wolf", new[] { "A lonely wolf.", "Bring me to my brother." });
            w.notAtWolfDialogue = Talk("Wolf", new[] { "He is not here yet." });
            w.completeDialogue = Talk("Wolf", new[] { "Brother!", "We can run together again." });
            // The howl and bark clips go into private fields through reflection.
            Set(w, "wolfHowl", Clip("WolfHowl", 3));
            Set(w, "wolfBark", Clip("WolfBark", 1));
        });

        for (int i = 0; i < 4; i++)
        {
            // The four torches stand at x = -20, -10, 0 and 10, all at z = -60, each with an
            // inactive flame.
            var torch = Obj("MothTorch" + (i + 1), at: new Vector3(-20 + 10 * i, 0, -60));
            Box(torch, new Vector3(2, 3, 2));
            Obj("MothFlame" + (i + 1), torch, active: false);
            Add<MothLight>(torch, m =>
            {
                m.InteractCanvas = prompt;
                m.interactDialogue = Talk("Moth", new[] { "The torch is burning." });
                m.inactiveDialogue = Talk("Moth", new[] { "An old torch. It is cold." });
            });
        }

        var chaser = Obj("Chaser", at: new Vector3(0, 0, -100));
        Audio(chaser);
        // As with the forest wind, the chaser's loop is set not to start on load.
        Ambient(Obj("ChaserLoop", chaser), "ChaserLoop").playOnAwake = false;
        var scare = Obj("ScareCanvas", chaser);
        Audio(scare, "Scream", 2);
        // Both scare images start inactive under the scare canvas.
        Add<Image>(Obj("ScareImage", scare, active: false), i => i.sprite = new Sprite("ChaserFace"));
        Add<Image>(Obj("ScareDark", scare, active: false), i => i.sprite = new Sprite("Black"));
        Add<ChaserAI>(chaser, c =>
        {
            c.clips = new[] { Clip("ChaserStep0"), Clip("ChaserStep1"), Clip("ChaserStep2") };
            // The chaser gets the shrine object built above.
            c.shrine = shrine;
            c.atShrineDialogue = Talk("Chaser", new[] { "Where am I?", "The shrine... I remember now." });
        });

        var whisper = Obj("SmokeWhisper", at: new Vector3(-50, 0, -50));
        // This box is solid, unlike most interaction boxes here.
        Box(whisper, new Vector3(2, 3, 2), trigger: false);
        Add<DialogueSmokeTrigger>(whisper, d => d.dialogue = Talk("Smoke", new[] { "Can you hear the footsteps?" }));
    }

    /// <summary>A terrain of six layers, half of layer a and half of layer b everywhere.</summary>
    static void Terrain(string name, Vector3 at, int a, int b)
    {
        // The 200 x 20 x 200 terrain has a 16 x 16 alphamap with six layers.
        var data = new TerrainData(new Vector3(200, 20, 200), 16, 6);
        var map = new float[16, 16, 6];
        for (int y = 0; y < 16; y++)
            for (int x = 0; x < 16; x++) { map[y, x, a] = 0.5f; map[y, x, b] = 0.5f; }
        // The whole map is written from corner (0, 0).
        data.SetAlphamaps(0, 0, map);
        Add<Terrain>(Obj(name, at: at), t => t.terrainData = data);
    }
}
