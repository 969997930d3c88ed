using UnityEngine;

namespace FenneFen.Minigames.FleetCommander
{
    /// <summary>
    /// One fighter shot, aimed and activated by FCFighterPowerup. It flies at vel and shrinks until
    /// it has covered distToTravel, then hits its slot and ends the Projectile animation count.
    /// </summary>
    public class FCFighterProjectile : MonoBehaviour
    {
        public FCGridSlot targetedSlot;
        public Vector3 vel;
        public Vector3 start;
        public float distToTravel;
        public float scalePerSecond;

        // Shots start at full size and shrink by 0.7 on the way down to the grid.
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
                gameObject.SetActive(false);
                // The slot is hit first, so a miss animation it starts is counted before this one ends.
                targetedSlot.slotHit(EnumFCPowerup.Fighter);
                FCManager.Instance.onAnimationComplete(EnumFCAnimationType.Projectile);
            }
        }
    }
}
