using UnityEngine;

namespace FenneFen.Minigames.FleetCommander
{
    /// <summary>
    /// One cell of a ship. It plays that cell's damage effects and reports the hit to its ship
    /// once.
    /// </summary>
    public class FCShipSlot : MonoBehaviour
    {
        // in a ship, false if its yet to be hit
        public bool hit = false;

        // the ship this slot belongs to
        public FCShip ship;

        // the grid slot this is on
        public FCGridSlot gridSlot;

        // the parent of the damage animator, so we can rotate it to always be horizontal
        public RectTransform rotationParent;

        // set when the slot gets hit
        public Animator damageLoopAnim;
        public Animator damageExplosionAnim;

        public void triggerDamageAnimation()
        {
            // since the root rotates to the direction of the ship, we need to always counteract this to have the animation look better
            var newRotation = ship.transform.rotation.eulerAngles;
            // Rotating by the negated ship angle cancels the ship's rotation, so the damage effect
            // shows level.
            newRotation.z = -newRotation.z;
            rotationParent.Rotate(newRotation);

            damageLoopAnim.gameObject.SetActive(true);
            damageLoopAnim.Play("Damaged");
            damageExplosionAnim.Play("Explosion");
            // Paired with onExplosionAnimComplete; the manager waits for both of these calls.
            FCManager.Instance.onAnimationStart(EnumFCAnimationType.Damage);
        }

        public void slotHit()
        {
            if (hit)
            {
                return; // already executed
            }

            // Set before the animation and ship update, so a re-entrant hit returns early.
            hit = true;

            // start the damage animation
            triggerDamageAnimation();

            ship.onSlotHit();
        }

        public void stopAnimation()
        {
            damageLoopAnim.gameObject.SetActive(false);
        }

        public void onExplosionAnimComplete()
        {
            FCManager.Instance.onAnimationComplete(EnumFCAnimationType.Damage);
        }
    }
}
