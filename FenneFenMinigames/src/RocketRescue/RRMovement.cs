/*
 * Reads the keyboard each physics step and drives the Rocket Rescue craft. It forwards W/A/S/D or
 * arrow presses to RRGravityControl's thrust methods, loops the thruster sound while thrusting,
 * and tilts the craft from its velocity. It also shows the sprite and collider for the current
 * tilt frame. animationPos indexes animationFrames, thrusterFrames and colliderFrames together,
 * with frame 7 upright. TurnAnimation walks it left or right while keys are held, and FaceForward,
 * started by other scripts, walks it back to 7. Landing flags set by the platform and finish
 * scripts stop the turning and the sprite updates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRMovement : MonoBehaviour
    {


        //ANIMATION STUFF
        [SerializeField]
        public AudioSource audioSource;

        [SerializeField]
        public AudioClip thrusterSound;

        [SerializeField]
        public Sprite[] animationFrames;

        [SerializeField]
        public Sprite[] thrusterFrames;

        /// <summary>
        /// Must match animationFrames in length; only the child for animationPos is left active.
        /// </summary>
        [SerializeField]
        public GameObject[] colliderFrames;


        [System.NonSerialized]
        RRPlayer player;

        [System.NonSerialized]
        RRGravityControl gravity;

        [System.NonSerialized]
        public bool isLanded;
        [System.NonSerialized]
        public bool isLandedEnd;
        [System.NonSerialized]
        public bool isConnectedEnd;


        [System.NonSerialized]
        bool isFreeFalling;
        [System.NonSerialized]
        bool isMovingRight;
        [System.NonSerialized]
        bool isMovingLeft;



        [System.NonSerialized]
        Vector2 freefallPosition;


        [System.NonSerialized]
        SpriteRenderer spriteRenderer;

        [System.NonSerialized]
        int animationPos = START_FRAME_POS;

        [System.NonSerialized]
        float timeBetweenFrames = .05f;
        [System.NonSerialized]
        float timeUntilControlsUnlock = 1;


        [System.NonSerialized]
        const int START_FRAME_POS = 7;


        [System.NonSerialized]
        private float startTime;


        // Use this for initialization
        void Start()
        {
            player = GetComponent<RRPlayer>();
            gravity = GetComponent<RRGravityControl>();
            spriteRenderer = GetComponent<SpriteRenderer>();

            //set frame to 0 tilt
            animationPos = START_FRAME_POS;
            StartCoroutine(TurnAnimation());
            UpdateCollider();
            spriteRenderer.sprite = animationFrames[animationPos];


            startTime = Time.time;
        }



        void FixedUpdate()
        {
            //for juiciness
            if (Time.time - startTime < timeUntilControlsUnlock)
            {
                return;
            }

            //for now
            bool upKey = Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow);
            bool downKey = Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow);
            bool leftKey = Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow);
            bool rightKey = Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow);

            //Animate full movement

            if (!isLandedEnd)
            {
                // The collider is swapped before the sprite, so it matches any frame TurnAnimation
                // changed since the last step.
                UpdateCollider();

                if (!isFreeFalling)
                {
                    SetVelocityRotation();
                }

                // Thruster frames need fuel above 1, while ThrustUp and the sound only need more
                // than 0. A nearly empty tank can therefore still thrust while showing the plain
                // frame.
                if (upKey && player.fuelQuantity > 1f)
                {
                    spriteRenderer.sprite = thrusterFrames[animationPos];
                }
                else
                {
                    spriteRenderer.sprite = animationFrames[animationPos];
                }
            }

            //thrust up, down, left, and right
            if (upKey)
            {
                gravity.ThrustUp();

                // The isPlaying check starts the loop once instead of restarting it every step;
                // releasing up stops it.
                if (!audioSource.isPlaying && player.fuelQuantity > 0f && !isLandedEnd)
                {
                    audioSource.clip = thrusterSound;
                    audioSource.loop = true;
                    audioSource.Play();
                }
            }
            else
            {
                audioSource.Stop();
            }

            // All four directions are checked independently, so opposite keys both apply; left and
            // right cancel exactly.
            if (downKey)
            {
                gravity.ThrustDown();
            }

            if (leftKey)
            {
                gravity.ThrustLeft();
            }

            if (rightKey)
            {
                gravity.ThrustRight();
            }
        }

        void SetVelocityRotation()
        {
            // Skipped while dead, so RRPlayer's death spin is not overwritten.
            if (player.IsDead()) {
                return;
            }
            
            // Tilt in degrees is -5 × velocityX + 2 × velocityY. E.g. velocityX 10 and velocityY
            // -4 gives -58.
            this.transform.rotation = Quaternion.Euler(0, 0, -gravity.GetVelocityX() * 5 + gravity.GetVelocityY() * 2);
        }

        public void SetRotation(float rotation)
        {
            this.transform.rotation = Quaternion.Euler(0, 0, rotation);
        }

        IEnumerator TurnAnimation()
        {
            //controls turning animation of the rocket
            while (!isLandedEnd)
            {
                // Keys are sampled once per pass, and the inner loops see that snapshot, so only
                // landing or death ends a turn early.
                bool upKey = Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow);
                bool downKey = Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow);
                bool leftKey = Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow);
                bool rightKey = Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow);

                // Holding right first brings a left-leaning frame back to 7, then keeps leaning to
                // the last frame, one step every 0.05 s. E.g. from frame 3, reaching 7 takes 4
                // steps, or 0.2 s. Left mirrors this down to frame 0, and releasing the keys
                // leaves the lean in place.
                if (rightKey && !gravity.isLanded && !player.isDead)
                {
                    while (animationPos < START_FRAME_POS && !leftKey && !gravity.isLanded && !player.isDead)
                    {
                        animationPos += 1;
                        yield return new WaitForSeconds(timeBetweenFrames);
                    }
                }
                if (rightKey && !gravity.isLanded && !player.isDead)
                {
                    while (animationPos < animationFrames.Length - 1 && !leftKey && !gravity.isLanded && !player.isDead)
                    {
                        animationPos += 1;
                        yield return new WaitForSeconds(timeBetweenFrames);
                        spriteRenderer.sprite = animationFrames[animationPos];
                    }
                }
                if (leftKey && !gravity.isLanded && !player.isDead)
                {
                    while (animationPos > START_FRAME_POS && !rightKey && !gravity.isLanded && !player.isDead)
                    {
                        animationPos -= 1;
                        yield return new WaitForSeconds(timeBetweenFrames);
                        spriteRenderer.sprite = animationFrames[animationPos];
                    }
                }
                if (leftKey && !gravity.isLanded && !player.isDead)
                {
                    while (animationPos > 0 && !rightKey && !gravity.isLanded && !player.isDead)
                    {
                        animationPos -= 1;
                        yield return new WaitForSeconds(timeBetweenFrames);
                        spriteRenderer.sprite = animationFrames[animationPos];
                    }
                }

                yield return new WaitForSeconds(.01f);
            }
        }

        /// <summary>
        /// Colliders are only touched when the current frame's collider is inactive, so a steady
        /// frame costs one check per step.
        /// </summary>
        void UpdateCollider()
        {
            if (!colliderFrames[animationPos].activeSelf)
            {
                for (int i = 0; i < colliderFrames.Length; i++)
                {
                    colliderFrames[i].SetActive(false);
                }

                colliderFrames[animationPos].SetActive(true);
            }
        }

        //animation for gliding on the ground?
        public IEnumerator FaceForward()
        {
            // Moves one frame toward 7 every 0.2 s, showing the thruster variant while up is held.
            // It ends at once if the craft is already upright.
            while (animationPos != START_FRAME_POS)
            {
                if (animationPos < START_FRAME_POS)
                {
                    animationPos += 1;
                }
                else if (animationPos > START_FRAME_POS)
                {
                    animationPos -= 1;
                }

                if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
                {
                    spriteRenderer.sprite = thrusterFrames[animationPos];
                }
                else
                {
                    spriteRenderer.sprite = animationFrames[animationPos];
                }
                yield return new WaitForSeconds(.2f);
            }
        }

    }
}
