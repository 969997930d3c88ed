/*
 * Slides a compass strip sideways to match which way the Player-tagged object faces relative to
 * world +Z.
 */
using UnityEngine;
namespace FenneFen.UI
{
    public class CompassHandler : MonoBehaviour
    {
        public float numberOfPixelsNorthToNorth;

        public GameObject target;

        Vector3 startPosition;
        float ratioAngleToPixel = 0.0f;

        private void Start()
        {
            startPosition = transform.localPosition;
            // A strip 720 pixels from north to north gives 2 pixels per degree.
            ratioAngleToPixel = numberOfPixelsNorthToNorth / 360.0f;
        }

        private void Update()
        {
            if (target == null)
            {
                try {
                    target = GameObject.FindGameObjectWithTag("Player");
                } catch {

                }
                
                // The lookup repeats each frame until it succeeds, and the frame that finds the
                // target still returns here.
                return;
            }

            // Positive when the facing turns toward +X; Mathf.Sign maps 0 to 1, and Angle stays
            // within 0 to 180, so the offset spans half the strip each way.
            float sign = Vector3.Dot(Vector3.Cross(Vector3.forward, target.transform.forward), Vector3.up);
            float angle = Vector3.Angle(target.transform.forward, Vector3.forward);

            transform.localPosition = startPosition + new Vector3(angle * Mathf.Sign(sign) * ratioAngleToPixel, 0, 0);
        }
    }
}
