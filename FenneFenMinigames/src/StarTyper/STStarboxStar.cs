/*
 * Moves one star down at 60 units per second times speedModifier. It wraps the star sideways and
 * back to the top inside the STStarbox area, and hides it while it sits above the box.
 */
using UnityEngine;

namespace FenneFen.Minigames.StarTyper
{
    public class STStarboxStar : MonoBehaviour
    {
        public UnityEngine.UI.Image image;
        private const float speedY = -60;
        public float speedModifier = 1;
        public int width = 1;
        public int height = 1;
        private void Update()
        {
            Vector3 pos = transform.localPosition;
            pos.y += speedY * speedModifier * Time.deltaTime;
            // A star whose x is outside (0, starboxW - width] is moved to the opposite edge at a
            // new random depth.
            if (pos.x > STStarbox.starboxW - width)
            {
                pos.x = width;
                pos.y = -Random.Range(0, STStarbox.starboxH - height);
            }
            else if (pos.x <= 0)
            {
                pos.x = STStarbox.starboxW - width;
                pos.y = -Random.Range(0, STStarbox.starboxH - height);
            }
            if (pos.y <= -STStarbox.starboxH + 10)
            {
                pos.x = Random.Range(1, STStarbox.starboxW - width);
                // The new y is -(height - r), with r from 0 to 99. For height 1 and r = 50 this
                // gives y = 49, above the box, and the star stays hidden until y drops below 0.
                pos.y = -(height - Random.Range(0, 100));
                image.enabled = false;
            }
            else if (pos.y < 0)
            {
                image.enabled = true;
            }
            transform.localPosition = pos;
        }
    }
}
