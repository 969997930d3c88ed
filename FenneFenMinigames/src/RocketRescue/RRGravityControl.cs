/*
 * Runs the Rocket Rescue craft's own velocity model. Thrust methods, called by the input script,
 * nudge velocityX and velocityY. Each physics step then caps those values, applies friction, wind
 * and gravity, and moves the Rigidbody2D by exactly one step's velocity, so velocities are units
 * per fixed step. It reads RRPlayer flags to halt when the level is over, to detect a fall below
 * the map, and to respawn after a death delay. Other scripts steer it through the setters, Pause,
 * the frame-count overrides and isLanded.
 */
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRGravityControl : MonoBehaviour
    {
        //thrust variables
        float power = 0.65f;
        float gravity = 0.5f;
        float upconstant = 1.5f;

        float friction = 0.95f;
        float maxVelocity = 500f;


        RRPlayer player;
        bool isPaused = false;
        public bool isLanded = false;
        bool downThrustEnabled;

        Vector3 lastLoc;
        /// <summary>
        /// Turns Time.deltaTime into a per-step thrust factor: at the 1/60 s step it gives 25 ×
        /// 0.016667 ≈ 0.417. It is also the upward hop, in units, when taking off from a platform.
        /// </summary>
        const float constConversion = 25f;

        public float changeInX;
        public float changeInY;
        public float velocityX;
        public float velocityY;
        int deadFrameCount;
        int disableBoostersForFrameCount;

        /// <summary>
        /// While positive, FixedUpdate uses the wide velocity caps and skips friction and wind.
        /// </summary>
        int overrideMaxVelocityForFrameCount;
        Rigidbody2D rb;

        float wind = 0;

        // Use this for initialization
        float oldFixedDelta;
        void Start()
        {
            oldFixedDelta = Time.fixedDeltaTime;
            // Pins physics to 60 steps per second so per-step velocities give a fixed speed. The
            // setting is global, so OnDestroy restores the previous value.
            Time.fixedDeltaTime = .016667f;

            rb = GetComponent<Rigidbody2D>();

            player = GetComponent<RRPlayer>();
            lastLoc = transform.position;
        }

        void OnDestroy()
        {
            Time.fixedDeltaTime = oldFixedDelta;
        }

        void FixedUpdate()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            // Once the level is over, or while paused, nothing moves: no gravity, no caps and no
            // death checks.
            if (player.isLevelOver)
            {
                return;
            }

            float speedLimit = 1f;
            if (isPaused)
            {
                return;
            }

            lastLoc = transform.position;
            if (disableBoostersForFrameCount > 0)
                disableBoostersForFrameCount--;
            changeInX = 0f;
            changeInY = 0f;

            //default velocity movement override
            if (overrideMaxVelocityForFrameCount <= 0 && !player.isDead)
            {
                // Normal caps: falling at most 4 units per step, or 8 when a down thrust arrived
                // since the last step; rising and sideways at most 10.
                overrideMaxVelocityForFrameCount = 0;

                if (velocityY < -4f * speedLimit)
                {
                    velocityY = -4f * speedLimit;

                    if (downThrustEnabled)
                    {
                        downThrustEnabled = false;
                        velocityY = -8f * speedLimit;
                    }
                }
                if (velocityY > 10f * speedLimit)
                    velocityY = 10f * speedLimit;

                if (velocityX > 10f * speedLimit)
                    velocityX = 10f * speedLimit;

                if (velocityX < -10f * speedLimit)
                    velocityX = -10f * speedLimit;

                velocityX = (velocityX - wind) * friction;
            }
            else
            {
                //override velocity for periods of time
                overrideMaxVelocityForFrameCount--;

                // This branch is also taken every step while dead. Caps widen to 30 vertically and
                // 20 sideways, and no friction or wind applies, so velocities set through
                // SetVelocityX/Y are not clipped to normal speeds.
                if (velocityY > 30f * speedLimit)
                    velocityY = 30f * speedLimit;

                if (velocityY < -30f * speedLimit)
                {
                    velocityY = -30f * speedLimit;

                    if (downThrustEnabled)
                    {
                        downThrustEnabled = false;
                        velocityY = -20f * speedLimit;
                    }
                }

                if (velocityX < -20f * speedLimit)
                    velocityX = -20f * speedLimit;

                if (velocityX > 20f * speedLimit)
                    velocityX = 20f * speedLimit;
            }




            // Gravity removes 0.25 units per step. One ThrustUp adds about 0.406, so holding
            // thrust gains about 0.156 per step.
            velocityY = velocityY - gravity * speedLimit / 2f;

            rb.MovePosition(transform.position + new Vector3(velocityX, velocityY));

            if (player.isDead)
            {
                deadFrameCount++;
            }

            //handle dying
            if (transform.localPosition.y < -550 && !player.IsDead())
            {
                player.PlayerDead(true);
            }
            // Below -550 while dead, the count rises by three per step (one above, two here), so
            // the respawn wait drops from about 201 steps to 67.
            if (transform.localPosition.y < -550 && player.IsDead())
            {
                deadFrameCount += 2;
            }


            if (player.isDead && deadFrameCount > 200)
            {
                //had to move this to the gravity to keep things in order
                PlayerAlive();
            }

        }

        public void ThrustUp()
        {
            float speedLimit = constConversion * Time.deltaTime;

            if (player.isDead)
            {
                return;
            }
            if (disableBoostersForFrameCount > 0)
            {
                return;
            }

            // Fuel is only checked for being positive before it is spent, so one call can leave it
            // slightly below zero.
            if (player.fuelQuantity > 0)
            {
                player.ConsumeFuel();
                velocityY = velocityY + power * upconstant * speedLimit;

                // Leaving a platform lifts the craft 25 units to clear the surface and unpauses
                // the integration that the platform's landing handler paused.
                if (isLanded)
                {
                    Vector3 offset = new Vector3(0, constConversion);
                    transform.position = transform.position + offset;
                    isLanded = false;
                }

                Pause(false);
            }


        }

        public void ThrustDown()
        {
            float speedLimit = constConversion * Time.deltaTime;

            // Down, left and right do nothing while landed; only ThrustUp can take off.
            if (player.isDead || isLanded)
            {
                return;
            }
            downThrustEnabled = true;

            velocityY = velocityY - power * upconstant * speedLimit;

            isLanded = false;
            isPaused = false;
        }

        public void ThrustLeft()
        {
            float speedLimit = constConversion * Time.deltaTime;

            if (player.isDead || isLanded)
            {
                return;
            }

            // The sideways push is 0.65 × 0.417 × 1.2 ≈ 0.325 per step.
            velocityX = velocityX - power * speedLimit * 1.2f;

            isLanded = false;
            isPaused = false;
        }

        public void ThrustRight()
        {
            float speedLimit = constConversion * Time.deltaTime;

            if (player.isDead || isLanded)
            {
                return;
            }

            velocityX = velocityX + power * speedLimit * 1.2f;

            isLanded = false;
            isPaused = false;
        }

        public void PlayerAlive()
        {
            // Lives start at 3 and each death removes one, so the end screen appears on the
            // respawn after the fourth death. The respawn below still runs.
            if (player.lifeCount < 0)
            {
                player.endScreen.SetActive(true);
                player.endScreen.GetComponent<RREndScreen>().EnableEndScreen(false);
            }

            Debug.Log("player alived");
            velocityX = 0f;
            velocityY = 0f;
            deadFrameCount = 0;
            overrideMaxVelocityForFrameCount = 0;

            player.isDead = false;
            player.fuelQuantity = 100f;

            transform.position = player.safePos;

        }

        public void SetVelocityX(float velocityX)
        {
            this.velocityX = velocityX;
        }

        public float GetVelocityX()
        {
            return velocityX;
        }

        public void SetVelocityY(float velocityY)
        {
            this.velocityY = velocityY;
        }

        public float GetVelocityY()
        {
            return velocityY;
        }

        public void SetOverrideMaxVelocityForFrames(int frames)
        {
            overrideMaxVelocityForFrameCount = frames;
        }

        public Rigidbody2D GetRigidBody()
        {
            return rb;
        }


        /// <summary>
        /// Pausing stops all integration, gravity included, until Pause(false) or a thrust call
        /// clears it.
        /// </summary>
        public void Pause(bool state)
        {
            isPaused = state;
        }

        public void SetDisableBoosters(int frames)
        {
            disableBoostersForFrameCount = frames;
        }
    }

}
