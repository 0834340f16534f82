/*
 * Drives the main menu. The camera glides toward one of three anchor transforms chosen by
 * MenuState, and canvases appear after fixed delays. The three load buttons stay matched to
 * existing save slots, and scenes load behind a progress slider. Loading a slot reads its data and
 * picks scene 3 or 1. A new slot is deleted and reset, then an intro animation plays for 11
 * seconds before scene 1 loads. The jumpscare toggle is written to PlayerPrefs every fixed step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{

    /// <summary>
    /// FixedUpdate moves the camera toward the anchor for the current state.
    /// </summary>
    public enum MenuState { Main, Options, Load, };
    public MenuState state = MenuState.Main;

    public Transform CameraStartPos;
    public GameObject CameraOptionsPos;

    public GameObject CameraLoadPos;

    GameObject MainCamera;

    public GameObject OptionsCanvas;
    public GameObject MainCanvas;

    public SaveInformation savefile;

    public Slider loadSlider;

    public GameObject loadingCanvas;

    public Toggle jumpScareToggle;

    public GameObject newGameAnimation;

    //Load Previous File Canvas and Delete File Canvas
    public GameObject loadFileCanvas;
    /// <summary>
    /// Needs at least three entries; entry i is the load button for save slot i.
    /// </summary>
    public GameObject[] loadFileButtons;

    void Awake()
    {
        Cursor.lockState = CursorLockMode.None;
        savefile = GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>();
        MainCamera = Camera.main.gameObject;

        StartCoroutine(checkSaves());

        // PlayerPrefs.GetInt returns 0 for a missing key, so jumpscares start off until the toggle
        // is saved once.
        if (PlayerPrefs.GetInt("JumpScareEnabled") >= 1)
        {
            jumpScareToggle.isOn = true;
        }
        else
        {
            jumpScareToggle.isOn = false;
        }

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

    }

    /// <summary>
    /// Shows or hides each slot's button, waits 2 seconds and starts a fresh copy of itself, so the
    /// buttons keep tracking saves for as long as this object lives. The wait uses scaled time, so
    /// under a 3x time scale it lasts about 0.67 real seconds.
    /// </summary>
    IEnumerator checkSaves()
    {
        for (int i = 0; i < 3; i++)
        {
            if (SaveSystem.FileExists(i))
            {
                loadFileButtons[i].SetActive(true);
            }
            else
            {
                loadFileButtons[i].SetActive(false);
            }
        }
        yield return new WaitForSeconds(2.0F);
        StartCoroutine(checkSaves());
    }

    /// <summary>
    /// Time.deltaTime inside FixedUpdate is the fixed step. At the default 0.02 s step the camera
    /// moves 0.2 units per step toward the options anchor and turns only 0.1 degrees.
    /// </summary>
    void FixedUpdate()
    {
        if (state == MenuState.Options)
        {
            MainCamera.transform.position = Vector3.MoveTowards(MainCamera.transform.position, CameraOptionsPos.transform.position, 10f * Time.deltaTime);
            MainCamera.transform.rotation = Quaternion.RotateTowards(MainCamera.transform.rotation, CameraOptionsPos.transform.rotation, 5f * Time.deltaTime);
        }
        if (state == MenuState.Main)
        {
            MainCamera.transform.position = Vector3.MoveTowards(MainCamera.transform.position, CameraStartPos.transform.position, 10f * Time.deltaTime);
            MainCamera.transform.rotation = Quaternion.RotateTowards(MainCamera.transform.rotation, CameraStartPos.transform.rotation, 11f * Time.deltaTime);
        }
        if (state == MenuState.Load)
        {
            MainCamera.transform.position = Vector3.MoveTowards(MainCamera.transform.position, CameraLoadPos.transform.position, 13f * Time.deltaTime);
            MainCamera.transform.rotation = Quaternion.RotateTowards(MainCamera.transform.rotation, CameraLoadPos.transform.rotation, 12f * Time.deltaTime);
        }

        //Jumpscare toggle
        int jumpBoolInt = System.Convert.ToInt32(jumpScareToggle.isOn);

        // Saved every fixed step, so flipping the toggle is stored at once; DreamTextTrigger reads
        // it when it starts.
        PlayerPrefs.SetInt("JumpScareEnabled", jumpBoolInt);
    }

    public void ReturnToMenu()
    {
        // The other canvases are hidden immediately, and the main canvas returns after 4 seconds
        // while the camera travels back.
        state = MenuState.Main;
        StartCoroutine(SecondWait(4.0F, MainCanvas));
        OptionsCanvas.SetActive(false);
        loadFileCanvas.SetActive(false);
    }

    //Returns from the load file canvas to the main menu
    public void ReturnToMenuLoad()
    {
        // Same as ReturnToMenu, but with a 6 second delay before the main canvas returns.
        state = MenuState.Main;
        StartCoroutine(SecondWait(6.0F, MainCanvas));
        OptionsCanvas.SetActive(false);
        loadFileCanvas.SetActive(false);
    }

    //Opens the Load File Canvas
    public void OpenLoadFileCanvas()
    {
        // The main and options canvases hide at once; the load canvas shows after 6 seconds.
        state = MenuState.Load;
        MainCanvas.SetActive(false);
        StartCoroutine(SecondWait(6.0F, loadFileCanvas));
        OptionsCanvas.SetActive(false);
    }

    //For the delete button in each loadfile UI
    public void DeleteSave(int fileNumber)
    {
        // Each slot's delete button passes its own slot number, 0 to 2.
        SaveSystem.DeleteData(fileNumber);
    }

    //For the load Buttons in each Load File UI
    public void LoadFirstFile()
    {
        // Stores the chosen slot on the save manager before loading it; the second and third
        // buttons do the same for slots 1 and 2.
        savefile.saveFileNumber = 0;
        LoadGame(0);
    }
    public void LoadSecondFile()
    {
        savefile.saveFileNumber = 1;
        LoadGame(1);
    }
    public void LoadThirdFile()
    {
        savefile.saveFileNumber = 2;
        LoadGame(2);
    }


    //For  the New File Buttons in Each LoadFile UI
    public void NewFirstFile()
    {
        // Deletes the stored data for the slot and resets the in-memory values before the intro
        // starts, so nothing from the old save carries over.
        savefile.saveFileNumber = 0;
        SaveSystem.DeleteData(savefile.saveFileNumber);
        savefile.ResetValues();
        StartCoroutine(newGameLoad());
    }

    public void NewSecondFile()
    {
        savefile.saveFileNumber = 1;
        SaveSystem.DeleteData(savefile.saveFileNumber);
        savefile.ResetValues();
        StartCoroutine(newGameLoad());
    }

    public void NewThirdFile()
    {
        savefile.saveFileNumber = 2;
        SaveSystem.DeleteData(savefile.saveFileNumber);
        savefile.ResetValues();
        StartCoroutine(newGameLoad());
    }


    //Sends each file to loading
    public void LoadGame(int save)
    {
        // Slot data is assigned first because the scene choice below reads the resulting spirit
        // and dream flags.
        savefile.AssignAllLoadedData(save);
        //Enable 'loading' canvas from mainMenu and load the level
        loadingCanvas.SetActive(true);
        // Example: spirits 2 and 3 complete with the dream unfinished opens scene 3; any other
        // combination opens scene 1.
        if (savefile.spiritManagment.Spirits[2].IsCompleted == true
            && savefile.spiritManagment.Spirits[3].IsCompleted == true && savefile.Dream_Completed == false)
        {
            StartCoroutine(LoadLevel(3));
        }
        else
        {
            StartCoroutine(LoadLevel(1));
        }
    }

    public void Options()
    {
        StartCoroutine(SecondWait(4.0F, OptionsCanvas));
        MainCanvas.SetActive(false);
        state = MenuState.Options;

    }

    IEnumerator SecondWait(float time, GameObject enable)
    {
        yield return new WaitForSeconds(time);
        enable.SetActive(true);
    }

    IEnumerator newGameLoad()
        {
        // The first child of this object and the load canvas are hidden while the intro plays. The
        // 11 second wait is in scaled time before scene 1 loads.
        newGameAnimation.GetComponent<Animation>().Play();
        transform.GetChild(0).gameObject.SetActive(false);
        loadFileCanvas.SetActive(false);
        yield return new WaitForSeconds(11);
            StartCoroutine(LoadLevel(1));
        }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Async loads report progress up to 0.9 before activation, so dividing by 0.9 lets the slider
    /// reach full. For example, 0.45 shows as 0.5.
    /// </summary>
    public IEnumerator LoadLevel(int scene)
    {
        AsyncOperation load = SceneManager.LoadSceneAsync(scene);

        while (!load.isDone)
        {
            float progress = Mathf.Clamp01(load.progress / 0.9F);
            loadSlider.value = progress;
            yield return null;
        }

    }

}
