/*
 * Round-trips progress through a numbered save slot. Values set on the live managers are written
 * by SavePlayer to slot saveFileNumber, wiped by ResetValues and read back by AssignAllLoadedData.
 */
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void SaveSlotsKeepProgressAndFollowTheirFiles()
    {
        using var game = new TestGame();
        var spirits = TestGame.Find<SpiritManagmentSystem>("SpiritManager");
        var messages = TestGame.Find<TextMessageManager>("TextMessageController");
        var save = TestGame.Find<SaveInformation>("SaveManager");

        spirits.Spirits[2].IsCompleted = true;
        spirits.Twins_Complete_Conversations[1] = true;
        spirits.numberOfFreedSpirits = 3;
        messages.StoryTextMessages[5].Recieved = true;
        save.Has_Read_Spirit_Book_Once = true;
        save.Dream_Completed = true;
        save.saveFileNumber = 1;
        save.SavePlayer();
        // Saving with saveFileNumber 1 writes slot 1 only.
        Assert.True(SaveSystem.FileExists(1));
        Assert.False(SaveSystem.FileExists(0));

        save.ResetValues();
        Assert.False(spirits.Spirits[2].IsCompleted || messages.StoryTextMessages[5].Recieved || save.Has_Read_Spirit_Book_Once);

        save.AssignAllLoadedData(1);
        Assert.True(spirits.Spirits[2].IsCompleted && spirits.Twins_Complete_Conversations[1] && messages.StoryTextMessages[5].Recieved);
        Assert.True(save.Has_Read_Spirit_Book_Once && save.Dream_Completed);
        // Entries left false before saving stay false after loading.
        Assert.False(spirits.Spirits[3].IsCompleted || messages.StoryTextMessages[4].Recieved);
        Assert.Equal(3, spirits.numberOfFreedSpirits);

        spirits.numberOfFreedSpirits = 7;
        // Slot 2 was never written, and loading it leaves the count of 7 untouched.
        save.AssignAllLoadedData(2);
        Assert.Equal(7, spirits.numberOfFreedSpirits);

        SaveSystem.DeleteData(1);
        Assert.False(SaveSystem.FileExists(1));
    }
}
