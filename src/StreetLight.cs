/*
 * Switches a street light and its audio on or off from isOn, or flickers the light when isFlicker
 * is set. Flicker toggles the light each time Time.time passes changeTime, and schedules the next
 * toggle from timeOn or timeOff plus a random 0.1 to 0.5 seconds.
 */
using UnityEngine;

public class StreetLight : MonoBehaviour
{
    private Light light;

    private AudioSource audio;
    [SerializeField]
    private bool isOn = true;
    
    [SerializeField]
    private bool isFlicker;


    [SerializeField] 
    private float timeOn = 0.1f;
    
    [SerializeField]
    private float timeOff = 0.5f;

    [SerializeField]
    private float changeTime;

    void Start()
    {
        audio = GetComponentInChildren<AudioSource>();
        light = GetComponentInChildren<Light>();
    }

    // Update is called once per frame
    void Update()
    {
        // A flickering light that is on is left to the flicker below between its changes.
        if (isOn && !isFlicker)
        {
            light.enabled = true;
            audio.enabled = true;
        }
        else if (!isOn)
        {
            light.enabled = false;
            audio.enabled = false;
        }

        if (isFlicker)
        {
            if (Time.time > changeTime)
            {
                light.enabled = !light.enabled;
                

                if (light.enabled == true)
                {
                    // With timeOn at 0.1, the light stays lit for 0.2 to 0.6 seconds; with timeOff
                    // at 0.5, it stays dark for 0.6 to 1.0 seconds.
                    changeTime = Time.time + timeOn + (Random.Range(0.1f, 0.5f));
                }
                else
                {
                    changeTime = Time.time + timeOff + (Random.Range(0.1f, 0.5f));
                }
            }
        }
    }
}
