using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Runs the two-wolf quest: wolf one follows the player and the quest completes when the wolves are
/// within 10 units of each other.
/// </summary>
public class WolfAiController : MonoBehaviour
{
    public SpiritManagmentSystem spiritManagment;
    private DialogueManager dialogueManager;
    private GameObject wolf1;
    private GameObject wolf2;
    private HouseSceneChanger SceneChanger;
    private GameObject fadeToWhiteCanvas;
    public GameObject InteractCanvas;
    public state currentState;

    [Header("Story")]
    public Dialogue interactDialogue;
    public Dialogue completeDialogue;
    public Dialogue notAtWolfDialogue;
    private AudioSource wolf1Audio;
    private AudioSource wolf2Audio;
    private Animator anim;
    private GameObject player;

    [Header("Distances")]
    [SerializeField]
    private float distanceBetweenWolves;
    [SerializeField]
    private float distanceToPlayer;

    private string InteractOriginalText;
    private bool cutsceneEnabled;
    private bool finishedWolves;
    private bool savedOnce;
    private AudioSource audioWolf1;
    private AudioSource audioWolf2;
    [SerializeField]
    private AudioClip wolfHowl;
    [SerializeField]
    private AudioClip wolfBark;
    public bool isInCollider;
    // Start is called before the first frame update
    void Start()
    {
        spiritManagment = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        dialogueManager = GameObject.FindGameObjectWithTag("DialogueManager").GetComponent<DialogueManager>();
        SceneChanger = GameObject.FindGameObjectWithTag("SceneChanger").GetComponent<HouseSceneChanger>();
        fadeToWhiteCanvas = GameObject.FindGameObjectWithTag("FadeToWhite").transform.GetChild(0).gameObject;
        // The wolf objects are only looked up when spirit 3 is enabled, and Update checks the same
        // flag before using them.
        if (spiritManagment.Spirits[3].IsEnabled == true)
        {
            wolf1 = GameObject.FindGameObjectWithTag("WolfOne");
            wolf2 = GameObject.FindGameObjectWithTag("WolfTwo");
            wolf1Audio = wolf1.GetComponent<AudioSource>();
            wolf2Audio = wolf2.GetComponent<AudioSource>();
            anim = wolf1.GetComponent<Animator>();    
            audioWolf1 = wolf1.GetComponent<AudioSource>();
            audioWolf2 = wolf2.GetComponent<AudioSource>();
        }
        player = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        if (spiritManagment.Spirits[3].IsEnabled == true)
        {
            distanceBetweenWolves = Vector3.Distance(wolf1.transform.position, wolf2.transform.position);
            distanceToPlayer = Vector3.Distance(wolf1.transform.position, player.transform.position);

            //if the wolves are more than 50 metres apart
            if (cutsceneEnabled == true && distanceBetweenWolves > 50)
            {
                //if wolf2 is not playing, set it to wolfhowl and play it
                if (!audioWolf2.isPlaying)
                {
                    audioWolf1.Stop();
                    audioWolf2.pitch = Random.Range(0.8f, 1.2f);
                    audioWolf2.loop = true;
                    audioWolf2.clip = wolfHowl;
                    audioWolf2.Play();

                }
            }
            else if (cutsceneEnabled == true && distanceBetweenWolves <= 50)
            {
                AudioFadeOut.FadeOut(audioWolf2, 2f); //audio fade it to a desired time

            }

            if (cutsceneEnabled == true)
            {
                CheckStates(); //state machine to tell what behaviour the wolves are in
            }

            //if the player is more than 20 metres away and not talking
            if (cutsceneEnabled == false && distanceToPlayer > 20 && !dialogueManager.isTalking)
            {
                //if wolf1 not playing audio, set it to wolfhowl and play it
                if (!audioWolf1.isPlaying)
                {
                    audioWolf1.pitch = Random.Range(0.8f, 1.2f);
                    audioWolf1.loop = true;
                    audioWolf1.clip = wolfHowl;
                    audioWolf1.Play();

                }
            }


            // check if player is in the collider
            if (isInCollider)
            {   // when player has won the race, pressing e will start the convo
                // This first prompt only starts the quest, and it also needs spirit 4 enabled;
                // cutsceneEnabled stays true afterwards, so it can't start twice.
                if (dialogueManager.isTalking == false && spiritManagment.ShrineActive == false && spiritManagment.Spirits[3].IsEnabled == true)
                {
                    InteractCanvas.SetActive(true);
                    InteractCanvas.GetComponentInChildren<Text>().text = "Press E to interact";
                    if (Input.GetKeyDown(KeyCode.E) && spiritManagment.Spirits[3].IsEnabled == true && spiritManagment.Spirits[4].IsEnabled == true && cutsceneEnabled == false)
                    {
                        dialogueManager.StartDialogue(interactDialogue);
                        cutsceneEnabled = true;
                    }
                }
                //  when the wolves have been found and dialogue has started, will check distance between 2 wolves
                //  if not within the distance, dialoue that tells player they are not close enough, playarks etc
                //  when close enough to complete the spirit.
                if (dialogueManager.isTalking == false && spiritManagment.ShrineActive == false && spiritManagment.Spirits[3].IsEnabled == true && cutsceneEnabled == true)
                {
                    InteractCanvas.SetActive(true);
                    InteractCanvas.GetComponentInChildren<Text>().text = "Press E to interact";
                    if (Input.GetKeyDown(KeyCode.E))
                    {
                        // The two checks share the same 10 unit limit, so every press gives
                        // exactly one of the two dialogues.
                        if (distanceBetweenWolves > 10)
                        {
                            dialogueManager.StartDialogue(notAtWolfDialogue);
                            audioWolf1.pitch = Random.Range(0.8f, 1.2f);
                            audioWolf1.PlayOneShot(wolfBark);

                        }
                        if (distanceBetweenWolves <= 10 )
                        {
                            dialogueManager.StartDialogue(completeDialogue);
                            // The completion itself is handled in CheckStates once this dialogue
                            // has finished.
                            finishedWolves = true;
                        }
                    }
                }
            }
            else
            {
                // Restores the prompt text from InteractOriginalText, which this class never sets.
                InteractCanvas.SetActive(false);
                InteractCanvas.GetComponentInChildren<Text>().text = InteractOriginalText;
            }
        }
    }

    /// <summary>
    /// Works out the wolf's state from its distance to the player: sitting within 5 units,
    /// following beyond that.
    /// </summary>
    private void CheckStates()
    {
        // Check for if player is closer than 5 units to change to sitting state
        // Check for long distance from player to change to following player state
        if (distanceToPlayer <= 5)
        {
            currentState = state.sitting;
        }
        else if (distanceToPlayer > 5)
        {
            currentState = state.followingPlayer;
        }
        //once dialogue has finished, set state to go back following player if it was in idle
        if(dialogueManager.isFinished == true)
        {
            // After the distance checks above, the state is never idle, so this branch has no
            // effect.
            if(currentState == state.idle && cutsceneEnabled)
            currentState = state.followingPlayer;
        }
        //if following player, move towards the player smoothly and turn on walking bool for animator
        if (currentState == state.followingPlayer)
        {
            anim.SetBool("isSitting", false);
            anim.SetBool("isWalking", true);
            // The target keeps the wolf's own height, so it moves only across the ground at 3
            // units a second, e.g. 0.05 units in a 60 fps frame.
            wolf1.transform.position = Vector3.MoveTowards(wolf1.transform.position, new Vector3(player.transform.position.x,wolf1.transform.position.y,player.transform.position.z), 3 * Time.deltaTime);
            wolf1.transform.LookAt(player.transform);
        }
        // turn off walking bool and turn on sitting bool for animator
        if (currentState == state.sitting)
        {
            anim.SetBool("isSitting", true);
            anim.SetBool("isWalking", false);
        }

        if(dialogueManager.isFinished == true && finishedWolves == true)
        {
            //save complete wolves, spirits, save and return to house
            fadeToWhiteCanvas.SetActive(true);
            // Marks both wolves complete but counts one freed spirit, then saves.
            if (savedOnce == false)
            {
                spiritManagment.Spirits[3].IsCompleted = true;
                spiritManagment.Spirits[4].IsCompleted = true;
                spiritManagment.numberOfFreedSpirits++;
                GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>().SavePlayer();
                StartCoroutine(ReturnToHouse());
                savedOnce = true;
            }
        }
    }

    //if everythings done, go back to crowd spirit level, else go back to main map
    IEnumerator ReturnToHouse()
    {
        yield return new WaitForSeconds(3f);
        // If spirit 2 is already complete, the game loads scene 3; otherwise it goes back to scene
        // 1.
        if (spiritManagment.CheckSpiritComplete(spiritManagment.Spirits[2]) == true)
        {
            StartCoroutine(SceneChanger.LoadLevel(3));
        }
        else
        {
            StartCoroutine(SceneChanger.LoadLevel(1));
        }

    }

    public enum state
    {
        idle,
        followingPlayer,
        sitting,
        completed
    }
}
