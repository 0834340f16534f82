using UnityEngine;
using UnityEngine.UI;

public class MusicLoop : MonoBehaviour
{
    public AudioSource musicSource;

    public AudioClip musicStart;
    // Start is called before the first frame update
    void Start()
    {
        musicSource = GetComponent<AudioSource>();

        musicSource.PlayOneShot(musicStart);
        // The source's own clip is scheduled on the DSP clock to start exactly when the intro clip
        // ends, leaving no gap.
        musicSource.PlayScheduled(AudioSettings.dspTime + musicStart.length);
    }
}
