/*
 * Four seconds after the house scene starts, sends each story text message whose save-data and
 * spirit-progress conditions are met and which has not been sent yet. The checks run once per
 * scene load, so a condition that becomes true later is only picked up on the next load.
 */
using System.Collections;
using UnityEngine;

public class HouseTextMessageChecker : MonoBehaviour
{
    public TextMessageManager messageManager;
    public SpiritManagmentSystem spiritManager;
    public SaveInformation save;

    private void Start()
    {
        
        spiritManager = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        messageManager = GameObject.FindGameObjectWithTag("TextMessageController").GetComponent<TextMessageManager>();
        save = GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>();
        StartCoroutine(SendMessages());
    }
    private void Update()
    {
        
    }
    public IEnumerator SendMessages()
    {
        yield return new WaitForSeconds(4);


        // Messages 1 and 2 go out together through SendMultipleMessages, with 6 as the last
        // argument, and only while the spirit book has never been read.
        if(!save.Has_Read_Spirit_Book_Once && !messageManager.CheckIfMessageHasBeenSend(1) && !messageManager.CheckIfMessageHasBeenSend(2))
        {
            StartCoroutine(messageManager.SendMultipleMessages(messageManager.FindStoryTextMessage(1), messageManager.FindStoryTextMessage(2), 6));
        }

        // Completing either of the first two spirits is enough for message 8.
        if ((spiritManager.Spirits[0].IsCompleted && !messageManager.CheckIfMessageHasBeenSend(8)) || (spiritManager.Spirits[1].IsCompleted && !messageManager.CheckIfMessageHasBeenSend(8)))
        {
            messageManager.SendTextMessage(messageManager.FindStoryTextMessage(8));
        }

        if (save.Dream_Completed && !messageManager.CheckIfMessageHasBeenSend(10))
        {
            messageManager.SendTextMessage(messageManager.FindStoryTextMessage(10));
        }

        // Message 11 needs both of the first two spirits completed.
        if (spiritManager.Spirits[0].IsCompleted && !messageManager.CheckIfMessageHasBeenSend(11) && spiritManager.Spirits[1].IsCompleted)
        {
            messageManager.SendTextMessage(messageManager.FindStoryTextMessage(11));
        }

        // Twins_Complete_Conversations needs at least four entries for this index, and Spirits
        // needs at least seven for the check below.
        if (spiritManager.Twins_Complete_Conversations[3] && !messageManager.CheckIfMessageHasBeenSend(12))
        {
            messageManager.SendTextMessage(messageManager.FindStoryTextMessage(12));
        }

        if((spiritManager.Spirits[6].IsCompleted && !messageManager.CheckIfMessageHasBeenSend(13)))
        {
            messageManager.SendTextMessage(messageManager.FindStoryTextMessage(13));
        }
    }
    
}
