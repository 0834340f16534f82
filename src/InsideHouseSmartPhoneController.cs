/*
 * Raises and lowers the phone model with Tab while no dialogue is running. A press flips PhoneIsUp
 * and clears PhoneUpReset for one second. During that second the phone moves toward UpPoint or
 * DownPoint, and further presses are ignored.
 */
using System.Collections;
using UnityEngine;

public class InsideHouseSmartPhoneController : MonoBehaviour
{
    #region Variables

    [SerializeField]
    Vector3 UpPoint;

    [SerializeField]
    Vector3 DownPoint;

    public GameObject NotificationLight;

    public bool PhoneIsUp = false;

    bool PhoneUpReset = true;

    DialogueManager dialogue;

    #endregion
    // Use this for initialization
    void Start()
    {
        dialogue = GameObject.FindGameObjectWithTag("DialogueManager").GetComponent<DialogueManager>();
        // DownPoint is taken from the phone's placement in the scene, replacing any serialized
        // value.
        DownPoint = this.gameObject.transform.localPosition;
        transform.localPosition = DownPoint;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab) && !dialogue.isTalking)
        {
            if (PhoneIsUp && PhoneUpReset)
            {
                PhoneIsUp = false;
                PhoneUpReset = false;
                StartCoroutine(PhoneUpTimerReset());
            }
            else if (!PhoneIsUp && PhoneUpReset)
            {
                PhoneIsUp = true;
                PhoneUpReset = false;
                StartCoroutine(PhoneUpTimerReset());
            }
        }

        // Movement happens only while PhoneUpReset is false, so at one unit per second the phone
        // travels at most one local unit per toggle and stops short if the points are farther
        // apart.
        if (PhoneIsUp && !PhoneUpReset)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, UpPoint, 1 * Time.deltaTime);
        }
        else if (!PhoneIsUp && !PhoneUpReset)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, DownPoint, 1 * Time.deltaTime);
        }
    }

    IEnumerator PhoneUpTimerReset()
    {
        yield return new WaitForSeconds(1f);
        PhoneUpReset = true;

    }

}
