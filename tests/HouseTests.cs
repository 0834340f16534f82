/*
 * Plays scripted scenarios inside the player's house and checks its interactions and timed events:
 * dialogue, the spirit book, story text messages and their history, the phone, tutorial hints, the
 * front door, the rainy window and the play timer. InHouse and Console are shared helpers that
 * ConsoleTests also uses. AssertFrozen holds the two player states that the interactions are
 * expected to switch between. Frozen means zero speeds, no mouse look and a free cursor. Otherwise
 * walk and run speed are 5, mouse sensitivity is 2 and the cursor is locked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

public class HouseTests
{
    /// <summary>A new game in slot 1, played until the house has loaded.</summary>
    internal static TestGame InHouse()
    {
        var game = new TestGame();
        // MenuTests shows the menu still up 10.9 s after NewFirstFile and the house loaded by 11.1
        // s, so 11.2 s is just past the switch.
        game.Run("call MainMenuController NewFirstFile", "wait 11.2");
        Assert.Equal("PlayersHouse", TestGame.Scene);
        return game;
    }

    /// <summary>A console command typed and run, as the player does with F2.</summary>
    internal static void Console(TestGame game, string command) =>
        game.Run("press F2", "set ConsoleInput " + command, "press Return");

    static FirstPersonController Controller => TestGame.Find<FirstPersonController>("Player");

    static void AssertFrozen(bool frozen)
    {
        // Frozen expects 0 for both speeds and X sensitivity; free expects 5, 5 and 2.
        Assert.Equal(frozen ? 0 : 5, Controller.m_WalkSpeed);
        Assert.Equal(frozen ? 0 : 5, Controller.m_RunSpeed);
        Assert.Equal(frozen ? 0 : 2, Controller.m_MouseLook.XSensitivity);
        Assert.Equal(frozen ? CursorLockMode.None : CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void DialogueFreezesThePlayerTypesEachSentenceAndFreesHimAfterTheLast()
    {
        using var game = InHouse();
        // The interact prompt appears on arrival at Photo, before E is pressed.
        Assert.Contains("text: InteractText: Press E to interact", game.Run("walk Photo", "show"));
        game.Run("press E");
        var manager = TestGame.Find<DialogueManager>("DialogueManager");
        AssertFrozen(true);
        // Right after E only the first letter has been typed, in the player's font and normal
        // style, with the cutscene camera at the photo's camera point.
        Assert.Equal("A", manager.dialogueText.text);
        Assert.Equal("PlayerFont", manager.dialogueText.font.name);
        Assert.Equal(FontStyle.Normal, manager.dialogueText.fontStyle);
        Assert.Equal(TestGame.Object("PhotoCameraPoint").transform.position, manager.CutsceneCamera.transform.position);
        Assert.True(manager.CutsceneCamera.activeSelf);
        Assert.Contains("audio: DialogueManager: PlayerVoice", game.Run("show"));
        // Half a second later, pressing E shows the whole first sentence with the sentence counter
        // at 1.
        Assert.Contains("text: DialogueText: A photo of us.", game.Run("wait 0.5", "press E", "show"));
        Assert.Equal(1, manager.currentSentenceNumber);

        // The next sentence is a memory line: MemoryVoice plays, the text turns italic and the
        // memory text box sprite replaces the player's.
        Assert.Contains("audio: DialogueManager: MemoryVoice", game.Run("click", "show"));
        game.Run("wait 0.5", "click", "wait 0.5");
        Assert.Equal("I miss them.", manager.dialogueText.text);
        Assert.Equal(FontStyle.Italic, manager.dialogueText.fontStyle);
        Assert.Equal("MemoryTextBox", manager.TextBoxSprite.sprite.name);
        Assert.False(manager.isFinished);
        // The click after the last sentence finishes the dialogue, turns off the cutscene camera
        // and unfreezes the player.
        game.Run("click");
        Assert.True(manager.isFinished);
        Assert.False(manager.CutsceneCamera.activeSelf);
        AssertFrozen(false);
    }

    [Fact]
    public void TheBookOpensTurnsAndClosesAndSendsItsMessagesTheFirstTime()
    {
        using var game = InHouse();
        var save = TestGame.Find<SaveInformation>("SaveManager");
        var messages = TestGame.Find<TextMessageManager>("TextMessageController");
        // Opening the book shows pages 0 and sets Has_Read_Spirit_Book_Once at once, before any
        // page is turned.
        var shown = game.Run("walk Book", "press E", "show");
        Assert.Contains("image: LeftPage: LeftPage0", shown);
        Assert.Contains("image: RightPage: RightPage0", shown);
        Assert.True(save.Has_Read_Spirit_Book_Once);
        AssertFrozen(true);

        // An E straight after opening leaves the canvas up; after the 1 s wait further down, E
        // closes it.
        game.Run("press E");
        Assert.True(TestGame.Object("BookCanvas").activeSelf);
        // Two right turns show left page 2. One left turn then shows right page 1, so both pages
        // follow the turn count.
        shown = game.Run("call Book TurnPageRight", "call Book TurnPageRight", "wait 0.1", "show");
        Assert.Contains("image: LeftPage: LeftPage2", shown);
        Assert.Contains("audio: Book: PageTurn", shown);
        Assert.Contains("image: RightPage: RightPage1", game.Run("call Book TurnPageLeft", "wait 0.1", "show"));

        game.Run("wait 1", "press E");
        Assert.False(TestGame.Object("BookCanvas").activeSelf);
        AssertFrozen(false);
        // Closing the book the first time sends story message 3 at once and message 4 about 6 s
        // later.
        Assert.True(messages.StoryTextMessages[3].Recieved);
        Assert.False(messages.StoryTextMessages[4].Recieved);
        game.Run("wait 6.1");
        Assert.True(messages.StoryTextMessages[4].Recieved);

        game.Run("press E");
        // On later openings, turning right past the last page closes the book, and so does turning
        // left from the first page.
        for (int i = 0; i < 5; i++) game.Run("call Book TurnPageRight");
        game.Run("wait 0.1");
        Assert.False(TestGame.Object("BookCanvas").activeSelf);
        game.Run("press E");
        game.Run("call Book TurnPageLeft", "wait 0.1");
        Assert.False(TestGame.Object("BookCanvas").activeSelf);
        Assert.Equal(2, Loop.Live().Count(g => g.name == "TextMessage(Clone)"));
    }

    [Fact]
    public void ATextMessageIsStackedNotifiedMarkedAndRemovedAfterItsTimer()
    {
        using var game = InHouse();
        var messages = TestGame.Find<TextMessageManager>("TextMessageController");
        // The first story message arrives about 4 s after the house loads; the next test finds it
        // absent at 3.7 s and present at 4.1 s.
        game.Run("wait 4.1");
        float first = messages.CurrentTextMessages.Last().position.y;
        Assert.True(messages.StoryTextMessages[1].Recieved);
        Assert.True(TestGame.Find<Animator>("NotificationLight").GetBool("Notification"));

        // Sends message 9 directly, skipping the progress checks that normally choose messages.
        messages.SendTextMessage(messages.FindStoryTextMessage(9));
        var shown = game.Run("show");
        Assert.Contains("text: MessageBox: Story message 9.", shown);
        Assert.Contains("audio: NotificationLight: Notification", shown);
        Assert.True(messages.StoryTextMessages[9].Recieved);
        // Each new message sits 575 above the previous one and the camera follows 220 below the
        // newest: with the first at y 0, message 9 is at 575 and the camera at 355.
        Assert.Equal(first + 575, messages.CurrentTextMessages.Last().position.y);
        Assert.Equal(first + 575 - 220, messages.Camera.transform.position.y);

        // Message 9 is still shown 14.5 s after sending and gone by 15.5 s. The notification light
        // is off by 22.5 s.
        Assert.Contains("Story message 9.", game.Run("wait 14.5", "show"));
        Assert.DoesNotContain("Story message 9.", game.Run("wait 1", "show"));
        game.Run("wait 7");
        Assert.False(TestGame.Find<Animator>("NotificationLight").GetBool("Notification"));
    }

    [Fact]
    public void TheHouseSendsEachMessageOnceWhenItsProgressHolds()
    {
        using (var game = InHouse())
        {
            var messages = TestGame.Find<TextMessageManager>("TextMessageController");
            game.Run("wait 3.7");
            Assert.False(messages.StoryTextMessages[1].Recieved);
            game.Run("wait 0.4");
            Assert.True(messages.StoryTextMessages[1].Recieved);
            game.Run("wait 6");
            Assert.True(messages.StoryTextMessages[2].Recieved);
            // By 10.1 s the first two timed messages have arrived, but message 8, which depends on
            // later progress, has not.
            Assert.False(messages.StoryTextMessages[8].Recieved);
        }
        using (var game = InHouse())
        {
            var messages = TestGame.Find<TextMessageManager>("TextMessageController");
            var spirits = TestGame.Find<SpiritManagmentSystem>("SpiritManager");
            // These flags meet the conditions for messages 8 and 10 to 13; reloading the house
            // re-runs the message checks against them.
            TestGame.Find<SaveInformation>("SaveManager").Has_Read_Spirit_Book_Once = true;
            foreach (var spirit in spirits.Spirits) spirit.IsCompleted = true;
            spirits.Twins_Complete_Conversations[3] = true;
            TestGame.Find<SaveInformation>("SaveManager").Dream_Completed = true;
            Console(game, "LoadHome");
            game.Run("wait 4.2");
            var sent = messages.StoryTextMessages.Where(m => m.Recieved).Select(m => m.TextMessageID).ToArray();
            // Only the later-stage messages are sent, in ID order; the early messages 1 and 2 do
            // not appear once this progress is set.
            Assert.Equal(new[] { 8, 10, 11, 12, 13 }, sent);
            Assert.Equal(5, Loop.Live().Count(g => g.name == "TextMessage(Clone)"));
            // A second reload sends nothing again: the live message count stays at 5.
            Console(game, "LoadHome");
            game.Run("wait 4.2");
            Assert.Equal(5, Loop.Live().Count(g => g.name == "TextMessage(Clone)"));
        }
    }

    [Fact]
    public void MessageHistoryShowsReceivedMessagesByPage()
    {
        using var game = InHouse();
        // Waiting for message 1 gives the history exactly one entry.
        game.Run("wait 4.1");
        game.Run("walk MessageHistory", "press E");
        AssertFrozen(true);
        var shown = game.Run("show");
        Assert.Contains("text: HistoryMessage1: Story message 1.", shown);
        Assert.DoesNotContain("HistoryMessage2:", shown);
        Assert.DoesNotContain("HistorySender9", shown);
        Assert.False(TestGame.Object("HistoryPage2").activeSelf);

        // A scrollbar value above 0.5 switches to page 2, and 0.5 exactly goes back to page 1.
        game.Run("set HistoryScrollbar 0.51", "wait 0.1");
        Assert.True(TestGame.Object("HistoryPage2").activeSelf);
        Assert.False(TestGame.Object("HistoryPage1").activeSelf);
        game.Run("set HistoryScrollbar 0.5", "wait 0.1");
        Assert.True(TestGame.Object("HistoryPage1").activeSelf);

        // CloseMenu hides the history canvas and unfreezes the player.
        game.Run("call MessageHistory CloseMenu", "wait 0.1");
        Assert.False(TestGame.Object("MessageHistoryCanvas").activeSelf);
        AssertFrozen(false);
    }

    [Fact]
    public void TabRaisesAndLowersThePhoneAToggleASecond()
    {
        using var game = InHouse();
        Assert.DoesNotContain("seen: HousePhone", game.Run("show"));
        // A second Tab during the first raise is ignored, so after 1.1 s the phone is up. The next
        // Tab lowers it.
        Assert.Contains("seen: HousePhone", game.Run("press Tab", "press Tab", "wait 1.1", "show"));
        Assert.DoesNotContain("seen: HousePhone", game.Run("press Tab", "wait 1.1", "show"));
        // While a dialogue runs, Tab does not raise the phone.
        Assert.DoesNotContain("seen: HousePhone", game.Run("walk Photo", "press E", "press Tab", "wait 1.1", "show"));
    }

    [Fact]
    public void TutorialHintsShowOncePerSave()
    {
        using var game = InHouse();
        var save = TestGame.Find<SaveInformation>("SaveManager");
        var hint = TestGame.Find<Animation>("Tutorial");
        // Entering the Tutorial trigger shows the phone hint and records it in the save.
        Assert.Contains("text: TutorialText: Press TAB to pull up your phone", game.Run("walk Tutorial", "show"));
        Assert.True(save.Tutorial_Complete_Phone && hint.isPlaying);
        // The first dialogue shows the dialogue hint once the phone hint has had 3.1 s.
        Assert.Contains("text: TutorialText: Click to proceed through text", game.Run("wait 3.1", "walk Photo", "press E", "show"));
        Assert.True(save.Tutorial_Complete_Dialogue && hint.isPlaying);
        // Passing both triggers again after they are recorded does not replay the hint animation;
        // the text is left at the last hint.
        game.Run("click", "click", "click", "wait 3.1", "walk Tutorial", "walk Photo", "press E");
        Assert.False(hint.isPlaying);
        Assert.Contains("text: TutorialText: Click to proceed through text", game.Run("show"));
    }

    [Fact]
    public void TheDoorOpensAfterTheBookAndBringsThePlayerBackToTheDoor()
    {
        using var game = InHouse();
        // Before the book has been read the door gives no prompt and the house stays loaded.
        Assert.DoesNotContain("DoorPromptText", game.Run("walk FrontDoor", "press E", "wait 0.2", "show"));
        Assert.Equal("PlayersHouse", TestGame.Scene);

        // Opening the book, waiting 1 s and closing it is enough to unlock the door.
        game.Run("walk Book", "press E", "wait 1", "press E");
        Assert.Contains("text: DoorPromptText: Press E to go outside", game.Run("walk FrontDoor", "show"));
        game.Run("press E", "wait 0.03");
        // 0.03 s after leaving, the load bar reads about 0.67.
        Assert.Equal(0.666f, TestGame.Find<Slider>("LoadBar").value, 2);
        game.Run("wait 0.1");
        Assert.Equal("Town", TestGame.Scene);

        // The Town's house door brings the player back to HouseSpawnPlacement and leaves UsedDoor
        // cleared.
        game.Run("walk HouseDoor", "press E", "wait 0.2");
        Assert.Equal("PlayersHouse", TestGame.Scene);
        Assert.Equal(TestGame.Object("HouseSpawnPlacement").transform.position, TestGame.Object("Player").transform.position);
        Assert.False(TestGame.Find<SaveInformation>("SaveManager").UsedDoor);
    }

    [Fact]
    public void TheWindowRainsAfterTheThirdConversationWithLightningAndMuffledSound()
    {
        using var game = new TestGame();
        // ForceState_Chaser1 writes the chaser stage to slot 0, which LoadFirstFile loads. At that
        // stage rain replaces the birdsong and the window spirit is shown.
        Console(game, "ForceState_Chaser1");
        game.Run("call MainMenuController LoadFirstFile", "wait 0.2");
        var shown = game.Run("show");
        Assert.Contains("audio: Rain: Rain", shown);
        Assert.DoesNotContain("Birdsong", shown);
        Assert.True(TestGame.Object("WindowSpirit").activeSelf);

        var filter = TestGame.Find<AudioLowPassFilter>("Rain");
        // The rain low-pass cutoff is above 5000 at RainListenSpot and below 1000 at the book, and
        // thunder shares the same cutoff.
        game.Run("walk RainListenSpot", "wait 1");
        Assert.True(filter.cutoffFrequency > 5000);
        Assert.Equal(filter.cutoffFrequency, TestGame.Find<AudioLowPassFilter>("Thunder").cutoffFrequency);
        game.Run("walk Book", "wait 1");
        Assert.True(filter.cutoffFrequency < 1000);

        var lightning = TestGame.Find<Animation>("Lightning");
        int flashes = 0;
        bool was = false;
        // Counts rising edges of the lightning animation over 1800 frames. Each flash must
        // coincide with the window spirit's animation, and 2 to 6 flashes are accepted.
        for (int i = 0; i < 60 * 30; i++)
        {
            Loop.Frame();
            if (lightning.isPlaying && !was)
            {
                flashes++;
                Assert.True(TestGame.Find<Animation>("WindowSpirit").isPlaying);
            }
            was = lightning.isPlaying;
        }
        Assert.InRange(flashes, 2, 6);

        // Completing spirit 6 removes the window spirit within 0.1 s.
        TestGame.Find<SpiritManagmentSystem>("SpiritManager").Spirits[6].IsCompleted = true;
        game.Run("wait 0.1");
        Assert.False(TestGame.Object("WindowSpirit").activeSelf);
    }

    [Fact]
    public void TheGameTimerShowsThePlayTime()
    {
        using var game = InHouse();
        // 65 s of play shows as minutes and seconds, 1:05.
        Assert.Contains("label: 1:05", game.Run("wait 65", "show"));
    }
}
