using UnityEngine;

namespace FenneFen.Minigames.FleetCommander
{
    /// <summary>
    /// One bomber torpedo, aimed and activated by FCFighterPowerup. It flies at vel and shrinks until
    /// it has covered distToTravel, then calls onHit once, which hits the slots and ends the
    /// Projectile animation count.
    /// </summary>
    public class FCBomberProjectile : MonoBehaviour
    {
        public Vector3 target;
        public Vector3 vel;
        public Vector3 start;
        public float distToTravel;
        public float scalePerSecond;
        public System.Action onHit;

        // Torpedoes start at full size and shrink by 0.7 on the way down to the grid.
        private static readonly float MIN_SCALE = 0.3f;

        public void resetScale()
        {
            transform.localScale = Vector3.one;
        }

        void Update()
        {
            transform.position += vel * Time.deltaTime;
            float scale = Mathf.Max(MIN_SCALE, transform.localScale.x - scalePerSecond * Time.deltaTime);
            transform.localScale = new Vector3(scale, scale, 1);

            if (Vector3.Distance(start, transform.position) >= distToTravel)
            {
                // Deactivated first, so Update stops and onHit runs only once per launch.
                transform.position = target;
                gameObject.SetActive(false);
                onHit?.Invoke();
            }
        }
    }
}
