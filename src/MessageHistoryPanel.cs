/*
 * On each enable, fills the first two child Text components with the sender name and text of story
 * message messageIndex if it has been sent, and blanks them otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class MessageHistoryPanel : MonoBehaviour
{
    public int messageIndex;
    TextMessageManager messageManager;
    Text nameText;
    Text messageText;

    private void OnEnable()
    {
        //Gets the text message controller that's in the scene and sets some variables.
        messageManager = GameObject.FindGameObjectWithTag("TextMessageController").GetComponent<TextMessageManager>();
        // Child order matters: child 0 must hold the name Text and child 1 the message Text.
        nameText = transform.GetChild(0).GetComponent<Text>();
        messageText = transform.GetChild(1).GetComponent<Text>();

        if (messageManager.CheckIfMessageHasBeenSend(messageIndex) == true)
        {
            nameText.text = messageManager.StoryTextMessages[messageIndex].SenderName;
            messageText.text = messageManager.StoryTextMessages[messageIndex].MessageText;
        }
        else
        {
            // Blanking clears whatever an earlier enable wrote, so an unsent message shows
            // nothing.
            nameText.text = "";
            messageText.text = "";
        }
    }
}
