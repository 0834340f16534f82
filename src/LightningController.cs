/*
 * Plays the lightning animation, plus the window spirit's animation when one is set, at random
 * intervals between minTimer and maxTimer seconds. Setting overrideActivate fires a flash at once
 * and restarts the countdown. The window spirit is hidden at Awake if spirit index 6 is complete.
 */
using UnityEngine;

public class LightningController : MonoBehaviour
{
    #region Variables
    public GameObject lightning;
    public bool overrideActivate;
    public GameObject windowSpirit;

    private Animation windowAnimation;
    private Animation anim;

    [SerializeField]
    private float timer, minTimer, maxTimer;

    private SpiritManagmentSystem spiritManagment;

    #endregion


    #region Methods
    private void Awake()
    {
        anim = lightning.GetComponent<Animation>();
        if (windowSpirit != null)
        {
            windowAnimation = windowSpirit.GetComponent<Animation>();
        }

        spiritManagment = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        //Set the first time for the lightning
        timer = Random.Range(minTimer, maxTimer);

        if (windowSpirit != null && spiritManagment.CheckSpiritComplete(spiritManagment.Spirits[6]))
        {
            windowSpirit.SetActive(false);
        }
    }

    private void Update()
    {
        // The frame that fires subtracts no time; the new interval starts counting on the next
        // frame.
        if(timer <= 0 || overrideActivate)
        {
            anim.Play();
            if (windowAnimation != null)
            {
                windowAnimation.Play();
            }
            overrideActivate = false;
            timer = Random.Range(minTimer, maxTimer);
        }
        else
        {
            timer -= Time.deltaTime;
        }
    }
    #endregion
}
