/*
 * Runs the handheld phone: a battery that drains on every frame outside dialogue, Tab to raise or
 * lower the phone, and F to toggle the flashlight while charge remains. At zero charge it sets the
 * second material's emission to black, forces the flashlight off and hides every phone canvas, and
 * it repeats this each frame.
 */
using UnityEngine;

public class SmartphoneController : MonoBehaviour
{
    [SerializeField]
    private Vector3 UpPoint;
    private bool PhoneUpReset = true;
    private DialogueManager dialogue;

    [SerializeField]
    private Vector3 DownPoint;

    public GameObject[] Phonecanvas;
    public GameObject NotificationLight;
    public GameObject FlashLight;

    public bool PhoneIsUp;

    public bool FlashLightOn = true;

    public float BatteryLevel = 100;
    [SerializeField]
    private float BatteryDrainAmount = 0.05f;

    private float timer = 1;

    // Start is called before the first frame update
    void Start()
    {
        dialogue = GameObject.FindGameObjectWithTag("DialogueManager").GetComponent<DialogueManager>();
        // The serialized DownPoint is replaced by wherever the phone sits at start.
        DownPoint = gameObject.transform.localPosition;
        this.transform.localPosition = DownPoint;
    }

    // Update is called once per frame
    void Update()
    {
        if(BatteryLevel <= 0)
        {
            GetComponent<MeshRenderer>().materials[1].SetColor("_EmissionColor", Color.black);
            FlashLightOn = false;
            FlashLight.SetActive(false);
            foreach(var canvas in Phonecanvas)
            {
                canvas.SetActive(false);
            }
        }
        else
        {
            GetComponent<MeshRenderer>().materials[1].SetColor("_EmissionColor", Color.white);
        }
        if(FlashLightOn && !dialogue.isTalking)
        {
            // Drain is per frame, not per second. At 0.05, a full 100 lasts 2000 frames with the
            // light on and 4000 with it off.
            BatteryLevel -= BatteryDrainAmount;
        }
        else if(!FlashLightOn && !dialogue.isTalking)
        {
            BatteryLevel -= BatteryDrainAmount / 2;
        }
       // PhoneUpReset stays false for one second after each toggle, so extra Tab presses in that
       // time are ignored.
       if(Input.GetKeyDown(KeyCode.Tab) && !dialogue.isTalking)
        {
            if(PhoneIsUp && PhoneUpReset)
            {
                PhoneIsUp = false;
                PhoneUpReset = false;
            }
            else if(!PhoneIsUp && PhoneUpReset)
            {
                PhoneIsUp = true;
                PhoneUpReset = false;
            }
        }
        // The phone moves only while PhoneUpReset is false. It travels toward its target at 1 unit
        // per second for about one second, then stops there even if it has not reached the point.
        if(PhoneIsUp && !PhoneUpReset)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, UpPoint, 1 * Time.deltaTime);
        }
        else if(!PhoneIsUp && !PhoneUpReset)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, DownPoint, 1 * Time.deltaTime);
        }
        if(!PhoneUpReset)
        {
            if (timer <= 0)
            {
                PhoneUpReset = true;
                timer = 1;
            }
            else
            {
                timer -= Time.deltaTime;
            }
        }
        // At zero charge F is ignored, so the flashlight cannot be turned back on.
        if(BatteryLevel > 0)
        {
            if (Input.GetKeyDown(KeyCode.F))
            {
                if (FlashLightOn)
                {
                    FlashLightOn = false;
                    FlashLight.SetActive(false);
                }
                else if (FlashLightOn == false)
                {
                    FlashLightOn = true;
                    FlashLight.SetActive(true);
                }
            }
        }
    }
}
