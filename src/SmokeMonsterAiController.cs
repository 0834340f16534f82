/*
 * Drives the Spirits[1] character: a NavMesh agent patrols SmokeWayPoint objects with footsteps,
 * and stops while a dialogue runs or SenseSingleTarget sees the player. After seven seconds of
 * continuous sight, and only while the shrine is inactive, it starts TalkDialogue. When that
 * finishes it marks the spirit completed, shows the fade-to-white canvas, counts and saves once,
 * and after three seconds loads level 1. The squared player distance goes to the body material
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.AI;

using UnityEngine.SceneManagement;

public class SmokeMonsterAiController : MonoBehaviour
{
    NavMeshAgent navMesh;
    public List<Transform> Waypoints = new List<Transform>();
    int wayPointToMoveTo;
    public bool CanMove = true;
    public Color DefaultColour;
    public Color FadedColour;
    public GameObject player;
    float distance;
    [SerializeField]
    private GameObject body;
    Material mat;
    float lookTimer = 7;
    SpiritManagmentSystem spiritManager;
    DialogueManager dialogueManager;
    SenseSingleTarget sense;
    /// <summary>
    /// The first footstep plays after 0.75 s of movement and later ones every 1.5 s, counting only
    /// frames in which the agent is moving.
    /// </summary>
    float footstepTimer = 0.75f;
    public Dialogue TalkDialogue;
    GameObject fadeToWhiteCanvas;
    public HouseSceneChanger SceneChanger;
    RaincoatSpiritController raincoat;
    bool CutsceneEnabled;
    bool savedOnce;

    public AudioClip[] audioClips;

    public AudioSource audio;
    // Start is called before the first frame update
    void Start()
    {
        audio = GetComponent<AudioSource>();
        fadeToWhiteCanvas = GameObject.FindGameObjectWithTag("FadeToWhite").transform.GetChild(0).gameObject;
        spiritManager = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        player = GameObject.FindGameObjectWithTag("Player");
        SceneChanger = GameObject.FindGameObjectWithTag("SceneChanger").GetComponent<HouseSceneChanger>();
        raincoat = GameObject.FindGameObjectWithTag("RainCoatController").GetComponent<RaincoatSpiritController>();
        foreach (var Waypoint in GameObject.FindGameObjectsWithTag("SmokeWayPoint"))
        {
            Waypoints.Add(Waypoint.transform);
        }
        if (spiritManager.Spirits[1].IsEnabled)
        {
            dialogueManager = GameObject.FindGameObjectWithTag("DialogueManager").GetComponent<DialogueManager>();
            sense = GetComponent<SenseSingleTarget>();
            navMesh = GetComponent<NavMeshAgent>();
            mat = body.GetComponent<MeshRenderer>().material;
        }

    }

    public void PlayFootstepSound()
    {
        if (footstepTimer <= 0)
        {
            footstepTimer = 1.5f;
            // Slot 0 is never picked, and the swap below moves the played clip into it, so no clip
            // plays twice in a row: with A, B, C and B played, the array becomes B, A, C. At least
            // two clips are needed.
            int RNG = UnityEngine.Random.Range(1, audioClips.Length);
            audio.clip = audioClips[RNG];

            audio.PlayOneShot(audio.clip);
            audioClips[RNG] = audioClips[0]; // put first entry to last position
            audioClips[0] = audio.clip; // now last entry placed to first position
        }
        else
        {
            footstepTimer -= Time.deltaTime;
        }
    }

    void Update()
    {

        // Squared distance needs no square root; a player 5 units away sends 25 to _Distance.
        float SqrDistance = getSqrDistance(player.transform.position, body.transform.position);
        if (spiritManager.Spirits[1].IsEnabled)
        {
            mat.SetFloat("_Distance", SqrDistance);
        }

        // Wraps after index 7, so the patrol cycles over the first eight Waypoints in the order
        // FindGameObjectsWithTag returned them.
        if (wayPointToMoveTo >= 8)
        {
            wayPointToMoveTo = 0;
        }
        if (CanMove)
        {
            navMesh.isStopped = false;
            navMesh.destination = Waypoints[wayPointToMoveTo].position;
            PlayFootstepSound();
        }
        else if (!CanMove)
        {
            navMesh.isStopped = true;
        }

        // CanMove is set from the dialogue state and then again from sight below, which keeps the
        // spirit still during a dialogue. It is read on the next frame.
        if (dialogueManager.isTalking)
        {
            if (raincoat != null)
            {
                raincoat.CanTeleport = true;
            }
            CanMove = false;
        }
        else if (!dialogueManager.isTalking)
        {
            CanMove = true;
        }
        // Sight overrides the CanMove value set from the dialogue state above.
        if (sense.CanSeeTarget())
        {
            //Look at the player if its seen
            Vector3 targetPosition = new Vector3(player.transform.position.x, body.transform.position.y, player.transform.position.z);
            transform.LookAt(targetPosition);
            CanMove = false;

            
            if (!spiritManager.ShrineActive)
            {
                //if is not talking start conversation

                if (lookTimer <= 0 && !dialogueManager.isTalking && !dialogueManager.isFinished)
                {
                    if (raincoat != null)
                    {
                        raincoat.CanTeleport = true;

                    }
                    // Not restarted while isFinished is true; CutsceneEnabled then arms the
                    // completion check at the end of Update.
                    dialogueManager.StartDialogue(TalkDialogue);
                    CutsceneEnabled = true;
                }
                else
                {
                    // The countdown only runs while the player is seen and the shrine is inactive;
                    // an active shrine holds it.
                    lookTimer -= Time.deltaTime;
                }
            }

        }
        else
        {
            //reset timer while the player is not seen
            lookTimer = 7;
            CanMove = !dialogueManager.isTalking;

        }
        // Repeats each frame once the dialogue has finished; savedOnce limits the count, save and
        // scene load to one run.
        if (dialogueManager.isFinished && CutsceneEnabled)
        {
            spiritManager.Spirits[1].IsCompleted = true;
            fadeToWhiteCanvas.SetActive(true);
            if (!savedOnce)
            {
                spiritManager.numberOfFreedSpirits++;
                GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>().SavePlayer();
                savedOnce = true;

                StartCoroutine(ReturnToHouse());
            }
        }

    }

    IEnumerator ReturnToHouse()
    {
        yield return new WaitForSeconds(3);

        StartCoroutine(SceneChanger.LoadLevel(1));
    }

    public float getSqrDistance(Vector3 v1, Vector3 v2)
    {
        return (v1 - v2).sqrMagnitude;
    }

    /// <summary>
    /// Linear remap: mapValue(5, 0, 10, 0, 100) = 5 × 100 / 10 + 0 = 50. Equal input bounds divide
    /// by zero, giving infinity or NaN.
    /// </summary>
    float mapValue(float mainValue, float inValueMin, float inValueMax, float outValueMin, float outValueMax)
    {
        return (mainValue - inValueMin) * (outValueMax - outValueMin) / (inValueMax - inValueMin) + outValueMin;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("SmokeWayPoint"))
        {
            // Any SmokeWayPoint trigger advances the target, not only the one being walked to.
            wayPointToMoveTo++;
        }
    }
    bool IsNavMeshStopped()
    {
        if (navMesh.isStopped)
        {
            return true;
        }
        return false;
    }
}
