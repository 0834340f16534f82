/*
 * Ends the dream when the player enters the trigger. It shows the fade-to-white canvas, sets
 * Dream_Completed on the save manager and saves. Three seconds later it loads level 1 through
 * HouseSceneChanger.
 */
using UnityEngine;

public class LeaveDream : MonoBehaviour
{
    #region Variables
    public SpiritManagmentSystem spiritManagment;
    private HouseSceneChanger SceneChanger;
    private GameObject fadeToWhiteCanvas;
    [SerializeField]
    private bool once;

    private void Start()
    {
        spiritManagment = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        SceneChanger = GameObject.FindGameObjectWithTag("SceneChanger").GetComponent<HouseSceneChanger>();
        // The fade canvas is the first child of the object tagged FadeToWhite.
        fadeToWhiteCanvas = GameObject.FindGameObjectWithTag("FadeToWhite").transform.GetChild(0).gameObject;
    }
    #endregion

    private void OnTriggerEnter(Collider other)
    {
        if (!once && other.CompareTag("Player"))
        {
            fadeToWhiteCanvas.SetActive(true);
            GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>().Dream_Completed = true;
            GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>().SavePlayer();
            StartCoroutine(ReturnToHouse());
            // Stops repeat entries during the three-second wait from saving or loading again.
            once = true;
        }
    }

    private System.Collections.IEnumerator ReturnToHouse()
    {
        yield return new WaitForSeconds(3);
        StartCoroutine(SceneChanger.LoadLevel(1));
    }
}
