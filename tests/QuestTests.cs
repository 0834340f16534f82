/*
 * Plays the quest of each later spirit end to end on a fresh TestGame and checks what it leaves
 * behind: printed dialogue, audio and text, saved progress and the scene reached after the fade.
 * Each test sets progress through TownTests.EnterTown, then drives the game with walk, press, wait
 * and click commands. Finish clicks a dialogue through to its end, and AssertFreed checks the live
 * and the saved state together. AssertFreed expects a freed count of 1 because EnterTown only sets
 * IsCompleted flags and leaves the counter alone.
 */
using UnityEngine;
using Xunit;

public class QuestTests
{
    /// <summary>
    /// Found anew on every access, so it reads whichever SpiritManager object is live after a scene
    /// load.
    /// </summary>
    static SpiritManagmentSystem Spirits => TestGame.Find<SpiritManagmentSystem>("SpiritManager");

    /// <summary>Clicks through the running dialogue.</summary>
    static void Finish(TestGame game)
    {
        // isTalking is read again after each click, so this returns only once the dialogue has
        // closed, and at once if none is running.
        var manager = TestGame.Find<DialogueManager>("DialogueManager");
        while (manager.isTalking) game.Run("click");
    }

    static void AssertFreed(int spirit, string saved)
    {
        Assert.True(Spirits.Spirits[spirit].IsCompleted);
        Assert.Equal(1, Spirits.numberOfFreedSpirits);
        Assert.Equal(1, SaveSystem.LoadPlayer(0).NumberOfFreedSpirits);
        // Reads the named PlayerData field from slot 0 by reflection, so the string must match the
        // field name exactly.
        Assert.True((bool)typeof(PlayerData).GetField(saved).GetValue(SaveSystem.LoadPlayer(0)));
        Assert.True(TestGame.Object("FadeCanvas").activeSelf);
    }

    [Fact]
    public void TheLakeCutscenePlaysOnceAndLeadsToTheHouseOrTheDream()
    {
        using var game = new TestGame();
        TownTests.EnterTown(game, new[] { 0, 1 }, 2);
        Assert.Contains("audio: LakeSpirit(Clone): LakeSong", game.Run("walk LakeSpirit(Clone)", "show"));
        // Once the song starts, the lake spirit's collider is expected to be off, so walking into
        // it again does not restart the cutscene.
        Assert.False(TestGame.Find<BoxCollider>("LakeSpirit(Clone)").enabled);
        game.Run("wait 1");
        Finish(game);
        AssertFreed(2, "Lake_Complete");
        game.Run("wait 3.2");
        Assert.Equal("PlayersHouse", TestGame.Scene);

        // Clearing the lake flag lets the cutscene replay. With spirits 3 and 4 also completed,
        // the same ending now leads to the Dream instead of the house.
        Spirits.Spirits[2].IsCompleted = false;
        TownTests.EnterTown(game, new[] { 3, 4 });
        game.Run("walk LakeSpirit(Clone)", "wait 1");
        Finish(game);
        game.Run("wait 3.2");
        Assert.Equal("Dream", TestGame.Scene);
    }

    [Fact]
    public void TheWolvesAreBroughtTogetherToBeFreed()
    {
        using var game = new TestGame();
        TownTests.EnterTown(game, new[] { 0, 1, 2 }, 2);
        Assert.Contains("audio: WolfOneSpirit(Clone): WolfHowl", game.Run("show"));
        Assert.Contains("text: WolfPromptText: Press E to interact", game.Run("walk WolfOneSpirit(Clone)", "show"));
        Assert.Contains("text: DialogueText: A", game.Run("press E", "show"));
        Finish(game);

        // A second press on the first wolf, before the two are together, gives the refusal line, a
        // bark and an answering howl from the second wolf.
        var shown = game.Run("wait 0.1", "press E", "wait 0.5", "show");
        Assert.Contains("He is not here yet.", shown);
        Assert.Contains("WolfBark", shown);
        Assert.Contains("audio: WolfTwoSpirit(Clone): WolfHowl", shown);
        Finish(game);

        var wolf = TestGame.Object("WolfOneSpirit(Clone)");
        // After 5 seconds the first wolf is walking, and after 20 more it sits, and only then does
        // E start the reunion.
        game.Run("walk WolfTwoSpirit(Clone)", "wait 5");
        Assert.True(wolf.GetComponent<Animator>().GetBool("isWalking"));
        game.Run("wait 20");
        Assert.True(wolf.GetComponent<Animator>().GetBool("isSitting"));
        Assert.Contains("Brother!", game.Run("press E", "wait 0.5", "show"));
        Finish(game);
        AssertFreed(3, "Wolf2_Complete");
        // Freeing the pair completes spirit 4 as well, though the freed count still reads 1.
        Assert.True(Spirits.Spirits[4].IsCompleted);
        game.Run("wait 3.2");
        Assert.Equal("Dream", TestGame.Scene);
    }

    [Fact]
    public void TheMothIsFreedByLightingFourTorches()
    {
        using var game = new TestGame();
        TownTests.EnterTown(game, new int[0], 1);
        Assert.Contains("It is cold.", game.Run("walk MothTorch1", "press E", "wait 0.5", "show"));
        Finish(game);
        Assert.False(TestGame.Object("MothFlame1").activeSelf);

        TownTests.EnterTown(game, new[] { 0, 1, 2, 3, 4 }, 3);
        for (int i = 1; i <= 3; i++)
        {
            Assert.Contains("The torch is burning.", game.Run("walk MothTorch" + i, "press E", "wait 0.5", "show"));
            Assert.True(TestGame.Object("MothFlame" + i).activeSelf);
            Finish(game);
        }
        Assert.Equal(3, TestGame.Find<MothController>("MothSpirit(Clone)").torchesEnabled);
        Assert.Contains("All four are burning.", game.Run("walk MothTorch4", "press E", "wait 0.5", "show"));
        Finish(game);
        AssertFreed(5, "Moth_Complete");
        game.Run("wait 3.2");
        Assert.Equal("PlayersHouse", TestGame.Scene);

        // Re-entering with no new progress finds the second flame still lit, so lit torches last
        // past the scene change.
        TownTests.EnterTown(game, new int[0], 3);
        Assert.True(TestGame.Object("MothFlame2").activeSelf);
    }

    [Fact]
    public void TheChaserCatchesThePlayerOrIsLedToTheShrine()
    {
        using var game = new TestGame();
        game.Run("set JumpScareToggle true", "wait 0.1");
        // While the moth is still unfreed, the chaser stays parked at z -100 and its loop is
        // silent.
        TownTests.EnterTown(game, new[] { 0, 1, 2, 3, 4 }, 3);
        var chaser = TestGame.Object("Chaser").transform;
        game.Run("wait 1");
        Assert.Equal(new Vector3(0, 0, -100), chaser.position);
        Assert.DoesNotContain("ChaserLoop", game.Run("show"));

        TownTests.EnterTown(game, new[] { 5 }, 4);
        chaser = TestGame.Object("Chaser").transform;
        // At stage 4 with the moth freed, the resting heartbeat is 101, and within a second the
        // chaser's loop and steps play.
        Assert.Equal(101, TestGame.Find<PerceptionManager>("HeartbeatController").NormalHeartBeatValue);
        var shown = game.Run("wait 1", "show");
        Assert.Contains("audio: ChaserLoop: ChaserLoop", shown);
        Assert.Contains("audio: Chaser: ChaserStep", shown);
        Assert.InRange(chaser.position.z, -97.5f, -96);

        shown = game.Run("walk Chaser", "show");
        Assert.Contains("image: ScareImage: ChaserFace", shown);
        Assert.Contains("audio: ScareCanvas: Scream", shown);
        game.Run("wait 1.2");
        // Being caught marks story message 15 received and sends the player back to the house.
        Assert.True(TestGame.Find<TextMessageManager>("TextMessageController").StoryTextMessages[15].Recieved);
        Assert.Equal("PlayersHouse", TestGame.Scene);

        TownTests.EnterTown(game, new int[0], 4);
        game.Run("walk Shrine", "wait 29");
        // At 29 seconds by the shrine no dialogue has begun. Two seconds later it has, which
        // places its start between the two.
        Assert.False(TestGame.Find<DialogueManager>("DialogueManager").isTalking);
        game.Run("wait 2");
        Assert.Contains("text: DialogueText: Where am I?", game.Run("show"));
        Finish(game);
        AssertFreed(6, "Chaser_Complte");
        game.Run("wait 3.2");
        Assert.Equal("PlayersHouse", TestGame.Scene);
    }
}
