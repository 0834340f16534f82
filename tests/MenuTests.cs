/*
 * Exercises the main menu and the scenes next to it: new game, loading and deleting save slots,
 * camera moves between menu canvases, stored options, the frame-rate overlay, loading tips, menu
 * music and the credits scene. SaveSlot is the setup helper most tests share. It marks chosen
 * spirits complete, writes the slot through the console save path and then calls ResetValues on
 * the live save. SaveSystem and SaveSlot count slots from zero, while menu objects and
 * MainMenuController methods count from one: Slot1 and LoadFirstFile mean slot 0.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static SpiritManagmentSystem Spirits => TestGame.Find<SpiritManagmentSystem>("SpiritManager");
    static SaveInformation Save => TestGame.Find<SaveInformation>("SaveManager");

    /// <summary>Saves the current progress to a slot, as the game does at the end of a quest.</summary>
    static void SaveSlot(int slot, params int[] completedSpirits)
    {
        foreach (int i in completedSpirits) Spirits.Spirits[i].IsCompleted = true;
        // The freed count is the number of indices passed, so SaveSlot(0, 0, 1, 2) saves 3 freed
        // spirits, which the load screen shows as Mark3.
        Spirits.numberOfFreedSpirits = completedSpirits.Length;
        Save.ConsoleSavePlayer(slot);
        Save.ResetValues();
    }

    [Fact]
    public void NewGameClearsTheSlotPlaysTheIntroAndLoadsTheHouse()
    {
        using var game = new TestGame();
        SaveSlot(1, 0, 1);
        // Live progress is set as well as the saved file, so NewSecondFile has to clear both.
        Spirits.Spirits[0].IsCompleted = true;
        Spirits.numberOfFreedSpirits = 2;

        game.Run("call MainMenuController NewSecondFile", "wait 1");
        Assert.False(SaveSystem.FileExists(1));
        Assert.False(Spirits.Spirits[0].IsCompleted);
        Assert.Equal(0, Spirits.numberOfFreedSpirits);
        // NewSecondFile makes slot 1 the active save.
        Assert.Equal(1, Save.saveFileNumber);
        Assert.True(TestGame.Find<Animation>("NewGameAnimation").isPlaying);
        Assert.False(TestGame.Object("MainCanvas").activeSelf);

        var slider = TestGame.Find<Slider>("LoadSlider");
        // At 10.9 s the menu is still loaded with the slider at 0; by 11.1 s the house is loaded
        // with the slider at 1.
        game.Run("wait 9.9");
        Assert.Equal("MainMenu", TestGame.Scene);
        Assert.Equal(0, slider.value);
        game.Run("wait 0.2");
        Assert.Equal("PlayersHouse", TestGame.Scene);
        Assert.Equal(1, slider.value);
    }

    [Fact]
    public void LoadingASaveAssignsItAndResumesInTheHouseOrTheDream()
    {
        using (var game = new TestGame())
        {
            // A save with 2 freed spirits resumes in the house with its progress restored.
            SaveSlot(2, 0, 1);
            game.Run("call MainMenuController LoadThirdFile", "wait 0.1");
            Assert.Equal("PlayersHouse", TestGame.Scene);
            Assert.True(Spirits.Spirits[1].IsCompleted);
            Assert.Equal(2, Spirits.numberOfFreedSpirits);
        }
        using (var game = new TestGame())
        {
            // A save with 5 freed spirits resumes in the Dream scene.
            SaveSlot(0, 0, 1, 2, 3, 4);
            game.Run("call MainMenuController LoadFirstFile", "wait 0.1");
            Assert.Equal("Dream", TestGame.Scene);
        }
    }

    [Fact]
    public void DeleteSaveRemovesTheChosenSlotAndTheButtonsFollowTheFiles()
    {
        using var game = new TestGame();
        SaveSlot(0);
        SaveSlot(2);
        // The load canvas is ready after about 6 s. Slot buttons appear only for existing files:
        // files 0 and 2 give Slot1 and Slot3.
        game.Run("call MainMenuController OpenLoadFileCanvas", "wait 6.1");
        Assert.True(TestGame.Object("Slot1").activeSelf);
        Assert.False(TestGame.Object("Slot2").activeSelf);
        Assert.True(TestGame.Object("Slot3").activeSelf);

        // The active slot is 0, different from the slot being deleted.
        Save.saveFileNumber = 0;
        game.Run("call MainMenuController DeleteSave 2", "wait 1");
        Assert.False(SaveSystem.FileExists(2));
        Assert.True(SaveSystem.FileExists(0));
        // The file is gone at once, but its button hides only between 1 s and 2.1 s after the
        // delete.
        Assert.True(TestGame.Object("Slot3").activeSelf);
        game.Run("wait 1.1");
        Assert.False(TestGame.Object("Slot3").activeSelf);
        Assert.True(TestGame.Object("Slot1").activeSelf);
    }

    [Fact]
    public void MenuCanvasesAppearAfterTheCameraTravels()
    {
        using var game = new TestGame();
        var camera = Camera.main.transform;
        // The camera is at the options position by 3.9 s, but the canvas only shows between 3.9 s
        // and 4.1 s.
        game.Run("call MainMenuController Options", "wait 3.9");
        Assert.False(TestGame.Object("MainCanvas").activeSelf);
        Assert.False(TestGame.Object("OptionsCanvas").activeSelf);
        Assert.Equal(TestGame.Object("CameraOptionsPos").transform.position, camera.position);
        game.Run("wait 0.2");
        Assert.Contains("text: OptionsText", game.Run("show"));

        game.Run("call MainMenuController ReturnToMenu", "wait 3.9");
        Assert.False(TestGame.Object("OptionsCanvas").activeSelf);
        Assert.False(TestGame.Object("MainCanvas").activeSelf);
        game.Run("wait 0.2");
        Assert.True(TestGame.Object("MainCanvas").activeSelf);
        Assert.Equal(TestGame.Object("CameraStartPos").transform.position, camera.position);

        // The load-file move takes longer: its canvas appears between 5.9 s and 6.1 s.
        game.Run("call MainMenuController OpenLoadFileCanvas", "wait 5.9");
        Assert.False(TestGame.Object("LoadFileCanvas").activeSelf);
        game.Run("wait 0.2");
        Assert.Contains("text: LoadFileText", game.Run("show"));
        Assert.Equal(TestGame.Object("CameraLoadPos").transform.position, camera.position);

        game.Run("call MainMenuController ReturnToMenuLoad", "wait 5.9");
        Assert.False(TestGame.Object("MainCanvas").activeSelf);
        game.Run("wait 0.2");
        Assert.True(TestGame.Object("MainCanvas").activeSelf);
        Assert.False(TestGame.Object("LoadFileCanvas").activeSelf);
    }

    [Fact]
    public void TheJumpScareToggleIsKeptForTheNextStart()
    {
        using var game = new TestGame();
        // The toggle is stored in PlayerPrefs as 1 and restored after Restart; turning it off is
        // kept the same way.
        game.Run("set JumpScareToggle true", "wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("JumpScareEnabled"));
        game.Restart();
        Assert.True(TestGame.Find<Toggle>("JumpScareToggle").isOn);
        game.Run("set JumpScareToggle false", "wait 0.1");
        game.Restart();
        Assert.False(TestGame.Find<Toggle>("JumpScareToggle").isOn);
    }

    [Fact]
    public void BrightnessSetsTheGammaAndIsAppliedInTheHouse()
    {
        using var game = new TestGame();
        // The 4.1 s wait lets the options canvas appear before the slider is set. Brightness goes
        // to the gamma w component and to PlayerPrefs.
        game.Run("call MainMenuController Options", "wait 4.1", "set BrightnessSlider 0.7", "wait 0.1");
        Assert.Equal(0.7f, Camera.main.GetComponent<PostProcessVolume>().profile.GetSetting<ColorGrading>().gamma.value.w);
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("Brightness"));

        game.Run("call MainMenuController NewFirstFile", "wait 11.2");
        Assert.Equal("PlayersHouse", TestGame.Scene);
        // The house camera picks up the same gamma after a new game.
        Assert.Equal(0.7f, Camera.main.GetComponent<PostProcessVolume>().profile.GetSetting<ColorGrading>().gamma.value.w);
    }

    [Fact]
    public void EachSlotShowsTheMarkForItsFreedSpirits()
    {
        using var game = new TestGame();
        SaveSlot(0, 0, 1, 2);
        SaveSlot(1);
        var shown = game.Run("call MainMenuController OpenLoadFileCanvas", "wait 6.1", "show");
        Assert.Contains("image: CompletionMark1: Mark3", shown);
        Assert.Contains("image: CompletionMark2: Mark0", shown);
        // Slot 3 has no file, so it shows no completion mark.
        Assert.DoesNotContain("CompletionMark3", shown);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        using var game = new TestGame();
        game.Run("call MainMenuController QuitGame");
        // QuitGame is expected to raise Loop.QuitRequested.
        Assert.True(Loop.QuitRequested);
    }

    [Fact]
    public void TheFrameRateOverlayIsDrawnOnceAcrossScenes()
    {
        using var game = new TestGame();
        // The overlay is off by default and draws a milliseconds-and-fps label once toggled on.
        Assert.DoesNotContain("fps", game.Run("wait 0.1", "show"));
        game.Run("set FrameRateToggle true", "wait 0.5");
        Assert.Matches(@"label: \d+\.\d ms \(\d+ fps\)", game.Run("show"));

        game.Run("call MainMenuController NewFirstFile", "wait 11.2");
        Assert.Equal("PlayersHouse", TestGame.Scene);
        // After a scene change there is still exactly one overlay label and one DisplayFrameRate
        // object.
        Assert.Single(Loop.Labels, l => l.EndsWith("fps)"));
        Assert.Single(Loop.Live(), g => g.GetComponent<DisplayFrameRate>() != null);
    }

    [Fact]
    public void TheLoadingCanvasShowsATip()
    {
        using var game = new TestGame();
        SaveSlot(0);
        game.Run("call MainMenuController LoadFirstFile");
        var tips = TestGame.Find<LoadingTips>("LoadingTips");
        // Without any wait, the loading text already holds one of the configured tips.
        Assert.Contains(TestGame.Find<Text>("LoadingTips").text, tips.tips);
    }

    [Fact]
    public void MenuMusicPlaysItsIntroOnceThenTheLoop()
    {
        using var game = new TestGame();
        Assert.Contains("audio: MusicLoop: MenuIntro", game.Run("wait 0.1", "show"));
        // The intro plays at 0.1 s; by 8.1 s the loop has taken over and the intro no longer
        // plays.
        var shown = game.Run("wait 8", "show");
        Assert.Contains("audio: MusicLoop: MenuLoop", shown);
        Assert.DoesNotContain("MenuIntro", shown);
    }

    [Fact]
    public void CreditsWaitThenAnyKeyReturnsToTheMenu()
    {
        using var game = new TestGame();
        // Build index 4 is the Credits scene. The early Space press does not leave it.
        SceneManager.LoadScene(4);
        game.Run("wait 0.1", "press Space", "wait 0.1");
        Assert.Equal("Credits", TestGame.Scene);
        Assert.DoesNotContain("Press any key", game.Run("wait 34.5", "show"));
        // The prompt is absent at 34.7 s and shown by 35.2 s. After that, Space returns to the
        // main menu.
        Assert.Contains("text: ContinueText: Press any key to continue", game.Run("wait 0.5", "show"));
        game.Run("press Space", "wait 0.1");
        Assert.Equal("MainMenu", TestGame.Scene);
    }
}
