/*
 * Spawns an asteroid that drifts and bounces until an object named "Ring", "Explosion" or "Initial
 * Explosion" touches it, then it blows up. Start picks a random sprite and reads the parent
 * MB_MineBuster difficulty to set both the launch force and the score. Update caches the velocity
 * each frame so OnCollisionEnter2D can reflect it. ExplosionTimer reports the score to the parent,
 * shows the score text, freezes the body and hides the explosion after about a second. isDestroyed
 * keeps all of this to a single run.
 */
using System.Collections;
using UnityEngine;

namespace FenneFen.Minigames.MineBuster
{
    public class MB_Asteroid : MonoBehaviour
    {
        /// <summary>
        /// Indexed by the parent difficulty, so the difficulty must be 0 to 2; for example,
        /// difficulty 1 scores 50.
        /// </summary>
        private int[] asteroidScores = { 25, 50, 75};

        private Rigidbody2D rb;
        private Rigidbody2D rm;
        private MB_ObjectInfo objectInfo;
        private Vector3 LastVelocity;
        private int score;

        public Sprite[] beginningSprites;
        public GameObject explosion;
        public GameObject sprite;
        public GameObject text;

        private bool isDestroyed;

        void Start()
        {
            // The integer Random.Range excludes its upper bound, so this picks an index from 0 to
            // 5 and beginningSprites needs at least six entries.
            sprite.GetComponent<SpriteRenderer>().sprite = beginningSprites[UnityEngine.Random.Range(0,6)];

            objectInfo = GetComponent<MB_ObjectInfo>();
            Physics2D.IgnoreLayerCollision(7,7);
            rb = GetComponent<Rigidbody2D>();
            Physics2D.IgnoreLayerCollision(7,7);
            SetForce();
            score = asteroidScores[GetComponentInParent<MB_MineBuster>().difficulty];
        }
        void Update()
        {
            // The velocity is cached here because a collision changes it before the callback reads
            // it. Caching stops once the asteroid is destroyed.
            if(!isDestroyed) LastVelocity = rb.velocity;
        }

        void SetForce()
        {
            float minRange;
            float maxRange;
            switch (GetComponentInParent<MB_MineBuster>().difficulty)
            {
                case 0:
                    minRange = 20f;
                    maxRange = 40f;
                    break;
                case 1:
                    minRange = 30f;
                    maxRange = 50f;
                    break;
                case 2:
                    minRange = 40f;
                    maxRange = 60f;
                    break;
                default:
                    minRange = 20f;
                    maxRange = 40f;
                    break;
            }

            // Each axis gets its own magnitude and a coin-flip sign; for example, difficulty 2
            // might give (-47, 58). The force is applied once, at Start.
            float speedX = Random.Range(minRange,maxRange);
            speedX = Random.value < 0.5 ? -speedX : speedX;
            float speedY = Random.Range(minRange,maxRange);
            speedY = Random.value < 0.5 ? -speedY : speedY;
            rb.AddForce(new Vector2(speedX, speedY));
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (rb == null) return;
            var speed = LastVelocity.magnitude;
            // Reflects the cached direction about the first contact normal while keeping the old
            // speed, so bounces lose no energy: moving (3,0) into a normal of (-1,0) comes back at
            // (-3,0).
            var direction = Vector3.Reflect(LastVelocity.normalized, collision.contacts[0].normal);
            rb.velocity = direction * Mathf.Max(speed, 0f);
        }

        void OnTriggerEnter2D(Collider2D trigger)
        {
            if (trigger.gameObject.name == "Ring" || trigger.gameObject.name == "Explosion" || trigger.gameObject.name == "Initial Explosion")
            {
                // Overlapping triggers can fire repeatedly, so this guard awards the score only
                // once.
                if (!isDestroyed)
                {
                    StartCoroutine(ExplosionTimer());
                }
            }
        }

    

        IEnumerator ExplosionTimer()
        {
            isDestroyed = true;
            transform.parent.GetComponent<MB_MineBuster>().ObjectDestroyed(score, MB_MineBuster.ASTEROID);
            text.GetComponent<MB_Text>().EnableText(score);
            sprite.SetActive(false);
            explosion.SetActive(true);
            rb.constraints = RigidbodyConstraints2D.FreezeAll;
            yield return new WaitForSeconds(0.985f);
            explosion.SetActive(false);
        }
    }
}
