using UnityEngine;

/// <summary>
/// Sight check for one target, the Player-tagged object unless another is set: seen while within
/// viewDistance and within viewAngle degrees of this object's forward direction.
/// </summary>
public class SenseSingleTarget : MonoBehaviour
{
    public GameObject target;
    public float viewDistance = 20f;
    public float viewAngle = 60f;

    public bool CanSeeTarget()
    {
        if (target == null)
        {
            target = GameObject.FindGameObjectWithTag("Player");
        }
        Vector3 toTarget = target.transform.position - transform.position;
        return toTarget.magnitude <= viewDistance && Vector3.Angle(transform.forward, toTarget) <= viewAngle;
    }
}
