/*
 * Takes a snapshot of game progress as a serializable PlayerData and applies loaded data back.
 * SaveInformation sits on a single persistent object. It gathers the spirit completion flags, the
 * twins conversation flags and the freed-spirit count from SpiritManagmentSystem, plus the
 * received flags from TextMessageManager and its own tutorial and cutscene flags. Saving builds a
 * PlayerData from these live values and passes it to SaveSystem; loading writes each value back to
 * the same place. The PlayerData fields, its constructor and AssignAllLoadedData must therefore
 * stay in step. ResetValues clears the same set for a new game.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

/// <summary>
/// Serializable with public fields so that JsonUtility in SaveSystem can write and read it.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public bool Raincoat_Complete;
    public bool Smoke_Complete ;
    public bool Lake_Complete;
    public bool Wolf1_Complete;
    public bool Wolf2_Complete;
    public bool Moth_Complete ;
    public bool Chaser_Complte;
    public bool Twins_Complete;

    public bool Twins_Convo_inital;
    public bool Twins_Convo_First_Spirit_Free;
    public bool Twins_Convo_Three_Spirits_Free;
    public bool Twins_Convo_All_Complete;

    public float GameTime;

    /// <summary>
    /// Received flags are stored by TextMessageID, so IDs must lie in 0..99; a larger ID throws in
    /// the constructor and on load.
    /// </summary>
    public bool[] Text_Messages_Recieved = new bool[100];
    public bool First_Read_Spirit_Book;
    public float[] Player_House_Position;

    public bool Tutorial_Complete_Phone;
    public bool Tutorial_Complete_Dialogue;
    public bool Cutscene_Opening_Completed;
    public bool Dream_Completed;
    public int NumberOfFreedSpirits;

    /// <summary>
    /// Spirit indices 0 to 7 map to the named fields in this fixed order, and AssignAllLoadedData
    /// reads them back with the same mapping.
    /// </summary>
    public PlayerData (SaveInformation data)
    {
        NumberOfFreedSpirits = data.spiritManagment.numberOfFreedSpirits;
        Raincoat_Complete = data.spiritManagment.Spirits[0].IsCompleted;
        Smoke_Complete = data.spiritManagment.Spirits[1].IsCompleted;
        Lake_Complete = data.spiritManagment.Spirits[2].IsCompleted;
        Wolf1_Complete = data.spiritManagment.Spirits[3].IsCompleted;
        Wolf2_Complete = data.spiritManagment.Spirits[4].IsCompleted;
        Moth_Complete = data.spiritManagment.Spirits[5].IsCompleted;
        Chaser_Complte = data.spiritManagment.Spirits[6].IsCompleted;
        Twins_Complete = data.spiritManagment.Spirits[7].IsCompleted;

        Twins_Convo_inital = data.spiritManagment.Twins_Complete_Conversations[0];
        Twins_Convo_First_Spirit_Free = data.spiritManagment.Twins_Complete_Conversations[1];
        Twins_Convo_Three_Spirits_Free = data.spiritManagment.Twins_Complete_Conversations[2];
        Twins_Convo_All_Complete = data.spiritManagment.Twins_Complete_Conversations[3];

        // Example: a message with TextMessageID 15 and Recieved true sets slot 15; slots with no
        // matching message stay false.
        foreach(var item in data.textMessages.StoryTextMessages)
        {
            Text_Messages_Recieved[item.TextMessageID] = item.Recieved;
        }
        First_Read_Spirit_Book = data.Has_Read_Spirit_Book_Once;
        Dream_Completed = data.Dream_Completed;
        Tutorial_Complete_Phone = data.Tutorial_Complete_Phone;
        Tutorial_Complete_Dialogue = data.Tutorial_Complete_Dialogue;
        Cutscene_Opening_Completed = data.Opening_Cutscene_Played;
    }
}
public class SaveInformation : MonoBehaviour
{
    public bool UsedDoor;
    public TextMessageManager textMessages;
    public SpiritManagmentSystem spiritManagment;
    public bool Has_Read_Spirit_Book_Once;
    public bool Opening_Cutscene_Played; 
    public bool Tutorial_Complete_Phone;
    public bool Tutorial_Complete_Dialogue;
    public Vector3 PlayerPosition;
    public bool[] Twins_Complete_Conversations;
    public bool Dream_Completed;
    public int saveFileNumber;

    /// <summary>
    /// Shared by every instance, so only the first SaveInformation persists across scene loads and
    /// any later one destroys itself in Awake.
    /// </summary>
    private static bool created = false;
    private void Awake()
    {
        // These lookups run before the duplicate check, so a copy about to be destroyed still
        // searches the scene.
        spiritManagment = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        textMessages = GameObject.FindGameObjectWithTag("TextMessageController").GetComponent<TextMessageManager>();
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
    #region SaveAndLoad
    public void SavePlayer()
    {
        // With UsedDoor cleared, the next house load does not move the player to the door spawn
        // unless the flag is set again.
        UsedDoor = false;
        SaveSystem.Save(this, saveFileNumber);
    }

    /// <summary>
    /// Works like SavePlayer but writes to the given slot instead of saveFileNumber.
    /// </summary>
    public void ConsoleSavePlayer(int save)
    {
        UsedDoor = false;
        SaveSystem.Save(this, save);
    }

    public void ResetValues()
    {
        // The managers are looked up again because this object persists across scene loads, so the
        // references point at whatever the current scene holds.
        spiritManagment = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        textMessages = GameObject.FindGameObjectWithTag("TextMessageController").GetComponent<TextMessageManager>();

        spiritManagment.Spirits[0].IsCompleted = false;
        spiritManagment.Spirits[1].IsCompleted = false;
        spiritManagment.Spirits[2].IsCompleted = false;
        spiritManagment.Spirits[3].IsCompleted = false;
        spiritManagment.Spirits[4].IsCompleted = false;
        spiritManagment.Spirits[5].IsCompleted = false;
        spiritManagment.Spirits[6].IsCompleted = false;
        spiritManagment.Spirits[7].IsCompleted = false;

        spiritManagment.Twins_Complete_Conversations[0] = false;
        spiritManagment.Twins_Complete_Conversations[1] = false;
        spiritManagment.Twins_Complete_Conversations[2] = false;
        spiritManagment.Twins_Complete_Conversations[3] = false;
        spiritManagment.numberOfFreedSpirits = 0;
        Dream_Completed = false;
        foreach (var item in textMessages.StoryTextMessages)
        {
            item.Recieved = false;
        }
        Has_Read_Spirit_Book_Once = false;
        Tutorial_Complete_Phone = false;
        Tutorial_Complete_Dialogue = false;
        Opening_Cutscene_Played = false;
    }

    public void AssignAllLoadedData(int save)
    {
        spiritManagment = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        textMessages = GameObject.FindGameObjectWithTag("TextMessageController").GetComponent<TextMessageManager>();
        // A missing file gives null, and then no value changes.
        PlayerData data = SaveSystem.LoadPlayer(save);
        
        if (data != null)
        {
            spiritManagment.Spirits[0].IsCompleted = data.Raincoat_Complete;
            spiritManagment.Spirits[1].IsCompleted = data.Smoke_Complete;
            spiritManagment.Spirits[2].IsCompleted = data.Lake_Complete;
            spiritManagment.Spirits[3].IsCompleted = data.Wolf1_Complete;
            spiritManagment.Spirits[4].IsCompleted = data.Wolf2_Complete;
            spiritManagment.Spirits[5].IsCompleted = data.Moth_Complete;
            spiritManagment.Spirits[6].IsCompleted = data.Chaser_Complte;
            spiritManagment.Spirits[7].IsCompleted = data.Twins_Complete;

            spiritManagment.Twins_Complete_Conversations[0] = data.Twins_Convo_inital;
            spiritManagment.Twins_Complete_Conversations[1] = data.Twins_Convo_First_Spirit_Free;
            spiritManagment.Twins_Complete_Conversations[2] = data.Twins_Convo_Three_Spirits_Free;
            spiritManagment.Twins_Complete_Conversations[3] = data.Twins_Convo_All_Complete;
            Dream_Completed = data.Dream_Completed;
            spiritManagment.numberOfFreedSpirits = data.NumberOfFreedSpirits;
            foreach (var item in textMessages.StoryTextMessages)
            {
                item.Recieved = data.Text_Messages_Recieved[item.TextMessageID];
            }
            Has_Read_Spirit_Book_Once = data.First_Read_Spirit_Book;
            Tutorial_Complete_Phone = data.Tutorial_Complete_Phone;
            Tutorial_Complete_Dialogue = data.Tutorial_Complete_Dialogue;
            Opening_Cutscene_Played = data.Cutscene_Opening_Completed;
        }
        
    }
    #endregion
}
