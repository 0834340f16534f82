/*
 * Covers the town's ambient systems: the heartbeat and the camera effects tied to it, area
 * triggers, the car alarm, the phone's battery and messages, footsteps and rain, fog, lamp and
 * scares, the death plane, the dream and the click target. Tests mix game.Run commands with direct
 * Loop.Frame steps where they must sample state on every frame. The heartbeat tests start
 * PerceptionManager coroutines directly instead of going through gameplay.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class SurroundingsTests
{
    static PerceptionManager Heart => TestGame.Find<PerceptionManager>("HeartbeatController");
    static TextMessageManager Messages => TestGame.Find<TextMessageManager>("TextMessageController");

    /// <summary>
    /// Steps at most seconds × 60 frames and stops as soon as done holds; for 5.1 seconds that is
    /// 306 frames. The final check fails the test if the limit ran out first.
    /// </summary>
    static void WaitUntil(System.Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) Loop.Frame();
        Assert.True(done());
    }

    [Fact]
    public void TheHeartbeatDriftsRisesWithItsEffectsAndReturnsToRest()
    {
        using var game = new TestGame();
        TownTests.EnterTown(game, new[] { 0, 1 }, 1);
        var seen = new HashSet<int>();
        // 600 frames are 10 seconds. The value must change at least once, yet stay within 70 to 90
        // while at rest.
        for (int i = 0; i < 600; i++) { Loop.Frame(); seen.Add(Heart.HeartBeatValue); }
        Assert.True(seen.Count > 1 && seen.All(v => v >= 70 && v <= 90));

        var profile = Camera.main.GetComponent<PostProcessVolume>().profile;
        var camera = Camera.main.transform;
        var rest = camera.localPosition;
        // Raising the heartbeat to 100 or more also lowers saturation, lifts the vignette to at
        // least 0.58, sets bloom to 4 and moves the camera off its rest position.
        Heart.StartCoroutine(Heart.AddToHeartBeatPercentage(10, 30));
        game.Run("wait 0.1");
        Assert.True(Heart.HeartBeatValue >= 100);
        Assert.True(profile.GetSetting<ColorGrading>().saturation.value < 0);
        Assert.True(profile.GetSetting<Vignette>().intensity.value >= 0.58f);
        Assert.Equal(4, profile.GetSetting<Bloom>().intensity.value);
        Assert.NotEqual(rest, camera.localPosition);
        var shown = game.Run("show");
        Assert.Contains("audio: HeartbeatController: Heartbeat", shown);
        Assert.Contains("text: HeartRate: " + Heart.HeartBeatValue, shown);
        // The monitor animation runs at beats per second, so a value of 120 gives a speed of 2.
        Assert.Equal(Heart.HeartBeatValue / 60f, TestGame.Find<Animator>("HeartMonitor").speed);

        // Once the value is back at 81 or lower, the camera is at rest and bloom is 2, while
        // saturation may take up to 20 more seconds to return to 0.
        WaitUntil(() => Heart.HeartBeatValue <= 81, 40);
        Assert.Equal(rest, camera.localPosition);
        Assert.Equal(2, profile.GetSetting<Bloom>().intensity.value);
        WaitUntil(() => profile.GetSetting<ColorGrading>().saturation.value == 0, 20);
        Assert.DoesNotContain("Heartbeat", game.Run("show"));

        Heart.StartCoroutine(Heart.SubToHeartBeatPercentage(10, 30));
        game.Run("wait 0.1");
        // Lowering works the other way: within 0.1 seconds the value is at 60 or below, then it
        // climbs back to 79 within 60 seconds.
        Assert.True(Heart.HeartBeatValue <= 60);
        WaitUntil(() => Heart.HeartBeatValue >= 79, 60);

        Heart.StartCoroutine(Heart.AddToHeartBeat(60));
        game.Run("wait 5");
        // Held for 5 seconds, the raise from AddToHeartBeat(60) drives saturation down to -100.
        Assert.Equal(-100, profile.GetSetting<ColorGrading>().saturation.value);
    }

    [Fact]
    public void AreasSetTheRestingHeartbeatAndTheForestSound()
    {
        using var game = new TestGame();
        TownTests.EnterTown(game, new int[0], 1);
        var raincoat = TestGame.Find<RaincoatSpiritController>("RainCoatController");
        // In stage 1 the forest sets the resting value to 90 and plays wind; the shrine area sets
        // 70 and the scarecrow 80.
        Assert.Contains("audio: Forest: ForestWind", game.Run("walk Forest", "show"));
        Assert.Equal(90, Heart.NormalHeartBeatValue);
        Assert.True(raincoat.InsideForest);
        // Walking to the scarecrow first leaves the forest, so the shrine check finds InsideForest
        // false.
        game.Run("walk Scarecrow", "walk ShrineArea");
        Assert.Equal(70, Heart.NormalHeartBeatValue);
        Assert.True(raincoat.InsideShrine && !raincoat.InsideForest);
        Assert.DoesNotContain("ForestWind", game.Run("wait 1.1", "show"));
        game.Run("walk Scarecrow");
        Assert.Equal(80, Heart.NormalHeartBeatValue);
        Assert.False(raincoat.InsideShrine);
    }

    [Fact]
    public void TheCarAlarmRingsAwayFromTheShrineAndRaisesTheHeartbeatOnce()
    {
        using var game = new TestGame();
        TownTests.EnterTown(game, new int[0]);
        // With no conversation done, the alarm stays off for 10 seconds; at stage 2 it starts
        // within 5.1 seconds.
        game.Run("wait 10");
        Assert.False(TestGame.Find<Animator>("CarLights").GetBool("Alarm"));

        TownTests.EnterTown(game, new[] { 0, 1 }, 2);
        var lights = TestGame.Find<Animator>("CarLights");
        WaitUntil(() => lights.GetBool("Alarm"), 5.1f);
        int before = Heart.HeartBeatValue;
        Assert.Contains("audio: CarAlarm: CarAlarm", game.Run("wait 0.8", "show"));
        // Within 0.8 seconds of the alarm the heartbeat has risen by 28 to 31, and the alarm ends
        // within 3.1 more seconds.
        Assert.InRange(Heart.HeartBeatValue - before, 28, 31);
        WaitUntil(() => !lights.GetBool("Alarm"), 3.1f);
        Assert.DoesNotContain("CarAlarm", game.Run("show"));
    }

    [Fact]
    public void ThePhoneDrainsItsBatteryTogglesItsLightAndSendsItsMessages()
    {
        using var game = new TestGame();
        TownTests.EnterTown(game, new int[0]);
        var phone = TestGame.Find<SmartphoneController>("Phone");
        Assert.Contains("image: BatteryIcon: Battery0", game.Run("show"));
        float level = phone.BatteryLevel;
        game.Run("wait 1");
        // The last argument compares to one decimal place. With the flashlight on, the battery
        // drops 3 per second, with it off 1.5, and at SmokeWhisper it does not drop.
        Assert.Equal(level - 3, phone.BatteryLevel, 1);
        Assert.Contains("image: FlashlightIcon: FlashlightOff", game.Run("press F", "show"));
        Assert.False(TestGame.Object("Flashlight").activeSelf);
        level = phone.BatteryLevel;
        game.Run("wait 1");
        Assert.Equal(level - 1.5f, phone.BatteryLevel, 1);
        game.Run("press F", "walk SmokeWhisper");
        level = phone.BatteryLevel;
        game.Run("wait 1");
        Assert.Equal(level, phone.BatteryLevel);
        game.Run("click", "walk Scarecrow");

        // Two Tab presses and 1.1 seconds later the phone is listed as seen; one more press and it
        // is not.
        Assert.Contains("seen: Phone\n", game.Run("press Tab", "press Tab", "wait 1.1", "show"));
        Assert.DoesNotContain("seen: Phone\n", game.Run("press Tab", "wait 1", "show"));
        Assert.True(Messages.StoryTextMessages[5].Recieved);
        game.Run("wait 8");
        Assert.True(Messages.StoryTextMessages[14].Recieved);
        Assert.Contains("image: BatteryIcon: Battery1", game.Run("show"));
        // Message 6 arrives while the battery reads 50 to the nearest unit, after messages 5 and
        // 14.
        WaitUntil(() => Messages.StoryTextMessages[6].Recieved, 10);
        Assert.Equal(50, phone.BatteryLevel, 0);
        Assert.Contains("image: BatteryIcon: Battery2", game.Run("wait 4", "show"));
        WaitUntil(() => phone.BatteryLevel <= 0, 30);
        // Once the battery is empty, pressing F finds the phone dark: black emission, screen and
        // flashlight off, and the last battery icon shown.
        game.Run("wait 0.1", "press F");
        Assert.Equal(Color.black, phone.GetComponent<MeshRenderer>().materials[1].GetColor("_EmissionColor"));
        Assert.False(TestGame.Object("PhoneScreen").activeSelf || TestGame.Object("Flashlight").activeSelf);
        Assert.Equal("Battery3", TestGame.Find<UnityEngine.UI.Image>("BatteryIcon").sprite.name);

        TownTests.EnterTown(game, new[] { 0 }, 1);
        game.Run("wait 4.6");
        Assert.True(Messages.StoryTextMessages[7].Recieved);
        // Message 7 comes 4.6 seconds into stage 1 with spirit 0 freed; message 9 waits for spirit
        // 1 at stage 2.
        Assert.False(Messages.StoryTextMessages[9].Recieved);
        TownTests.EnterTown(game, new[] { 1 }, 2);
        game.Run("wait 4.6");
        Assert.True(Messages.StoryTextMessages[9].Recieved);
    }

    [Fact]
    public void FootstepsFollowTheTerrainAndTheRainFollowsThePlayer()
    {
        using var game = new TestGame();
        TownTests.EnterTown(game, new int[0], 1);
        var rain = TestGame.Object("RainFollow");
        var steps = new HashSet<string>();
        var voice = TestGame.Find<AudioSource>("Player");
        // Each frame holds W and gathers the clip names playing on the player's source. The start
        // of the town gives stone and grass steps, never dirt.
        for (int i = 0; i < 60; i++) { Loop.Frame(held: new[] { KeyCode.W }); steps.UnionWith(voice.Sounding); }
        Assert.Contains(steps, s => s.StartsWith("Stone"));
        Assert.Contains(steps, s => s.StartsWith("Grass"));
        Assert.DoesNotContain(steps, s => s.StartsWith("Dirt"));
        // At stage 1 the rain sits at (-100, 0, -100) with its particles off, and entering the
        // forest moves it to (100, 0, -100).
        Assert.Equal(new Vector3(-100, 0, -100), rain.transform.position);
        Assert.False(TestGame.Object("RainParticles").activeSelf);

        game.Run("walk Forest", "hold W 1");
        Assert.Contains("audio: Player: Dirt", game.Run("show"));
        Assert.Equal(new Vector3(100, 0, -100), rain.transform.position);

        TownTests.EnterTown(game, new[] { 0, 1, 2, 3, 4, 5 }, 3);
        rain = TestGame.Object("RainFollow");
        Assert.Contains("audio: RainSound: RainOutside", game.Run("show"));
        // With spirits 0 to 5 done at stage 3, the rain sits at the origin and the colour filter's
        // red channel is 0.6. The forest then shifts the rain to (200, 0, 0).
        Assert.Equal(new Vector3(0, 0, 0), rain.transform.position);
        Assert.Equal(0.6f, Camera.main.GetComponent<PostProcessVolume>().profile.GetSetting<ColorGrading>().colorFilter.value.r);
        game.Run("walk Forest", "wait 0.1");
        Assert.Equal(new Vector3(200, 0, 0), rain.transform.position);
    }

    [Fact]
    public void FogLightsScaresAndTheDeathPlaneReactToThePlayer()
    {
        using var game = new TestGame();
        game.Run("set JumpScareToggle true", "wait 0.1");
        TownTests.EnterTown(game, new int[0], 1);
        game.Run("walk FogZone", "wait 2");
        // The fog end distance closes from about 200, 2 seconds into the zone, to about 100 some 8
        // seconds later.
        Assert.InRange(RenderSettings.fogEndDistance, 195, 205);
        game.Run("wait 8.2");
        Assert.InRange(RenderSettings.fogEndDistance, 99, 101);

        var lamp = TestGame.Find<Light>("StreetLamp");
        int dark = 0, longestDark = 0, lit = 0;
        // Over 300 frames the lamp must be lit at some point and dark for at least 36 frames in a
        // row, which is 0.6 seconds at 60 per second.
        for (int i = 0; i < 300; i++) { Loop.Frame(); if (lamp.enabled) { lit++; dark = 0; } else longestDark = System.Math.Max(longestDark, ++dark); }
        Assert.True(lit > 0 && longestDark >= 36);
        Assert.Contains("audio: StreetLamp: LampBuzz", game.Run("show"));

        var shown = game.Run("walk ScareTrigger", "show");
        Assert.Contains("image: ScareFigure: ShadowFigure", shown);
        Assert.Contains("audio: ScareSpot: JumpScareSting", shown);
        Assert.DoesNotContain("ScareFigure", game.Run("wait 0.6", "show"));
        // An immediate second trigger shows nothing; after 5 seconds away the scare can fire
        // again.
        game.Run("walk Scarecrow", "walk ScareTrigger");
        Assert.False(TestGame.Object("ScareFigure").activeSelf);
        game.Run("walk Scarecrow", "wait 5", "walk ScareTrigger");
        Assert.True(TestGame.Object("ScareFigure").activeSelf);

        var scarecrow = TestGame.Object("Scarecrow").transform;
        game.Run("walk Forest", "wait 3");
        // Rounded to whole degrees, the scarecrow faces flat along (190, 0, -10) after 3 seconds
        // in the forest.
        Assert.Equal(0, Vector3.Angle(scarecrow.forward, new Vector3(190, 0, -10)), 0);
        Assert.Equal(0, scarecrow.forward.y, 3);

        game.Run("walk DeathPlane", "wait 0.1");
        Assert.Equal("Town", TestGame.Scene);
        Assert.Equal(Vector3.zero, TestGame.Object("Player").transform.position);
    }

    [Fact]
    public void TheDreamShowsItsTextsOnceAndLeadsHome()
    {
        using var game = new TestGame();
        game.Run("set JumpScareToggle true", "wait 0.1");
        HouseTests.Console(game, "ForceState_Dream1");
        game.Run("call MainMenuController LoadFirstFile", "wait 0.1");
        Assert.Equal("Dream", TestGame.Scene);
        var text = TestGame.Find<UnityEngine.UI.Text>("DreamText");
        var shown = game.Run("walk DreamWhisper", "show");
        Assert.Contains("text: DreamText: Where is everyone?", shown);
        Assert.DoesNotContain("DreamWhisperSound", shown);
        game.Run("wait 1");
        // The whisper text fades to half alpha after 1 second and out after 2.1.
        Assert.Equal(0.5f, text.color.a, 1);
        game.Run("wait 1.1");
        Assert.Equal(0, text.color.a, 1);

        shown = game.Run("walk DreamScare", "show");
        Assert.Contains("text: DreamText: Behind you.", shown);
        Assert.Contains("audio: DreamScare: DreamScareSound", shown);
        game.Run("wait 2.1", "walk DreamWhisper");
        // Walking back to the whisper after the scare leaves the text unchanged, so the whisper is
        // shown once.
        Assert.Equal("Behind you.", text.text);

        game.Run("walk DreamExit");
        Assert.True(TestGame.Find<Animator>("FadeCanvas").GetBool("fadeIn"));
        // The exit starts the fade and saves Dream_Completed to slot 0 before the scene changes.
        Assert.True(SaveSystem.LoadPlayer(0).Dream_Completed);
        game.Run("wait 3.2");
        Assert.Equal("PlayersHouse", TestGame.Scene);
    }

    [Fact]
    public void AClickPlacesTheMouseTargetOnTheSurfaceHit()
    {
        using var game = new TestGame();
        TownTests.EnterTown(game, new int[0]);
        var target = TestGame.Object("MouseTarget").transform;
        var log = new StringWriter();
        var stdout = System.Console.Out;
        // Console output is captured so the log line from the click can be read, and it is
        // restored in finally even if the command throws.
        System.Console.SetOut(log);
        try { game.Run("click 960 100"); }
        finally { System.Console.SetOut(stdout); }
        // The target lands on the hit surface at y -0.5 and z about 6, while the log shows that
        // SetTarget found no receiver.
        Assert.Equal(-0.5f, target.position.y, 3);
        Assert.InRange(target.position.z, 5.5f, 6.5f);
        Assert.Contains("SendMessage SetTarget has no receiver!", log.ToString());
        var placed = target.position;
        game.Run("click 960 1000");
        Assert.Equal(placed, target.position);
    }
}
