/*
 * Drives the developer console through scripted key presses and text input. It checks that F2
 * opens the console while freezing the player and unlocking the cursor, and that F2 closes it
 * again. It also checks that each recognised command changes save slots, walking speed, the active
 * scene or the time scale. Each test starts its own TestGame, at the menu or in the house through
 * HouseTests.InHouse. Most commands go through HouseTests.Console, which opens the console, types
 * and submits. Type is used instead where the console is already open and the shown output is
 * needed. The last test covers Escape and the pause canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

public class ConsoleTests
{
    /// <summary>
    /// Expression-bodied, so the lookup runs on every read and each assertion sees the Player of
    /// the scene loaded at that moment.
    /// </summary>
    static FirstPersonController Controller => TestGame.Find<FirstPersonController>("Player");
    static SpiritManagmentSystem Spirits => TestGame.Find<SpiritManagmentSystem>("SpiritManager");

    /// <summary>
    /// Assumes the console is already open: it fills the input field, submits with Return and
    /// returns the "show" output, so callers can look for the console audio cue.
    /// </summary>
    static string Type(TestGame game, string command) =>
        game.Run("set ConsoleInput " + command, "press Return", "show");

    [Fact]
    public void F2OpensAndClosesTheConsoleAndUnknownWordsLeaveItOpen()
    {
        using var game = HouseTests.InHouse();
        // Opening the console zeroes the walk speed and frees the cursor, the same frozen state
        // dialogue and menus use.
        game.Run("press F2");
        Assert.True(TestGame.Object("ConsoleCanvas").activeSelf);
        Assert.True(TestGame.Find<InputField>("ConsoleInput").isFocused);
        Assert.Equal(0, Controller.m_WalkSpeed);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        // An unrecognised line plays no console cue and leaves the canvas open. A recognised one
        // plays "Console: ConsoleCommand" and closes it, as the delete test below expects.
        Assert.DoesNotContain("audio: Console", Type(game, "Nonsense words"));
        Assert.True(TestGame.Object("ConsoleCanvas").activeSelf);
        // Closing with F2 restores walk speed 5 and locks the cursor again.
        game.Run("press F2");
        Assert.False(TestGame.Object("ConsoleCanvas").activeSelf);
        Assert.Equal(5, Controller.m_WalkSpeed);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void DeleteSaveCommandsDeleteTheirSlot()
    {
        using var game = new TestGame();
        // Command suffixes count slots from one and SaveSystem counts from zero: ForceState_Dream3
        // writes file 2, which DeleteSave3 then removes.
        HouseTests.Console(game, "ForceState_Dream3");
        Assert.True(SaveSystem.FileExists(2));
        game.Run("press F2");
        var shown = Type(game, "DeleteSave3");
        Assert.Contains("audio: Console: ConsoleCommand", shown);
        Assert.False(TestGame.Object("ConsoleCanvas").activeSelf);
        Assert.False(SaveSystem.FileExists(2));
        // Deleting also clears the live freed-spirit count, even though the forced stage had set
        // it.
        Assert.Equal(0, Spirits.numberOfFreedSpirits);
    }

    [Fact]
    public void SpeedCommandsSetTheWalkingSpeedAfterClosing()
    {
        using var game = HouseTests.InHouse();
        var player = TestGame.Object("Player").transform;
        HouseTests.Console(game, "Speed20");
        Assert.Equal(20, Controller.m_WalkSpeed);
        float z = player.position.z;
        // At 20 units per second, half a second of W moves the player 10 units along z, compared
        // to one decimal place; the test expects forward to be +z.
        game.Run("hold W 0.5");
        Assert.Equal(z + 10, player.position.z, 1);

        HouseTests.Console(game, "SpeedDefault");
        Assert.Equal(5, Controller.m_WalkSpeed);
        // After one more open-and-close, the run speed also reads the default 5.
        game.Run("press F2", "press F2");
        Assert.Equal(5, Controller.m_RunSpeed);
    }

    [Fact]
    public void ForceStateCommandsSaveTheirStageToTheirSlot()
    {
        using var game = new TestGame();
        // Each suffix picks a slot: Second_Cutscene1 writes 0, Dream2 writes 1 and Chaser3 writes
        // 2. Their freed-spirit counts are 2, 4 and 5.
        HouseTests.Console(game, "ForceState_Second_Cutscene1");
        HouseTests.Console(game, "ForceState_Dream2");
        HouseTests.Console(game, "ForceState_Chaser3");
        PlayerData second = SaveSystem.LoadPlayer(0), dream = SaveSystem.LoadPlayer(1), chaser = SaveSystem.LoadPlayer(2);
        Assert.True(second.Smoke_Complete && second.Twins_Convo_inital && second.First_Read_Spirit_Book);
        Assert.False(second.Lake_Complete);
        Assert.Equal(2, second.NumberOfFreedSpirits);
        Assert.True(dream.Wolf2_Complete && dream.Twins_Convo_First_Spirit_Free && dream.Text_Messages_Recieved[8]);
        Assert.False(dream.Dream_Completed || dream.Moth_Complete);
        Assert.Equal(4, dream.NumberOfFreedSpirits);
        Assert.True(chaser.Moth_Complete && chaser.Twins_Convo_Three_Spirits_Free && chaser.Dream_Completed);
        Assert.Equal(5, chaser.NumberOfFreedSpirits);

        // The Dream-stage save in slot 1 resumes straight into the Dream scene.
        game.Run("call MainMenuController LoadSecondFile", "wait 0.1");
        Assert.Equal("Dream", TestGame.Scene);
        HouseTests.Console(game, "LoadMenu");
        game.Run("wait 0.1", "call MainMenuController LoadFirstFile", "wait 0.1");
        // Slot 0 is made active from the menu first, so the Town spirit manager reflects the
        // second-cutscene stage: cutscene and shrine on, spirit 2 off.
        HouseTests.Console(game, "LoadTown");
        game.Run("wait 0.1");
        Assert.True(Spirits.SecondCutsceneEnabled && Spirits.ShrineActive);
        Assert.False(Spirits.Spirits[2].IsEnabled);
    }

    [Fact]
    public void LoadCommandsChangeTheScene()
    {
        using var game = HouseTests.InHouse();
        HouseTests.Console(game, "LoadTown");
        // The 0.1 s wait after each load command lets the scene change finish before Scene is
        // read.
        game.Run("wait 0.1");
        Assert.Equal("Town", TestGame.Scene);
        HouseTests.Console(game, "LoadHome");
        game.Run("wait 0.1");
        Assert.Equal("PlayersHouse", TestGame.Scene);
        HouseTests.Console(game, "LoadMenu");
        game.Run("wait 0.1");
        Assert.Equal("MainMenu", TestGame.Scene);
    }

    [Fact]
    public void TimeCommandsScaleTime()
    {
        using var game = new TestGame();
        // Time scale commands work from the main menu; no house is needed.
        HouseTests.Console(game, "DoubleTime");
        Assert.Equal(2, Time.timeScale);
        HouseTests.Console(game, "TripleTime");
        Assert.Equal(3, Time.timeScale);
        HouseTests.Console(game, "NormalTime");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EscapePausesGameplayButNotTheMenuOrTheOpenBook()
    {
        using var game = HouseTests.InHouse();
        game.Run("press Escape");
        Assert.True(TestGame.Object("PauseCanvas").activeSelf);
        Assert.Equal(0, Controller.m_WalkSpeed);
        game.Run("press Escape");
        Assert.False(TestGame.Object("PauseCanvas").activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // Choosing No on the pause canvas closes it and gives the player back walk speed 5.
        game.Run("press Escape", "call PauseController ButtonNo", "wait 0.1");
        Assert.False(TestGame.Object("PauseCanvas").activeSelf);
        Assert.Equal(5, Controller.m_WalkSpeed);

        // With the book open, Escape does not bring up the pause canvas.
        game.Run("walk Book", "press E", "press Escape");
        Assert.False(TestGame.Object("PauseCanvas").activeSelf);
        game.Run("wait 1", "press E", "walk Photo");

        // Choosing Yes leaves for the main menu, where Escape must not open a pause canvas.
        game.Run("press Escape", "call PauseController ButtonYes", "wait 0.1");
        Assert.Equal("MainMenu", TestGame.Scene);
        game.Run("press Escape", "wait 0.1");
        Assert.False(TestGame.Object("PauseCanvas").activeSelf);
    }
}
