/*
 * Bounces a player who enters the pad's trigger. It plays a sound, pushes the player away from the
 * pad through RRGravityControl, squashes the parent's height and brings it back, and fades one of
 * two effect sprites in and out. BouncePlayer chooses which sprite Animation fades, so it must run
 * before Animation starts. The squash coroutine's handle is kept so that a new hit can stop the
 * running one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRBouncePad : MonoBehaviour
    {
        /* Note: Force should always be (knockback, 0)
         * or (-knockback, 0)
         * or (0, knockback)
         * or (0, -knockback)
         */
        public Vector2 force;

        public SpriteRenderer topEffect;
        public SpriteRenderer bottomEffect;
        private SpriteRenderer animationEffect;

        private float minimumStretchScale = 50f;
        /// <summary>
        /// Tallest parent y scale seen so far. It starts at zero, so the first hit records the
        /// pad's current height.
        /// </summary>
        private float maximumStretchScale;
        private Coroutine stretch;

        public AudioSource audio;

        /// <summary>
        /// When set, the push is sideways and depends on which side of the pad the player is on.
        /// Otherwise the push is up or down, decided by height.
        /// </summary>
        public bool isRotationBased;

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.tag.Equals("Player"))
            {
                Debug.Log("bounce pad collission");
                audio.Play();
                // The rest height is the tallest scale seen, so a hit during a stretch does not
                // record the squashed height; the running stretch gives way to the new one.
                maximumStretchScale = Mathf.Max(maximumStretchScale, this.gameObject.transform.parent.transform.localScale.y);
                BouncePlayer(other);
                if (stretch != null)
                    StopCoroutine(stretch);
                stretch = StartCoroutine(Stretch());
                StartCoroutine(Animation());
            }
        }

        private void BouncePlayer(Collider2D col)
        {
            GameObject player = col.gameObject;
            RRGravityControl playerGravityControl = col.gameObject.GetComponentInParent<RRGravityControl>();
            Rigidbody2D rb = playerGravityControl.GetRigidBody();
            playerGravityControl.SetOverrideMaxVelocityForFrames(50);
            // Horizontal Cases, horizontal,
            // Vertical Cases, negative
            Vector3 pPos = col.transform.position;
            Vector3 thisPos = this.transform.position;
            if (isRotationBased)
            {
                // A player to the right of the pad gets sideways velocity 10 and a 20-unit shift
                // right. A player at the same x or to the left falls through to the other branch
                // and goes left by the same amounts.
                if (pPos.x > thisPos.x)
                {
                    animationEffect = bottomEffect;
                    playerGravityControl.SetVelocityX(10f);
                    rb.MovePosition(player.transform.position + new Vector3(20, 0));
                    return;
                }
                else if (pPos.x <= thisPos.x)
                {
                    animationEffect = topEffect;
                    playerGravityControl.SetVelocityX(-10f);
                    rb.MovePosition(player.transform.position - new Vector3(20, 0));
                    return;
                }

            }
            else
            {

                // Up or down is judged against the pad's height. When the player is exactly level
                // with it, neither branch runs.
                if (pPos.y > thisPos.y)
                {
                    animationEffect = topEffect;
                    playerGravityControl.SetVelocityY(25);
                    rb.MovePosition(player.transform.position - new Vector3(0, 20));
                }

                if (pPos.y < thisPos.y)
                {
                    playerGravityControl.SetVelocityY(-25);
                    animationEffect = bottomEffect;
                    rb.MovePosition(player.transform.position + new Vector3(0, 20f));
                }
            }
        }

        private IEnumerator Stretch()
        {
            // Shrinks the parent by one unit of y scale per step until it is at or below 50, then
            // grows it back to the recorded height. Starting from 60, that is ten steps down and
            // ten back up, and each step waits 0.01s or at least one frame.
            while (this.gameObject.transform.parent.transform.localScale.y > minimumStretchScale)
            {
                this.gameObject.transform.parent.localScale -= new Vector3(0, 1, 0);
                yield return new WaitForSeconds(0.01f);
            }

            while (this.gameObject.transform.parent.transform.localScale.y < maximumStretchScale)
            {
                this.gameObject.transform.parent.transform.localScale += new Vector3(0, 1, 0);
                yield return new WaitForSeconds(0.01f);
            }
        }
        private IEnumerator Animation()
        {
            // Raises the chosen sprite's alpha by 0.05 every 0.05s until it passes 0.5, which
            // takes about eleven steps from zero, then lowers it in the same steps.
            while (animationEffect.color.a <= 0.5f)
            {
                animationEffect.color += new Color(0, 0, 0, 0.05f);
                yield return new WaitForSeconds(0.05f);
            }

            while (animationEffect.color.a >= 0f)
            {
                animationEffect.color -= new Color(0, 0, 0, 0.05f);
                yield return new WaitForSeconds(0.05f);
            }
        }
    }
}
