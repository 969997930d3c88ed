/*
 * Runs a bonus target that physics moves. AddStartingForce launches it upward with a random spin,
 * and each AddForce call knocks it back up. Update destroys it once it falls below y = 0 and
 * lowers the bonus-target count in BTStats. SetRandom and SetStats must run before
 * AddStartingForce, which caches the Rigidbody2D that Update reads.
 */
using System;
using UnityEngine;
using Random = System.Random;

namespace FenneFen.Minigames.BlasterTraining
{
    public class BTBonusTarget : MonoBehaviour
    {
        BTStats stats;
        Rigidbody2D rigidBody;
        BoxCollider2D boxCollider;

        Random rand;
        Vector2 currentVelocity;
        int health = 3;

        void Update()
        {
            if (rigidBody.position.y < 0.0f)
            {
                // The count is lowered before Destroy, so it matches the targets still in play.
                stats.numOfBonusTargets--;
                Destroy(gameObject);
            }
        }

        void OnCollisionEnter2D(Collision2D coll)
        {
        }

        public void AddStartingForce()
        {
            Physics2D.IgnoreLayerCollision(12, 12);
            rigidBody = gameObject.GetComponent<Rigidbody2D>();
            boxCollider = gameObject.GetComponent<BoxCollider2D>();
            gameObject.SetActive(true);

            // A coin flip sets the spin direction, and the strength is 100000 to 1099999 either
            // way.
            if (rand.Next(0, 2) == 0)
            {
                rigidBody.AddTorque(-100000 - rand.Next(0, 1000000));
            }
            else
            {
                rigidBody.AddTorque(100000 + rand.Next(0, 1000000));
            }
            rigidBody.AddForce(Vector2.up * (5000 + rand.Next(0, 1000)), ForceMode2D.Impulse);
        }

        public void AddForce()
        {
            // Velocity is cleared first, so the knock-up does not fight the current fall speed.
            rigidBody.velocity = Vector2.zero;
            health--;

            // Past ±300 local x, the sideways push points back toward the centre. At x = -400 it
            // is 100 to 999 to the right, and the upward push is always 3000 to 5499.
            if (transform.localPosition.x < -300.0f)
            {
                rigidBody.AddForce(new Vector2(rand.Next(100, 1000), rand.Next(3000, 5500)), ForceMode2D.Impulse);
                rigidBody.AddTorque(rand.Next(-1000000, 1000000));
            }
            else if (transform.localPosition.x > 300.0f)
            {
                rigidBody.AddForce(new Vector2(rand.Next(-1000, -100), rand.Next(3000, 5500)), ForceMode2D.Impulse);
                rigidBody.AddTorque(rand.Next(-1000000, 1000000));
            }
            else
            {
                rigidBody.AddForce(new Vector2(rand.Next(-1000, 1000), rand.Next(3000, 5500)), ForceMode2D.Impulse);
                rigidBody.AddTorque(rand.Next(-1000000, 1000000));
            }
        }

        public void GetDirection()
        {
            float x = rigidBody.position.x;

        }

        public void SetRandom(Random rand)
        {
            this.rand = rand;
        }

        public void SetStats(BTStats stats)
        {
            this.stats = stats;
        }
    }
}
