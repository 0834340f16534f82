/*
 * Pause menu that keeps a single instance alive across scene loads. Each scene load finds the
 * scene changer, the player's controller and, in the player's house, the spirit book, by tag.
 * Outside the main menu, and while the book is not open, Escape toggles menuOpen each frame. That
 * flag freezes or restores the player's controls and shows or hides the child canvas. Yes loads
 * scene index 0 through the scene changer, and No closes the menu.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using UnityEngine.SceneManagement;

public class PauseController : MonoBehaviour
{
    [SerializeField]
    private GameObject player;
    [SerializeField]
    private FirstPersonController controller;
    HouseSceneChanger SceneChanger;
    /// <summary>
    /// Static, so every instance shares it: the first instance to start keeps itself alive, and any
    /// later instance destroys itself.
    /// </summary>
    private static bool created = false;
    public bool menuOpen = false;
    [SerializeField]
    private GameObject canvas;
    [SerializeField]
    private BookOfSpiritsManager book;

    void Awake()
    {
     
    }
    private void Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
        else
        {
            // The duplicate removes the subscription it just added, so only the surviving instance
            // handles scene loads.
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Destroy(this.gameObject);
        }

        // The menu canvas must be the first child of this object.
        canvas = transform.GetChild(0).gameObject;
        SceneChanger = GameObject.FindGameObjectWithTag("SceneChanger").GetComponent<HouseSceneChanger>();
    }
    private void OnSceneLoaded(Scene aScene, LoadSceneMode aMode)
    {
        string ActiveSceneName = SceneManager.GetActiveScene().name;

        SceneChanger = GameObject.FindGameObjectWithTag("SceneChanger").GetComponent<HouseSceneChanger>();
        if (ActiveSceneName == "PlayersHouse")
        {
            book = GameObject.FindGameObjectWithTag("Book").GetComponent<BookOfSpiritsManager>();
        }

        // The main menu has no player, so the method returns before searching for the Player tag.
        if (ActiveSceneName == "MainMenu")
        {
            return;
        }
        player = GameObject.FindGameObjectWithTag("Player");
        controller = player.GetComponentInChildren<FirstPersonController>();

    }
    public void ButtonNo()
    {
        UnlockPlayerMovement();
        menuOpen = false;


    }

    public void ButtonYes()
    {
        StartCoroutine(SceneChanger.LoadLevel(0));
        menuOpen = false;


    }

    void Update()
    {
        Scene currentScene = SceneManager.GetActiveScene();
        string sceneName = currentScene.name;

        if(sceneName ==   "MainMenu")
        {
            return;
        }

        // While the book is open in the player's house, Escape is ignored.
        if (sceneName == "PlayersHouse")
        {
            if (book.state == BookOfSpiritsManager.BookState.Opened)
            {
                return;
            }
        }

        // Press Escape for the pause menu
        if (Input.GetKeyDown(KeyCode.Escape) && menuOpen == false)
        {
            Debug.Log("Menu Open");
            LockPlayerMovement();
            menuOpen = true;

        }
        else if (Input.GetKeyDown(KeyCode.Escape) && menuOpen == true)
        {
            menuOpen = false;
            UnlockPlayerMovement();

        }

        // Canvas visibility follows menuOpen every frame, so the button handlers only need to
        // change the flag.
        if (menuOpen == true)
        {
            canvas.SetActive(true);
        }

        if (menuOpen == false)
        {
            canvas.SetActive(false);
        }

    }


    /// <summary>
    /// Freezes the player by releasing the cursor lock and zeroing both speeds and both look
    /// sensitivities. UnlockPlayerMovement restores them to the fixed values 5 and 2.
    /// </summary>
    public void LockPlayerMovement()
    {
        controller.m_MouseLook.SetCursorLock(false);
        controller.m_WalkSpeed = 0f;
        controller.m_RunSpeed = 0f;
        controller.m_MouseLook.XSensitivity = 0;
        controller.m_MouseLook.YSensitivity = 0;
    }

    public void UnlockPlayerMovement()
    {

            controller.m_MouseLook.SetCursorLock(true);
            controller.m_WalkSpeed = 5f;
            controller.m_RunSpeed = 5f;
            controller.m_MouseLook.XSensitivity = 2;
            controller.m_MouseLook.YSensitivity = 2;
          

    }



}
