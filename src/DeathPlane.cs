using UnityEngine;
using UnityEngine.SceneManagement;

public class DeathPlane : MonoBehaviour
{
    /// <summary>
    /// Reloads the current scene by build index. Colliders without the Player tag are ignored.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        // if the player or anything with the player tag has fallen into the trigger
        if (other.CompareTag("Player"))
        {
            // restart the scene
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
