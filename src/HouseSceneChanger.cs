/*
 * A door that loads a scene by build index once the save shows the spirit book has been read.
 * While the player stands in the trigger, the prompt is shown. Pressing E sets UsedDoor, swaps to
 * the loading canvas and runs LoadLevel, and Loading stops further presses from starting a second
 * load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HouseSceneChanger : MonoBehaviour
{
    [Range(0, 5)]
    public int SceneToMoveTo;

    public GameObject DisplayCanvas;

    public GameObject LoadCanvas;

    public Slider loadSlider;

    private bool Loading;

    private SaveInformation saveFile;
    
    
    void Start()
    {
        saveFile = GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>();
        LoadCanvas.SetActive(false);
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (saveFile.Has_Read_Spirit_Book_Once)
            {
                DisplayCanvas.SetActive(true);
                
                if (Input.GetKeyDown(KeyCode.E) && !Loading)
                {
                    saveFile.UsedDoor = true;
                    Loading = true;
                    DisplayCanvas.SetActive(false);
                    LoadCanvas.SetActive(true);
                    StartCoroutine(LoadLevel(SceneToMoveTo));
                }
            }
            
        }
    }

    public IEnumerator LoadLevel(int scene)
    {
        AsyncOperation load = SceneManager.LoadSceneAsync(scene);

        while (!load.isDone)
        {
            // Unity's async progress stops at 0.9 until the scene activates, so dividing by 0.9
            // lets the slider reach full: 0.45 becomes 0.5 and 0.9 becomes 1.
            float progress = Mathf.Clamp01(load.progress / .9f);
            
            loadSlider.value = progress;
            
            yield return null;

        }
        
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            DisplayCanvas.SetActive(false);
        }
    }
}
