/*
 * Drives a rain effect from the spirit manager's state each frame. While
 * Twins_Complete_Conversations[2] is set and spirit 6 is not completed, it turns on the first two
 * child objects and stops the referenced audio; otherwise it turns off only the first child.
 * Completing spirit 6 also hides windowSpirit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;


public class ActivateRain : MonoBehaviour
{
    private SpiritManagmentSystem spiritManagment;

    public GameObject audio;
    
    AudioSource audioSource;

    public GameObject windowSpirit;

    // Start is called before the first frame update
    void Start()
    {
        spiritManagment = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
    audioSource = audio.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (spiritManagment.CheckSpiritComplete(spiritManagment.Spirits[6]))
        {
            windowSpirit.SetActive(false);
        }
        
        if (spiritManagment.Twins_Complete_Conversations[2])
        {
            if (!spiritManagment.Spirits[6].IsCompleted)
            {
                gameObject.transform.GetChild(0).gameObject.SetActive(true);
                gameObject.transform.GetChild(1).gameObject.SetActive(true);
                // Stop runs on every frame this branch holds, so the audio cannot resume while the
                // rain is on.
                audioSource.Stop();
            }
        }

        else
        {
            gameObject.transform.GetChild(0).gameObject.SetActive(false);
            
        }
        
    }
}
