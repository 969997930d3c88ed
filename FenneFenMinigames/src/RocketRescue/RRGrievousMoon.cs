/*
 * Makes the moon sprite pulse. After a 5s wait it fades in by 0.05 alpha every 0.05s up to 0.8,
 * holds for 3.5s, fades out to zero, and repeats while the object is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRGrievousMoon : MonoBehaviour
    {
        private SpriteRenderer spriteRenderer;

        private float maxAlpha = 0.8f;

        void Start()
        {
            spriteRenderer = this.GetComponent<SpriteRenderer>();
            StartCoroutine(AnimateMoon());
        }

        private IEnumerator AnimateMoon()
        {
            while (gameObject.activeSelf)
            {
                yield return new WaitForSeconds(5f);
                // Starting from zero alpha, the fade-in takes about 16 steps, roughly 0.8s.
                while (spriteRenderer.color.a < maxAlpha)
                {
                    spriteRenderer.color += new Color(0f, 0f, 0f, 0.05f);
                    yield return new WaitForSeconds(0.05f);
                }

                yield return new WaitForSeconds(3.5f);

                while (spriteRenderer.color.a > 0f)
                {
                    spriteRenderer.color -= new Color(0f, 0f, 0f, 0.05f);
                    yield return new WaitForSeconds(0.05f);
                }
            }
        }
    }
}
