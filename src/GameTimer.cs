/*
 * Counts scaled play time in a static field while timeStarted is set, so every instance shares the
 * same total. OnGUI draws that total as minutes and seconds at the top left.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameTimer : MonoBehaviour
{
    public static float timer;
    public bool timeStarted;
    private string sceneName;

    public SaveInformation save;

    void Update()
    {
        if(timeStarted)
            timer += Time.deltaTime;
    }

    private void Awake()
    {
    }

    void OnGUI()
    {
        int minutes = Mathf.FloorToInt(timer / 60F);
        // 125.7 seconds gives minutes 2 and seconds 5, which is drawn as "2:05".
        int seconds = Mathf.FloorToInt(timer - minutes * 60);
        string text = string.Format("{0:0}:{1:00}", minutes, seconds);

        GUI.Label (new Rect (10, 10, 250, 100), text);
    }

    void OnSceneLoaded(Scene aScene, LoadSceneMode aMode)
    {
        Scene scene = SceneManager.GetActiveScene();
        sceneName = scene.name;

        save = GetComponent<SaveInformation>();
    }

    private void Start()
    {
        Scene scene = SceneManager.GetActiveScene();
        sceneName = scene.name;
    }
}
