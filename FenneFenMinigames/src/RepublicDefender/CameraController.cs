/*
 * Pans a camera across the world X/Z plane with W, A, S and D and raises or lowers it with the
 * mouse wheel, then clamps its position to the configured bounds each frame. Movement is scaled by
 * Time.deltaTime, so the speeds are per second rather than per frame.
 */
using UnityEngine;

namespace FenneFen.Minigames.RepublicDefender
{
    public class CameraController : MonoBehaviour
    {
        public float panSpeed = 30f;
        public float scrollSpeed = 5f;
        public float minY = 10f;
        public float maxY = 80f;
        public float minX = -80f;
        public float maxX = 80f;
        public float minZ = 80f;
        public float maxZ = 80f;

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKey("w"))
            {
                // Space.World moves along world axes, so panning stays level even when the camera
                // is tilted.
                transform.Translate(Vector3.forward * panSpeed * Time.deltaTime, Space.World);
            }

            if (Input.GetKey("s"))
            {
                transform.Translate(Vector3.back * panSpeed * Time.deltaTime, Space.World);
            }

            if (Input.GetKey("a"))
            {
                transform.Translate(Vector3.left * panSpeed * Time.deltaTime, Space.World);
            }

            if (Input.GetKey("d"))
            {
                transform.Translate(Vector3.right * panSpeed * Time.deltaTime, Space.World);
            }

            float scroll = Input.GetAxis("Mouse ScrollWheel");
            Vector3 pos = transform.position;
            // E.g. a wheel delta of 0.1 with scrollSpeed 5 at 0.02 s per frame gives 0.1 × 1000 ×
            // 5 × 0.02 = 10 units of height change.
            pos.y += scroll * 1000 * scrollSpeed * Time.deltaTime;

            // Clamping runs after the key translations, so a pan past an edge is undone in the
            // same frame.
            pos.y = Mathf.Clamp(pos.y, minY, maxY);
            pos.x = Mathf.Clamp(pos.x, minX, maxX);
            pos.z = Mathf.Clamp(pos.z, minZ, maxZ);

            transform.position = pos;
        }
    }
}
