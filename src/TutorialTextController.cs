/*
 * Shows two one-time tutorial hints by setting the text and playing this object's animation. The
 * phone hint fires when the player enters this trigger, and the dialogue hint fires when dialogue
 * starts. Each hint sets its own flag on the save information, so it is not shown again. Both
 * checks are skipped if no save manager was found.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialTextController : MonoBehaviour
{
    public Animation anim;
    public Text text;

    public SaveInformation saveFile;
    public DialogueManager dialogue;
    // Start is called before the first frame update
    void Start()
    {
        anim = this.GetComponent<Animation>();
        saveFile = GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>();
        dialogue = GameObject.FindGameObjectWithTag("DialogueManager").GetComponent<DialogueManager>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Polled each frame because the hint depends on dialogue state, not on an event.
        if (saveFile != null)
            if (dialogue.isTalking == true && saveFile.Tutorial_Complete_Dialogue == false)
            {
                CallDialogueText();
            }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (saveFile != null)
            if (other.CompareTag("Player") && saveFile.Tutorial_Complete_Phone == false)
            {
                CallPhoneText();
            }

    }

    public void CallPhoneText()
    {
        text.text = "Press TAB to pull up your phone";
        anim.Play();
        saveFile.Tutorial_Complete_Phone = true;
    }

    public void CallDialogueText()
    {
        text.text = "Click to proceed through text";
        anim.Play();
        saveFile.Tutorial_Complete_Dialogue = true;
    }
}
