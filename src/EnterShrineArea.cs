/*
 * Player-only shrine trigger: entering sets the raincoat controller's InsideShrine flag, sets the
 * normal heartbeat value to 70 and starts the perception manager's lowering coroutine; leaving
 * clears the flag and sets 80.
 */
using UnityEngine;

public class EnterShrineArea : MonoBehaviour
{
    public RaincoatSpiritController RaincoatSpirit;
    public PerceptionManager perception;


    void Start()
    {
        RaincoatSpirit = GameObject.FindGameObjectWithTag("RainCoatController").GetComponent<RaincoatSpiritController>();
        perception = GameObject.FindGameObjectWithTag("HeartbeatController").GetComponent<PerceptionManager>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // While set, the raincoat skips its spawn-behind-the-player branch.
            RaincoatSpirit.InsideShrine = true;
            perception.NormalHeartBeatValue = 70;
            StartCoroutine(perception.LowerHeartBeat());
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            RaincoatSpirit.InsideShrine = false;
            perception.NormalHeartBeatValue = 80;
        }
    }
}
