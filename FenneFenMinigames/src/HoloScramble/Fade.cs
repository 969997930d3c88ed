/*
 * Fades an image's alpha up to fully opaque when the object starts, using a coroutine that eases
 * alpha toward the target each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.HoloScramble
{
    public class Fade : MonoBehaviour
    {


        public float FadeRate;
        public Image image;
        private float targetAlpha;

        void Start()
        {
            startFadein();
        }

        void Update()
        {
        }



        IEnumerator FadeIn()
        {
            targetAlpha = 1.0f;
            Color curColor = image.color;

            while (Mathf.Abs(curColor.a - targetAlpha) > 0.0001f)

            {

                Debug.Log(image.material.color.a);

                // Each frame covers a FadeRate × deltaTime fraction of the remaining gap, so the
                // fade slows near the end; with a FadeRate of 0 it never finishes.
                curColor.a = Mathf.Lerp(curColor.a, targetAlpha, FadeRate * Time.deltaTime);
                image.color = curColor;
                yield return null;
            }
        }

        void startFadein()
        {
            StartCoroutine(FadeIn());

        }
    }
}
