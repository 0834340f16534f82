/*
 * Sends outdoor story texts. A coroutine waits 3 to 4.5 seconds after the scene starts and checks
 * messages 5, 7 and 9 against which spirits are enabled or completed. It then waits eight more
 * seconds before checking message 14. Separately, Update sends message 6 once the phone battery is
 * at 50 or lower. Each message goes out only if CheckIfMessageHasBeenSend reports it unsent.
 */
using System.Collections;
using UnityEngine;

public class OutsideTextMessageChecker : MonoBehaviour
{
    public SmartphoneController smartphone;
    public TextMessageManager messageManager;
    public SpiritManagmentSystem spiritManager;
    public SaveInformation save;

    private void Start()
    {
        spiritManager = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        messageManager = GameObject.FindGameObjectWithTag("TextMessageController").GetComponent<TextMessageManager>();
        save = GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>();
        smartphone = GameObject.FindGameObjectWithTag("Phone").GetComponent<SmartphoneController>();

        StartCoroutine(SendMessages());
    }


    public IEnumerator SendMessages()
    {
        // With a float argument, Random.Range returns a float, so the delay can be any time in
        // that range.
        yield return new WaitForSeconds(Random.Range(3, 4.5f));

        if(spiritManager.Spirits[1].IsEnabled && spiritManager.Spirits[0].IsEnabled && !messageManager.CheckIfMessageHasBeenSend(5))
        {
            messageManager.SendTextMessage(messageManager.FindStoryTextMessage(5));
        }

        if (spiritManager.Spirits[1].IsEnabled && spiritManager.Spirits[0].IsCompleted && !messageManager.CheckIfMessageHasBeenSend(7))
        {
            messageManager.SendTextMessage(messageManager.FindStoryTextMessage(7));
        }

        if (spiritManager.Spirits[3].IsEnabled && spiritManager.Spirits[2].IsEnabled && !messageManager.CheckIfMessageHasBeenSend(9))
        {
            messageManager.SendTextMessage(messageManager.FindStoryTextMessage(9));
        }

        yield return new WaitForSeconds(8);

        if (spiritManager.Spirits[1].IsEnabled && spiritManager.Spirits[0].IsEnabled && !messageManager.CheckIfMessageHasBeenSend(14))
        {
            messageManager.SendTextMessage(messageManager.FindStoryTextMessage(14));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so message 6 goes out only once as long as CheckIfMessageHasBeenSend
        // reports it sent after the first send.
        if (smartphone.BatteryLevel <= 50 && !messageManager.CheckIfMessageHasBeenSend(6))
        {
            messageManager.SendTextMessage(messageManager.FindStoryTextMessage(6));
        }
    }
}
