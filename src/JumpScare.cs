/*
 * Flashes a scare object and plays a sound when the player enters the trigger, provided jump
 * scares are enabled in PlayerPrefs and spirit index 6 is not complete. After firing, canActivate
 * stays false for timer seconds, counted down in Update, while SecondWait hides the object after
 * half a second.
 */
using System.Collections;
using UnityEngine;

public class JumpScare : MonoBehaviour
{
    #region Variable
    public AudioSource audio;
    public AudioClip clip;
    public GameObject scareObject;
    public bool canActivate;

    private SpiritManagmentSystem spiritManagment;
    [SerializeField]
    private float timer;
    private float currentTime;
    [SerializeField]
    private int jumpscareEnabled;
    #endregion

    private void Start()
    {
        // GetInt returns 0 for a key that was never saved, so jump scares stay off until a value
        // of 1 or more is stored.
        jumpscareEnabled = PlayerPrefs.GetInt("JumpScareEnabled");

        currentTime = timer;
        scareObject.SetActive(false);
        // The AudioSource comes from the parent object and replaces any inspector value.
        audio = transform.parent.GetComponent<AudioSource>();
        canActivate = true;

        spiritManagment = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
    }

    private void Update()
    {
        if (!canActivate) { 
            currentTime -= Time.deltaTime;
            if (currentTime <= 0)
            {
                canActivate = true;
                currentTime = timer;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!spiritManagment.CheckSpiritComplete(spiritManagment.Spirits[6]) && jumpscareEnabled >= 1)
        {
            if (canActivate && other.CompareTag("Player"))
            {
                audio.PlayOneShot(clip, 1);
                scareObject.SetActive(true);
                canActivate = false;
                StartCoroutine(SecondWait());
            }
        }
    }

    private IEnumerator SecondWait()
    {
        yield return new WaitForSeconds(0.5f);
        scareObject.SetActive(false);
    }
}
