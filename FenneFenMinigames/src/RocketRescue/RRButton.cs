/*
 * Toggles a set of force fields when the player bumps into the button. Every contact pushes the
 * player away vertically. For a living player, at most once per half second, a press turns the
 * fields off and fixes the sprite's red, and the next press turns them back on and restarts the
 * strobe. The strobe coroutine restarts itself at the end of each cycle, and strobeEffect holds
 * its newest handle so that a press can stop it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRButton : MonoBehaviour
    {
        public GameObject[] forceFields;
        private float knockback = 5000f;
        public SpriteRenderer buttonSprite;
        public Animator animator;
        public AudioSource audioSource;
        private System.Random rand = new System.Random();
        private Coroutine strobeEffect;
        public AudioClip[] excitedSounds;
        /// <summary>
        /// Time of the last accepted toggle. It is set in Start, so contacts in the first half
        /// second never toggle.
        /// </summary>
        float lastCollision;

        private bool isButtonPressed;

        void Start()
        {
            strobeEffect = StartCoroutine(StrobeEffect());
            lastCollision = Time.time;
        }

        /*
         * The effect is achieved by adjusting the red hue from 255 to 191
         */
        private IEnumerator StrobeEffect()
        {
            // Raises red by 0.05 every 0.1s until it reaches 1, then lowers it until 0.75. Going
            // from 0.75 up to 1 takes five steps, about half a second.
            while (buttonSprite.color.r < 1f)
            {
                buttonSprite.color += new Color(0.05f, 0f, 0f, 0f);
                yield return new WaitForSeconds(0.1f);
            }

            while (buttonSprite.color.r > 0.75f)
            {
                buttonSprite.color -= new Color(0.05f, 0f, 0f, 0f);
                yield return new WaitForSeconds(0.1f);
            }

            // Starts a fresh cycle and stores its handle, so StopCoroutine in a press stops the
            // cycle that is running now.
            strobeEffect = StartCoroutine(StrobeEffect());
        }

        public void OnCollisionEnter2D(Collision2D col)
        {
            // The push runs before the death and timing checks, so every contact pushes the player
            // even when no toggle happens.
            ApplyKnockback(col);
            if (col.gameObject.GetComponentInParent<RRPlayer>().isDead)
                return;
            if ((Time.time - lastCollision) > 0.5f)
            {
                if (!isButtonPressed)
                {
                    isButtonPressed = true;

                    animator.SetBool("isButtonPressed", isButtonPressed);

                    StopCoroutine(strobeEffect);
                    this.buttonSprite.color = new Color(0.75f, 0f, 0f, 1f);

                    // The fields are active exactly when the button is not pressed, so this press
                    // turns them off.
                    EnableOrDisableForceFields(!isButtonPressed);
                    audioSource.PlayOneShot(excitedSounds[rand.Next(0, excitedSounds.Length)]);
                }
                else
                {
                    // Restarting the strobe puts the red sweep back in motion from the fixed 0.75
                    // set by the last press.
                    strobeEffect = StartCoroutine(StrobeEffect());

                    isButtonPressed = false;
                    animator.SetBool("isButtonPressed", isButtonPressed);
                    EnableOrDisableForceFields(!isButtonPressed);
                    audioSource.PlayOneShot(excitedSounds[rand.Next(0, excitedSounds.Length)]);
                }
                // Only accepted toggles reset the half-second window, so ignored contacts do not
                // extend it.
                lastCollision = Time.time;
            }
        }

        private void ApplyKnockback(Collision2D col)
        {
            RRGravityControl playerGravityControl = col.gameObject.GetComponentInParent<RRGravityControl>();
            Rigidbody2D playerRB = col.gameObject.GetComponentInParent<Rigidbody2D>();

            // A player above the button gets upward velocity 5 and a 10-unit shift up. A player at
            // or below the button's height is sent down by the same amounts.
            if (playerRB.position.y > this.transform.position.y)
            {
                playerGravityControl.SetVelocityY(5);
                playerRB.MovePosition(playerRB.position + new Vector2(0, 10));
            }
            else if (playerRB.position.y <= this.transform.position.y)
            {
                playerGravityControl.SetVelocityY(-5);
                playerRB.MovePosition(playerRB.position - new Vector2(0, 10));
            }
            else if (playerRB.position.x < this.transform.position.x)
            {
                playerGravityControl.SetVelocityX(-5);
                playerRB.MovePosition(playerRB.position - new Vector2(10, 0));

            }
            else if (playerRB.position.x >= this.transform.position.x)
            {
                playerGravityControl.SetVelocityX(-5);
                playerRB.MovePosition(playerRB.position + new Vector2(10, 0));
            }
        }

        private void EnableOrDisableForceFields(bool state)
        {
            // Sets every listed field to the same state, so all fields stay in step with the
            // button.
            for (int r = 0; r < forceFields.Length; r++)
            {
                forceFields[r].SetActive(state);
            }
        }

    }
}
