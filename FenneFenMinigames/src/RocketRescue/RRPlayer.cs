/*
 * Holds the Rocket Rescue player's fuel, lives, score and death state, and keeps the fuel bar,
 * life icons, low-fuel warning and score display in step with them. RRGravityControl spends fuel
 * through ConsumeFuel, reads isDead and isLevelOver, and respawns the craft at safePos, which this
 * class records while alive. Damage arrives through HurtPlayerLoseFuel, and RRRefuelPlatform adds
 * fuel through AwardFuel. While dead, each physics step spins the craft and keeps the gravity
 * script on its wide caps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using FenneFen.Minigames.Shared;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRPlayer : MonoBehaviour
    {
        // UI
        [SerializeField]
        public GameObject lowFuelText;
        [SerializeField]
        public UnityEngine.UI.Image fuelFill;
        [SerializeField]
        public ScoreDisplay scoreDisplay;
        [SerializeField]
        public GameObject endScreen;
        [SerializeField]
        private AudioSource screamAudio;
        [SerializeField]
        public GameObject[] lifeCountImages;
        [SerializeField]
        private AudioSource[] gruntAudio;

        [System.NonSerialized]
        private RRGravityControl gravity;

        [System.NonSerialized]
        private RREffects effects;

        [System.NonSerialized]
        private RRMovement movement;

        [System.NonSerialized]
        private Rigidbody2D rb;

        //state flags
        [System.NonSerialized]
        public bool isDead;
        [System.NonSerialized]
        public bool isLevelOver;

        [System.NonSerialized]
        public float fuelQuantity = 100f;
        [System.NonSerialized]
        public int lifeCount = 3;
        [System.NonSerialized]
        public int score;

        [System.NonSerialized]
        float lastCollisionTime;
        /// <summary>
        /// Counted in physics steps, not seconds: 20 after a hit is about a third of a second at 60
        /// steps per second.
        /// </summary>
        [System.NonSerialized]
        float invulnerableTimer = 1;
        [System.NonSerialized]
        int deathAnimationCounter;
        [System.NonSerialized]
        Vector3 prevPos;
        [System.NonSerialized]
        public Vector3 safePos;
        [System.NonSerialized]
        float safePosTimer;
        [System.NonSerialized]
        float lastFuelConsumptionTick;

        [System.NonSerialized]
        const int MAX_FUEL = 100;
        [System.NonSerialized]
        const float FUEL_COST = 0.9f;

        [System.NonSerialized]
        bool lowFuelPlayed;

        [System.NonSerialized]
        public System.Random rand;


        void Start()
        {
            SetLifeUI();

            rand = new System.Random((int)Time.time);

            gravity = GetComponent<RRGravityControl>();
            movement = GetComponent<RRMovement>();
            effects = GetComponent<RREffects>();

            rb = GetComponent<Rigidbody2D>();
        }

        void FixedUpdate()
        {
            if (invulnerableTimer > 0)
            {
                invulnerableTimer--;
            }

            if (isDead)
            {
                PlayDeathAnimation();
            }

            // Every 61 steps while alive, safePos takes the position sampled one period earlier,
            // so a respawn uses a spot 61 to 121 steps old rather than the place of death. Until
            // two samples exist it is still the zero vector.
            if (safePosTimer > 60 && !isDead)
            {
                safePos = prevPos;
                prevPos = transform.position;
                safePosTimer = 0;
            }
            safePosTimer++;
        }

        public void PlayerDead(bool isFallDeath)
        {
            // Repeat calls while already dead are ignored, so one death costs one life.
            if (isDead)
            {
                return;
            }

            lifeCount--;
            SetLifeUI();

            screamAudio.Play();

            isDead = true;
            deathAnimationCounter = 0;

            StartCoroutine(movement.FaceForward());
            effects.EmitSmoke(gameObject);
        }

        public void HurtPlayerLoseFuel(int amount)
        {
             // Fuel must go below zero to kill. E.g. 10 fuel hit for 10 survives at 0; hit for 15,
             // the player dies with fuel clamped to 0.
             if (invulnerableTimer <= 0) {
                fuelQuantity -= amount;
                if (fuelQuantity < 0f)
                {
                    PlayerDead(false);
                    fuelQuantity = 0f;
                }
                else
                {
                    gruntAudio[rand.Next(0, gruntAudio.Length)].Play();
                }
                
                UpdateFuelUI();

                invulnerableTimer = 20;
            }

            CheckForLowFuel();
        }

        public void AwardFuel(int amount)
        {
            fuelQuantity += amount;
            if (fuelQuantity > MAX_FUEL)
            {
                fuelQuantity = MAX_FUEL;
            }
            UpdateFuelUI();
            CheckForLowFuel();
        }
        public void ConsumeFuel()
        {
            // At the 1/60 s step this is about 0.18 per call, so a full tank lasts about 556
            // steps, roughly 9 s of thrust.
            fuelQuantity -= FUEL_COST * Time.deltaTime * 12f;
            UpdateFuelUI();
            CheckForLowFuel();
        }

        public bool IsDead()
        {
            return isDead;
        }

        public void PlayDeathAnimation()
        {
            // Keeps RRGravityControl on its wide caps for this step and rotates 12 degrees per
            // step, two turns per second.
            gravity.SetOverrideMaxVelocityForFrames(1);
            deathAnimationCounter += 12;
            rb.MoveRotation(rb.rotation + 12);
        }

        void CheckForLowFuel()
        {
            // The warning plays once when fuel drops below 30 and is re-armed only after fuel
            // rises above 50. E.g. 29, then a refuel to 45, then 25 plays it just once.
            if (fuelQuantity > 50)
            {
                lowFuelPlayed = false;
            }

            if (fuelQuantity < 30 && !lowFuelPlayed)
            {
                lowFuelPlayed = true;
                StartCoroutine(AnimateLowFuel());
            }
        }

        public IEnumerator AnimateLowFuel()
        {
            lowFuelText.SetActive(true);

            TextMeshPro text = lowFuelText.GetComponent<TextMeshPro>();
            text.outlineColor = Color.white;
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0f);

            // Alpha rises 0.05 every 0.05 s, about 1 s to full. It then holds 1.5 s and fades the
            // same way before the text is hidden.
            while (text.color.a < 1f)
            {
                text.color += new Color(0f, 0f, 0f, .05f);

                yield return new WaitForSeconds(.05f);
            }

            yield return new WaitForSeconds(1.5f);

            while (text.color.a > 0f)
            {
                text.color -= new Color(0f, 0f, 0f, .05f);

                yield return new WaitForSeconds(.05f);
            }

            lowFuelText.SetActive(false);
        }

        public void AddScore(int addedScore)
        {
            score += addedScore;
            scoreDisplay.UpdateScore(score);
        }

        public void AddLife()
        {
            lifeCount++;
            SetLifeUI();
        }

        void SetLifeUI()
        {
            // Shows the first lifeCount of five icons, so lifeCountImages needs at least five
            // entries. Negative counts hide all of them and counts over five show five.
            var MAX_LIFE = 5;
            for (int i = 0; i < MAX_LIFE; i++) {
                if (i < lifeCount) {
                    lifeCountImages[i].SetActive(true);
                } else {
                    lifeCountImages[i].SetActive(false);
                }
            }
        }

        public void UpdateFuelUI()
        {
            // E.g. 37.5 fuel fills 0.375 of the bar.
            fuelFill.fillAmount = fuelQuantity / MAX_FUEL;
        }
    }
}
