/*
 * Acts as a one-time pickup that counts itself into the RRCollectableManager's totals at Start
 * and, on contact with a living player, grants its reward and shows feedback. Type flags are
 * checked in the order fuel, small, large, life, so only the first set flag takes effect, and none
 * is counted if no flag is set. Each Pickup method rewards the player and raises the manager's
 * collected count through the manager, then swaps the icon for the text and plays the animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRCollectable : MonoBehaviour
    {

        public bool isFuelPickup;
        public bool isSmallCollectable;
        public bool isLargeCollectable;
        public bool isLifePickup;


        public float animationDuration;
        public GameObject icon;
        public GameObject animation;
        public GameObject text;
        public AudioSource _audioSource;

        RRCollectableManager colManager;

        private void Start()
        {
            // The manager is looked up on the grandparent, so each collectable must sit two levels
            // below the object holding RRCollectableManager.
            colManager = transform.parent.parent.GetComponent<RRCollectableManager>();
            if (isFuelPickup)
            {
                colManager.fuelCollectableTotal++;
            }
            else if (isSmallCollectable)
            {
                colManager.smallCollectableTotal++;
            }
            else if (isLargeCollectable)
            {
                colManager.largeCollectableTotal++;
            }
            else if (isLifePickup)
            {
                colManager.lifeCollectableTotal++;
            }
        }


        void OnTriggerEnter2D(Collider2D col)
        {
            // Contacts are ignored once the player is dead, whatever touched the pickup.
            if (colManager.GetPlayer().isDead)
            {
                return;
            }

            if (col.gameObject.CompareTag("Player"))
            {
                if (isFuelPickup)
                {
                    PickupFuel(col);
                }
                else if (isSmallCollectable)
                {
                    PickupSmallCollectable(col);
                }
                else if (isLargeCollectable)
                {
                    PickupLargeCollectable(col);
                }
                else if (isLifePickup)
                {
                    PickupLife(col);
                }
                // The sound plays on any player contact, even when no type flag is set and nothing
                // was awarded.
                _audioSource.Play();
            }
        }

        void PickupFuel(Collider2D col)
        {
            colManager.GetPlayer().AwardFuel(30);
            colManager.PickupFuelCollectable();

            // Turning the collider off stops further trigger events, so the reward and the count
            // apply only once per pickup.
            GetComponent<PolygonCollider2D>().enabled = false;
            icon.SetActive(false);
            text.SetActive(true);
            
            StartCoroutine(PlayAnimation());
        }
        void PickupSmallCollectable(Collider2D col)
        {
            colManager.GetPlayer().AddScore(10);
            colManager.PickupSmallCollectable();

            GetComponent<PolygonCollider2D>().enabled = false;
            icon.SetActive(false);
            text.SetActive(true);
            StartCoroutine(PlayAnimation());
        }

        void PickupLargeCollectable(Collider2D col)
        {
            colManager.GetPlayer().AddScore(30);
            colManager.PickupLargeCollectable();

            GetComponent<PolygonCollider2D>().enabled = false;
            icon.SetActive(false);
            text.SetActive(true);
            StartCoroutine(PlayAnimation());
        }

        void PickupLife(Collider2D col)
        {
            colManager.GetPlayer().AddLife();
            colManager.PickupLifeCollectable();

            GetComponent<PolygonCollider2D>().enabled = false;
            icon.SetActive(false);
            text.SetActive(true);
            StartCoroutine(PlayAnimation());
        }

        IEnumerator PlayAnimation()
        {
            animation.SetActive(true);
            // The animation object stays active for animationDuration seconds and then hides,
            // while the icon stays hidden and the text stays shown.
            yield return new WaitForSeconds(animationDuration);
            animation.SetActive(false);
        }
    }
}
