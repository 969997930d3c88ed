/*
 * Drives the extra-life pickup. It is pushed once in a random diagonal direction and bounces off
 * colliders without losing speed. When a blast trigger touches it, it asks the parent
 * MB_MineBuster to add a life, freezes, shows its text and fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.MineBuster
{
    public class MB_ExtraLife : MonoBehaviour
    {
        public MB_Text text;
        public SpriteRenderer sprite;

        private bool hasLifeBeenAdded;
        private Vector3 lastVelocity;
        private Rigidbody2D rb;

        void Start()
        {
            // Turns off collisions between all layer-7 objects for the whole physics scene.
            Physics2D.IgnoreLayerCollision(7, 7);
            rb = GetComponent<Rigidbody2D>();
            SetForce();
        }

        void Update()
        {
            // Velocity is sampled each frame before contact, because rb.velocity inside
            // OnCollisionEnter2D already holds the solver's response.
            if (!hasLifeBeenAdded)
                lastVelocity = rb.velocity;
        }

        private void SetForce()
        {
            float min, max;
            switch (GetComponentInParent<MB_MineBuster>().difficulty)
            {
                case 0:
                    min = 20f;
                    max = 40f;
                    break;
                case 1:
                    min = 30f;
                    max = 50f;
                    break;
                case 2:
                    min = 40f;
                    max = 60f;
                    break;
                default:
                    min = 20f;
                    max = 40f;
                    break;
            }
            // Each axis gets a magnitude in the difficulty's range and a random sign; on
            // difficulty 1, a push of x = 35 and y = -42 is one possible outcome.
            float x = Random.Range(min, max);
            x = (Random.value < 0.5f) ? -x : x;
            float y = Random.Range(min, max);
            y = (Random.value < 0.5f) ? -y : y;
            rb.AddForce(new Vector2(x, y));
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            if (rb == null)
                return;
            float speed = lastVelocity.magnitude;
            // Mirrors the pre-contact direction about the first contact normal and restores the
            // old speed, so a hit at speed 2 leaves at speed 2.
            Vector3 reflectedVelocity = Vector3.Reflect(lastVelocity.normalized,
                collision.contacts[0].normal);
            rb.velocity = reflectedVelocity * Mathf.Max(speed, 0.0f);
        }

        void OnTriggerEnter2D(Collider2D trigger)
        {
            if (trigger.gameObject.name == "Ring" ||
                trigger.gameObject.name == "Explosion" ||
                trigger.gameObject.name == "Initial Explosion")
            {
                StartCoroutine(OnExtraLifeCollected());
            }
        }

        IEnumerator OnExtraLifeCollected()
        {
            // The flag makes repeated blast hits add only one life, and it stops velocity sampling
            // in Update.
            if (!hasLifeBeenAdded)
            {
                hasLifeBeenAdded = true;
                GetComponentInParent<MB_MineBuster>().AddLife();
                rb.constraints = RigidbodyConstraints2D.FreezeAll;
                text.EnableExtraLifeText();
                // Alpha falls by 0.1 every 0.05 s, so a fully opaque sprite is clear after about
                // ten steps, roughly half a second.
                while (sprite.color.a > 0)
                {
                    sprite.color -= new Color(0, 0, 0, 0.1f);
                    yield return new WaitForSeconds(0.05f);
                }
            }
        }
    }
}
