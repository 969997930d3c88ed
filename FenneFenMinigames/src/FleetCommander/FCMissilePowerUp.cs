/*
 * Fires a missile at a defender's ship: a reticle slides from the clicked slot to the target slot
 * and plays its lock-on, and only after onReticleLockonComplete is called does the missile fly
 * from the attacker's spawn point to the target. fireMissile picks the target and velocities and
 * starts the Powerup animation. Update then steps through Scanning, Locking and Firing, and the
 * arrival hits the slot and ends that animation. onReticleFadeOutComplete hides the reticle once
 * its fade ends.
 */
using UnityEngine;

namespace FenneFen.Minigames.FleetCommander
{
    /// <summary>
    /// Handles the animation for firing torpedoes from a ship at start and its path toward a target
    /// </summary>
    public class FCMissilePowerUp : MonoBehaviour
    {

        public GameObject reticle;
        public Animator reticleAnimator;

        // Missile info and object.
        public GameObject missile;

        public FCAudioTrigger lockOnSound;
        public FCAudioTrigger missileFireSound;

        /// <summary>
        /// Complete means idle; Update does nothing in that state.
        /// </summary>
        private EnumMissileState state = EnumMissileState.Complete;

        private static readonly int MISSILE_VELOCITY = 390; // pixels per second
        private static readonly int RETICLE_VELOCITY = 200; // pixels per second

        private FCGridSlot startSlot;
        private FCGridSlot target;
        private Vector3 spawnSource;

        private Vector3 missileVel;
        /// <summary>
        /// Vector from spawn point to target; its squared length is compared with the missile's
        /// squared travel.
        /// </summary>
        private Vector3 missileDistance;

        private Vector3 reticleVel;
        /// <summary>
        /// Vector from the clicked slot to the target; the reticle travels along it.
        /// </summary>
        private Vector3 reticleDistance;

        /// <summary>
        /// Set by onReticleLockonComplete and reset at each launch, so an earlier run's lock-on
        /// cannot skip the Locking wait.
        /// </summary>
        private bool lockingAnimationDone = false;

        public void fireMissile(FCFaction attacker, FCFaction defender, FCGridSlot clickedSlot)
        {
            FCManager.Instance.onAnimationStart(EnumFCAnimationType.Powerup);

            this.lockingAnimationDone = false;
            this.startSlot = clickedSlot;

            // An unhit ship cell under the click is used directly; otherwise the defender supplies
            // a random alive ship.
            if (clickedSlot.placedShip && !clickedSlot.hit)
            {
                target = clickedSlot;
            }else
            {
                target = defender.getRandomAliveShip();
            }

            FCShip shipOfAttacker = attacker.getShipForPowerup(EnumFCPowerup.Missile);

            if (shipOfAttacker == null)
                this.spawnSource = attacker.grid.transform.position;
            else
                this.spawnSource = shipOfAttacker.getPowerupSpawnPoint();

         

            this.reticle.transform.position = clickedSlot.transform.position;

            this.missileDistance = this.target.transform.position - spawnSource;
            // When the target is the clicked slot this is zero, so the reticle does not move and
            // locks on the first frame.
            this.reticleDistance = this.target.transform.position - this.reticle.transform.position;


            this.missileVel = MISSILE_VELOCITY * FCManager.GlobalUIScale * this.missileDistance.normalized;
            this.reticleVel = RETICLE_VELOCITY * FCManager.GlobalUIScale * this.reticleDistance.normalized;            

            this.state = EnumMissileState.Scanning;

            this.reticle.SetActive(true);
            this.reticleAnimator.Play("Scanning");

            this.lockOnSound.playClip();            

            if (attacker is FCLocalPlayerFaction)
            {                
                FenneFen.Minigames.FleetCommander.VoiceOvers.FCVoiceOverController.PlayVoiceOver(VoiceOvers.EnumFCVoiceOver.LaunchTorpedo);
            }
           
        }

        /// <summary>
        /// Advances the launch by at most one state per frame.
        /// </summary>
        void Update()
        {
            switch (state)
            {                
                case EnumMissileState.Scanning:
                    this.reticle.transform.position = this.reticle.transform.position += this.reticleVel * Time.deltaTime;
                    // Past the target spot
                    Vector3 retToSource = startSlot.transform.position - reticle.transform.position;
                    // Compares squared lengths: locks once travelled² comes within 100 of the full
                    // distance², or passes it; for a 200-unit path that is about 199.75 units.
                    if ((this.reticleDistance.sqrMagnitude - retToSource.sqrMagnitude) <= (10*10))
                    {
                        // Snaps onto the target so any overshoot is removed.
                        reticle.transform.position = target.transform.position;
                        this.reticleAnimator.Play("LockOn");

                        state = EnumMissileState.Locking;
                    }
                    break;
                case EnumMissileState.Locking:
                    // Waits here until onReticleLockonComplete sets the flag.
                    if (lockingAnimationDone)
                    {
                        this.state = EnumMissileState.Firing;
                        // Atan2 keeps the full direction, so the missile faces along its path.
                        var rotationAngle = Mathf.Atan2(missileVel.y, missileVel.x) * Mathf.Rad2Deg;
                        this.missile.transform.position = spawnSource;
                        this.missile.transform.rotation = Quaternion.Euler(0, 0, rotationAngle);
                        this.missile.SetActive(true);

                        this.missileFireSound.playClip();                        
                    }
                    break;
                case EnumMissileState.Firing:
                    Vector3 missileToSource = spawnSource - missile.transform.position;
                    // Same squared test with a 400 margin: a 500-unit flight arrives after about
                    // 499.6 units.
                    if ((missileDistance.sqrMagnitude - missileToSource.sqrMagnitude) <= (20*20))
                    {
                        this.reticleAnimator.Play("FadeOut");
                        missile.gameObject.SetActive(false);
                        // The target slot takes the hit only now, after the missile arrives.
                        this.target.slotHit(EnumFCPowerup.Missile);
                        FCManager.Instance.onAnimationComplete(EnumFCAnimationType.Powerup);

                        this.state = EnumMissileState.Complete;
                    }
                    else
                    {
                        this.missile.transform.position = missile.transform.position += missileVel * Time.deltaTime;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Lets Locking move on to Firing.
        /// </summary>
        public void onReticleLockonComplete()
        {
            this.lockingAnimationDone = true;
        }

        public void onReticleFadeOutComplete()
        {
            this.reticle.SetActive(false);
        }

        private enum EnumMissileState
        {                        
            Scanning,
            Locking,
            Firing,            
            Complete
        }       


    }
}
