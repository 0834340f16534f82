/*
 * Muffles or opens up the rain and thunder audio while the storm is on, meaning Twins conversation
 * 2 is complete and spirit 6 is not. A collider entering the trigger makes both low-pass cutoffs
 * rise by changeAmount per frame. Leaving the trigger makes them fall back toward the cutoff read
 * in Start.
 */
using UnityEngine;

public class RainSoundChanger : MonoBehaviour
{
    public AudioLowPassFilter lowPassFilter;
    private float lowPassDefault;
    [SerializeField]
    private bool isLowering = true;
    public float lowPassRise = 5000f;
    private SpiritManagmentSystem spiritManagment;
    public AudioLowPassFilter thunderLowPassFilter;
    public float changeAmount;


    void Start()
    {
        lowPassDefault = lowPassFilter.cutoffFrequency;
        spiritManagment = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
    }

    void Update()
    {
        if (spiritManagment.Twins_Complete_Conversations[2] && !spiritManagment.Spirits[6].IsCompleted)
        {
            if (!isLowering)
            {
                // Only the rain filter is tested, and the thunder filter takes the same steps.
                // Starting at 1000 with changeAmount 100 and lowPassRise 5000, the steps continue
                // while the cutoff is at or under 5000, so it ends at 5100.
                if (lowPassFilter.cutoffFrequency <= lowPassRise)
                {
                    lowPassFilter.cutoffFrequency += changeAmount;
                    thunderLowPassFilter.cutoffFrequency += changeAmount;
                }
            }
            else if (isLowering)
            {
                if (lowPassFilter.cutoffFrequency >= lowPassDefault)
                {
                    lowPassFilter.cutoffFrequency -= changeAmount;
                    thunderLowPassFilter.cutoffFrequency -= changeAmount;
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        isLowering = false;
    }

    private void OnTriggerExit(Collider other)
    {
        isLowering = true;
    }
}
