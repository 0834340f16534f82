/*
 * Holds the story and spam message lists and shows messages on the phone. SendTextMessage spawns a
 * prefab under MessagesParent, stacks it above the previous message, moves the message camera up
 * to it, plays the notification and marks the message received; a coroutine removes the message
 * after DestroyTimer seconds. One instance persists across scenes and, on every load, looks up its
 * notification light again, plus the heartbeat controller in the Town scene. SaveInformation reads
 * and writes the Recieved flags of StoryTextMessages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using UnityEngine.SceneManagement;

[System.Serializable]
public class TextMessage
{
    public int TextMessageID;
    public string SenderName = "???";
    [TextArea(0, 5)]
    public string MessageText = " ";
    public bool Recieved = false;

}



public class TextMessageManager : MonoBehaviour
{
	public List<TextMessage> StoryTextMessages = new List<TextMessage>();
    public List<TextMessage> SpamTextMessages = new List<TextMessage>();
    public List<Transform> CurrentTextMessages = new List<Transform>();
    public GameObject TextMessagePrefab;
    [SerializeField]
    private GameObject MessagesParent;
    [SerializeField]
    private float CameraMoveOffset = 575;
    public GameObject Camera;
    private Transform CameraStartingTransform;
    public Vector3 FirstMessagePosition;
    public GameObject PhoneNotification;
    [SerializeField]
    private float DestroyTimer = 15;
    private PerceptionManager perceptionManager;
    [SerializeField]
    private float Percentage = 20;
    /// <summary>
    /// Limits the heartbeat bump to one per display window: set when a message is sent, cleared
    /// when any message is removed.
    /// </summary>
    private bool TextHeartAttack = false;

    private static bool created = false;

    private void Start()
    {
        // Only the first instance survives scene loads and listens for them; later copies destroy
        // themselves but still run the rest of Start this frame.
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        else
        {
            Destroy(this.gameObject);
        }
        PhoneNotification = GameObject.FindGameObjectWithTag("NotificationLight");
        CameraStartingTransform = Camera.transform;
        if(SceneManager.GetActiveScene().name == "Town")
        {
            perceptionManager = GameObject.FindWithTag("HeartbeatController").GetComponent<PerceptionManager>();
        }
    }
    
    private void OnSceneLoaded(Scene aScene, LoadSceneMode aMode)
    {
        Debug.Log("Scene Loaded");
        if (SceneManager.GetActiveScene().name == "Town")
        {
            perceptionManager = GameObject.FindWithTag("HeartbeatController").GetComponent<PerceptionManager>();
        }
        PhoneNotification = GameObject.FindWithTag("NotificationLight");
    }

    /// <summary>
    /// Looks up by list position, so an ID finds the right message only when each story message
    /// sits at the index equal to its TextMessageID.
    /// </summary>
    public bool CheckIfMessageHasBeenSend(int TextMessageID)
    {
        if(StoryTextMessages[TextMessageID].Recieved)
        {
            return true;
        }
        return false;
    }
    public TextMessage FindSpamTextMessage(int TextMessageID)
    {
        return SpamTextMessages[TextMessageID];
    }

    public TextMessage FindStoryTextMessage(int TextMessageID)
    {
        return StoryTextMessages[TextMessageID];
    }

    /// <summary>
    /// Sends textMessage1 at once and textMessage2 after waitInterval seconds; it must be run with
    /// StartCoroutine.
    /// </summary>
    public IEnumerator SendMultipleMessages(TextMessage textMessage1 , TextMessage textMessage2 , float waitInterval)
    {
        SendTextMessage(textMessage1);
        yield return new WaitForSeconds(waitInterval);
        SendTextMessage(textMessage2);
    }

	public void SendTextMessage(TextMessage textMessage)
	{
        // The heartbeat bump needs perceptionManager, which is only looked up when the Town scene
        // is active.
        if(TextHeartAttack == false && perceptionManager != null)
        {
            StartCoroutine(perceptionManager.AddToHeartBeatPercentage(10, Percentage, 0.3f, false));
            TextHeartAttack = true;
        }
        PhoneNotification.GetComponent<AudioSource>().Play();
        PhoneNotification.GetComponent<Animator>().SetBool("Notification", true);

        //Instiantiate the new text message and put it in the Parent
        GameObject TextMessageInstance = Instantiate(TextMessagePrefab, MessagesParent.transform, false);
        TextMessageInstance.transform.GetChild(1).Find("NameBox").GetComponent<TextMeshProUGUI>().text = textMessage.SenderName;
        TextMessageInstance.transform.GetChild(1).Find("MessageBox").GetComponent<TextMeshProUGUI>().text = textMessage.MessageText;
        CurrentTextMessages.Add(TextMessageInstance.transform);

        // Places the new message CameraMoveOffset above the one before it, so the list must
        // already hold at least one entry. Example: a previous message at y 100 with an offset of
        // 575 puts the new one at 675 and the camera 220 lower, at 455.
        TextMessageInstance.transform.position = new Vector3(TextMessageInstance.transform.position.x, (CurrentTextMessages[CurrentTextMessages.Count - 2].position.y) + CameraMoveOffset, TextMessageInstance.transform.position.z);
        Camera.transform.position = new Vector3(Camera.transform.position.x, CurrentTextMessages[CurrentTextMessages.Count -1].transform.position.y - 220,Camera.transform.position.z);

        // Each message gets its own removal timer, but the notification animation is switched off
        // as soon as any one timer expires.
        StartCoroutine(RemoveTextMessage(TextMessageInstance));
        textMessage.Recieved = true;
    }
    private IEnumerator RemoveTextMessage(GameObject Message)
    {
        yield return new WaitForSeconds(DestroyTimer);
        
        //Remove the message off the current active message list and destory it from the hierarchy
        TextHeartAttack = false;
        PhoneNotification.GetComponent<Animator>().SetBool("Notification", false);
        CurrentTextMessages.Remove(Message.transform);
        Destroy(Message);
    }
}
