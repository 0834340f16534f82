/*
 * Simulates the player's heart rate and drives post-processing from it. Update nudges
 * HeartBeatValue up or down by one every 0.5 to 2 seconds, and the Add and Sub coroutines let
 * other scripts change it. When a change leaves the rate above or below NormalHeartBeatValue,
 * LowerHeartBeat or RaiseHeartBeat steps it back one beat at a time. At 100 or more it starts the
 * beep, shakes the camera and distorts the image; at 90 or less it eases the effects back, and at
 * 85 it stops the audio.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Rendering.PostProcessing;

public class PerceptionManager : MonoBehaviour
{
    #region Variables
    public int NormalHeartBeatValue = 80;
    public int HeartBeatValue;
    /// <summary>
    /// Keep only one LowerHeartBeat or RaiseHeartBeat loop running at a time.
    /// </summary>
    private bool isLoweringHeartRate;
    private bool isRaisingHeartRate;
    private float timer;
    /// <summary>
    /// Seconds until the next random nudge, rolled again between 0.5 and 2 each time it fires.
    /// </summary>
    private float ChangeTimer = 1f;
    private GameObject MainCamera;
    private PostProcessVolume volume;
    /// <summary>
    /// once and audioOnce let the shake and beep start once per rise to 100; both reset when the
    /// rate falls to 90 or below.
    /// </summary>
    private bool once;
    private bool audioOnce;
    private AudioSource audio;
    #endregion

    // Use this for initialization
    void Start ()
    {
        MainCamera = Camera.main.gameObject;
        volume = MainCamera.GetComponent<PostProcessVolume>();
        audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update ()
    {
        if (timer >= ChangeTimer)
        {
            timer = 0;
            ChangeTimer = Random.Range(0.5f, 2f);
            StartCoroutine(RandomizeHeartBeat());
        }
        else
            timer += Time.deltaTime;

        // A value of 151 or more is set back to 149.
        if (HeartBeatValue > 150)
            HeartBeatValue = 149;

        // At 100 or more the screen desaturates by 0.5 per frame down to -100, the lowest
        // saturation, vignette grows toward 0.58 and bloom jumps to 4.
        if (HeartBeatValue >= 100)
        {
           
            if (!audioOnce)
            {
                StartCoroutine(AudioBeep());
                audioOnce = true;
            }

            if (volume.profile.GetSetting<ColorGrading>().saturation.value > -100f)
                volume.profile.GetSetting<ColorGrading>().saturation.value -= 0.5f;
            if(volume.profile.GetSetting<Vignette>().intensity.value < 0.58f)
                volume.profile.GetSetting<Vignette>().intensity.value += 0.1f;
            volume.profile.GetSetting<Bloom>().intensity.value = 4f;

            if (!once)
            {
                MainCamera.GetComponent<ScreenShake>().ShakeScreen(2f, 0.01f, 2f);
                once = true;
            }
        }

        // Between 91 and 99 neither block runs, so the effects keep their current values.
        if (HeartBeatValue <= 90)
        {
            volume.profile.GetSetting<Bloom>().intensity.value = 2f;
            if (volume.profile.GetSetting<ColorGrading>().saturation.value < 0)
                volume.profile.GetSetting<ColorGrading>().saturation.value += 0.5f;
            if (volume.profile.GetSetting<Vignette>().intensity.value > 0.53f)
                volume.profile.GetSetting<Vignette>().intensity.value -= 0.1f;

            once = false;
            AudioFadeOut.FadeOut(audio, 2f);
            audioOnce = false;
        }

        if(HeartBeatValue <= 85)
        {
            audio.Stop();
        }
    }

    IEnumerator AudioBeep()
    {
        if (!audio.isPlaying)
        {
            audio.Play();
        }
            yield return new WaitForSeconds(1.5f);
    }

    public IEnumerator AddToHeartBeatPercentage(int baseAmount, float Percentage, float DelayTime = 0,bool ShakeScreen = false)
    {
        if (ShakeScreen)
        {
            MainCamera.GetComponent<ScreenShake>().ShakeScreen(2f, 0.01f, 2f);
        }

        yield return new WaitForSeconds(DelayTime);

        // The percentage is truncated and divided by 10 as integers, so baseAmount 5 with
        // Percentage 25 adds 5 * 2 = 10, and any Percentage below 10 adds nothing.
        HeartBeatValue += baseAmount * ((int)Percentage / 10);

        // A rise above normal starts the walk back down unless one is already running.
        if (HeartBeatValue > NormalHeartBeatValue && !isLoweringHeartRate)
            StartCoroutine(LowerHeartBeat());
    }

    public IEnumerator SubToHeartBeatPercentage(int baseAmount, float Percentage, float DelayTime = 0)
    {
        yield return new WaitForSeconds(DelayTime);

        HeartBeatValue -= baseAmount * ((int)Percentage / 10);

        if (HeartBeatValue < NormalHeartBeatValue && !isRaisingHeartRate)
        {
            StartCoroutine(RaiseHeartBeat());
        }
    }

    public IEnumerator AddToHeartBeat(int baseAmount, float DelayTime = 0, bool ShakeScreen = false)
    {
        if (ShakeScreen)
        {
            MainCamera.GetComponent<ScreenShake>().ShakeScreen(2f, 0.01f, 2f);
        }

        yield return new WaitForSeconds(DelayTime);

        HeartBeatValue += baseAmount;

        if (HeartBeatValue > NormalHeartBeatValue && !isLoweringHeartRate)
            StartCoroutine(LowerHeartBeat());
    }

    public IEnumerator SubToHeartBeat(int baseAmount, float DelayTime = 0)
    {
        yield return new WaitForSeconds(DelayTime);

        HeartBeatValue -= baseAmount;

        if (HeartBeatValue < NormalHeartBeatValue && !isRaisingHeartRate)
        {
            StartCoroutine(RaiseHeartBeat());
        }
    }

    IEnumerator RandomizeHeartBeat()
    {
        // Random.Range with ints excludes the upper bound, so this is an even choice between 0 and
        // 1.
        if(Random.Range(0,2) == 1)
        {
            yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
            HeartBeatValue++;
        }
        else
        {
            yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
            HeartBeatValue--;
        }
    }

    /// <summary>
    /// Steps down one beat every 0.2 to 1 second until the rate reaches NormalHeartBeatValue; going
    /// from 100 to 80 takes 20 steps, roughly 4 to 20 seconds.
    /// </summary>
    public IEnumerator LowerHeartBeat()
    {
        isLoweringHeartRate = true;

        while (HeartBeatValue > NormalHeartBeatValue)
        {
            yield return new WaitForSeconds(Random.Range(0.2f, 1.0f));

            HeartBeatValue--;
        }

        isLoweringHeartRate = false;
    }

    public IEnumerator RaiseHeartBeat()
    {
        isRaisingHeartRate = true;

        // Random nudges from RandomizeHeartBeat can change the value while this loop runs, so it
        // may take extra steps.
        while(HeartBeatValue < NormalHeartBeatValue)
        {
            yield return new WaitForSeconds(Random.Range(0.2f, 1.5f));

            HeartBeatValue++;
        }
        isRaisingHeartRate = false;
    }
}
