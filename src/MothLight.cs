/*
 * One lamp in the moth quest. While the player is inside its trigger it shows an interact prompt.
 * Pressing E lights the lamp and adds one to MothController.torchesEnabled if the spirit at index
 * 5 is enabled, or plays inactiveDialogue if it is not. Update copies isEnabled onto the
 * light-effects child every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MothLight : MonoBehaviour
{
    [Header("Quest active")]
    public Dialogue interactDialogue;
    [Header("Quest not active")]
    public Dialogue inactiveDialogue;
    public GameObject lightEffects;
    public bool isEnabled;
    private string InteractOriginalText;
    private DialogueManager dialogue;
    public GameObject InteractCanvas;
    public MothController mothController;
    //Spirit script
    public SpiritManagmentSystem spiritManagment;

    // Start is called before the first frame update
    void Start()
    {
        lightEffects = transform.GetChild(0).gameObject;
        spiritManagment = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        dialogue = GameObject.FindGameObjectWithTag("DialogueManager").GetComponent<DialogueManager>();
        // The Moth-tagged controller is looked up only while the quest is enabled; the E-press
        // branch that uses it requires the same condition.
        if (spiritManagment.Spirits[5].IsEnabled)
        {
            mothController = GameObject.FindGameObjectWithTag("Moth").GetComponent<MothController>();
        }
        // A completed quest starts every lamp already lit.
        if (spiritManagment.Spirits[5].IsCompleted)
        {
            isEnabled = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isEnabled)
        {
            lightEffects.SetActive(true);
        }
        else
        {
            lightEffects.SetActive(false);
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player") && dialogue.isTalking == false)
        {

            InteractCanvas.SetActive(true);
            InteractCanvas.GetComponentInChildren<Text>().text = "Press E to interact";
            if (Input.GetKeyDown(KeyCode.E))
            {
                if (!isEnabled && spiritManagment.Spirits[5].IsEnabled)
                {
                    if (mothController.mothIsActive)
                    {
                        // The count is read before this lamp's increment. With four lamps, each
                        // press, the fourth included (count 3), plays interactDialogue.
                        if (mothController.torchesEnabled < 4)
                        {
                            Debug.Log(mothController.torchesEnabled);
                            dialogue.StartDialogue(interactDialogue);
                        }
                    }

                    // While the quest is enabled, pressing E at an already lit lamp does nothing,
                    // because neither branch matches.
                    isEnabled = true;
                    mothController.torchesEnabled++;
                }
                else if (spiritManagment.Spirits[5].IsEnabled == false)
                {
                    dialogue.StartDialogue(inactiveDialogue);
                }
            }
        }



    }
    /// <summary>
    /// Any collider leaving the trigger hides the prompt, not only the player.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        InteractCanvas.SetActive(false);
        InteractCanvas.GetComponentInChildren<Text>().text = InteractOriginalText;
    }

}
