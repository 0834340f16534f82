/*
 * Keeps one persistent progress object across scenes and, on each load of the scene named Town,
 * rebuilds that scene from the Spirits list and Twins_Complete_Conversations. EnableSpirits walks
 * the story in stages: spirits 0 and 1, then 2 with the pair 3 and 4, then 5, then 6. Incomplete
 * spirits of a stage are enabled and usually instantiated; between stages a cutscene flag and
 * ShrineActive stay raised until the matching conversation flag is true. FindShrineLights then
 * recreates the per-spirit torches and matches the shrine lights to ShrineActive.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Spirits are identified by list position: the code indexes them as 0 to 7 and pairs entry i with
/// Shrine_Spirit_Complete_Lights[i].
/// </summary>
[Serializable]
public class SpiritEnabler
{
    public string SpiritName;
    public GameObject Spirit;
    public bool IsEnabled;
    public bool IsCompleted;
    public GameObject SpiritTorch;
}
public class SpiritManagmentSystem : MonoBehaviour
{
    public List<GameObject> Shrine_Torch_Lights = new List<GameObject>();

    public List<GameObject> Shrine_Spirit_Complete_Lights = new List<GameObject>();

    public List<SpiritEnabler> Spirits = new List<SpiritEnabler>();


    public bool FirstCutsceneEnabled;
    public bool SecondCutsceneEnabled;
    public bool ThirdCutsceneEnabled;
    public bool FourthCutsceneEnabled;
    public bool FinalCustscneEnabled;

    public bool[] Twins_Complete_Conversations;


    /// <summary>
    /// EnableSpirits clears it through DeactivateCutsceneAndShrineTriggers; the grave and smoke
    /// scripts start their story dialogues only while it is false.
    /// </summary>
    public bool ShrineActive = true;

    //Keeps a single instance alive across scenes
    static bool created;

    private Scene m_scene;
    string sceneName;

    public int numberOfFreedSpirits = 0;

    void Awake()
    {
        m_scene = SceneManager.GetActiveScene();
        sceneName = m_scene.name;

        // created is static, so it outlives scene changes: the first instance marks itself
        // persistent and any later copy destroys its own GameObject.
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }

        else
        {
            Destroy(this.gameObject);
        }

    }

    private void OnSceneLoaded(Scene aScene, LoadSceneMode aMode)
    {
        m_scene = SceneManager.GetActiveScene();
        sceneName = m_scene.name;

        Debug.Log("Scene Load Spirit System");

        // Other scene names only refresh the stored name.
        if (sceneName == "Town")
        {
            EnableSpirits();

            // EnableSpirits already ends with FindShrineLights, so a Town load runs it twice; each
            // run clears both lists and instantiates a new set of torches.
            FindShrineLights();
        }


    }

    void Start()
    {

        SceneManager.sceneLoaded += OnSceneLoaded;

    }

    void FindShrineLights()
    {
        GameObject[] foundLights = GameObject.FindGameObjectsWithTag("ShrineLight");

        Shrine_Spirit_Complete_Lights.Clear();
        Shrine_Torch_Lights.Clear();

        foreach (var spirit in Spirits)
        {
            // One copy per Spirits entry in list order, so ActivateSpiritCompleteTorches can match
            // torches to spirits by index.
            GameObject tempTorch = Instantiate(spirit.SpiritTorch);
            Shrine_Spirit_Complete_Lights.Add(tempTorch);
        }

        foreach (var light in foundLights)
        {
            Shrine_Torch_Lights.Add(light);
        }
        ActivateShrineTorches();
        ActivateSpiritCompleteTorches();
    }

    void ActivateShrineTorches()
    {
        // Each ShrineLight's first child is switched on or off to match ShrineActive.
        if (ShrineActive)
        {
            foreach (var light in Shrine_Torch_Lights)
            {
                light.transform.GetChild(0).gameObject.SetActive(true);
            }
        }
        if (!ShrineActive)
        {
            foreach (var light in Shrine_Torch_Lights)
            {
                light.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    void ActivateSpiritCompleteTorches()
    {
        for (int i = 0; i < Spirits.Count; i++)
        {
            // Only switches torches on; a copy for an incomplete spirit keeps its prefab's state.
            if (Spirits[i].IsCompleted)
            {
                Shrine_Spirit_Complete_Lights[i].transform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    //This is where each cutscene is triggered
    void EnableSpirits()
    {
        // Defaults: shrine active and first cutscene armed; each stage below keeps these or clears
        // them through DeactivateCutsceneAndShrineTriggers.
        ShrineActive = true;
        FirstCutsceneEnabled = true;
        FinalCustscneEnabled = false;

        // Example: on a new game with nothing completed and Twins_Complete_Conversations[0] false,
        // spirits 0 and 1 are spawned, FirstCutsceneEnabled and ShrineActive stay true and
        // Spirits[7] is spawned too; once that flag is true the shrine goes inactive and
        // Spirits[7] is not spawned. Spirits needs at least eight entries and
        // Twins_Complete_Conversations four.
        if (!CheckSpiritComplete(Spirits[0]))
        {
            Spirits[0].IsEnabled = true;
            Instantiate(Spirits[0].Spirit);

            if (Twins_Complete_Conversations[0] == true)
            {
                DeactivateCutsceneAndShrineTriggers();
            }
        }
        else if (CheckSpiritComplete(Spirits[0]))
        {
            Spirits[0].IsEnabled = false;
        }

        if (!CheckSpiritComplete(Spirits[1]))
        {
            Spirits[1].IsEnabled = true;
            Instantiate(Spirits[1].Spirit);
            if (Twins_Complete_Conversations[0] == true)
            {
                DeactivateCutsceneAndShrineTriggers();
            }
        }
        else if (CheckSpiritComplete(Spirits[1]))
        {
            Spirits[1].IsEnabled = false;
        }

        // Both first spirits done but conversation 1 not yet held: only the second cutscene is
        // armed and nothing new is spawned.
        if (CheckSpiritComplete(Spirits[0]) && CheckSpiritComplete(Spirits[1]) && !Twins_Complete_Conversations[1])
        {

            SecondCutsceneEnabled = true;

            FirstCutsceneEnabled = false;
            ThirdCutsceneEnabled = false;
            FourthCutsceneEnabled = false;
            FinalCustscneEnabled = false;

            ShrineActive = true;

        }

        if (CheckSpiritComplete(Spirits[0]) && CheckSpiritComplete(Spirits[1]) && Twins_Complete_Conversations[1])
        {


            if (!CheckSpiritComplete(Spirits[2]))
            {
                Spirits[2].IsEnabled = true;
                Instantiate(Spirits[2].Spirit);
                DeactivateCutsceneAndShrineTriggers();
            }
            else if (CheckSpiritComplete(Spirits[2]))
            {
                Spirits[2].IsEnabled = false;
            }

            // Spirits 3 and 4 go as a pair: both incomplete spawns both, both complete disables
            // both, and one of each leaves them unchanged.
            if (!CheckSpiritComplete(Spirits[3]) && !CheckSpiritComplete(Spirits[4]))
            {
                Debug.Log("Enabling Wolves");

                Spirits[3].IsEnabled = true;
                Spirits[4].IsEnabled = true;
                Instantiate(Spirits[3].Spirit);
                Instantiate(Spirits[4].Spirit);

                Debug.Log("Wolves Enabled");
                DeactivateCutsceneAndShrineTriggers();
            }
            else if (CheckSpiritComplete(Spirits[3]) && CheckSpiritComplete(Spirits[4]))
            {
                Spirits[3].IsEnabled = false;
                Spirits[4].IsEnabled = false;
            }
        }

        if (CheckSpiritComplete(Spirits[2]) && CheckSpiritComplete(Spirits[3]) && CheckSpiritComplete(Spirits[4]) && !Twins_Complete_Conversations[2])
        {
            ThirdCutsceneEnabled = true;

            FirstCutsceneEnabled = false;
            SecondCutsceneEnabled = false;
            FourthCutsceneEnabled = false;
            FinalCustscneEnabled = false;

            ShrineActive = true;
        }
        if (CheckSpiritComplete(Spirits[2]) && CheckSpiritComplete(Spirits[3]) && CheckSpiritComplete(Spirits[4]) && Twins_Complete_Conversations[2])
        {
            if (!CheckSpiritComplete(Spirits[5]))
            {
                Spirits[5].IsEnabled = true;
                Instantiate(Spirits[5].Spirit);
                DeactivateCutsceneAndShrineTriggers();
            }
            else if (CheckSpiritComplete(Spirits[5]))
            {
                Spirits[5].IsEnabled = false;
            }

        }

        if (CheckSpiritComplete(Spirits[5]) && !Twins_Complete_Conversations[3])
        {
            FourthCutsceneEnabled = true;

            FirstCutsceneEnabled = false;
            SecondCutsceneEnabled = false;
            ThirdCutsceneEnabled = false;
            FinalCustscneEnabled = false;

            ShrineActive = true;
        }

        if (CheckSpiritComplete(Spirits[5]) && Twins_Complete_Conversations[3])
        {
            // Spirits[6] is only enabled here, not instantiated.
            if (!Spirits[6].IsCompleted)
            {
                Spirits[6].IsEnabled = true;
                DeactivateCutsceneAndShrineTriggers();
            }
            else if (CheckSpiritComplete(Spirits[6]))
            {
                Spirits[6].IsEnabled = false;
            }

        }

        // Checks Spirits[6] alone, so its completion arms the final cutscene whatever the other
        // flags say.
        if (CheckSpiritComplete(Spirits[6]))
        {
            Debug.Log("Final cutscne");
            FinalCustscneEnabled = true;

            FirstCutsceneEnabled = false;
            SecondCutsceneEnabled = false;
            ThirdCutsceneEnabled = false;
            FourthCutsceneEnabled = false;

            ShrineActive = true;
        }
        // DeactivateCutsceneAndShrineTriggers leaves FinalCustscneEnabled alone, and no
        // deactivation follows the final check, so once Spirits[6] is completed the shrine stays
        // active.
        if (FirstCutsceneEnabled || SecondCutsceneEnabled || ThirdCutsceneEnabled || FourthCutsceneEnabled || FinalCustscneEnabled)
        {
            ShrineActive = true;
        }

        //Spawn the demon while the shrine is active
        if (ShrineActive)
        {
            // Instantiated anew on every Town load while the shrine is active.
            Instantiate(Spirits[7].Spirit);
        }

        FindShrineLights();
    }


    //Funtion returns bool if spirit has been completed before
    public bool CheckSpiritComplete(SpiritEnabler spirit)
    {
        if (spirit.IsCompleted)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool CheckSpiritEnabled(SpiritEnabler spirit)
    {
        if (spirit.IsEnabled)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void DeactivateCutsceneAndShrineTriggers()
    {
        FirstCutsceneEnabled = false;
        SecondCutsceneEnabled = false;
        ThirdCutsceneEnabled = false;
        FourthCutsceneEnabled = false;

        ShrineActive = false;

    }

}
