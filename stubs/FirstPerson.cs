// Stand-in for the Standard Assets first-person controller (namespace
// UnityStandardAssets.Characters.FirstPerson): walks by the input axes, turns by the mouse, and
// sends "PlayFootstep" once a step while walking.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class MouseLook
    {
        public float XSensitivity = 2f;
        public float YSensitivity = 2f;

        public void SetCursorLock(bool value)
        {
            Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None;
            Cursor.visible = !value;
        }
    }

    public class FirstPersonController : MonoBehaviour
    {
        public float m_WalkSpeed = 5;
        public float m_RunSpeed = 10;
        public float m_StepLength = 2;
        public MouseLook m_MouseLook = new MouseLook();
        float walked;

        void Start() => m_MouseLook.SetCursorLock(true);

        void Update()
        {
            float speed = Input.GetKey(KeyCode.LeftShift) ? m_RunSpeed : m_WalkSpeed;
            Vector3 move = (transform.forward * Input.GetAxis("Vertical") + transform.right * Input.GetAxis("Horizontal")).normalized;
            transform.rotation = transform.rotation * Quaternion.Euler(0, Input.GetAxis("Mouse X") * m_MouseLook.XSensitivity, 0);
            var view = GetComponentInChildren<Camera>();
            if (view != null && view.gameObject != gameObject)
                view.transform.localRotation = view.transform.localRotation * Quaternion.Euler(-Input.GetAxis("Mouse Y") * m_MouseLook.YSensitivity, 0, 0);
            if (move.sqrMagnitude == 0 || speed == 0) return;
            transform.position += move * speed * Time.deltaTime;
            walked += speed * Time.deltaTime;
            if (walked < m_StepLength) return;
            walked = 0;
            gameObject.SendMessage("PlayFootstep", null, SendMessageOptions.DontRequireReceiver);
        }
    }
}
