/*
 * Builds each scene in code by creating GameObjects and attaching the project's components, with
 * references wired in the init callback of Add. Register binds scene indices 0 to 4 to the builder
 * methods, and the scene changers use those indices as targets. MainMenu also calls Managers,
 * which creates the managers and the spirit prefabs. House, Town and Dream start with Gameplay,
 * which makes the shared player, dialogue, fade and notification objects. Later builders find the
 * notification light by tag, so Gameplay has to run before them. The helpers Obj, Add, Set, Label,
 * Box and Audio keep each builder to short calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// What Unity's scene files would hold: the five scenes built from GameObjects and the project's
/// own components. Texts are plain placeholders; sprites, clips and fonts are named blanks.
/// </summary>
public static partial class Scenes
{
    public static void Register()
    {
        // Changer targets follow this numbering: the menu leads to 1, the house door to 2, the
        // town door and the dream to 1, and the credits back to 0.
        Loop.AddScene(0, "MainMenu", MainMenu);
        Loop.AddScene(1, "PlayersHouse", House);
        Loop.AddScene(2, "Town", Town);
        Loop.AddScene(3, "Dream", Dream);
        Loop.AddScene(4, "Credits", Credits);
    }

    // ---- building blocks ----

    static GameObject Obj(string name, GameObject parent = null, string tag = null, Vector3 at = default, bool active = true)
    {
        // Calling new GameObject puts the object in the current scene, active by default.
        var g = new GameObject(name);
        // The tag is applied only when one is given, so untagged objects keep the default tag.
        if (tag != null) g.tag = tag;
        // SetParent with worldPositionStays false, followed by setting localPosition, makes at
        // relative to the parent; for root objects it is the world position.
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = at;
        // Activity is set last, so a child created under an inactive parent is still marked active
        // itself but stays inactive in the hierarchy.
        g.SetActive(active);
        return g;
    }

    static GameObject Prefab(string name, string tag = null)
    {
        // Prefab objects come from Loop.Prefab, not from new GameObject.
        var g = Loop.Prefab(name);
        if (tag != null) g.tag = tag;
        return g;
    }

    static T Add<T>(GameObject g, System.Action<T> init = null) where T : Component
    {
        var c = g.AddComponent<T>();
        // init runs right after AddComponent, before Add returns, so the component's fields are
        // set before the builder's next line.
        init?.Invoke(c);
        return c;
    }

    /// <summary>Sets a private [SerializeField] field, as the inspector does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    static Text Label(string name, GameObject parent, string text, bool active = true) =>
        Add<Text>(Obj(name, parent, active: active), t => t.text = text);

    /// <summary>
    /// Boxes are triggers unless trigger is false, as it is for the player, the smoke spirit and
    /// the ground.
    /// </summary>
    static BoxCollider Box(GameObject g, Vector3 size, bool trigger = true) =>
        Add<BoxCollider>(g, b => { b.size = size; b.isTrigger = trigger; });

    /// <summary>
    /// Without a clip name the source is added with no clip.
    /// </summary>
    static AudioSource Audio(GameObject g, string clip = null, float length = 1) =>
        Add<AudioSource>(g, a => a.clip = clip == null ? null : Clip(clip, length));

    /// <summary>A looping sound that plays while its object is active.</summary>
    static AudioSource Ambient(GameObject g, string clip) =>
        Add<AudioSource>(g, a => { a.clip = Clip(clip, 60); a.loop = true; a.playOnAwake = true; });

    static AudioClip Clip(string name, float length = 1) => new AudioClip(name, length);

    /// <summary>
    /// Sprite names are numbered from zero: Sprites("Mark", 9) gives Mark0 to Mark8.
    /// </summary>
    static List<Sprite> Sprites(string name, int count) =>
        Enumerable.Range(0, count).Select(i => new Sprite(name + i)).ToList();

    static PostProcessProfile Profile()
    {
        // Each call makes a new profile, so the menu camera and each player camera get separate
        // settings objects.
        var profile = new PostProcessProfile();
        profile.AddSettings<ColorGrading>().gamma.value.w = 0;
        profile.AddSettings<Vignette>().intensity.value = 0.53f;
        profile.AddSettings<Bloom>().intensity.value = 2;
        return profile;
    }

    /// <summary>The scene changer every scene has, tagged SceneChanger; a door when it has a trigger.</summary>
    static HouseSceneChanger Changer(string name, int to, Vector3 at, string prompt = null)
    {
        // The object is tagged SceneChanger, and it carries an inactive DoorPrompt child and a
        // LoadCanvas child holding the LoadBar slider.
        var g = Obj(name, tag: "SceneChanger", at: at);
        var display = Obj("DoorPrompt", g, active: false);
        // The prompt label falls back to the default text when no prompt is given, even though
        // such a changer gets no trigger.
        Label("DoorPromptText", display, prompt ?? "Press E to leave");
        var load = Obj("LoadCanvas", g);
        var slider = Add<Slider>(Obj("LoadBar", load));
        // Only changers given a prompt get a 2 x 3 x 2 trigger box; the prompt-less ones for the
        // menu, dream and credits sit at y = -100 with no collider.
        if (prompt != null) Box(g, new Vector3(2, 3, 2));
        return Add<HouseSceneChanger>(g, c =>
        {
            c.SceneToMoveTo = to;
            c.DisplayCanvas = display;
            c.LoadCanvas = load;
            c.loadSlider = slider;
        });
    }

    // ---- MainMenu ----

    static readonly string[] SpiritNames = { "Raincoat", "Smoke", "Lake", "Wolf One", "Wolf Two", "Moth", "Chaser", "Twins" };

    static void MainMenu()
    {
        // The menu's changer takes the player to scene 1, the house.
        Changer("SceneChanger", 1, new Vector3(0, -100, 0));

        var camera = Obj("Main Camera", tag: "MainCamera", at: new Vector3(0, 2, -10));
        Add<Camera>(camera);
        Add<PostProcessVolume>(camera, v => v.profile = Profile());
        // The start point matches the camera's own position, while the options and load points sit
        // 12 units to either side, turned 30 degrees toward the centre.
        var startPos = Obj("CameraStartPos", at: new Vector3(0, 2, -10));
        var optionsPos = Obj("CameraOptionsPos", at: new Vector3(12, 2, -10));
        optionsPos.transform.rotation = Quaternion.Euler(0, 30, 0);
        var loadPos = Obj("CameraLoadPos", at: new Vector3(-12, 2, -10));
        loadPos.transform.rotation = Quaternion.Euler(0, -30, 0);

        var menu = Obj("MainMenuController");
        var mainCanvas = Obj("MainCanvas", menu);
        Label("MenuText", mainCanvas, "New game - Load game - Options - Quit");

        var options = Obj("OptionsCanvas", menu, active: false);
        Label("OptionsText", options, "Brightness - Jump scares - Show frame rate - Back");
        var brightness = Obj("BrightnessSlider", options);
        var brightnessSlider = Add<Slider>(brightness);
        Add<BrightnessChanger>(brightness, b => b.slider = brightnessSlider);
        var jumpScare = Add<Toggle>(Obj("JumpScareToggle", options));
        var frameRate = Add<Toggle>(Obj("FrameRateToggle", options));

        var loadFiles = Obj("LoadFileCanvas", menu, active: false);
        Label("LoadFileText", loadFiles, "New game or load a save - Delete - Back");
        var slots = new GameObject[3];
        // Three save slots are built, each with a name label and a completion mark.
        for (int i = 0; i < 3; i++)
        {
            // saveFileNumber is zero-based while the object names are one-based, so Slot1 gets
            // saveFileNumber 0.
            int slot = i;
            slots[i] = Obj("Slot" + (i + 1), loadFiles);
            Label("SlotName" + (i + 1), slots[i], "Save " + (i + 1));
            var mark = Obj("CompletionMark" + (i + 1), slots[i]);
            Add<Image>(mark);
            Add<CompletionMarks>(mark, m => { m.saveFileNumber = slot; m.marks = Sprites("Mark", 9); });
        }

        var loading = Obj("LoadingCanvas", active: false);
        // The tips component sits on the label's own object, which starts with empty text.
        Add<LoadingTips>(Label("LoadingTips", loading, "").gameObject, t => t.tips = new List<string>
        {
            "Tip: the spirits only move while you are not looking.",
            "Tip: your phone's light drains its battery.",
            "Tip: the twins wait at the shrine.",
        });
        var loadSlider = Add<Slider>(Obj("LoadSlider", loading));
        var intro = Obj("NewGameAnimation");
        Add<Animation>(intro, a => a.length = 11);

        Add<MainMenuController>(menu, m =>
        {
            // The start point is passed as a Transform, but the options and load points are passed
            // as GameObjects.
            m.CameraStartPos = startPos.transform;
            m.CameraOptionsPos = optionsPos;
            m.CameraLoadPos = loadPos;
            m.OptionsCanvas = options;
            m.MainCanvas = mainCanvas;
            m.loadSlider = loadSlider;
            m.loadingCanvas = loading;
            m.jumpScareToggle = jumpScare;
            m.newGameAnimation = intro;
            m.loadFileCanvas = loadFiles;
            m.loadFileButtons = slots;
        });

        var music = Obj("MusicLoop");
        Add<AudioSource>(music, a => { a.clip = Clip("MenuLoop", 30); a.loop = true; });
        Add<MusicLoop>(music, m => m.musicStart = Clip("MenuIntro", 8));

        // The frame-rate toggle from the options canvas is handed to Managers so DisplayFrameRate
        // can read it.
        Managers(frameRate);
    }

    /// <summary>The managers that persist; each script keeps one copy.</summary>
    static void Managers(Toggle frameRateToggle)
    {
        var spirits = Obj("SpiritManager", tag: "SpiritManager");
        Add<SpiritManagmentSystem>(spirits, s =>
        {
            // Each SpiritNames entry becomes one SpiritEnabler, with its index choosing the
            // matching spirit and torch prefab, so eight are built in all.
            s.Spirits = SpiritNames.Select((n, i) => new SpiritEnabler { SpiritName = n, Spirit = SpiritPrefab(i), SpiritTorch = TorchPrefab(i) }).ToList();
            // Four conversation flags are created, all false at start.
            s.Twins_Complete_Conversations = new bool[4];
        });

        Add<SaveInformation>(Obj("SaveManager", tag: "SaveManager"));

        var messages = Obj("TextMessageController", tag: "TextMessageController");
        // The phone camera sits 220 units below the origin.
        var phoneCamera = Obj("PhoneCamera", messages, at: new Vector3(0, -220, 0));
        var list = Obj("Messages", messages);
        var anchor = Obj("MessageAnchor", list);
        // The message prefab holds a Bubble child and a Content child, and Content carries the
        // NameBox and MessageBox text components.
        var prefab = Prefab("TextMessage");
        Obj("Bubble", prefab);
        var content = Obj("Content", prefab);
        Add<TMPro.TextMeshProUGUI>(Obj("NameBox", content));
        Add<TMPro.TextMeshProUGUI>(Obj("MessageBox", content));
        Add<TextMessageManager>(messages, m =>
        {
            // Sixteen story messages get IDs 0 to 15, and the sender alternates between two names
            // by even or odd ID.
            m.StoryTextMessages = Enumerable.Range(0, 16)
                .Select(i => new TextMessage { TextMessageID = i, SenderName = i % 2 == 0 ? "Mum" : "Sam", MessageText = "Story message " + i + "." }).ToList();
            m.TextMessagePrefab = prefab;
            // MessagesParent is set through reflection, since Set reaches non-public fields as
            // well.
            Set(m, "MessagesParent", list);
            m.Camera = phoneCamera;
            // The anchor's transform is the first entry of CurrentTextMessages.
            m.CurrentTextMessages.Add(anchor.transform);
        });

        var console = Obj("Console");
        Audio(console, "ConsoleCommand");
        // The console canvas starts inactive, and its input field is its only child.
        var consoleCanvas = Obj("ConsoleCanvas", console, active: false);
        Add<InputField>(Obj("ConsoleInput", consoleCanvas));
        Add<Console>(console, c => c.consoleCanvas = consoleCanvas);

        var pause = Obj("PauseController");
        var pauseCanvas = Obj("PauseCanvas", pause, active: false);
        Label("PauseText", pauseCanvas, "Paused. Quit to the main menu?");
        Add<PauseController>(pause);

        Add<DisplayFrameRate>(Obj("DisplayFrameRate"), d => { d.toggle = frameRateToggle; d.col = Color.white; });
    }


    /// <summary>
    /// Each torch prefab has an inactive Flame child.
    /// </summary>
    static GameObject TorchPrefab(int index)
    {
        var torch = Prefab("SpiritTorch" + index);
        Obj("Flame", torch, active: false);
        return torch;
    }

    // ---- Credits ----

    static void Credits()
    {
        // The credits changer leads back to scene 0, the main menu.
        Changer("SceneChanger", 0, new Vector3(0, -100, 0));
        var credits = Obj("Credits");
        Label("CreditsText", credits, "Thank you for playing.");
        // The continue text starts inactive and is handed to Credits as a GameObject.
        var next = Label("ContinueText", credits, "Press any key to continue", active: false);
        Add<Credits>(credits, c => c.continueText = next.gameObject);
    }

    // ---- gameplay scenes ----

    /// <summary>The player: controller and collider, with its camera as a child.</summary>
    static GameObject Player(Vector3 at)
    {
        // The player uses a solid 1 x 2 x 1 box rather than a trigger.
        var player = Obj("Player", tag: "Player", at: at);
        Add<FirstPersonController>(player);
        Box(player, new Vector3(1, 2, 1), trigger: false);
        // The camera is the player's first child, which Gameplay, House and Town rely on through
        // GetChild(0); adding another child before it would break them.
        var camera = Obj("PlayerCamera", player, tag: "MainCamera", at: new Vector3(0, 0.8f, 0));
        Add<Camera>(camera);
        Add<PostProcessVolume>(camera, v => v.profile = Profile());
        Add<ScreenShake>(camera, s => s.CameraMatchPosition = camera.transform);
        Add<LoadBrightness>(camera);
        return player;
    }

    /// <summary>A speaker's look: text box, voice and font.</summary>
    static WhoIsTalking Speaker(string name)
    {
        // Each call makes a new asset with its own sprite, clip and font, so no two dialogues
        // share a speaker object.
        var who = ScriptableObject.CreateInstance<WhoIsTalking>();
        who.name = name;
        who.TextBackGround = new Sprite(name + "TextBox");
        who.TalkingAudioClip = Clip(name + "Voice", 0.5f);
        who.font = new Font(name + "Font");
        return who;
    }

    /// <summary>A dialogue of plain placeholder sentences; the first is said by the player, the
    /// rest by the speaker, the last in italics; the camera cuts to the given points.</summary>
    static Dialogue Talk(string speaker, string[] sentences, params GameObject[] cameraPoints)
    {
        var player = Speaker("Player");
        var other = Speaker(speaker);
        // For three sentences the templates are player, speaker, speaker; italics are false,
        // false, true; and the audio flags are all true. With a single sentence, that sentence
        // belongs to the player and is in italics.
        return new Dialogue
        {
            sentences = sentences,
            TextBoxTemplates = sentences.Select((_, i) => i == 0 ? player : other).ToList(),
            isItalic = sentences.Select((_, i) => i == sentences.Length - 1).ToList(),
            TalkingAudio = sentences.Select(_ => true).ToList(),
            CameraPositions = cameraPoints.Select(p => p.transform).ToList(),
        };
    }

    /// <summary>What every gameplay scene has: the player, the dialogue manager, the interact prompt,
    /// the fade to white and the phone's notification light.</summary>
    static (GameObject player, GameObject prompt) Gameplay(Vector3 playerAt)
    {
        var player = Player(playerAt);
        // The interact prompt starts inactive and is returned so scene objects can share it.
        var prompt = Obj("InteractCanvas", active: false);
        Label("InteractText", prompt, "Press E");

        var dialogue = Obj("DialogueManager", tag: "DialogueManager");
        Audio(dialogue);
        var textCanvas = Obj("DialogueCanvas", dialogue, active: false);
        Audio(textCanvas, "TextClick", 0.2f);
        var text = Label("DialogueText", textCanvas, "");
        var box = Add<Image>(Obj("DialogueBox", textCanvas));
        var cutsceneCamera = Obj("CutsceneCamera", active: false);
        Add<Camera>(cutsceneCamera);
        Add<DialogueManager>(dialogue, d =>
        {
            // GetChild(0) is the camera that Player creates.
            d.MainPlayerCamera = player.transform.GetChild(0).gameObject;
            d.TextCanvas = textCanvas;
            d.InteractTextCanvas = prompt;
            d.dialogueText = text;
            d.TextBoxSprite = box;
            d.CutsceneCamera = cutsceneCamera;
        });

        // The fade and the notification light are tagged, so other objects can find them with
        // FindGameObjectWithTag.
        var fade = Obj("FadeToWhite", tag: "FadeToWhite");
        var fadeCanvas = Obj("FadeCanvas", fade, active: false);
        Add<Animator>(fadeCanvas);
        Add<FadeCanvasSetter>(fadeCanvas);

        var light = Obj("NotificationLight", tag: "NotificationLight");
        Audio(light, "Notification", 1);
        Add<Animator>(light);
        return (player, prompt);
    }

    static void House()
    {
        // Gameplay runs first, so the NotificationLight tag lookup further down finds its object.
        var (player, prompt) = Gameplay(Vector3.zero);
        var controller = player.GetComponent<FirstPersonController>();
        // The front door leads to scene 2, the town, and gets a trigger because it has a prompt.
        Changer("FrontDoor", 2, new Vector3(0, 0, 20), "Press E to go outside");
        // The spawn point is 3 units inside the door and turned 180 degrees, to face away from it.
        Obj("HouseSpawn", at: new Vector3(0, 0, 17)).transform.rotation = Quaternion.Euler(0, 180, 0);
        Add<CheckHouseSpawnPlacement>(Obj("HouseSpawnPlacement", at: new Vector3(0, 0, 17)));

        var book = Obj("Book", tag: "Book", at: new Vector3(5, 0, 0));
        Box(book, new Vector3(2, 3, 2));
        Audio(book);
        var bookCanvas = Obj("BookCanvas", active: false);
        var left = Add<Image>(Obj("LeftPage", bookCanvas));
        var right = Add<Image>(Obj("RightPage", bookCanvas));
        Add<BookOfSpiritsManager>(book, b =>
        {
            b.Player = player;
            b.InteractCanvas = prompt;
            b.bookCanvas = bookCanvas;
            // The left and right pages each get five sprites, numbered 0 to 4.
            b.leftPages = Sprites("LeftPage", 5);
            b.rightPages = Sprites("RightPage", 5);
            b.leftPage = left;
            b.rightPage = right;
            b.PageTurnSounds = new[] { Clip("PageTurn0", 0.5f), Clip("PageTurn1", 0.5f) };
        });

        var history = Obj("MessageHistory", at: new Vector3(-5, 0, 0));
        Box(history, new Vector3(2, 3, 2));
        var historyCanvas = Obj("MessageHistoryCanvas", active: false);
        var scrollbar = Add<Scrollbar>(Obj("HistoryScrollbar", historyCanvas));
        var pages = new[] { Obj("HistoryPage1", historyCanvas), Obj("HistoryPage2", historyCanvas) };
        // Rows are split by i / 8: rows 0 to 7 go on HistoryPage1 and rows 8 to 15 on
        // HistoryPage2, one for each of the sixteen story messages.
        for (int i = 0; i < 16; i++)
        {
            int index = i;
            var row = Obj("HistoryRow" + i, pages[i / 8]);
            Label("HistorySender" + i, row, "");
            Label("HistoryMessage" + i, row, "");
            Add<MessageHistoryPanel>(row, r => r.messageIndex = index);
        }
        Add<CheckMessageHistory>(history, h =>
        {
            h.messageCanvas = historyCanvas;
            // The player's FirstPersonController goes into the private controller field.
            Set(h, "controller", controller);
            h.InteractCanvas = prompt;
            h.scrollbar = scrollbar;
            h.Page1 = pages[0];
            h.Page2 = pages[1];
        });

        // The phone is a child of the player's camera, not of the player, so it moves with the
        // view.
        var phone = Obj("HousePhone", player.transform.GetChild(0).gameObject, at: new Vector3(0.3f, -0.6f, 0.5f));
        Add<MeshRenderer>(phone);
        Add<InsideHouseSmartPhoneController>(phone, p =>
        {
            // UpPoint is 0.4 units above the phone's starting height of -0.6.
            Set(p, "UpPoint", new Vector3(0.3f, -0.2f, 0.5f));
            p.NotificationLight = GameObject.FindGameObjectWithTag("NotificationLight");
        });
        Add<HouseTextMessageChecker>(Obj("HouseTextMessageChecker"));

        var tutorial = Obj("Tutorial", at: new Vector3(0, 0, 10));
        Box(tutorial, new Vector3(6, 3, 2));
        Add<Animation>(tutorial, a => a.length = 3);
        var tutorialText = Label("TutorialText", tutorial, "");
        Add<TutorialTextController>(tutorial, t => t.text = tutorialText);

        var photo = Obj("Photo", at: new Vector3(0, 0, 5));
        Box(photo, new Vector3(2, 3, 2));
        var photoCamera = Obj("PhotoCameraPoint", at: new Vector3(0, 1.5f, 3));
        Add<DialogueInteract>(photo, d =>
        {
            d.InteractCanvas = prompt;
            d.dialogue = Talk("Memory", new[] { "A photo of us.", "We were happy here.", "I miss them." }, photoCamera, photoCamera);
        });

        var window = Obj("Window", at: new Vector3(10, 0, 10));
        // Rain and thunder start inactive, each with a 1000 low-pass cutoff, while the birdsong
        // starts active.
        var rain = Obj("Rain", window, active: false);
        var rainFilter = Add<AudioLowPassFilter>(rain, f => f.cutoffFrequency = 1000);
        Ambient(rain, "Rain");
        var thunder = Obj("Thunder", window, active: false);
        var thunderFilter = Add<AudioLowPassFilter>(thunder, f => f.cutoffFrequency = 1000);
        var birds = Obj("Birdsong", window);
        Ambient(birds, "Birdsong");
        var windowSpirit = Obj("WindowSpirit", window);
        Add<Animation>(windowSpirit);
        Add<ActivateRain>(window, a => { a.audio = birds; a.windowSpirit = windowSpirit; });
        var lightning = Obj("Lightning", window);
        Add<Animation>(lightning, a => a.length = 0.5f);
        Add<LightningController>(Obj("LightningController"), l =>
        {
            l.lightning = lightning;
            l.windowSpirit = windowSpirit;
            // The lightning timer range is set through reflection to 5 to 15.
            Set(l, "minTimer", 5f);
            Set(l, "maxTimer", 15f);
        });
        var listen = Obj("RainListenSpot", at: new Vector3(10, 0, 8));
        Box(listen, new Vector3(2, 3, 2));
        // The listen spot gets both filters, so it can change the rain and the thunder together.
        Add<RainSoundChanger>(listen, r => { r.lowPassFilter = rainFilter; r.thunderLowPassFilter = thunderFilter; r.changeAmount = 100; });

        Add<GameTimer>(Obj("GameTimer"), t => t.timeStarted = true);
    }

    static void Dream()
    {
        // The returned player and prompt are not needed here.
        Gameplay(Vector3.zero);
        Changer("SceneChanger", 1, new Vector3(0, -100, 0));
        // A single Text is shared by both dream triggers.
        var text = Label("DreamText", Obj("DreamCanvas"), "");
        // The triggers sit at z = 10 and z = 20, before the exit at z = 30, on the path from the
        // spawn at the origin.
        DreamText("DreamWhisper", 10, "Where is everyone?", false, text);
        DreamText("DreamScare", 20, "Behind you.", true, text);
        var leave = Obj("DreamExit", at: new Vector3(0, 0, 30));
        Box(leave, new Vector3(4, 3, 2));
        Add<LeaveDream>(leave);
    }

    static void DreamText(string name, float z, string line, bool scare, Text text)
    {
        // Each trigger gets a 4 x 3 x 2 box and a two-second clip named after the object with
        // "Sound" added.
        var g = Obj(name, at: new Vector3(0, 0, z));
        Box(g, new Vector3(4, 3, 2));
        Audio(g, name + "Sound", 2);
        Add<DreamTextTrigger>(g, d => { d.textToDisplay = line; d.isScare = scare; d.fadeOutTime = 2; d.text = text; });
    }
}
