/*
 * Runs a developer console that stays alive across scene loads, opened and closed with F2. While
 * it is open, Update shows the canvas, focuses the input field and freezes the first-person
 * controller every frame. Pressing Return passes the typed line to ProcessTerminalInput, which
 * matches the first word against fixed commands. These commands delete a save slot, change walk
 * speed or time scale, load a scene by build index, or force story progress and write it to a
 * slot. Only the first instance survives, through the static created flag. OnSceneLoaded re-finds
 * the scene changer, the spirit and save managers and, outside the main menu, the player, so those
 * references follow the current scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Characters.FirstPerson;

public class Console : MonoBehaviour
{
    /// <summary>
    /// Update turns this canvas on again every frame while consoleActive is true, so hiding it
    /// elsewhere only holds once the flag is cleared.
    /// </summary>
    public GameObject consoleCanvas;
    /// <summary>
    /// Set by the first F2 press and cleared by the second F2 press or by any recognized command;
    /// everything Update does depends on it.
    /// </summary>
    public bool consoleActive = false;
    /// <summary>
    /// Start replaces any value set in the inspector with the first InputField found under
    /// consoleCanvas.
    /// </summary>
    public InputField inputBox;
    /// <summary>
    /// Static, so it is shared by every Console instance and marks that one has already been kept;
    /// nothing here resets it.
    /// </summary>
    static bool created = false;
    /// <summary>
    /// Assigned only in OnSceneLoaded; the LoadMenu, LoadTown and LoadHome commands start their
    /// coroutine from it.
    /// </summary>
    public HouseSceneChanger SceneChanger { get; private set; }
    /// <summary>
    /// Left unassigned here while the main menu is active; every lock and unlock call is guarded by
    /// a null check on it.
    /// </summary>
    public GameObject player;
    FirstPersonController controller;
    /// <summary>
    /// Holds the words of the last submitted line; only the first entry is read.
    /// </summary>
    public string[] strArray;
    /// <summary>
    /// Walk and run speed that UnlockPlayerMovement writes back: 5 at start and after SpeedDefault,
    /// 20 after Speed20.
    /// </summary>
    private float defaultSpeed;
    /// <summary>
    /// Looked up once in Start and not refreshed in OnSceneLoaded, unlike the spirit and save
    /// managers.
    /// </summary>
    TextMessageManager messageManager;
    public SpiritManagmentSystem spiritManagment;
    public SaveInformation save;

    AudioSource audio;

    void Awake()
    {
        // Subscribed in Awake so the first scene's load event is also caught. A duplicate that is
        // destroyed in Start unsubscribes there.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    // Use this for initialization
    void Start()
    {
        // Played on every recognized command as audible confirmation.
        audio = GetComponent<AudioSource>();

        // Each tag lookup expects an object with that tag in the scene where this console starts;
        // FindGameObjectWithTag returns null otherwise and the GetComponent call would throw.
        spiritManagment = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        save = GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>();
        // Same value that SpeedDefault restores.
        defaultSpeed = 5.0F;
        messageManager = GameObject.FindGameObjectWithTag("TextMessageController").GetComponent<TextMessageManager>();
        inputBox = consoleCanvas.GetComponentInChildren<InputField>();
        // The first console to reach Start is marked persistent; any later copy unsubscribes from
        // scene loads and removes itself, so exactly one console answers F2.
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
        else
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Runs after every scene load for the persistent console. The lookups below require
    /// SceneChanger, SpiritManager and SaveManager tagged objects in each loaded scene, the main
    /// menu included.
    /// </summary>
    void OnSceneLoaded(Scene aScene, LoadSceneMode aMode)
    {
        SceneChanger = GameObject.FindGameObjectWithTag("SceneChanger").GetComponent<HouseSceneChanger>();
        spiritManagment = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        save = GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>();
        //This if statement checks to see if the scene is the main menu
        if (SceneManager.GetActiveScene().name != "MainMenu")
        {

            // The menu test reads the active scene's name rather than aScene. In the menu, player
            // keeps its old reference; if the load destroyed that object, Unity's null comparison
            // treats it as null, so the guarded lock and unlock calls are skipped.
            player = GameObject.FindGameObjectWithTag("Player");
            // GetComponentInChildren also checks the player object itself before its children.
            controller = player.GetComponentInChildren<FirstPersonController>();
        }
    }
    // Update is called once per frame
    void Update()
    {
        // The else-if keeps a single F2 press from both opening and closing. Opening only sets the
        // flag and focuses the field; the block further down shows the canvas in the same frame.
        if (Input.GetKeyDown(KeyCode.F2) && consoleActive == false)
        {
            consoleActive = true;
            inputBox.ActivateInputField();
        }
        else if (Input.GetKeyDown(KeyCode.F2) && consoleActive == true)
        {
            // Closing hides the canvas and restores movement at once, because the per-frame block
            // below stops running once the flag is false.
            consoleActive = false;
            consoleCanvas.SetActive(false);

            if (player != null)
            {
                UnlockPlayerMovement();
            }
        }
        // Handled before the per-frame block. A command that closes the console clears the flag
        // first, so the canvas is not shown again in that frame.
        if (consoleActive == true && Input.GetKeyDown(KeyCode.Return))
        {
            ProcessTerminalInput();
        }
        // Re-applied every frame: the canvas, the input focus and zero speeds win over anything
        // else that changes them while the console is open.
        if (consoleActive == true)
        {
            consoleCanvas.SetActive(true);
            inputBox.Select();
            if (player != null)
            {
                LockPlayerMovement();
            }
        }
    }

    /// <summary>
    /// Splits on single spaces and switches on the first word, case-sensitively. The field is
    /// cleared before matching, so an unknown word just empties the box. An empty line splits to
    /// one empty string, matches no case and leaves the console open.
    /// </summary>
    public void ProcessTerminalInput()
    {
        //Splitting the String into seperate words
        strArray = inputBox.text.Split(' ');
        //Arguement is the first word in the text feild, most functions need one word to work
        string arguement = strArray[0];

        //This is just to reset all components in the text feild to default.
        inputBox.text = "";

        switch (arguement)
        {

            // The suffixes 1 to 3 map to save slots 0 to 2. The freed-spirit count is also zeroed
            // on the in-memory spirit manager.
            case "DeleteSave1":
                SaveSystem.DeleteData(0);
                consoleActive = false;
                consoleCanvas.SetActive(false);
                spiritManagment.numberOfFreedSpirits = 0;
                audio.Play();
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            case "DeleteSave2":
                SaveSystem.DeleteData(1);
                consoleActive = false;
                consoleCanvas.SetActive(false);
                spiritManagment.numberOfFreedSpirits = 0;
                audio.Play();
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            case "DeleteSave3":
                SaveSystem.DeleteData(2);
                consoleActive = false;
                consoleCanvas.SetActive(false);
                spiritManagment.numberOfFreedSpirits = 0;
                audio.Play();
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            // Only changes defaultSpeed; the new speed reaches the controller through
            // UnlockPlayerMovement below, which sets walk and run speed to 20. With no player it
            // is stored and applied at the next unlock.
            case "Speed20":
                defaultSpeed = 20.0F;
                Debug.Log("Setting Speed to: " + defaultSpeed);
                consoleActive = false;
                consoleCanvas.SetActive(false);
                audio.Play();
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            // Writes the walk speed to the controller directly; the unlock below then sets both
            // walk and run speed to 5.
            case "SpeedDefault":
                defaultSpeed = 5.0F;
                Debug.Log("Setting Speed to: " + defaultSpeed);

                controller.m_WalkSpeed = defaultSpeed;
                consoleActive = false;
                audio.Play();
                consoleCanvas.SetActive(false);
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            // Marks spirits 0 and 1 complete, sets the freed count to 2, the first twins
            // conversation and the spirit-book flag. It then saves to slot 0 and reassigns slot
            // 0's data; the variants ending in 2 and 3 do the same for slots 1 and 2.
            case "ForceState_Second_Cutscene1":
                spiritManagment.Spirits[0].IsCompleted = true;
                spiritManagment.Spirits[1].IsCompleted = true;
                spiritManagment.numberOfFreedSpirits = 2;
                spiritManagment.Twins_Complete_Conversations[0] = true;
                save.Has_Read_Spirit_Book_Once = true;
                Debug.Log("Second Cutscene State Forced");
                consoleActive = false;
                consoleCanvas.SetActive(false);
                audio.Play();
                save.ConsoleSavePlayer(0);
                save.AssignAllLoadedData(0);
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            case "ForceState_Second_Cutscene2":
                spiritManagment.Spirits[0].IsCompleted = true;
                spiritManagment.Spirits[1].IsCompleted = true;
                spiritManagment.numberOfFreedSpirits = 2;
                spiritManagment.Twins_Complete_Conversations[0] = true;
                save.Has_Read_Spirit_Book_Once = true;
                Debug.Log("Second Cutscene State Forced");
                consoleActive = false;
                consoleCanvas.SetActive(false);
                audio.Play();
                save.ConsoleSavePlayer(1);
                save.AssignAllLoadedData(1);
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            case "ForceState_Second_Cutscene3":
                spiritManagment.Spirits[0].IsCompleted = true;
                spiritManagment.Spirits[1].IsCompleted = true;
                spiritManagment.numberOfFreedSpirits = 2;
                spiritManagment.Twins_Complete_Conversations[0] = true;
                save.Has_Read_Spirit_Book_Once = true;
                Debug.Log("Second Cutscene State Forced");
                consoleActive = false;
                consoleCanvas.SetActive(false);
                audio.Play();
                save.ConsoleSavePlayer(2);
                save.AssignAllLoadedData(2);
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            // Build indices 0, 1 and 2 for menu, home and town. The coroutine runs on this
            // console, which persists across loads, not on the scene changer.
            case "LoadMenu":
                StartCoroutine(SceneChanger.LoadLevel(0));
                consoleActive = false;
                audio.Play();
                consoleCanvas.SetActive(false);
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            case "LoadTown":
                StartCoroutine(SceneChanger.LoadLevel(2));
                consoleActive = false;
                audio.Play();
                consoleCanvas.SetActive(false);

                if (player != null)
                {
                    UnlockPlayerMovement();
                }

                break;

            case "LoadHome":
                StartCoroutine(SceneChanger.LoadLevel(1));
                consoleActive = false;
                audio.Play();
                consoleCanvas.SetActive(false);
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            // Adds spirits 2 to 4, the second twins conversation and story message 8 to the Second
            // Cutscene state. Spirits 2 and 3 complete with Dream_Completed unset matches
            // MainMenuController.LoadGame's test for opening scene 3.
            case "ForceState_Dream1":
                spiritManagment.Spirits[0].IsCompleted = true;
                spiritManagment.Spirits[1].IsCompleted = true;
                spiritManagment.Twins_Complete_Conversations[0] = true;
                save.Has_Read_Spirit_Book_Once = true;
                spiritManagment.Spirits[2].IsCompleted = true;
                spiritManagment.Spirits[3].IsCompleted = true;
                spiritManagment.Spirits[4].IsCompleted = true;
                spiritManagment.numberOfFreedSpirits = 4;
                spiritManagment.Twins_Complete_Conversations[1] = true;
                messageManager.StoryTextMessages[8].Recieved = true;
                save.ConsoleSavePlayer(0);
                save.AssignAllLoadedData(0);
                Debug.Log("Dream State Forced");
                consoleActive = false;

                consoleCanvas.SetActive(false);
                audio.Play();
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            case "ForceState_Dream2":
                spiritManagment.Spirits[0].IsCompleted = true;
                spiritManagment.Spirits[1].IsCompleted = true;
                spiritManagment.Twins_Complete_Conversations[0] = true;
                save.Has_Read_Spirit_Book_Once = true;
                spiritManagment.Spirits[2].IsCompleted = true;
                spiritManagment.Spirits[3].IsCompleted = true;
                spiritManagment.Spirits[4].IsCompleted = true;
                spiritManagment.numberOfFreedSpirits = 4;
                spiritManagment.Twins_Complete_Conversations[1] = true;
                messageManager.StoryTextMessages[8].Recieved = true;
                save.ConsoleSavePlayer(1);
                save.AssignAllLoadedData(1);
                Debug.Log("Dream State Forced");
                consoleActive = false;

                consoleCanvas.SetActive(false);
                audio.Play();
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            case "ForceState_Dream3":
                spiritManagment.Spirits[0].IsCompleted = true;
                spiritManagment.Spirits[1].IsCompleted = true;
                spiritManagment.Twins_Complete_Conversations[0] = true;
                save.Has_Read_Spirit_Book_Once = true;
                spiritManagment.Spirits[2].IsCompleted = true;
                spiritManagment.Spirits[3].IsCompleted = true;
                spiritManagment.Spirits[4].IsCompleted = true;
                spiritManagment.numberOfFreedSpirits = 4;
                spiritManagment.Twins_Complete_Conversations[1] = true;
                messageManager.StoryTextMessages[8].Recieved = true;
                save.ConsoleSavePlayer(2);
                save.AssignAllLoadedData(2);
                Debug.Log("Dream State Forced");
                consoleActive = false;

                consoleCanvas.SetActive(false);
                audio.Play();
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            // Also marks spirit 5, the third twins conversation and Dream_Completed. With
            // Dream_Completed true, LoadGame's scene-3 test fails and it opens scene 1.
            case "ForceState_Chaser1":
                spiritManagment.Spirits[0].IsCompleted = true;
                spiritManagment.Spirits[1].IsCompleted = true;
                spiritManagment.Twins_Complete_Conversations[0] = true;
                save.Has_Read_Spirit_Book_Once = true;
                spiritManagment.Spirits[2].IsCompleted = true;
                spiritManagment.Spirits[3].IsCompleted = true;
                spiritManagment.Spirits[4].IsCompleted = true;
                spiritManagment.Spirits[5].IsCompleted = true;
                spiritManagment.numberOfFreedSpirits = 5;
                spiritManagment.Twins_Complete_Conversations[1] = true;
                spiritManagment.Twins_Complete_Conversations[2] = true;
                save.Dream_Completed = true;
                messageManager.StoryTextMessages[8].Recieved = true;
                save.ConsoleSavePlayer(0);
                save.AssignAllLoadedData(0);
                Debug.Log("Chaser State Forced");
                consoleActive = false;

                consoleCanvas.SetActive(false);
                audio.Play();
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            case "ForceState_Chaser2":
                spiritManagment.Spirits[0].IsCompleted = true;
                spiritManagment.Spirits[1].IsCompleted = true;
                spiritManagment.Twins_Complete_Conversations[0] = true;
                save.Has_Read_Spirit_Book_Once = true;
                spiritManagment.Spirits[2].IsCompleted = true;
                spiritManagment.Spirits[3].IsCompleted = true;
                spiritManagment.Spirits[4].IsCompleted = true;
                spiritManagment.Spirits[5].IsCompleted = true;
                spiritManagment.numberOfFreedSpirits = 5;
                spiritManagment.Twins_Complete_Conversations[1] = true;
                spiritManagment.Twins_Complete_Conversations[2] = true;
                save.Dream_Completed = true;
                messageManager.StoryTextMessages[8].Recieved = true;
                save.ConsoleSavePlayer(1);
                save.AssignAllLoadedData(1);
                Debug.Log("Chaser State Forced");
                consoleActive = false;

                consoleCanvas.SetActive(false);
                audio.Play();
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            case "ForceState_Chaser3":
                spiritManagment.Spirits[0].IsCompleted = true;
                spiritManagment.Spirits[1].IsCompleted = true;
                spiritManagment.Twins_Complete_Conversations[0] = true;
                save.Has_Read_Spirit_Book_Once = true;
                spiritManagment.Spirits[2].IsCompleted = true;
                spiritManagment.Spirits[3].IsCompleted = true;
                spiritManagment.Spirits[4].IsCompleted = true;
                spiritManagment.Spirits[5].IsCompleted = true;
                spiritManagment.numberOfFreedSpirits = 5;
                spiritManagment.Twins_Complete_Conversations[1] = true;
                spiritManagment.Twins_Complete_Conversations[2] = true;
                save.Dream_Completed = true;
                messageManager.StoryTextMessages[8].Recieved = true;
                save.ConsoleSavePlayer(2);
                save.AssignAllLoadedData(2);
                Debug.Log("Chaser State Forced");
                consoleActive = false;

                consoleCanvas.SetActive(false);
                audio.Play();
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            // Time.timeScale is global, so it also speeds up scaled timers such as WaitForSeconds
            // in other scripts until NormalTime sets it back to 1.
            case "DoubleTime":
                Time.timeScale = 2.0F;

                consoleActive = false;
                consoleCanvas.SetActive(false);
                audio.Play();
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            case "TripleTime":
                Time.timeScale = 3.0F;

                consoleActive = false;
                consoleCanvas.SetActive(false);
                audio.Play();
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            case "NormalTime":
                Time.timeScale = 1.0F;

                consoleActive = false;
                consoleCanvas.SetActive(false);
                audio.Play();
                if (player != null)
                {
                    UnlockPlayerMovement();
                }
                break;

            // Unrecognized words leave the console open with an empty field and no sound.
            default:
                break;

        }
    }

    /// <summary>
    /// Frees the cursor and zeroes both speeds and both look sensitivities. Called every frame
    /// while open; it leaves defaultSpeed alone so unlocking can restore it.
    /// </summary>
    public void LockPlayerMovement()
    {
        controller.m_MouseLook.SetCursorLock(false);
        controller.m_WalkSpeed = 0.0F;
        controller.m_RunSpeed = 0.0F;
        controller.m_MouseLook.XSensitivity = 0.0F;
        controller.m_MouseLook.YSensitivity = 0.0F;
    }

    /// <summary>
    /// Locks the cursor again and restores walk and run speed from defaultSpeed. Sensitivity is
    /// always set back to 2, whatever it was before locking.
    /// </summary>
    public void UnlockPlayerMovement()
    {
        controller.m_MouseLook.SetCursorLock(true);
        controller.m_WalkSpeed = defaultSpeed;
        controller.m_RunSpeed = defaultSpeed;
        controller.m_MouseLook.XSensitivity = 2.0F;
        controller.m_MouseLook.YSensitivity = 2.0F;
    }

}
