/*
 * After a 0.75 s delay the blast hides its listed objects, then grows and fades a circle whose
 * collider is on while it grows, and spawns two aftershock copies half a second apart. The growth
 * and the aftershocks run as parallel coroutines. A static flag marks a finished run, and the
 * parent object is removed two seconds after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.MineBuster
{
    /// <summary>
    /// Runs its shockwave once on start and again each time a trigger named "Explosion" enters
    /// before it has finished, so one blast can set off the next.
    /// </summary>
    public class MB_StartingExplosion : MonoBehaviour
    {
        /// <summary>
        /// Static, so a run ending in any instance sets it for all of them, including the trigger
        /// check.
        /// </summary>
        public static bool explosionFinished = false;
        public GameObject[] disableGameObjects;
        public GameObject afterShock;

        public SpriteRenderer explosionSprite;

        public float scale;
        MB_ObjectInfo objectInfo;
        Vector3 LastVelocity;

        void Start()
        {
            StartCoroutine(ExplosionTimer());
        }

        void DisableAnimation()
        {
            for (int i = 0; i < disableGameObjects.Length; i++)
            {
                disableGameObjects[i].SetActive(false);
            }
        }


        void OnTriggerEnter2D(Collider2D trigger)
        {
            // Relit only while still running: the first run destroys this object 2 s after it
            // finishes, which would cut short a run started later and leave the round open.
            if (trigger.gameObject.name == "Explosion" && !explosionFinished)
            {
                StartCoroutine(ExplosionTimer());
            }
        }

        IEnumerator ExplosionTimer()
        {
            // Cleared before the delay, so a trigger during the wait can start another run.
            explosionFinished = false;
            yield return new WaitForSeconds(0.75f);
            DisableAnimation();
            StartCoroutine(AnimateExplosion());
            StartCoroutine(SpawnAfterShock());
        }

        IEnumerator AnimateExplosion()
        {
            // The collider is on only during the growth, so other triggers can meet it only then.
            GetComponent<CircleCollider2D>().enabled = true;
            explosionSprite.color = new Color(explosionSprite.color.r, explosionSprite.color.g, explosionSprite.color.b, .1f);
            transform.localScale = new Vector3(.1f, .1f);

            Vector2 targetScale = new Vector3(1.2f, 1.2f);
            float finalSpriteAlpha = .5f; // Max value 1
            int totalFrames = 120;
            int fadeInFrames = 45;
            int fadeOutFrames = 45;
            // Example: (0.5 - 0.1) / 45 ≈ 0.0089 alpha per step, so the circle reaches 0.5 alpha
            // by the end of the fade-in.
            float fadeInAlphaDelta = (finalSpriteAlpha - explosionSprite.color.a) / fadeInFrames;
            float fadeOutAlphaDelta = (finalSpriteAlpha / fadeOutFrames);
            // 1.2 / 120 = 0.01 per step; doubled over the 45 fade-in steps the scale goes from 0.1
            // to 1.0, the next 30 steps reach 1.3, and the 45 fade-out steps end at 1.75.
            Vector3 scaleDelta = targetScale / totalFrames;
            for (int i = 0; i < fadeInFrames; i++)
            {
                transform.localScale += scaleDelta * 2;
                explosionSprite.color += new Color(0f, 0f, 0f, fadeInAlphaDelta);
                // 120 steps of 0.01336 s take at least about 1.6 s.
                yield return new WaitForSeconds(.01336f);
            }

            for (int i = 0; i < totalFrames - fadeInFrames - fadeOutFrames; i++)
            {
                transform.localScale += scaleDelta;
                yield return new WaitForSeconds(.01336f);
            }

            for (int i = 0; i < fadeOutFrames; i++)
            {
                transform.localScale += scaleDelta;
                explosionSprite.color -= new Color(0f, 0f, 0f, fadeOutAlphaDelta);
                yield return new WaitForSeconds(.01336f);
            }

            GetComponent<CircleCollider2D>().enabled = false;
            explosionFinished = true;
            yield return new WaitForSeconds(2f);
            Destroy(transform.parent.gameObject);
        }

        IEnumerator SpawnAfterShock()
        {
            for (int i = 0; i < 2; i++)
            {
                // Each copy spawns at this object's position at that moment, the second 0.5 s
                // after the first.
                GameObject effect = Instantiate(afterShock, gameObject.transform.position, Quaternion.identity);
                effect.SetActive(true);
                StartCoroutine(AnimateAfterShockScale(effect));
                StartCoroutine(AnimateAfterShockAlpha(effect));

                yield return new WaitForSeconds(.5f);
            }

        }

        IEnumerator AnimateAfterShockScale(GameObject effect)
        {
            Vector3 targetScale = new Vector3(1.75f, 1.75f);
            // The step comes from the spawned scale, before the reset to 0.2, so the copy ends at
            // 0.2 plus (1.75 minus that scale).
            Vector3 delta = (targetScale - effect.transform.localScale) / 60;

            effect.transform.localScale = new Vector3(.2f, .2f);
            for (int i = 0; i < 60; i++)
            {
                effect.transform.localScale = effect.transform.localScale + delta;
                // 60 steps of 0.025 s give about 1.5 s of growth before the copy is destroyed.
                yield return new WaitForSeconds(.025f);
            }

            Destroy(effect);
        }

        IEnumerator AnimateAfterShockAlpha(GameObject effect)
        {
            SpriteRenderer sprite = effect.GetComponent<SpriteRenderer>();
            float initialAlpha = .1f;

            // The step count follows this explosion's scale, not the copy's: the first copy starts
            // after one growth step at 0.12, giving (int)7.2 = 7 steps of 0.1 / 7 alpha each.
            int frames = (int)(60 * transform.localScale.x);
            float decreasingDelta = initialAlpha / frames;

            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, initialAlpha);
            for (int i = 0; i < frames; i++)
            {
                sprite.color -= new Color(0f, 0f, 0f, decreasingDelta);
                yield return new WaitForSeconds(.025f);
            }
        }
    }

}
