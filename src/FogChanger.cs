/*
 * When the player enters the trigger, the fog end distance moves toward FogChangeAmount by 50
 * units per second for ten seconds. For example, moving from 300 toward 200 takes two seconds,
 * after which the fog hovers within one frame's step of the target until the timer stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FogChanger : MonoBehaviour
{
    [SerializeField]
    private float FogChangeAmount;
    
    [SerializeField]
    private bool isChangeFog;
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isChangeFog = true;
            
            StartCoroutine(ResetTimer());
        }
    }

    private void Update()
    {
        if (isChangeFog == true)
        {
            ChangeFog(FogChangeAmount);
        }
        
     
    }

    private IEnumerator ResetTimer()
    {
        yield return new WaitForSeconds(10);
        
        isChangeFog = false;
    }

    private void ChangeFog(float Amount)
    {
        if (RenderSettings.fogEndDistance > Amount)
        {
            RenderSettings.fogEndDistance -= 50 * Time.deltaTime;
        }
        if (RenderSettings.fogEndDistance < Amount)
        {
            RenderSettings.fogEndDistance += 50 * Time.deltaTime;
        }
    }
    
    
}
