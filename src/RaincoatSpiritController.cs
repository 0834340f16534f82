/*
 * Moves the Spirits[0] raincoat object around the player while that spirit is enabled. Each frame
 * the object turns toward the player, and it vanishes to HidingPoint if the player comes within
 * PlayerDistance. A random countdown then chooses, once the object is off screen, between
 * appearing at a spawn point, vanishing, or a brief appearance behind the player; appearances play
 * AppearNoise and call the perception manager's AddToHeartBeatPercentage. InsideForest,
 * InsideShrine, CanTeleport and CutsceneEnabled, set from other scripts, restrict or freeze this.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaincoatSpiritController : MonoBehaviour
{
    public Transform HidingPoint;
    public GameObject RaincoatSpirit;
    public List<Transform> SpawnPoints = new List<Transform>();
    public float ChangePosTimerMin;
    public float ChangePosTimerMax;
    float TimeTillChange;
    [HideInInspector]
    public bool CanTeleport;

    /// <summary>
    /// True after an appearance and false after a vanish; it picks whether the next expiry shows or
    /// hides the object. The behind-player branch leaves it true although the object is already
    /// hidden.
    /// </summary>
    [SerializeField]
    bool Hide;

    [Header("Player Information")]
    public Transform Player;

    [SerializeField]
    private Vector3 targetPosition;

    [SerializeField]
    float PlayerDistance;
    public GameObject BehindPlayerSpawn;

    [Header("Sound")]
    public AudioSource audioSource;
    public AudioClip AppearNoise;

    [Header("Particle")]
    public ParticleSystem VanishParticle;

    [Header("Spawn location Bools")]
    public bool InsideShrine;
    public bool InsideForest;
    PerceptionManager perceptionManager;

    float Percentage;
    float distanceHeart;

    SpiritManagmentSystem spiritManager;

    [HideInInspector]
    public bool CutsceneEnabled;

    void Awake()
    {

        spiritManager = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        perceptionManager = GameObject.FindGameObjectWithTag("HeartbeatController").GetComponent<PerceptionManager>();
    }

    void Start()
    {
        TimeTillChange = Random.Range(ChangePosTimerMin, ChangePosTimerMax);

        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        if (spiritManager.Spirits[0].IsEnabled)
        {
            CanTeleport = true;
            RaincoatSpirit = GameObject.FindGameObjectWithTag("RaincoatSpirit");
            audioSource = RaincoatSpirit.GetComponent<AudioSource>();
        }
    }

    void Update()
    {
        if (spiritManager.Spirits[0].IsEnabled)
        {
            //Will make the raincoat look at the player
            targetPosition = new Vector3(Player.position.x, RaincoatSpirit.transform.position.y, Player.position.z);
            RaincoatSpirit.transform.LookAt(targetPosition);

        }
        if (spiritManager.Spirits[0].IsEnabled && !CutsceneEnabled)
        {
            //Gets Distance between raincoat and the Player to increase heartbeat percentage
            distanceHeart = Vector3.Distance(Player.transform.position, RaincoatSpirit.transform.position);
            // World-unit distance capped at 100: a player 35 units away gives 35, one 140 away
            // gives 100.
            Percentage = Mathf.Clamp(distanceHeart, 0, 100);

            // Vanishing here also restarts the countdown, so no new appearance comes for at least
            // ChangePosTimerMin seconds.
            if (Vector3.Distance(Player.transform.position, RaincoatSpirit.transform.position) <= PlayerDistance && !CutsceneEnabled)
            {
                Hide = false;
                HidePosition();
                TimeTillChange = Random.Range(ChangePosTimerMin, ChangePosTimerMax);
            }

            // Parks the object every frame without the particle that HidePosition spawns.
            if (!CanTeleport && !CutsceneEnabled)
            {
                CutsceneHide();
            }

            if (TimeTillChange <= 0)
            {
                // While any camera renders the object, the timer stays at or below zero and this
                // check repeats every frame.
                if (!RaincoatSpirit.GetComponentInChildren<Renderer>().isVisible)
                {
                    // Integer Random.Range excludes the maximum, so RNG is 0 to 4; when not shown,
                    // 1 to 4 (four chances in five) gives a normal appearance.
                    int RNG = Random.Range(0, 5);
                    Debug.Log(RNG);
                    if (RNG > 0 && !Hide)
                    {
                        Hide = true;
                        MovePosition();
                        TimeTillChange = Random.Range(ChangePosTimerMin, ChangePosTimerMax);


                        audioSource.pitch = Random.Range(0.8f, 1.2f);
                        audioSource.PlayOneShot(AppearNoise);
                        StartCoroutine(perceptionManager.AddToHeartBeatPercentage(2, Percentage, 0.2f, true));
                        return;
                    }
                    else if (Hide)
                    {
                        Hide = false;

                        HidePosition();
                        TimeTillChange = Random.Range(ChangePosTimerMin, ChangePosTimerMax);
                        return;
                    }
                    else if (RNG == 0 && !Hide && !InsideShrine)
                    {
                        // Reached only on RNG 0 outside the shrine; inside it, no branch runs and
                        // the timer is not reset, so the roll repeats next frame.
                        Hide = true;
                        //Randomly spawns behind the player
                        RaincoatSpirit.transform.position = BehindPlayerSpawn.transform.position;
                        BehindPlayerSpawn.GetComponent<AudioSource>().pitch = Random.Range(0.8f, 1.2f);
                        BehindPlayerSpawn.GetComponent<AudioSource>().PlayOneShot(AppearNoise);

                        StartCoroutine(perceptionManager.AddToHeartBeatPercentage(4, Percentage, 0.2f, true));
                        // The object returns to HidingPoint in the same frame, leaving only the
                        // sound and the vanish particle at the behind-player spot.
                        HidePosition();
                        TimeTillChange = Random.Range(ChangePosTimerMin, ChangePosTimerMax);
                        return;
                    }



                }
            }
            else
            {
                TimeTillChange -= Time.deltaTime;
            }
        }

    }

    void MovePosition()
    {
        if (CanTeleport && !CutsceneEnabled)
        {
            //Picks a spawn point depending on whether the player is inside the forest

            if (!InsideForest)
            {
                int RNG = Random.Range(0, SpawnPoints.Count);
                RaincoatSpirit.transform.position = SpawnPoints[RNG].position;
            }
            else if (InsideForest)
            {
                // Inside the forest the first four SpawnPoints are skipped: with ten points RNG is
                // 4 to 9, so the list needs more than four entries.
                int RNG = Random.Range(4, SpawnPoints.Count);
                RaincoatSpirit.transform.position = SpawnPoints[RNG].position;
            }
        }
    }

    void CutsceneHide()
    {
        if (!CutsceneEnabled)
        {
            RaincoatSpirit.transform.position = HidingPoint.position;
        }
    }

    void HidePosition()
    {
        //Rain Coat will spawn a particle then delete it after 4 seconds
        Destroy(Instantiate(VanishParticle, new Vector3(RaincoatSpirit.transform.position.x, RaincoatSpirit.transform.position.y + 1, RaincoatSpirit.transform.position.z), Quaternion.identity).gameObject, 4);

        RaincoatSpirit.transform.position = HidingPoint.position;
    }

}
