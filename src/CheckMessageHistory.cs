/*
 * While the player stands in this trigger, a prompt is shown, and pressing E opens the message
 * canvas and freezes the first-person controller; CloseMenu undoes both. Update shows one of two
 * page objects depending on the scrollbar position, and keeps the prompt hidden while the menu is
 * open. Start caches the prompt's starting text so that leaving the trigger can put it back.
 */
using UnityEngine;
using UnityEngine.UI;


public class CheckMessageHistory : MonoBehaviour
{
    public GameObject messageCanvas;
    [SerializeField]
    private UnityStandardAssets.Characters.FirstPerson.FirstPersonController controller;
    public GameObject InteractCanvas;
    private string InteractOriginalText;
    public Scrollbar scrollbar;
    public GameObject Page1;
    public GameObject Page2;
    private bool isOpened;
    public void CloseMenu()
    {
        messageCanvas.SetActive(false);
        UnlockPlayerMovement();
        isOpened = false;
    }

    private void Start()
    {
        InteractOriginalText = InteractCanvas.GetComponentInChildren<Text>().text;
    }

    private void Update()
    {
        // Values of 0.51 and above show Page2; for example, 0.5 keeps Page1.
        if(scrollbar.value >= 0.51f)
        {
            Page1.SetActive(false);
            Page2.SetActive(true);
        }
        else
        {
            Page1.SetActive(true);
            Page2.SetActive(false);
        }

        // isOpened is cleared only by CloseMenu, so this hides the prompt on every frame that
        // OnTriggerStay switches it back on.
        if(isOpened == true)
        {
            InteractCanvas.SetActive(false);
        }

    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            InteractCanvas.SetActive(true);
            InteractCanvas.GetComponentInChildren<Text>().text = "Press E to check message history";
            if (Input.GetKeyDown(KeyCode.E))
            {
                isOpened = true;
                messageCanvas.SetActive(true);
                LockPlayerMovement();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // This runs for any collider that leaves, not just the player.
        InteractCanvas.SetActive(false);
        InteractCanvas.GetComponentInChildren<Text>().text = InteractOriginalText;
    }

    public void LockPlayerMovement()
    {
        controller.m_MouseLook.SetCursorLock(false);
        // Zero walk and run speed plus zero mouse sensitivity freeze the player, and unlocking the
        // cursor lets them use the menu.
        controller.m_WalkSpeed = 0;
        controller.m_RunSpeed = 0;
        controller.m_MouseLook.XSensitivity = 0f;
        controller.m_MouseLook.YSensitivity = 0f;
    }
    public void UnlockPlayerMovement()
    {
        controller.m_MouseLook.SetCursorLock(true);
        // These are fixed values, not the ones that were in place before locking.
        controller.m_WalkSpeed = 5;
        controller.m_RunSpeed = 5;
        controller.m_MouseLook.XSensitivity = 2f;
        controller.m_MouseLook.YSensitivity = 2f;
    }
}
