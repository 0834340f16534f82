using UnityEngine;

namespace UnityStandardAssets.SceneUtils
{
    public class PlaceTargetWithMouse : MonoBehaviour
    {
        public float surfaceOffset = 1.5f;
        public GameObject setTargetOn; // object that will have the 'SetTarget' function called when we place this object (used for AI waypoint target)

        void Update()
        {
            if (!Input.GetMouseButtonDown(0))
                return;

            // Needs a camera tagged MainCamera; a click that hits no collider leaves the target
            // where it is.
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (!Physics.Raycast(ray, out hit))
                return;

            // Lifts the target off the surface along its normal; with offset 1.5 on an
            // upward-facing floor it sits 1.5 units above the hit point.
            transform.position = hit.point + hit.normal*surfaceOffset;
            if (setTargetOn != null)
            {
                // With no SetTarget receiver on that object, Unity logs an error.
                setTargetOn.SendMessage("SetTarget", transform);
            }
        }
    }
}
