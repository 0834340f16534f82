/*
 * Player-only forest trigger: entering sets the raincoat controller's InsideForest flag, sets the
 * normal heartbeat value to 90, starts the perception manager's raise coroutine and plays the
 * attached audio; leaving fades that audio over one second, clears the flag and sets 80.
 */
using UnityEngine;

public class EnterFroestArea : MonoBehaviour
{
    public RaincoatSpiritController RaincoatSpirit;
    public PerceptionManager perception;
    public AudioSource audio;

    void Start()
    {
        RaincoatSpirit = GameObject.FindGameObjectWithTag("RainCoatController").GetComponent<RaincoatSpiritController>();
        perception = GameObject.FindGameObjectWithTag("HeartbeatController").GetComponent<PerceptionManager>();
        audio = GetComponent<AudioSource>();
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // While set, the raincoat's MovePosition picks only spawn points from index 4 upward.
            RaincoatSpirit.InsideForest = true;
            perception.NormalHeartBeatValue = 90;
            StartCoroutine(perception.RaiseHeartBeat());
            audio.Play();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            StartCoroutine(AudioFadeOut.FadeOut(audio, 1f));
            RaincoatSpirit.InsideForest = false;
            perception.NormalHeartBeatValue = 80;
        }
    }
}
