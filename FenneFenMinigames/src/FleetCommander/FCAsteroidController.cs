using UnityEngine;

namespace FenneFen.Minigames.FleetCommander
{
    /// <summary>
    /// Drifts one asteroid at a time across the backdrop; a new one may spawn only after the
    /// previous one has shrunk out of view.
    /// </summary>
    public class FCAsteroidController : MonoBehaviour
    {
        public RectTransform[] asteroids;
        private RectTransform currentAsteroid;
        // NOTE: these are all in local/canvas space
        private Vector3 asteroidVel;
        private float deltaScale;

        private static readonly float ROTATION_PER_SECOND = 60f;

        private void Update()
        {
            if (!FCManager.Instance)
            {
                return;
            }

            if (currentAsteroid == null)
            {
                // With no asteroid showing, each frame has a 10% chance to spawn one, so the gap
                // between asteroids depends on frame rate.
                if (Random.value > 0.9f)
                {
                    spawnNewAsteroid();
                }
                return;
            }

            currentAsteroid.Rotate(0f, 0f, ROTATION_PER_SECOND * Time.deltaTime);
            var newScale = currentAsteroid.localScale;
            newScale.x += deltaScale * Time.deltaTime;
            newScale.y += deltaScale * Time.deltaTime;
            currentAsteroid.localScale = newScale;
            currentAsteroid.localPosition += asteroidVel * Time.deltaTime;

            // Scale falls from 0.8 by 0.0375 per second, so it crosses 0.2 after 16 seconds, the
            // same time the velocity needs to reach the end point.
            if (currentAsteroid.localScale.x < 0.2f)
            {
                currentAsteroid.gameObject.SetActive(false);
                currentAsteroid = null;
            }
        }

        private void spawnNewAsteroid()
        {
            currentAsteroid = asteroids[Random.Range(0, asteroids.Length)];
            currentAsteroid.gameObject.SetActive(true);

            // screen is 800 x 600
            // start the asteroid at the bottom, up to 350px left or right of the center
            var startX = Random.Range(-350f, 350f);
            // The end point is 450 units toward the other side, e.g. a start at x = -100 ends at x
            // = 350, and a start at 200 ends at -250.
            var endX = startX < 0 ? startX + 450f : startX - 450f;

            // and end it at the top, shifted 450px towards the opposite side
            var startY = -250f;
            var endY = 250f;

            // vector points at final destination, so vel= dist / time(s)
            currentAsteroid.localPosition = new Vector3(startX, startY, 0f);
            var distance = new Vector3(endX, endY, 0f) - currentAsteroid.localPosition;
            // Velocity is the full displacement spread over 16 seconds, e.g. (450, 500) becomes
            // (28.125, 31.25) per second.
            asteroidVel = distance / 16; // 16 seconds

            // start big end small
            currentAsteroid.localScale = new Vector3(0.8f, 0.8f, 1f);
            deltaScale = -0.0375f; // 16 seconds until it is hidden at 0.2
        }
    }
}
