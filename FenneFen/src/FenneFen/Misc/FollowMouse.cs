/*
 * Each frame, moves this object to the mouse cursor: either by placing it at a fixed depth in
 * front of the main camera, or by raycasting into the scene against the chosen layers.
 */
using UnityEngine;

namespace FenneFen.Misc
{
    public class FollowMouse : MonoBehaviour
    {
        public bool IsUIElement;
        public bool Follow = true;
        public LayerMask hitLayers;
        public float ZOffset = 30f;
        public bool RelativeToCamera = true;

        private void Update()
        {
            if(RelativeToCamera)
            {
                Vector3 screenPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                // Viewport coordinates run 0 to 1 across the camera's view, so a cursor beyond
                // that range leaves the object where it is.
                bool outsideGameView = (screenPos.x < 0f || screenPos.x > 1f || screenPos.y < 0f || screenPos.y > 1f);

                if(Follow && !outsideGameView)
                {
                    // ZOffset becomes the distance in front of the camera, so with 30 the object
                    // sits 30 world units out along the cursor's ray.
                    Vector3 NewPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, ZOffset);
                    // UI elements keep the raw pixel position instead.
                    if(!IsUIElement) transform.position = Camera.main.ScreenToWorldPoint(NewPos);
                    else transform.position = NewPos;
                }
            }
            else
            {
                var mousePos = Input.mousePosition;

                RaycastHit hit;

                var ray = Camera.main.ScreenPointToRay(mousePos);

                // If the ray hits nothing on hitLayers, the object does not move.
                if(Physics.Raycast(ray, out hit, Mathf.Infinity, hitLayers))
                {
                    transform.position = hit.point;
                }
            }
        }
    }
}
