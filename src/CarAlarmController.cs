/*
 * Sets off a car alarm at random intervals while the spirit manager's ShrineActive flag is false,
 * and pauses both timers while it is true. The quiet timer counts up to a random SetOffTime
 * between MinSetOffTime and MaxSetOffTime. Then the alarm animation and audio start, and the
 * PerceptionManager is asked to raise the heart rate. The alarm timer then counts to a random
 * ResetCoolDown, after which everything is switched back off and fresh random limits are drawn.
 */
using System;
using UnityEngine;

public class CarAlarmController : MonoBehaviour
{
    [SerializeField] private float SetOffTime;
    
    [Header("Activate Timer")] [SerializeField] private float MinSetOffTime = 60;
    [SerializeField] private float MaxSetOffTime = 300;

    [SerializeField] private float currentTime;


    [Header("ResetTimer")] [SerializeField] private float ResetCoolDownMin = 10;
    [SerializeField] private float ResetCoolDownMax = 30;
    [SerializeField] private float ResetCoolDown;
    [SerializeField] private float CurrentResetTime;

    private Animator anim;

    private AudioSource audio;

    private bool IsAlarm;
    
    [Header("Heart Rate")]
    public PerceptionManager manager;

    [SerializeField] private int HeartRateBaseAmount = 10;

    [SerializeField] private float distance;

    private bool SendHeartRateOnce;
    

    private float Percentage;

    private SpiritManagmentSystem spirits;
    
    
    
    void Start()
    {
        spirits = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        audio = GetComponent<AudioSource>();
        SetOffTime = UnityEngine.Random.Range(MinSetOffTime, MaxSetOffTime);
        anim = GetComponentInChildren<Animator>();
        ResetCoolDown = UnityEngine.Random.Range(ResetCoolDownMin, ResetCoolDownMax);
        manager = GameObject.FindGameObjectWithTag("HeartbeatController").GetComponent<PerceptionManager>();
    }


    void Update()
    {
        if (!spirits.ShrineActive)
        {
            distance = Vector3.Distance(this.gameObject.transform.position, manager.gameObject.transform.position);
            // Closer cars push harder, capped at 50: a distance of 30 gives 70, which is clamped
            // to 50; a distance of 80 gives 20; and a distance of 100 or more gives 0.
            Percentage = Mathf.Clamp(100 - distance, 0, 50);
            
            if (IsAlarm == false)
            {
                if (currentTime >= SetOffTime)
                {
                    anim.SetBool("Alarm", true);

                    IsAlarm = true;

                    audio.Play();

                    SetOffTime = UnityEngine.Random.Range(MinSetOffTime, MaxSetOffTime);
                    currentTime = 0f;

                    // SendHeartRateOnce is cleared only when the alarm resets, so each sounding of
                    // the alarm adds to the heart rate once.
                    if (SendHeartRateOnce == false)
                    {
                        StartCoroutine(manager.AddToHeartBeatPercentage(10, Percentage, 0.7f));
                    }

                    SendHeartRateOnce = true;


                }
                else
                {
                    currentTime += Time.deltaTime;
                }
            }

            // This is not an else, so on the frame the alarm starts, this block also runs and
            // begins counting the reset time.
            if (IsAlarm == true)
            {
                if (CurrentResetTime >= ResetCoolDown)
                {
                    anim.SetBool("Alarm", false);
                    IsAlarm = false;
                    SendHeartRateOnce = false;
                    audio.Stop();

                    ResetCoolDown = UnityEngine.Random.Range(ResetCoolDownMin, ResetCoolDownMax);
                    CurrentResetTime = 0f;

                }
                else
                {
                    CurrentResetTime += Time.deltaTime;
                    
                }
            }
        }
    }
}
