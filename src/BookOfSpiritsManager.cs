/*
 * Opens a book of spirits when the player presses E inside this trigger, freezing movement and
 * mouse look and unlocking the cursor while it is open. Page sprites come from leftPages and
 * rightPages at pageNumber, which TurnPageRight and TurnPageLeft change, and moving past either
 * end closes the book. Closing restores walk and run speed 5 and sensitivity 2, resets the page
 * and, guarded by CheckIfMessageHasBeenSend(3), sends story messages 3 and 4. While open, every
 * frame sets Has_Read_Spirit_Book_Once in the save, which HouseSceneChanger needs before it shows
 * its door prompt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

public class BookOfSpiritsManager : MonoBehaviour
{

    public enum BookState
    {
        Closed,
        Opened
    }

    
    public BookState state;

    public GameObject Player;

    public GameObject InteractCanvas;

    public GameObject bookCanvas;

    public List<Sprite> leftPages = new List<Sprite>();
    public List<Sprite> rightPages = new List<Sprite>();

    public int pageNumber;

    public Image leftPage;
    public Image rightPage;

    private string InteractOriginalText;

    public AudioClip[] PageTurnSounds;

    private FirstPersonController controller;

    private AudioSource audio;

    public SaveInformation saveFile;

    private TextMessageManager textmanager;

    private bool canClose;
    

    void Start()
    {
        canClose = false;
        InteractOriginalText = InteractCanvas.GetComponentInChildren<Text>().text;
        controller = Player.GetComponent<FirstPersonController>();
        audio = GetComponent<AudioSource>();
        saveFile = GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>();
        textmanager = GameObject.FindGameObjectWithTag("TextMessageController").GetComponent<TextMessageManager>();
    }

    
    void Update()
    {
        // The bound check runs before the sprite lookup, so turning right from page 4 closes the
        // book and resets it to page 0 instead of reading index 5; both page lists need at least
        // five entries.
        if(pageNumber < 0 || pageNumber > 4)
        {
            Debug.Log("Page limit reached");
            CloseBook();
        }
        if (state == BookState.Opened)
        {
            saveFile.Has_Read_Spirit_Book_Once = true;
            leftPage.sprite = leftPages[pageNumber];
            rightPage.sprite = rightPages[pageNumber];
            if (Input.GetKeyDown(KeyCode.E) && canClose)
            {
                CloseBook();
            }
        }
    }

    private void CloseBook()
    {
        controller.m_MouseLook.SetCursorLock(true);
        state = BookState.Closed;
        bookCanvas.SetActive(false);
        //run speed back to 5
        controller.m_WalkSpeed = 5f;
        controller.m_RunSpeed = 5f;
        //mouse sensitivity back
        controller.m_MouseLook.XSensitivity = 2;
        controller.m_MouseLook.YSensitivity = 2;

        pageNumber = 0;
        canClose = false;
        if (!textmanager.CheckIfMessageHasBeenSend(3))
        {
            StartCoroutine(textmanager.SendMultipleMessages(textmanager.FindStoryTextMessage(3),
                textmanager.FindStoryTextMessage(4), 6f));
        }
        
    }

    private void OpenBook()
    {
        controller.m_MouseLook.SetCursorLock(false);
        state = BookState.Opened;
        bookCanvas.SetActive(true);
        //player movement speed = 0
        controller.m_WalkSpeed = 0;
        controller.m_RunSpeed = 0;
        //mouse sensitivity = 0
        controller.m_MouseLook.XSensitivity = 0;
        controller.m_MouseLook.YSensitivity = 0;
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            InteractCanvas.SetActive(true);
            InteractCanvas.GetComponentInChildren<Text>().text = "Press E to interact";

            // canClose stays false for one second after opening, so the single E press seen here
            // and in Update cannot open and close the book in the same frame; once the book is
            // open, the set flag also stops E from reopening it.
            if (Input.GetKeyDown(KeyCode.E) && !canClose)
            {
                OpenBook();
                StartCoroutine(canCloseBook());
            }
            

        }
    }

    IEnumerator canCloseBook()
    {
        yield return new WaitForSeconds(1);
        canClose = true;
    }

    /// <summary>
    /// There is no tag check here, so any collider leaving the trigger hides the prompt and
    /// restores its original text.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        InteractCanvas.SetActive(false);
        InteractCanvas.GetComponentInChildren<Text>().text = InteractOriginalText;
    }

    public void TurnPageRight()
    {
        audio.pitch = Random.Range(0.8f, 1.2f);
        audio.PlayOneShot(PageTurnSounds[Random.Range(0, PageTurnSounds.Length)]);
        
        pageNumber += 1;
    }

    public void TurnPageLeft()
    {
        audio.pitch = Random.Range(0.8f, 1.2f);
        audio.PlayOneShot(PageTurnSounds[Random.Range(0, PageTurnSounds.Length)]);

        
        pageNumber -= 1;
    }
}
