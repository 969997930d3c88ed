/*
 * Shows a fading label that fades in, holds for half a second, fades out and then hides its
 * object.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace FenneFen.Minigames.MineBuster
{
    public class MB_Text : MonoBehaviour
    {
        TextMeshPro text;

        public void EnableText(int score)
        {
            // Fetched on each call, so AnimateAlpha has the component before its first step.
            text = GetComponent<TextMeshPro>();
            text.text = "+" + score.ToString();
            gameObject.SetActive(true);
            StartCoroutine(AnimateAlpha());
        }

        /// <summary>
        /// Keeps the text already on the component and only runs the fade.
        /// </summary>
        public void EnableExtraLifeText()
        {
            text = GetComponent<TextMeshPro>();
            gameObject.SetActive(true);
            StartCoroutine(AnimateAlpha());
        }

        IEnumerator AnimateAlpha()
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0f);
            while (text.color.a < 1f)
            {
                // 0.05 per 0.01 s step reaches full alpha in about 20 steps; the fade-out at 0.02
                // takes about 50.
                text.color += new Color(0f, 0f, 0f, .05f);
                yield return new WaitForSeconds(.01f);
            }

            yield return new WaitForSeconds(.5f);

            while (text.color.a > 0f)
            {
                text.color -= new Color(0f, 0f, 0f, .02f);
                yield return new WaitForSeconds(.01f);
            }

            gameObject.SetActive(false);
        }
    }

}
