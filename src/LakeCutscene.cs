/*
 * Runs the cutscene for the spirit at index 2. The player must stand in this object's box trigger
 * while that spirit is enabled, no shrine is active and no dialogue is running; then it starts the
 * cutscene dialogue, plays its clip and disables the trigger. Update waits for the dialogue
 * manager to report the dialogue finished, then marks the spirit completed and shows the fade
 * canvas. It saves once and, after three seconds, loads a level chosen by whether spirit 3 is
 * complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LakeCutscene : MonoBehaviour
{
    public Dialogue cutsceneDialogue;
    private bool cutsceneEnabled;
    [HideInInspector]
    public DialogueManager dialogueManager;
    [HideInInspector]
    public SpiritManagmentSystem ManagmentSystem;
    public HouseSceneChanger SceneChanger;
    private GameObject blackCanvas;
    private bool savedOnce = false;
    private BoxCollider trigger;
    private AudioSource audio;
    private bool audioOnce = false;
    // Start is called before the first frame update
    void Start()
    {
        audio = GetComponent<AudioSource>();
        trigger = GetComponent<BoxCollider>();
        SceneChanger = GameObject.FindGameObjectWithTag("SceneChanger").GetComponent<HouseSceneChanger>();
        blackCanvas = GameObject.FindGameObjectWithTag("FadeToWhite").transform.GetChild(0).gameObject;
        ManagmentSystem = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        dialogueManager = GameObject.FindGameObjectWithTag("DialogueManager").GetComponent<DialogueManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if (dialogueManager.isFinished && cutsceneEnabled)
        {
            ManagmentSystem.Spirits[2].IsCompleted = true;
            blackCanvas.SetActive(true);
            // Completion runs on every frame after the dialogue ends; savedOnce keeps the counter
            // increment, the save and the scene change to one pass.
            if (!savedOnce)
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
        if (other.CompareTag("Player") &&
            !dialogueManager.isTalking)
        {
            if (!ManagmentSystem.ShrineActive)
            {
                if(ManagmentSystem.Spirits[2].IsEnabled)
                {
                    dialogueManager.StartDialogue(cutsceneDialogue);
                    if (!audioOnce)
                    {
                        audioOnce = true;
                        audio.PlayOneShot(audio.clip);
                    }
                    // Disabling the collider stops further OnTriggerStay calls, so the dialogue
                    // starts only once per scene load.
                    trigger.enabled = false;
                    cutsceneEnabled = true;
                }
            }
        }
    }
    

    private IEnumerator ReturnToHouse()
    {
        yield return new WaitForSeconds(3f);
        // Loads level 3 when spirit 3 is already complete, otherwise level 1.
        if (ManagmentSystem.CheckSpiritComplete(ManagmentSystem.Spirits[3]))
        {
            StartCoroutine(SceneChanger.LoadLevel(3));
        }
        else 
        {  
            StartCoroutine(SceneChanger.LoadLevel(1));
        }
    }
}
