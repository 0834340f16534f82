/*
 * Starts a conversation when the player stands in this trigger and presses E, handing the
 * serialized Dialogue to the scene's DialogueManager. The prompt text is cached in Start, replaced
 * while the player is inside and restored on exit. Update hides the prompt whenever
 * DialogueManager reports isTalking. In the Town scene, when spirit 0 is enabled, it also blocks
 * the raincoat spirit's teleporting while something is in the trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DialogueInteract : MonoBehaviour
{
    //Main objects needed to start dialogues
    public GameObject InteractCanvas;

    //Dialogue System
    public Dialogue dialogue;
    private string InteractOriginalText;
    private SpiritManagmentSystem spiritManagment;

    [HideInInspector]
    public DialogueManager dialogueManager;

    //town stuff
    private RaincoatSpiritController raincoat;
    // Start is called before the first frame update
    void Start()
    {
        Scene scene = SceneManager.GetActiveScene(); string sceneName = scene.name;
        spiritManagment = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();

        dialogueManager = GameObject.FindGameObjectWithTag("DialogueManager").GetComponent<DialogueManager>();

        InteractOriginalText = InteractCanvas.GetComponentInChildren<Text>().text;

        if (spiritManagment.CheckSpiritEnabled(spiritManagment.Spirits[0]))
        {
            if (sceneName == "Town")
            {
                raincoat = GameObject.FindGameObjectWithTag("RainCoatController").GetComponent<RaincoatSpiritController>();
            }
        }
    }

    private void Update()
    {
        if (dialogueManager.isTalking)
        {
            InteractCanvas.SetActive(false);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // This runs before the tag check, so any collider staying in the trigger sets CanTeleport
        // false; only the player leaving sets it back.
        if (raincoat != null)
        {
            raincoat.CanTeleport = false;
        }
        
        
        if (other.CompareTag("Player"))
        {
            // Skipping this while isTalking keeps the prompt hidden and keeps E from starting the
            // dialogue again while one is already in progress.
            if (!dialogueManager.isTalking)
            {
                InteractCanvas.SetActive(true);
                InteractCanvas.GetComponentInChildren<Text>().text = "Press E to interact";

                if (Input.GetKeyDown(KeyCode.E))
                {
                    dialogueManager.StartDialogue(dialogue);
                }
            }

        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            InteractCanvas.GetComponentInChildren<Text>().text = InteractOriginalText;
            InteractCanvas.SetActive(false);

            if (raincoat != null)
            {
                raincoat.CanTeleport = true;
            }
        }
    }
}
