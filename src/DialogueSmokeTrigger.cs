/*
 * Starts this object's dialogue when the player collides with it, unless a dialogue is already
 * running, and blocks the raincoat spirit from teleporting while it is touched.
 */
using UnityEngine;

public class DialogueSmokeTrigger : MonoBehaviour
{

    public Dialogue dialogue;

    private RaincoatSpiritController raincoat;
    [HideInInspector]
    public DialogueManager dialogueManager;

    private void Start()
    {


        dialogueManager = GameObject.FindGameObjectWithTag("DialogueManager").GetComponent<DialogueManager>();
        raincoat = GameObject.FindGameObjectWithTag("RainCoatController").GetComponent<RaincoatSpiritController>();
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Any collision turns teleporting off, but only the player leaving turns it back on.
        if(raincoat != null)
        {
            raincoat.CanTeleport = false;
        }

        if (collision.gameObject.CompareTag("Player") && !dialogueManager.isTalking)
        {
            dialogueManager.StartDialogue(dialogue);
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if(collision.gameObject.CompareTag("Player") && raincoat != null)
        {
            raincoat.CanTeleport = true;
        }
    }


}
