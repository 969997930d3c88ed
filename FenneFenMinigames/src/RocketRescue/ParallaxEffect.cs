/*
 * Moves this object each frame by a scaled share of the main camera's movement since the previous
 * frame, producing a parallax layer.
 */
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class ParallaxEffect : MonoBehaviour
    {

        public Camera camera;
        public float xMultiplier;
        public float yMultiplier;

        Vector3 lastCameraPosition;


        // Start is called before the first frame update
        void Start()
        {
            camera = Camera.main;
            lastCameraPosition = camera.transform.position;
        }

        void LateUpdate()
        {
            Vector3 deltaMovement = camera.transform.position - lastCameraPosition;
            // Example: the camera moves (2, 3) with both multipliers at 0.5, so the object moves
            // by (-1, +1.5).
            transform.position -= new Vector3(deltaMovement.x * xMultiplier, -deltaMovement.y * yMultiplier, 0);
            lastCameraPosition = camera.transform.position;
        }
    }
}
