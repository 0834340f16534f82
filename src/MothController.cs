/*
 * Tracks the moth quest for the spirit at index 5. MothLight objects raise torchesEnabled, and
 * once the count reaches 4 while the spirit is enabled, this plays the completion dialogue. When
 * the dialogue manager reports that dialogue finished, the spirit is marked complete, the fade
 * canvas is shown, progress is saved once and level 1 loads after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MothController : MonoBehaviour
{
    public bool mothIsActive;
    private HouseSceneChanger SceneChanger;
    private GameObject blackCanvas;
    private SpiritManagmentSystem ManagmentSystem;

    public int torchesEnabled;
    public DialogueManager dialogue;
    public Dialogue completeText;
    bool savedOnce;
    bool once;
    // Start is called before the first frame update
    void Start()
    {
        SceneChanger = GameObject.FindGameObjectWithTag("SceneChanger").GetComponent<HouseSceneChanger>();
        dialogue = GameObject.FindGameObjectWithTag("DialogueManager").GetComponent<DialogueManager>();
        blackCanvas = GameObject.FindGameObjectWithTag("FadeToWhite").transform.GetChild(0).gameObject;
        ManagmentSystem = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (ManagmentSystem.CheckSpiritEnabled(ManagmentSystem.Spirits[5]))
        {
            mothIsActive = true;
            if (torchesEnabled >= 4)
            {
                // once keeps StartDialogue from being called again on every frame while the count
                // stays at 4 or more.
                if (!once)
                {
                    dialogue.StartDialogue(completeText);
                    once = true;
                }
                if (dialogue.isFinished)
                {
                    ManagmentSystem.Spirits[5].IsCompleted = true;
                    blackCanvas.SetActive(true);
                    // The completion block repeats every frame; savedOnce limits the increment,
                    // the save and the scene change to the first pass.
                    if (!savedOnce)
                    {
                        savedOnce = true;
                        ManagmentSystem.numberOfFreedSpirits++;
                        GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>().SavePlayer();
                        StartCoroutine(ReturnToHouse());
                    }
                }
            }
        }
    }
    private IEnumerator ReturnToHouse()
    {
        yield return new WaitForSeconds(3f);
        StartCoroutine(SceneChanger.LoadLevel(1));
    }
}
