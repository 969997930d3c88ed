/*
 * Shows a timed message pop-up. showNotification writes the text and restarts the animation. When
 * onAnimationPause is called, the animator freezes for the stored duration and then resumes.
 */
using UnityEngine;
using System.Collections;

using TMPro;
using UnityEngine.UI;

namespace FenneFen.Minigames.Shared
{
    public class MinigamePowerupNotification : MonoBehaviour
    {
        Animator anim;
        float duration;
        void Start()
        {
            // showNotification depends on Start having set anim first.
            anim = GetComponent<Animator>();
        }

        public void showNotification(string message, float duration = 3)
        {
            foreach (Text txt in GetComponentsInChildren<Text>(true))
            {
                txt.text = message;
            }
            // Kept in a field because onWaitBeforeHide reads it later, when the pause begins.
            this.duration = duration;
            // A layer of -1 and a normalized time of 0 replay the state from its start, even if it
            // is already playing.
            anim.Play("MainAnim", -1, 0);
            transform.localScale = new Vector3(.5f, .5f, 1f);
        }

        public void onAnimationPause()
        {
            // Speed zero freezes the pop-up on screen; onWaitBeforeHide restores speed after
            // duration seconds so the animation finishes and hides it.
            anim.speed = 0;
            StartCoroutine(onWaitBeforeHide());
        }

        void doHide()
        {
            anim.speed = 1;
        }

        IEnumerator onWaitBeforeHide()
        {
            yield return new WaitForSeconds(duration);
            doHide();
        }
    }
}
