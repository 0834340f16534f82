using UnityEngine;

public class ScreenShake : MonoBehaviour
{
    // Transform of the camera to shake. Grabs the gameObject's transform
    // if null.
    private Transform transform;

    // How long the object should shake for.
    private float shakeDuration;

    // Amplitude of the shake. A larger value shakes the camera harder.
    [SerializeField] private float shakeMagnitude = 0.7f;

    // The initial position of the GameObject
    Vector3 initialPosition;

    [SerializeField]
    private float dampingSpeed = 1.0f;

    public Transform CameraMatchPosition;

    void Awake()
    {
        if (transform == null)
        {
            transform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
    {
        // The rest position comes from CameraMatchPosition's local position at enable, not from
        // this object.
        initialPosition = CameraMatchPosition.localPosition;
    }

    void Update()
    {
        if (shakeDuration > 0)
        {
            transform.localPosition = initialPosition + Random.insideUnitSphere * shakeMagnitude;

            // Damping scales how fast the time drains. ShakeTime 0.5 with Damping 2 shakes for
            // 0.25 s.
            shakeDuration -= Time.deltaTime * dampingSpeed;
        }
        else
        {
            shakeDuration = 0f;
            // Runs every frame while idle, so any other localPosition set on this object is
            // overwritten.
            transform.localPosition = initialPosition;
        }
    }

    /// <summary>
    /// A new call replaces the current shake rather than adding to it.
    /// </summary>
    public void ShakeScreen(float ShakeTime, float Magnitude, float Damping)
    {
        shakeMagnitude = Magnitude;
        
        dampingSpeed = Damping;
        
        shakeDuration = ShakeTime;
    }
}
