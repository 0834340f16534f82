/*
 * Drives a chasing spirit that walks straight at the player while the spirit at index 6 in the
 * shared spirit list is enabled. The chase ends in one of two ways: a catch that shows the scare
 * canvas and loads level 1, or, if the chaser gets near the shrine first, a dialogue that frees
 * the spirit. Start caches the scene managers by tag and takes this object's first two children as
 * an audio source and then the scare canvas, so the children must stay in that order. Update
 * checks for a catch before checking the shrine, and canCatch lets only one of the two outcomes
 * start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChaserAI : MonoBehaviour
{
    [SerializeField]
    private float speed = 3.0f;
    public Dialogue atShrineDialogue;
    private GameObject blackCanvas;
    private SpiritManagmentSystem spiritManager;
    private GameObject player;
    private HouseSceneChanger sceneChanger;
    private DialogueManager dialogueManager;
    private AudioSource audio;
    public AudioClip[] clips;
    private float distance;
    private bool canCatch;
    private float distanceToShrine;
    public GameObject shrine;
    private bool cutsceneStarted;
    private bool savedOnce;
    private float footstepTimer;
    private AudioSource globalAudio;
    private TextMessageManager messageManager;
    private PerceptionManager perception;
    private GameObject scareCanvas;
    /// <summary>
    /// Read once in Start from PlayerPrefs; a missing key reads as 0, which leaves the jump-scare
    /// sound off.
    /// </summary>
    int jumpscareEnabled;

    // Start is called before the first frame update
    void Start()
    {
        jumpscareEnabled = PlayerPrefs.GetInt("JumpScareEnabled");
        audio = GetComponent<AudioSource>();
        blackCanvas = GameObject.FindGameObjectWithTag("FadeToWhite").transform.GetChild(0).gameObject;
        spiritManager = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        player = GameObject.FindGameObjectWithTag("Player");
        sceneChanger = GameObject.FindGameObjectWithTag("SceneChanger").GetComponent<HouseSceneChanger>();
        dialogueManager = GameObject.FindGameObjectWithTag("DialogueManager").GetComponent<DialogueManager>();
        canCatch = true;
        globalAudio = transform.GetChild(0).gameObject.GetComponent<AudioSource>();
        scareCanvas = transform.GetChild(1).gameObject;
        messageManager = GameObject.FindGameObjectWithTag("TextMessageController").GetComponent<TextMessageManager>();
        perception = GameObject.FindGameObjectWithTag("HeartbeatController").GetComponent<PerceptionManager>();
        // The ambient loop and the raised heartbeat value are set up only when the chase is active
        // in this session.
        if (spiritManager.Spirits[6].IsEnabled) {
            perception.NormalHeartBeatValue = 101;
            globalAudio.Play();
        }
    }

    // Update is called once per frame
    void Update()
    {

        // With the spirit disabled the chaser never moves or catches, and canCatch stays false for
        // the rest of the scene.
        if (!spiritManager.Spirits[6].IsEnabled)
        {
            canCatch = false;
            return;
        }
        distance = Vector3.Distance(transform.position, player.transform.position);
        distanceToShrine = Vector3.Distance(transform.position, shrine.transform.position);
        // Footsteps pause while any dialogue runs, including the shrine dialogue.
        if (!dialogueManager.isTalking)
        {
            PlayFootstepSound();
        }
        // The catch radius is 10 world units, measured from this object to the player.
        if (distance <= 10 && canCatch)
        {
            canCatch = false;
            StartCoroutine(CaughtReturnToHouse());
        }
        //Chaser Cutscene
        if (distanceToShrine <= 50 && canCatch)
        {
            //Freedom dialogue option
            print("At Shrine");
            canCatch = false;
            cutsceneStarted = true;
            AudioFadeOut.FadeOut(globalAudio, 3);
            dialogueManager.StartDialogue(atShrineDialogue);
        }
        //Chaser Complete
        if (dialogueManager.isFinished && cutsceneStarted == true)
        {
            spiritManager.Spirits[6].IsCompleted = true;
            blackCanvas.SetActive(true);
            // This block runs on every frame after the shrine dialogue finishes, but savedOnce
            // limits the freed-spirit increment, the save and the scene change to the first pass.
            if (!savedOnce)
            {
                savedOnce = true;
                spiritManager.numberOfFreedSpirits++;
                GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>().SavePlayer();
                StartCoroutine(ReturnToHouse());
            }
        }
        // Movement continues after a catch and during the shrine dialogue, at speed units per
        // second.
        transform.position = Vector3.MoveTowards(transform.position, player.transform.position, speed * Time.deltaTime);
    }
    public void PlayFootstepSound()
    {
        // The drawn index is in 1..Length-1, and the chosen clip is then swapped into slot 0,
        // which keeps it out of the next draw. Example: with 5 clips, a draw of 3 plays clip 3 and
        // then moves it to slot 0.
        if (footstepTimer <= 0)
        {
            footstepTimer = 0.75f;
            int clipIndex = Random.Range(1, clips.Length);
            audio.clip = clips[clipIndex];
            audio.PlayOneShot(audio.clip);
            clips[clipIndex] = clips[0];
            clips[0] = audio.clip;
        }
        else
        {
            footstepTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Shows the first two children of the scare canvas, plays its sound only if jump scares are
    /// enabled, then waits one second. It sends story message 15 only if that message has not been
    /// received, then loads level 1.
    /// </summary>
    private IEnumerator CaughtReturnToHouse()
    {
        scareCanvas.transform.GetChild(0).gameObject.SetActive(true);
        scareCanvas.transform.GetChild(1).gameObject.SetActive(true);
        if (jumpscareEnabled >= 1)
        {
            scareCanvas.GetComponent<AudioSource>().Play();
        }
        yield return new WaitForSeconds(1f);
        if(!messageManager.CheckIfMessageHasBeenSend(15))
        {
            messageManager.SendTextMessage(messageManager.FindStoryTextMessage(15));
        }
        StartCoroutine(sceneChanger.LoadLevel(1));
    }
    private IEnumerator ReturnToHouse()
    {
        yield return new WaitForSeconds(3f);
        StartCoroutine(sceneChanger.LoadLevel(1));
    }
}
