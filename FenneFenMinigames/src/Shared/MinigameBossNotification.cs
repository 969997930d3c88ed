/*
 * Shows a boss message in every child Text and restarts its own and a separate rage animation;
 * onAnimationPause freezes the animation, which resumes after the stored duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.Shared
{
    public class MinigameBossNotification : MonoBehaviour
    {
        public Animator rageAnim;

        private Animator anim;
        private float duration;

        void Start()
        {
            anim = GetComponent<Animator>();
        }

        public void showNotification(string message, float duration = 2f)
        {
            // Passing true also fills Text children that are inactive.
            foreach (Text text in GetComponentsInChildren<Text>(true))
            {
                text.text = message;
            }

            this.duration = duration;

            // Layer -1 and normalized time 0 restart the clip from its start, even mid-play.
            anim.Play("MainAnim", -1, 0);
            rageAnim.gameObject.SetActive(true);
            rageAnim.Play("RedSplody", -1, 0);

            transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
        }

        public void onAnimationPause()
        {
            // Speed 0 holds the current frame until doHide restores speed 1.
            anim.speed = 0;
            StartCoroutine(onWaitBeforeHide());
        }

        private IEnumerator onWaitBeforeHide()
        {
            yield return new WaitForSeconds(duration);
            doHide();
        }

        private void doHide()
        {
            anim.speed = 1;
        }
    }
}
