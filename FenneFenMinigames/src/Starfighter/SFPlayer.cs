using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.Starfighter
{
    /// <summary>
    /// Player ship for the starfighter game. Score, health, multiplier and missile state are static
    /// so the UI, power-ups and enemies read them without a reference, and Start resets them for
    /// each new run.
    /// </summary>
    public class SFPlayer : MonoBehaviour
    {

        [Header("Player")]
        public float BlasterDmg = 15f; ///damage of player blasters when hit
        public float attackRate = 0.5f; ///attacking frequency of blasters

        /// <summary>
        /// Statics outlive the scene, so any new static that must restart with a run has to be
        /// reset in Start as well.
        /// </summary>
        public static float Health = 100f; ///health variable referenced by healthbar for visuals
        public static int Score = 0;
        public static int multiplier = 1; /// 2x - 3x - 4x ///
        public static int MissileCount = 1;
        public static bool boosted = false; /// boost pickup ///
        public static bool multiMissile = false; /// multiMissile pickup ///
        public static float multiplierProgress = 0f;
        /// <summary>
        /// Holds the time invulnerability began, not a duration; Damage ignores hits for 5 seconds
        /// after it. Start sets it to the current time, so a new run opens with 5 invulnerable
        /// seconds.
        /// </summary>
        public static float invincible;
        public GameObject Missile;
        public static float TotalShots = 0f; ///for accuracy and score///

        /// Private Variables///
        private float lastRefill; /// used for refilling missiles over time ///
        private float LastShot; /// used for fire rate ///
        private bool shields = true; ///whether damage reaches hp
        private float oldHealth = 100; /// for smoothing of health transitions ///
        private bool isCentered; /// true when ship is at x = 0 
        private float lastSpin; /// last time player did a barrel roll
        [Header("Sound and VFX")]
        public AudioClip missileFire;
        public AudioClip[] BlasterSFX;
        public AudioClip[] BarrelRollAudioClips;
        public GameObject[] BlasterBolts;
        public AudioSource BarrelRollSFX;
        public AudioSource DamageSFX;
        public ParticleSystem[] MuzzleFlashes;
        public ParticleSystem MajorDmgEffects;
        public ParticleSystem MinorDmgEffects;
        private Animator rollAnim;
        public GameObject Crosshair;


        /// Utilities ///

        /// SINGLETON REF ///
        public static SFPlayer Instance { get; private set; }
        private void Start()
        {
            /// SINGLETON ///
            if (Instance) /// P1 Instance exists ///
            {
                Debug.LogError("There already existance an instance of a StarfighterPlayer!!! There should only be one!");
                return;
            }
            Instance = this;
            /// Setting UI on Start ///
            Debug.Log("Game Started");
            rollAnim = GetComponent<Animator>();
            LastShot = Time.time;
            invincible = Time.time;
            Score = 0;
            multiplier = 1;
            multiplierProgress = 0f;
            TotalShots = 0;
            boosted = false;
            multiMissile = false;
            Health = 100f;
        }
        private void Update()
        {

            ///// SHOOTING AND MOVEMENT /////

            Vector3 viewportPoint = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            // Aims only while the cursor is inside the viewport (0 to 1 on both axes), so the ship
            // keeps its last heading when the mouse leaves the game area.
            if (!(viewportPoint.x < 0 || viewportPoint.x > 1 || viewportPoint.y < 0 || viewportPoint.y > 1)) // if this is in the puzzlespace
            {
                // Depth 500 puts the aim point 500 units in front of the camera, and both child
                // models look at that same world point.
                Vector3 mp = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 500);
                transform.GetChild(0).LookAt(Camera.main.ScreenToWorldPoint(mp));
                transform.GetChild(1).LookAt(Camera.main.ScreenToWorldPoint(mp));
            }

            RaycastBlasterShoot();
            MissileShoot();

            /// MULTIPLIERS ///
            if (multiplier < 6)
            {
                int old = multiplier;
                multiplier = Mathf.Min((SFManager.CurrentKillStreak / 10) + 1, 6);
                if (boosted) if (multiplier < 6) multiplier++;
                // The popup and the music change fire only on a rise, so a steady multiplier never
                // repeats the text. At 6 this block is skipped entirely.
                if (multiplier > old)
                {
                    SFUIManager.Instance.ShowMultiText();
                    if (multiplier == 5) SFManager.Instance.PlayPoweredMusic();
                }
            }
            // The bar drains 0.3 per second, so a full bar empties in about 3.3 seconds. When it
            // runs out, the streak, hits, boost and multiplier all reset together.
            multiplierProgress -= 0.3f * Time.deltaTime;
            if (multiplierProgress <= 0)
            {
                if (multiplier >= 5) SFManager.Instance.PlayNormalMusic();
                boosted = false;
                multiplier = 1;
                multiplierProgress = 0;
                SFManager.Hits = 0;
                SFManager.CurrentKillStreak = 0;
            }

            if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                isCentered = false;
                lastSpin = Time.time;
                rollAnim.SetTrigger("Left");
                // ^ those 3 lines are for SFX visuals + orienting the model so that it is levelled when you roll 
                // over. The animators and animations make the model's roll even with the game space and
                // let the audio play while the animation does, but this means that the position of the model changes during 
                // the animation, so adding the model at the end of the object loses its orientation ( not in game view, which is why the Camera.main.ScreenToWorldPoint(mp) method works) 
                // so there is an empty game object holder at the end of this hierarchy and 
                // all the script does is adjust its orientation. all roll animations really need to work are 2 poses or keyframes. A gameObject for 
                // local orientation, and a gameObject to act as the parent for local localX position
                StopAllCoroutines();
                StartCoroutine(MoveLeft());
                // this is all the code to make movement work 
            }


            if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.RightArrow))
            {
                isCentered = false;
                lastSpin = Time.time;
                rollAnim.SetTrigger("Right");
                StopAllCoroutines();
                StartCoroutine(MoveRight());
            }
            // Once 0.3 s pass after the last roll, the ship glides back to x = 0. The isCentered
            // flag keeps MoveCenter from being restarted every frame.
            if (Time.time > lastSpin + 0.3f)
                if (!isCentered)
                {
                    StopAllCoroutines();
                    StartCoroutine(MoveCenter());
                }
            // ^ this just gets the ship back in the center after .3 seconds and not rotating. Tested it with multiple 
            // intervals, .3f is the sweet spot 

            if (MissileCount == 0)
                if (Time.time - lastRefill > 5f)
                {
                    lastRefill = Time.time;
                    MissileCount++;
                }
        }
        ///// NECESSARY METHODS /////
        private void OnDestroy() { Instance = null; }

        //// THIS METHOD IS SO THAT I CAN UTLIIZE THE UNITY ANIMATOR TOOL \\\

        public void BarrelRollSFXPlay()
        {
            BarrelRollSFX.clip = BarrelRollAudioClips[UnityEngine.Random.Range(0, BarrelRollAudioClips.Length)];
            BarrelRollSFX.Play();
        }

        /// USED FOR RESETING THE TRIGGERS ON THE BARREL ROLL TRIGGERS -- NECESSARY FOR THE ANIMATOR TOOL ///
        public void ResetTriggers()
        {
            rollAnim.ResetTrigger("Left");
            rollAnim.ResetTrigger("Right");
        }
        ///// RAYCAST SHOOT FOR TRIGGERING UI ///// ~ keeps it accurate  as per the little crosshair in the middle///
        private void RaycastBlasterShoot()
        {
            if (!Input.GetMouseButton(0)) return; // HOLD LMOUSE TO SHOOT !!!
            // The cooldown shrinks with the multiplier; at 0.5 s and 4x, a shot fires every 0.125
            // s.
            if (Time.time - LastShot < attackRate / multiplier) return; // fire rate dependant on multiplier
            if (!Crosshair.activeInHierarchy) return;
            if (!GetComponentInParent<Camera>().enabled) return;
            TotalShots++; // used for accuracy calculation

            ///// WHERE TO SHOOT \\\\\
            Ray r = Camera.main.ScreenPointToRay(Input.mousePosition); // the reason it uses screen space, is due to how crude the mouse is for this type of stuff
                                                                       // a calculation for the true intersection between the visible crosshair, and point 400 units in front of the ship has over 3 -48 units of error,
                                                                       // in other words, it is quicker, simpler, and more accurate to just always shoot where the crosshair is
            int layer = 1 << 13;
            layer = ~layer;
            if (Physics.Raycast(r, out RaycastHit hit, 10000f, layer)) // 10,000 units of distance is very gratuitous
            {
                if (hit.collider.TryGetComponent<SFEnemy>(out SFEnemy enemy))
                    enemy.Damage(BlasterDmg);
                else if (hit.collider.gameObject.CompareTag("Ally"))
                {
                    SFManager.CurrentKillStreak = 0;
                }
            }
            ///// VISUALS AND SFX /////
            foreach (GameObject bolt in BlasterBolts)
            {
                foreach (ParticleSystem m in MuzzleFlashes) { m.Play(); }
                bolt.GetComponent<ParticleSystem>().Play();
                bolt.GetComponent<AudioSource>().clip = BlasterSFX[UnityEngine.Random.Range(0, BlasterSFX.Length)];
                bolt.GetComponent<AudioSource>().Play();
                // LastShot is stamped inside the bolt loop. If BlasterBolts is empty it is never
                // stamped, and the cooldown never starts.
                LastShot = Time.time;
            }

        }
        private void MissileShoot()
        {
            if (!Input.GetKeyDown(KeyCode.Mouse1)) return; //press RMouse to shoot
            if (MissileCount <= 0) return;
            // Five missiles with the pickup, otherwise one. The pickup is used up on this shot,
            // but only one MissileCount is spent.
            int missiles = multiMissile ? 5 : 1;
            multiMissile = false;
            TotalShots++; // count for accuracy calculation
            // the Missiles only need a direction when created
            BlasterBolts[0].GetComponent<AudioSource>().clip = missileFire;
            BlasterBolts[0].GetComponent<AudioSource>().Play();
            Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
            for (int i = 0; i < missiles; i++)
            {
                // Spawns are spaced 3 units apart from x = -6: one missile at -6, or five at -6,
                // -3, 0, 3, 6. All share the cursor ray's direction.
                GameObject m = Instantiate(Missile, transform.position + new Vector3(-6 + (i * 3), 0, 0), Quaternion.LookRotation(r.direction));
                // Above 4x a child effect is switched on and below 4x the Animator is disabled; at
                // exactly 4x both are left as the prefab has them.
                if (multiplier > 4)
                {
                    m.transform.GetChild(1).gameObject.SetActive(true);
                }
                else if (multiplier < 4) m.GetComponent<Animator>().enabled = false;
            }
            MissileCount--; /// missiles in HUD /// 5 Seconds till refill///
            lastRefill = Time.time;
        }

        public void Heal()
        {
            if (!shields)
            {
                shields = true;
                SFUIManager.Instance.FillHealth(); // Visual
            }
            DamageSFX.Stop(); // Visual
            Health = 100; // reflected on Player UI in SFUIManager
        }
        ///// GETTING HURT & Visuals /////
        public void Damage(float DamageAmount) ///Referenced by SFEnemy to apply damage on player
        {
            // Hits within 5 seconds of the invincible timestamp are ignored entirely, with health
            // unchanged.
            if (Time.time - invincible < 5f) return;
            oldHealth = Health;
            Health -= DamageAmount;
            Debug.Log(DamageAmount + " Taken");
            /// PARTICLE SYSTEM PLAY DEPENDING ON HEALTH ///
            if (Health <= 20) // death
            {
                if (shields)
                {
                    shields = false; // visual & gameplay
                    SFUIManager.Instance.LowHealth(); // visual repercussions of no more damage tolerance
                }
                else
                    SFUIManager.Instance.ShowLoseScreen();
            }
            else if (Health <= 30) // low health
            {
                MinorDmgEffects.Play();
                MajorDmgEffects.Play();
                DamageSFX.Play();
            }
            else if (Health <= 70) // some damage taken
            {
                MinorDmgEffects.Play();
                DamageSFX.Play();
            }
        }

        private void OnParticleCollision(GameObject blasterBolt)
        {
            ///// COLLISION /////
            Damage(blasterBolt.GetComponentInParent<SFEnemy>().DamageUponAttack);
        }

        /// MOVEMENT PORTION \\\

        private IEnumerator MoveRight()
        {
            while (true)
            {
                // Slides right at 15 units/s, clamped to +5; the loop keeps running at the clamp
                // until another coroutine stops it.
                float x = Mathf.Min((transform.localPosition.x + (15 * Time.deltaTime)), +5);
                transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
                yield return new WaitForEndOfFrame();
            }
        }

        private IEnumerator MoveLeft()
        {
            while (true)
            {
                float x = Mathf.Max((transform.localPosition.x - (15 * Time.deltaTime)), -5);
                transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
                yield return new WaitForEndOfFrame();
            }
        }

        private IEnumerator MoveCenter()
        {
            isCentered = true;
            // Exact comparison with 0 ends reliably because Mathf.Max clamps the magnitude to
            // exactly 0.
            while (transform.localPosition.x != 0)
            {
                float x = Mathf.Max((Mathf.Abs(transform.localPosition.x) - (15 * Time.deltaTime)), 0);
                if (transform.localPosition.x < 0) transform.localPosition = new Vector3(-x, transform.localPosition.y, transform.localPosition.z);
                else transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
                yield return new WaitForEndOfFrame();
            }

        }
    }
}
