/*
 * When the player enters the shrine trigger, plays one twins dialogue: the earliest enabled stage
 * whose conversation is not yet marked done, or else the final one. Start finds shared managers by
 * tag and enables the trigger only while the shrine is active. Update watches the dialogue
 * manager. It plays this object's clip once when talking begins. When the dialogue finishes, it
 * fades to white, clears the stage flags and saves, then after 3 seconds loads level 1, or level 4
 * after the final cutscene. Staying in the trigger blocks raincoat teleporting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TwinsCutsceneStarter : MonoBehaviour
{
    [Header("First")] public Dialogue FirstCutscene;
    [Header("Second")] public Dialogue SecondCutscene;
    [Header("Third")] public Dialogue ThirdCutscene;
    [Header("Fourth")] public Dialogue FourthCutscene;
    [Header("Final")] public Dialogue finalCutscene;

    private string InteractOriginalText;
    public DialogueManager dialogueManager;
    private RaincoatSpiritController raincoat;
    private SpiritManagmentSystem managmentSystem;
    [HideInInspector]
    public BoxCollider triggerBox;
    private GameObject fadeToWhiteCanvas;
    public HouseSceneChanger SceneChanger;
    int cutsceneNumber;
    private AudioSource audio;
    /// <summary>
    /// audioOnce, convoStarted and savedOnce are never reset, so each one lets its action happen
    /// only once per scene load.
    /// </summary>
    private bool audioOnce;
    private bool convoStarted;
    private bool savedOnce;
    /// <summary>
    /// Stops Update from reacting to dialogue that another object started.
    /// </summary>
    private bool cutsceneEnabled;
    void Start()
    {
        audio = GetComponent<AudioSource>();
        triggerBox = GetComponent<BoxCollider>();
        SceneChanger = GameObject.FindGameObjectWithTag("SceneChanger").GetComponent<HouseSceneChanger>();
        fadeToWhiteCanvas = GameObject.FindGameObjectWithTag("FadeToWhite").transform.GetChild(0).gameObject;
        dialogueManager = GameObject.FindGameObjectWithTag("DialogueManager").GetComponent<DialogueManager>();
        raincoat = GameObject.FindGameObjectWithTag("RainCoatController").GetComponent<RaincoatSpiritController>();
        managmentSystem = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        convoStarted = false;
        cutsceneEnabled = false;
        // The trigger is only ever switched on here, so if the shrine is inactive it keeps
        // whatever state it had in the scene.
        if (managmentSystem.ShrineActive)
        {
            triggerBox.enabled = true;
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        if (dialogueManager.isTalking == true && audioOnce == false && cutsceneEnabled == true)
        {
            audioOnce = true;
            audio.PlayOneShot(audio.clip);
        }
        // isFinished stays true across frames, so this block runs every frame after the dialogue
        // ends; savedOnce keeps the save and scene load to one.
        if(dialogueManager.isFinished == true && cutsceneEnabled == true)
        {
            triggerBox.enabled = false;
            fadeToWhiteCanvas.SetActive(true); //fade to white canvas
            // The final cutscene raises the freed-spirit count by two (for example, 5 becomes 7)
            // before saving. Setting savedOnce here also skips the return-to-house branch below.
            if (managmentSystem.FinalCustscneEnabled && savedOnce == false)
            {
                savedOnce = true;
                managmentSystem.numberOfFreedSpirits++;
                managmentSystem.numberOfFreedSpirits++;
                GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>().SavePlayer();
                StartCoroutine(LoadCredits());
            }
            // if player is teleported to shrine from the house
            managmentSystem.FirstCutsceneEnabled = false;
            // FinalCustscneEnabled is not cleared, so the check below still tells the final
            // cutscene apart from the others.
            managmentSystem.SecondCutsceneEnabled = false;
            managmentSystem.ThirdCutsceneEnabled = false;
            managmentSystem.FourthCutsceneEnabled = false;
            managmentSystem.ShrineActive = false; 
            // The flags are cleared before this save, so the stored state has no pending stage and
            // an inactive shrine.
            if (savedOnce == false && !managmentSystem.FinalCustscneEnabled)
            {
                savedOnce = true;
                GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>().SavePlayer();
                StartCoroutine(ReturnToHouse());
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // This runs for any collider in the trigger, not just the player.
        if (raincoat != null)
        {
            raincoat.CanTeleport = false;
        }
        if (other.CompareTag("Player") && dialogueManager.isTalking == false && managmentSystem.ShrineActive == true && convoStarted == false)
        {
            // Checking in order means the earliest enabled stage with an incomplete conversation
            // wins. For example, with stages one and two enabled and conversation 0 already done,
            // the second cutscene plays. Marking the flag stops that stage from replaying later.
            if (managmentSystem.FirstCutsceneEnabled == true && managmentSystem.Twins_Complete_Conversations[0] == false)
            {

                dialogueManager.StartDialogue(FirstCutscene);
                managmentSystem.Twins_Complete_Conversations[0] = true;
                cutsceneNumber = 0;
                convoStarted = true;
                cutsceneEnabled = true;
                // Disabling the trigger, together with convoStarted, stops the same dialogue from
                // being started again while the player stays inside.
                triggerBox.enabled = false;
                Debug.Log("CutsceneStarted 1");


            }
            else if(managmentSystem.SecondCutsceneEnabled == true && managmentSystem.Twins_Complete_Conversations[1] == false)
            {
                dialogueManager.StartDialogue(SecondCutscene);
                cutsceneNumber = 1;
                convoStarted = true;
                managmentSystem.Twins_Complete_Conversations[1] = true;
                cutsceneEnabled = true;
                triggerBox.enabled = false;
                Debug.Log("CutsceneStarted 2");
            }
            else if(managmentSystem.ThirdCutsceneEnabled == true &&managmentSystem.Twins_Complete_Conversations[2] == false)
            {
                dialogueManager.StartDialogue(ThirdCutscene);
                managmentSystem.Twins_Complete_Conversations[2] = true;
                cutsceneNumber = 2;
                convoStarted = true;
                cutsceneEnabled = true;
                triggerBox.enabled = false;
                Debug.Log("CutsceneStarted 3");
            }
            else if (managmentSystem.FourthCutsceneEnabled == true && managmentSystem.Twins_Complete_Conversations[3] == false)
            {
                dialogueManager.StartDialogue(FourthCutscene);
                managmentSystem.Twins_Complete_Conversations[3] = true;
                cutsceneNumber = 3;
                convoStarted = true;
                cutsceneEnabled = true;
                triggerBox.enabled = false;
                Debug.Log("CutsceneStarted 4");
            }
            else if(managmentSystem.FinalCustscneEnabled == true)
            {
                dialogueManager.StartDialogue(finalCutscene);
                GameObject.FindGameObjectWithTag("UnlitTorch").transform.GetChild(0).gameObject.SetActive(true);
                managmentSystem.Spirits[7].IsCompleted = true;
                convoStarted = true;
                cutsceneEnabled = true;
                triggerBox.enabled = false;
                Debug.Log("final cutscene started");
            }

        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(raincoat != null)
        {
            raincoat.CanTeleport = true;
        }
    }

    /// <summary>
    /// Waits 3 seconds while the fade canvas shows. LoadLevel is itself a coroutine, so it is
    /// started from this object.
    /// </summary>
    IEnumerator ReturnToHouse()
    {
        yield return new WaitForSeconds(3f);
        StartCoroutine(SceneChanger.LoadLevel(1));
    }
    IEnumerator LoadCredits()
    {
        yield return new WaitForSeconds(3f);
        StartCoroutine(SceneChanger.LoadLevel(4));
    }
}
