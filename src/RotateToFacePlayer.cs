/*
 * Turns this object about its vertical axis toward the player on each physics step, keeping only
 * the yaw of the look direction and easing toward it with Slerp.
 */
using UnityEngine;

public class RotateToFacePlayer : MonoBehaviour
{
    public Transform player;
    public float speed = 5f;

	// Use this for initialization
	void Start () {
        player = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	void FixedUpdate () {

        Vector3 vectTo = Quaternion.LookRotation(player.transform.position - transform.position).eulerAngles;
        vectTo.x = 0;
        vectTo.z = 0;
        Quaternion quatTo = Quaternion.Euler(vectTo);
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so with speed 5 and a
        // 0.02 step each update covers 10 percent of the remaining angle.
        Vector3 holdRotation = Quaternion.Slerp(transform.rotation, quatTo, speed * Time.deltaTime).eulerAngles;
        transform.rotation = Quaternion.Euler(holdRotation);
    }
}
