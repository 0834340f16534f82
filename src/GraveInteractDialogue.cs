/*
 * Handles the player's interaction with the Grave object for Spirits[0]. While the player is in
 * the trigger, the shrine is inactive and Spirits[0] is enabled but not completed, E starts the
 * story dialogue and puts the raincoat controller into cutscene mode. Once the dialogue manager
 * reports finished, Update marks the spirit completed, shows the fade-to-white canvas, counts and
 * saves once, and after three seconds loads level 1. Afterwards the Grave is held raised and E
 * plays the completed dialogue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GraveInteractDialogue : MonoBehaviour
{
    [HideInInspector]
    public GameObject InteractCanvas;
    [HideInInspector]
    public SpiritManagmentSystem ManagmentSystem;
    [Header("Story")]
    public Dialogue storyDialogue;

    [Header("Completed")]
    public Dialogue completedDialogue;
    string InteractOriginalText;
    [HideInInspector]
    public DialogueManager dialogueManager;
    RaincoatSpiritController raincoat;


    public Transform graveUpPosition;

    Animator raincoatAnim;
    [Header("Raincoat Animation")]
    public Transform raincoatTalkPosition;
    GameObject fadeToWhiteCanvas;
    public HouseSceneChanger SceneChanger;
    bool savedOnce;


    public GameObject Grave;

    void Start()
    {
        SceneChanger = GameObject.FindGameObjectWithTag("SceneChanger").GetComponent<HouseSceneChanger>();
        fadeToWhiteCanvas = GameObject.FindGameObjectWithTag("FadeToWhite").transform.GetChild(0).gameObject;

        ManagmentSystem = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();

        dialogueManager = GameObject.FindGameObjectWithTag("DialogueManager").GetComponent<DialogueManager>();
        raincoat = GameObject.FindGameObjectWithTag("RainCoatController").GetComponent<RaincoatSpiritController>();
        raincoatAnim = raincoat.GetComponent<Animator>();

    }

    
    void Update()
    {
        // Checked every frame, so once Spirits[0] is completed the Grave is pinned to
        // graveUpPosition's position and rotation.
        if(ManagmentSystem.Spirits[0].IsCompleted)
        {
            Grave.transform.rotation = graveUpPosition.rotation;
            Grave.transform.position = graveUpPosition.position;
        }

        if (dialogueManager.isTalking)
        {
            InteractCanvas.SetActive(false);
        }

        //sets spirit to completed once conversation has finished
        if (dialogueManager.isFinished && raincoat.CutsceneEnabled)
        {
            // This block repeats every frame while both flags hold; in this class only the story
            // branch of OnTriggerStay sets CutsceneEnabled, and savedOnce limits the count, save
            // and scene load to one run.
            ManagmentSystem.Spirits[0].IsCompleted = true;
            fadeToWhiteCanvas.SetActive(true);
            if(!savedOnce)
            {
                savedOnce = true;
                ManagmentSystem.numberOfFreedSpirits++;
                GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>().SavePlayer();

                StartCoroutine(ReturnToHouse());
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {


        // Set by any collider staying inside, before the player check; unless a cutscene runs, the
        // raincoat controller then parks its spirit at HidingPoint each frame until OnTriggerExit
        // re-enables teleporting.
        raincoat.CanTeleport = false;
        // The story dialogue is offered only while the shrine is inactive and the spirit is not yet
        // complete. Once it is complete, the branch below plays the completed dialogue instead.
        if (other.CompareTag("Player") && !dialogueManager.isTalking && !ManagmentSystem.ShrineActive && !ManagmentSystem.Spirits[0].IsCompleted)
        {
            InteractCanvas.SetActive(true);
            InteractCanvas.GetComponentInChildren<Text>().text = "Press E to interact";
            if (Input.GetKeyDown(KeyCode.E))
            {
                if (ManagmentSystem.Spirits[0].IsEnabled)

                {
                    // CutsceneEnabled stops the raincoat controller's distance, timer and hiding
                    // logic, so the spirit stays at raincoatTalkPosition, still turning to face
                    // the player.
                    raincoat.CutsceneEnabled = true;

                    raincoat.RaincoatSpirit.transform.position = raincoatTalkPosition.position;
                    dialogueManager.StartDialogue(storyDialogue);
                }
           
            }
        }

        else if (other.CompareTag("Player") && !dialogueManager.isTalking && ManagmentSystem.Spirits[0].IsCompleted)
        {
            InteractCanvas.SetActive(true);
            InteractCanvas.GetComponentInChildren<Text>().text = "Press E to interact";
            if (Input.GetKeyDown(KeyCode.E))
            {
                if (ManagmentSystem.Spirits[0].IsCompleted)
                {
                    dialogueManager.StartDialogue(completedDialogue);
                }
            }
        }
    }


    private void OnTriggerExit(Collider other)
    {
        // Runs for any collider leaving, not only the player.
        InteractCanvas.SetActive(false);
        InteractCanvas.GetComponentInChildren<Text>().text = InteractOriginalText;
        raincoat.CanTeleport = true;
    }

    IEnumerator ReturnToHouse()
    {
        // The fade-to-white canvas is already active during this wait; LoadLevel(1) then runs as
        // its own coroutine on this component.
        yield return new WaitForSeconds(3);

        StartCoroutine(SceneChanger.LoadLevel(1));
    }

}
