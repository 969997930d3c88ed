/*
 * Controls one scoring mine. At Start it reads the parent MB_MineBuster's difficulty to pick its
 * blast radius, score and drift force, then drifts and bounces like the extra-life pickup. The
 * first blast trigger it touches starts ExplosionTimer, which tallies the mine's colour in the
 * manager, reports its score and hides the mine body. It then runs coroutines side by side: the
 * blast circle grows and dims, three after-shock rings spawn, and after 2.5 s the blast fades out.
 * objectInfo.isExplosionActive stays true from the hit until that fade ends, and the manager's
 * round-end check waits on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.MineBuster
{
    public class MB_Mine : MonoBehaviour
    {
        // denotes what type of mine it is
        public bool isRedMine;
        public bool isBlueMine;
        public bool isGreenMine;

        public GameObject explosion;        
        public GameObject afterShock;
        public GameObject smoke;
        public SpriteRenderer explosionSprite;
        public GameObject mineBase;
        public GameObject mineLight;

        // set scale at start, when the explosion is initialized
        private float scale;

        // indicates whether the explosion is currently active
        private bool isExploded;

        // the GameObject's Rigidbody2D
        private Rigidbody2D rb;

        // the MB_MineBuster class associated with the MineBuster scene
        private MB_MineBuster manager;

        // the explosion set off by mouse click
        public GameObject MouseExplosion;

        // the mouse explosion's RigidBody2D
        private Rigidbody2D mouseExplosionRb;

        // various scoring item information
        private int[] greenScore = new int[3] { 50, 100, 150 };
        /// <summary>
        /// Each score table holds one entry per difficulty, indexed 0 to 2; on difficulty 1 a blue
        /// mine is worth 200.
        /// </summary>
        private int[] blueScore = new int[3] { 100, 200, 300 };
        private int[] redScores = new int[3] { 200, 300, 500 };
        private MB_ObjectInfo objectInfo;

        // variables necessary to replicate proper reflective behavior upon
        // hitting wall
        private Vector3 LastVelocity;

        // the UI text that displays when the object is destroyed
        public GameObject text;
        private int score;


        private Color startingColor;

        // Use this for initialization
        public void Start()
        {
            objectInfo = GetComponent<MB_ObjectInfo>();
            explosion.SetActive(false);
            Physics2D.IgnoreLayerCollision(7, 7);
            rb = GetComponent<Rigidbody2D>();
            mouseExplosionRb = MouseExplosion.GetComponent<Rigidbody2D>();
            Physics2D.IgnoreLayerCollision(7, 7);
            // GetComponentInParent finds the MB_MineBuster on the MB_RoundInfo object that spawned
            // this mine as its child. It must be set before the three setters below, which all
            // index the manager's per-difficulty arrays.
            manager = GetComponentInParent<MB_MineBuster>();
            SetScale();
            SetForce();
            SetScore();
        }

        private void SetScale()
        {
            // A mine with none of the three flags keeps scale 0 and score 0, and ExplosionTimer
            // counts it as red.
            if (isGreenMine)
                scale = manager.greenMineRadius[manager.difficulty];
            else if (isBlueMine)
                scale = manager.blueMineRadius[manager.difficulty];
            else if (isRedMine)
                scale = manager.redMineRadius[manager.difficulty];
        }

        private void SetScore()
        {
            if (isGreenMine)
                score = greenScore[manager.difficulty];
            else if (isBlueMine)
                score = blueScore[manager.difficulty];
            else if (isRedMine)
                score = redScores[manager.difficulty];
        }

        // get the last velocity of the mine in order to accommodate for wall release velocity
        void Update()
        {
            if (!isExploded)
                LastVelocity = rb.velocity;
        }

        // adds some force to the mine so it drifts in a random direction
        private void SetForce()
        {
            float min, max;
            // Same scheme as the pickup with gentler ranges: difficulty 2 draws each axis between
            // 30 and 50 with a random sign.
            switch (manager.difficulty)
            {
                case 0:
                    min = 20f;
                    max = 40f;
                    break;
                case 1:
                    min = 25f;
                    max = 45f;
                    break;
                case 2:
                    min = 30f;
                    max = 50f;
                    break;
                default:
                    min = 20f;
                    max = 40f;
                    break;
            }
            float x = Random.Range(min, max);
            x = (Random.value < 0.5f) ? -x : x;
            float y = Random.Range(min, max);
            y = (Random.value < 0.5f) ? -y : y;
            rb.AddForce(new Vector2(x, y));
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            // After ExplosionTimer destroys rb, Unity's overloaded null check returns true here,
            // so a spent mine stops bouncing.
            if (rb == null)
                return;
            float speed = LastVelocity.magnitude;
            Vector3 reflectedVelocity = Vector3.Reflect(LastVelocity.normalized, 
                collision.contacts[0].normal);
            rb.velocity = reflectedVelocity * Mathf.Max(speed, 0.0f);
        }

        void OnTriggerEnter2D(Collider2D trigger)
        {
            string name = trigger.gameObject.name;
            // A mine that has exploded ignores further blasts, even after its fade, so it counts
            // and scores only once.
            if (!isExploded)
            {
                if (name == "Ring" || name == "Explosion" ||
                    name == "Initial Explosion")
                {
                    StartCoroutine(ExplosionTimer());
                }
            }
        }

        IEnumerator ExplosionTimer()
        {
            if (isBlueMine)
                manager.destroyedBlueMines++;
            else if (isGreenMine)
                manager.destroyedGreenMines++;
            else
                manager.destroyedRedMines++;
            // Both flags are raised before any yield, inside the trigger call itself, so a second
            // trigger in the same physics step is already ignored.
            objectInfo.isExplosionActive = true;
            isExploded = true;
            transform.parent.GetComponent<MB_MineBuster>()
                .ObjectDestroyed(score, MB_MineBuster.MINE);
            text.GetComponent<MB_Text>().EnableText(score);
            mineBase.SetActive(false);
            mineLight.SetActive(false);
            StartCoroutine(AnimateExplosion());
            StartCoroutine(SpawnAfterShock());
            // Removing the Rigidbody2D stops the drift and leaves the mine where it was hit.
            Destroy(rb);
            // The fade waits 2.5 s, so it starts after the growth and dimming coroutines have
            // finished.
            yield return new WaitForSeconds(2.5f);
            StartCoroutine(FadeExplosion());
        }

        IEnumerator AnimateExplosion()
        {
            explosion.transform.localScale =
                new Vector3(.1f, .1f);
            explosionSprite.color =
                new Color(explosionSprite.color.r, explosionSprite.color.g,
                    explosionSprite.color.b, 0.3f);
            explosion.SetActive(true);
            startingColor = explosionSprite.color;
            
            // With scale 1, the circle grows from 0.1 by 0.05 per 0.025 s step. It reaches full
            // size after about 18 steps, roughly 0.45 s, while alpha rises from 0.3 to about 0.39.
            while (explosion.transform.localScale.x < scale)
            {
                explosion.transform.localScale +=
                    new Vector3(scale / 20, scale / 20);
                explosionSprite.color += new Color(0, 0, 0, 0.005f);
                yield return new WaitForSeconds(.025f);
            }
            StartCoroutine(FadeAlpha());
        }

        IEnumerator FadeAlpha()
        {
            float minAlpha = 0.2f;
            float startAlpha = explosionSprite.color.a;
            // Spreads the drop to 0.2 over 30 steps; from 0.39, each step removes about 0.0063.
            float delta = (startAlpha - minAlpha) / 30;
            for (int i = 0; i < 30; i++)
            {
                explosionSprite.color -= new Color(0, 0, 0, delta);
                yield return new WaitForSeconds(.025f);
            }
        }

        IEnumerator FadeExplosion()
        {
            // The collider is disabled first so the fading circle stops producing trigger
            // contacts.
            explosion.GetComponent<CircleCollider2D>().enabled = false;
            // From 0.2 alpha, a drop of 0.03 per step empties the sprite in about seven steps,
            // while the circle grows by scale/50 each step.
            while (explosionSprite.color.a > 0)
            {
                explosion.transform.localScale +=
                    new Vector3(scale / 50, scale / 50);
                explosionSprite.color -=
                    new Color(0, 0, 0, .03f);
                yield return new WaitForSeconds(.025f);
            }
            // Clearing the flag here is what lets the manager's round-end check pass for this
            // mine.
            objectInfo.isExplosionActive = false;
            explosion.SetActive(false);
        }

        IEnumerator SpawnAfterShock()
        {
            // Rings start 0.5 s apart, and later rings read a larger blast circle because it has
            // grown in the meantime.
            for (int i = 0; i < 3; i++)
            {
                // instantiate three afterShock GameObjects and set their scale and alpha
                GameObject afterShockClone = Instantiate(
                    afterShock, gameObject.transform.position, Quaternion.identity);
                afterShockClone.SetActive(true);
                StartCoroutine(AnimateAfterShockScale(afterShockClone));
                StartCoroutine(AnimateAfterShockAlpha(afterShockClone));
                yield return new WaitForSeconds(0.5f);
            }
        }

        IEnumerator AnimateAfterShockScale(GameObject effect)
        {
            Vector3 delta;
            // The target is 1.2 times the blast circle's scale at the moment this ring starts.
            Vector3 finalScale = explosion.transform.localScale * 1.2f;
            // delta is taken from the clone's instantiated scale before that scale is reset to
            // 0.2, so the ring ends at 0.2 plus that gap. It grows for 60 steps, 1.5 s, and is
            // then destroyed.
            delta = (finalScale - effect.transform.localScale) / 60;
            effect.transform.localScale =
                new Vector3(0.2f, 0.2f);
            for (int i = 0; i < 60; i++)
            {
                effect.transform.localScale += delta;
                yield return new WaitForSeconds(.025f);
            }
            Destroy(effect);
        }

        IEnumerator AnimateAfterShockAlpha(GameObject effect)
        {
            SpriteRenderer sprite = effect.GetComponent<SpriteRenderer>();
            float alpha = 0.1f;
            // Fade length follows the mine's own x scale. At scale 1 it is 60 steps, matching the
            // ring's lifetime; at scale 0.5 alpha reaches 0 after 30 steps, half way through.
            int frames = (int) (60.0f * transform.localScale.x);
            float decreasingDelta = alpha / frames;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
            for (int i = 0; i < frames; i++)
            {
                sprite.color -= new Color(0, 0, 0, decreasingDelta);
                yield return new WaitForSeconds(.025f);
            }
        }

        IEnumerator AnimateSmoke()
        {
            SpriteRenderer sprite = smoke.GetComponent<SpriteRenderer>();
            smoke.SetActive(true);
            smoke.transform.localScale = new Vector3(0.2f, 0.2f);
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.75f);
            Vector3 finalScale = transform.localScale * 1.5f;
            Vector3 scaleDelta = (finalScale - smoke.transform.localScale) / 30;
            Color alphaDelta = new Color(0, 0, 0, sprite.color.a / 60);
            for (int i = 0; i < 60; i++)
            {
                smoke.transform.localScale += scaleDelta;
                sprite.color -= alphaDelta;
                yield return new WaitForSeconds(0.025f);
            }
            smoke.SetActive(false);
        }
    }
}
