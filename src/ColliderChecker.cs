/*
 * Tells the wolf controller, found by tag, whether the player is inside this trigger by setting
 * its isInCollider flag while they stay and clearing it when they leave. The controller reads that
 * flag each frame to show its prompt.
 */
using UnityEngine;

public class ColliderChecker : MonoBehaviour
{
    public WolfAiController wolfAI;
    // Start is called before the first frame update
    void Start()
    {
        wolfAI = GameObject.FindGameObjectWithTag("WolfAI").GetComponent<WolfAiController>();
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            wolfAI.isInCollider = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        
        if (other.CompareTag("Player"))
        {
            wolfAI.isInCollider = false;
        }
    }
    
}
