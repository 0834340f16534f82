/*
 * Checks how entering the town sets up each stage, and plays the first two spirits' quests and the
 * twins' scenes. EnterTown, also used by the other test classes, marks the given spirits completed
 * and the first conversations done, then loads the town through the console. The number of
 * conversations picks the stage, and completing that stage's spirits switches to the next cutscene
 * with the shrine active. Flags set by EnterTown build up over calls within one TestGame, so later
 * calls build on earlier ones.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TownTests
{
    static SpiritManagmentSystem Spirits => TestGame.Find<SpiritManagmentSystem>("SpiritManager");

    /// <summary>
    /// Instantiated copies carry the "(Clone)" suffix that Unity appends, so this finds spawned
    /// spirits but not scene objects of the same name.
    /// </summary>
    static bool Spawned(string name) => Loop.Live().Any(g => g.name == name + "(Clone)");

    /// <summary>Sets the progress, then enters the town through the console.</summary>
    internal static void EnterTown(TestGame game, int[] complete, int conversations = 0)
    {
        // Only sets flags to true and clears none. After the call with {0, 1}, the later call with
        // {2, 3, 4} runs with spirits 0 to 4 all completed.
        foreach (int i in complete) Spirits.Spirits[i].IsCompleted = true;
        for (int i = 0; i < conversations; i++) Spirits.Twins_Complete_Conversations[i] = true;
        HouseTests.Console(game, "LoadTown");
        // The short wait lets the scene load finish before the scene check.
        game.Run("wait 0.1");
        Assert.Equal("Town", TestGame.Scene);
    }

    static void AssertShrine(bool active)
    {
        // The shrine flag, the flame under the first shrine torch and the twins' spawn must all
        // agree.
        Assert.Equal(active, Spirits.ShrineActive);
        Assert.Equal(active, TestGame.Object("ShrineTorch1").transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(active, Spawned("TwinsSpirit"));
    }

    [Fact]
    public void EnteringTheTownEnablesTheSpiritsOfTheCurrentStage()
    {
        using var game = new TestGame();
        EnterTown(game, new int[0]);
        // Stage 0 with nothing freed: first cutscene, the raincoat and smoke spirits enabled and
        // spawned, and the shrine on.
        Assert.True(Spirits.FirstCutsceneEnabled && Spirits.Spirits[0].IsEnabled && Spirits.Spirits[1].IsEnabled);
        Assert.True(Spawned("RaincoatSpirit") && Spawned("SmokeSpirit"));
        AssertShrine(true);

        EnterTown(game, new int[0], 1);
        AssertShrine(false);
        Assert.True(Spawned("RaincoatSpirit") && Spawned("SmokeSpirit"));

        EnterTown(game, new[] { 0, 1 }, 1);
        Assert.True(Spirits.SecondCutsceneEnabled);
        Assert.False(Spawned("RaincoatSpirit"));
        AssertShrine(true);
        // Every SpiritTorch1 copy is lit and no SpiritTorch2 copy is.
        Assert.True(Loop.Live().Where(g => g.name == "SpiritTorch1(Clone)").All(t => t.transform.GetChild(0).gameObject.activeSelf));
        Assert.False(Loop.Live().Any(g => g.name == "SpiritTorch2(Clone)" && g.transform.GetChild(0).gameObject.activeSelf));

        EnterTown(game, new[] { 0, 1 }, 2);
        Assert.True(Spawned("LakeSpirit") && Spawned("WolfOneSpirit") && Spawned("WolfTwoSpirit"));
        AssertShrine(false);

        EnterTown(game, new[] { 2, 3, 4 }, 2);
        Assert.True(Spirits.ThirdCutsceneEnabled);
        AssertShrine(true);

        EnterTown(game, new int[0], 3);
        Assert.True(Spirits.Spirits[5].IsEnabled && Spawned("MothSpirit"));
        AssertShrine(false);

        EnterTown(game, new[] { 5 }, 3);
        Assert.True(Spirits.FourthCutsceneEnabled);
        AssertShrine(true);

        EnterTown(game, new int[0], 4);
        Assert.True(Spirits.Spirits[6].IsEnabled);
        // At stage 4 spirit 6 is enabled, but no ChaserSpirit copy is spawned.
        Assert.False(Spawned("ChaserSpirit"));
        AssertShrine(false);

        EnterTown(game, new[] { 6 }, 4);
        Assert.True(Spirits.FinalCustscneEnabled);
        AssertShrine(true);

        // EnterTown cannot clear flags, so ResetValues is what returns the game to the first
        // cutscene and clears the final one.
        TestGame.Find<SaveInformation>("SaveManager").ResetValues();
        EnterTown(game, new int[0]);
        Assert.True(Spirits.FirstCutsceneEnabled && !Spirits.FinalCustscneEnabled);
    }

    [Fact]
    public void AfterReturnsToTheMenuTheTownSpawnsEachSpiritOnce()
    {
        using var game = HouseTests.InHouse();
        EnterTown(game, new int[0]);
        // Goes to the menu, then twice loads the first file, enters the town and goes back by
        // console, before checking that the third visit holds one smoke spirit.
        game.Run("press Escape", "call PauseController ButtonYes", "wait 0.1");
        for (int i = 0; i < 2; i++)
        {
            game.Run("call MainMenuController LoadFirstFile", "wait 11.2");
            EnterTown(game, new int[0]);
            HouseTests.Console(game, "LoadMenu");
            game.Run("wait 0.1");
        }
        game.Run("call MainMenuController LoadFirstFile", "wait 11.2");
        EnterTown(game, new int[0]);
        Assert.Single(Loop.Live(), g => g.name == "SmokeSpirit(Clone)");
    }

    [Fact]
    public void TheTwinsPlayTheStageCutsceneOnceThenSaveAndSendThePlayerHome()
    {
        using var game = new TestGame();
        EnterTown(game, new int[0]);
        Assert.Contains("text: DialogueText: H", game.Run("walk Shrine", "show"));
        // Reaching the shrine starts the dialogue and marks conversation 0 at once, before any
        // click.
        Assert.True(Spirits.Twins_Complete_Conversations[0]);
        Assert.Contains("audio: Shrine: TwinsTheme", game.Run("show"));
        game.Run("wait 1", "click", "wait 1", "click");
        Assert.True(TestGame.Object("FadeCanvas").activeSelf);
        Assert.True(SaveSystem.LoadPlayer(0).Twins_Convo_inital);
        // Leaving and coming back to the shrine starts no second dialogue.
        game.Run("wait 1", "walk HouseDoor", "walk Shrine");
        Assert.False(TestGame.Find<DialogueManager>("DialogueManager").isTalking);
        game.Run("wait 2.1");
        Assert.Equal("PlayersHouse", TestGame.Scene);

        EnterTown(game, new[] { 0, 1, 2, 3, 4, 5, 6 }, 4);
        // The count is set by hand to 6; after the final scene the saved count reads 8.
        Spirits.numberOfFreedSpirits = 6;
        game.Run("walk Shrine");
        Assert.True(Spirits.Spirits[7].IsCompleted);
        // Spirit 7 is completed as soon as the shrine is reached, and the unlit torch's flame
        // comes on.
        Assert.True(TestGame.Object("UnlitTorch").transform.GetChild(0).gameObject.activeSelf);
        game.Run("wait 1", "click", "wait 1", "click");
        Assert.Equal(8, SaveSystem.LoadPlayer(0).NumberOfFreedSpirits);
        Assert.True(SaveSystem.LoadPlayer(0).Twins_Complete);
        game.Run("wait 3.2");
        Assert.Equal("Credits", TestGame.Scene);
    }

    [Fact]
    public void TheRaincoatSpiritAppearsUnseenVanishesWhenNearAndIsFreedAtTheGrave()
    {
        using var game = new TestGame();
        EnterTown(game, new int[0], 1);
        var raincoat = TestGame.Object("RaincoatSpirit(Clone)").transform;
        var heart = TestGame.Find<PerceptionManager>("HeartbeatController");
        var town = Enumerable.Range(0, 6).Select(i => TestGame.Object("RaincoatSpawn" + i).transform.position).ToList();
        var hiding = TestGame.Object("RaincoatHidingPoint").transform.position;
        var voice = TestGame.Find<AudioSource>("RaincoatSpirit(Clone)");
        var places = new HashSet<Vector3>();
        int loudest = 0;
        bool heard = false;
        // Samples 30 seconds of frames at 60 per second, noting each position, the highest
        // heartbeat and whether the appear sound played.
        for (int i = 0; i < 60 * 30; i++)
        {
            Loop.Frame();
            places.Add(raincoat.position);
            loudest = System.Math.Max(loudest, heart.HeartBeatValue);
            heard |= voice.Sounding.Contains("RaincoatAppear");
        }
        Assert.True(heard && loudest > 85);
        Assert.Contains(places, p => town.Take(4).Contains(p));
        Assert.Contains(hiding, places);
        // Each sampled position is one of the six spawns, the hiding point, or a point with z -4.
        Assert.All(places, p => Assert.True(town.Contains(p) || p == hiding || p.z == -4, p.ToString()));

        game.Run("walk Forest");
        places.Clear();
        for (int i = 0; i < 60 * 20; i++) { Loop.Frame(); places.Add(raincoat.position); }
        // Inside the forest only spawns 4 and 5 are used.
        Assert.Contains(places, p => town.Skip(4).Contains(p));
        Assert.DoesNotContain(places, p => town.Take(4).Contains(p));

        while (!town.Contains(raincoat.position)) Loop.Frame();
        // Walking onto the spawn where the spirit stands sends it to the hiding point.
        game.Run("walk RaincoatSpawn" + town.IndexOf(raincoat.position));
        Assert.Equal(hiding, raincoat.position);
        var toPlayer = TestGame.Object("Player").transform.position - raincoat.position;
        // Zeroing y compares only the horizontal facing, and precision 1 means the angle must
        // round to 0.0.
        toPlayer.y = 0;
        game.Run("wait 0.05");
        Assert.Equal(0, Vector3.Angle(raincoat.forward, toPlayer), 1);

        game.Run("walk GraveSite", "press E");
        // Pressing E at the grave moves the spirit to its talk point; three clicks end the
        // dialogue.
        Assert.Equal(TestGame.Object("RaincoatTalkPoint").transform.position, raincoat.position);
        game.Run("wait 1", "click", "wait 1", "click", "wait 1", "click");
        Assert.True(Spirits.Spirits[0].IsCompleted);
        Assert.Equal(1, SaveSystem.LoadPlayer(0).NumberOfFreedSpirits);
        Assert.True(SaveSystem.LoadPlayer(0).Raincoat_Complete);
        Assert.True(TestGame.Object("FadeCanvas").activeSelf);
        game.Run("wait 3.2");
        Assert.Equal("PlayersHouse", TestGame.Scene);

        EnterTown(game, new[] { 1 }, 1);
        // Once spirit 0 is freed, the gravestone is raised and the grave only says it is quiet,
        // also at stage 2.
        Assert.Equal(TestGame.Object("GraveUpPosition").transform.position, TestGame.Object("Gravestone").transform.position);
        Assert.Contains("The grave is quiet now.", game.Run("walk GraveSite", "press E", "wait 1", "show"));

        game.Run("click", "wait 1", "click");
        EnterTown(game, new int[0], 2);
        Assert.False(Spirits.ShrineActive);
        Assert.Contains("The grave is quiet now.", game.Run("walk GraveSite", "press E", "wait 1", "show"));
    }

    [Fact]
    public void TheSmokeSpiritWalksItsRouteAndTalksAfterSeeingThePlayer()
    {
        using var game = new TestGame();
        EnterTown(game, new int[0], 1);
        var smoke = TestGame.Object("SmokeSpirit(Clone)").transform;
        Assert.Contains("audio: SmokeSpirit(Clone): SmokeStep", game.Run("wait 1", "show"));
        // One second in, it is heard stepping along z 50 past x 52.
        Assert.True(smoke.position.x > 52 && smoke.position.z == 50);

        game.Run("walk SmokeWayPoint3", "wait 1");
        var stopped = smoke.position;
        // At waypoint 3 it stops, turned 90 degrees from world forward, and stays put for 5.5
        // seconds.
        Assert.Equal(90, Vector3.Angle(smoke.forward, Vector3.forward), 1);
        game.Run("wait 5.5");
        Assert.Equal(stopped, smoke.position);
        var body = TestGame.Find<MeshRenderer>("SmokeBody");
        // The body material receives the squared distance to the player, not the distance.
        Assert.Equal((TestGame.Object("Player").transform.position - body.transform.position).sqrMagnitude, body.material.GetFloat("_Distance"));
        Assert.False(TestGame.Find<DialogueManager>("DialogueManager").isTalking);
        // No dialogue has begun by then; one more second and it opens with the smoke spirit's
        // question.
        Assert.Contains("text: DialogueText: Who are you?", game.Run("wait 1", "show"));
        game.Run("click", "wait 1", "click", "wait 1", "click");
        Assert.True(Spirits.Spirits[1].IsCompleted);
        Assert.Equal(1, SaveSystem.LoadPlayer(0).NumberOfFreedSpirits);
        Assert.True(SaveSystem.LoadPlayer(0).Smoke_Complete);
        game.Run("wait 3.2");
        Assert.Equal("PlayersHouse", TestGame.Scene);

        EnterTown(game, new int[0]);
        // Re-entering after the smoke spirit is freed, walking to SmokeWhisper brings up the
        // whisper line.
        Assert.Contains("Can you hear the footsteps?", game.Run("walk SmokeWhisper", "wait 0.5", "show"));
    }
}
