/*
 * A vulture droid hit by a ring or blast reports its score to the parent MB_MineBuster, shows it
 * as floating text, plays its sound and shows its explosion for one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.MineBuster
{
    public class MB_VultureDroid : MonoBehaviour
    {
        public AudioSource audioSource;
        public AudioClip explosionSound;

        public GameObject explosionObject;
        public GameObject sprite;
        public GameObject text;

        private int score = 300;
        private int[] vulturesScores = { 500, 750, 1000 };

        void Start()
        {
            // Global physics setting: colliders on layer 7 stop colliding with each other.
            Physics2D.IgnoreLayerCollision(7, 7);
            // Difficulty indexes vulturesScores, e.g. 1 gives 750, so it must be 0, 1 or 2.
            score = vulturesScores[GetComponentInParent<MB_MineBuster>().difficulty];
        }

        void OnTriggerEnter2D(Collider2D trigger)
        {
            // A droid already exploding ignores further blasts, so it scores only once.
            if (!GetComponent<MB_ObjectInfo>().isExplosionActive &&
                (trigger.gameObject.name == "Ring" || trigger.gameObject.name == "Explosion" || trigger.gameObject.name == "Initial Explosion"))
            {
                StartCoroutine(Explode());
            }
        }

        IEnumerator Explode()
        {
            audioSource.Stop();
            GetComponentInParent<MB_MineBuster>().ObjectDestroyed(score, MB_MineBuster.VULTURE);
            // Resets rotation so the label reads level whatever the droid's rotation.
            text.transform.rotation = Quaternion.Euler(0, 0, 0);
            text.GetComponent<MB_Text>().EnableText(score);
            audioSource.PlayOneShot(explosionSound);
            gameObject.GetComponent<Animator>().enabled = false;
            GetComponent<MB_ObjectInfo>().isExplosionActive = true;
            sprite.SetActive(false);
            explosionObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            explosionObject.SetActive(false);
            GetComponent<MB_ObjectInfo>().isExplosionActive = false;
            // Removes only this component, so the GameObject stays but no longer reacts to
            // triggers.
            Destroy(this);
        }
    }

}
