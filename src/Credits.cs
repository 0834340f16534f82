using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Credits screen. After 35 seconds a continue prompt appears and any key then returns to the menu.
/// </summary>
public class Credits : MonoBehaviour
{

    private bool creditsEnd = false;

    public GameObject continueText;

    // Use this for initialization
    void Start()
    {
        creditsEnd = false;
        StartCoroutine(CreditsWait());
    }

    IEnumerator CreditsWait()
    {
        //time till credits end
        yield return new WaitForSeconds(35);
        continueText.SetActive(true);
        creditsEnd = true;

    }

    // Update is called once per frame
    void Update()
    {
        // Input is ignored until the timer has ended, and again once the first press has started
        // the load of scene 0.
        if (Input.anyKeyDown && creditsEnd == true)
        {

            //If input pressed and the credits are over, change the scene to main menu
            SceneManager.LoadSceneAsync(0);
            creditsEnd = false;
        }
    }
}
