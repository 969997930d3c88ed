/*
 * Drives one enemy along a waypoint array, checked each frame in Update against the shared
 * RDManager, whose speedUpValue scales movement, rotation and stun time. Start needs manager and
 * the route set beforehand; enemies from a dropship get their starting waypoint through
 * SetCurrentWaypoint and MarkDropshipSpawned. When Health drops to zero, a one-time death step
 * pays out energy and score, may spawn units, a dialog, a sound and a power-up, then hands the
 * object to DelayedDisable. Enemies flagged IsGrevious instead run back down their waypoints. An
 * enemy that reaches the last waypoint costs the player Damage lives.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FenneFen.Shared;

namespace FenneFen.Minigames.RepublicDefender
{
    public class RDEnemy : MonoBehaviour
    {
        //Data members
        public Transform[] Waypoints;

        private Transform target;
        /// <summary>
        /// Index into Waypoints of the current target; it rises while alive and falls during the
        /// IsGrevious retreat.
        /// </summary>
        private int CurrentWaypoint;
        public float speed = 2;
        public float MarginOfError = 0.2f;
        public RDTower.EnemyType Type;

        public enum isBoss { No, Defoliator };
        public isBoss IsBoss;
        public bool IsGrevious;

        //Enemy Stats
        public int Health;
        public int ShieldHealth;
        private int MaxHealth;
        public Image HPBar;
        public int Energy;
        public int Damage;
        public int Score;

        public RDManager manager;
        //Animation and sfx stuff

        public Animator DroidAnimator;
        public int DeathAnimCount;

        public TextMesh EnergyText;
        public GameObject EnergyTextObject;

        public ParticleSystem DamageEffect;

        public AudioClip[] audioClips;
        public AudioSource audioSource;

        public Transform Target;

        //Death stuff
        /// Whether or not this droid is dead, used to stop running the death code 30 times in a row
        private bool dead;
        /// Powerups the enemy can drop on death.
        public GameObject[] PowerUps;
        //Chance the enemy will spawn a random power up on death
        public int SpawnChance;
        /// Whether or not this enemy will trigger its dialog on death
        public bool TriggerDialogOnDeath;
        /// Assigned to dialog triggers
        public int[] WaypointDialogTriggers;

        //Converter droid VFX
        public ParticleSystem CoverterParticle;

        //Tank droid variables
        public bool isTank;

        //Drop ship droid variables
        public bool isDropship;
        /// <summary>
        /// Set by DropshipSpawnEnemies before Start so Start keeps the waypoint already chosen.
        /// </summary>
        private bool isDropshipSpawned;

        //Lifeday present
        public GameObject LifeDayPresent;

        //Stunned
        private DateTime LastStunned;
        /// <summary>
        /// Walking speed saved in Start; stun recovery and EnableScript restore speed from it.
        /// </summary>
        private float TrueSpeed;
        private int StunDuration;

        //Boss nav bar
        public int firstWaypoint;
        /// <summary>
        /// Filled by CalcDist as a pair: waypoint progress, then distance to the current target.
        /// </summary>
        public float[] targettingDist;

        void Start()
        {
            if (manager != null)
            {
                // Without this guard, a spawned unit would jump back to the first waypoint.
                if (!isDropshipSpawned)
                {
                    target = Waypoints[0];
                    CurrentWaypoint = 0;
                }
                MaxHealth = Health;
                TrueSpeed = speed;
                LastStunned = System.DateTime.Now;
            }
        }

        void Update()
        {
            if (manager != null)
            {
                // A speed of zero marks a stun. It ends once StunDuration seconds, divided by
                // speedUpValue, have passed since LastStunned.
                if (speed == 0)
                {
                    TimeSpan diff = System.DateTime.Now.Subtract(LastStunned);
                    if (diff.TotalSeconds >= StunDuration / (float)manager.speedUpValue)
                    {
                        speed = TrueSpeed;
                        if (DroidAnimator != null)
                            DroidAnimator.speed = 1;
                    }
                }

                if (manager.ShowHealth && Health > 0)
                {
                    HPBar.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    HPBar.transform.parent.gameObject.SetActive(false);
                }

                // For example, 30 health of a starting 120 fills a quarter of the bar.
                HPBar.fillAmount = (float)Health / MaxHealth;

                // Non-IsGrevious enemies stop here every frame once dead, so they no longer move,
                // and the energy popup stays shown until DelayedDisable acts.
                if (Health <= 0 && !IsGrevious)
                {
                    // The dead flag makes rewards, spawns and drops happen once, not on every
                    // later frame.
                    if (!dead)
                    {
                        manager.Energy += Energy;
                        manager.score += Score;
                        transform.parent = manager.DeadEnemyParent;
                        if (DroidAnimator != null)
                        {
                            // Integer Random.Range excludes its upper bound, so triggers "death1"
                            // through "death" plus DeathAnimCount minus one are chosen.
                            DroidAnimator.SetTrigger("death" + UnityEngine.Random.Range(1, DeathAnimCount).ToString());
                        }
                        if (this.isDropship)
                        {
                            // Passes the current waypoint so spawned units pick up the route where
                            // the dropship fell.
                            this.gameObject.GetComponent<DropshipSpawnEnemies>().SpawnUnits(this.gameObject.transform.position, this.gameObject.transform.rotation, this.Waypoints, this.CurrentWaypoint);
                        }
                        if (TriggerDialogOnDeath)
                        {
                            manager.TriggerDialog();
                        }

                        GetComponent<DelayedDisable>().enabled = true;
                        // Only 3 of the values 0–3 pass, so a death sound plays one time in four.
                        if (UnityEngine.Random.Range(0, 4) >= 3)
                        {
                            if (audioClips.Length != 0)
                            {
                                audioSource.clip = audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
                                audioSource.Play();
                            }
                        }
                        // Rolls 1–100, so SpawnChance acts as a percentage; 25 drops a power-up
                        // for 25 of the 100 values.
                        if (UnityEngine.Random.Range(1, 101) <= SpawnChance)
                        {
                            if (PowerUps.Length != 0)
                            {
                                GameObject newPowerup = Instantiate(PowerUps[UnityEngine.Random.Range(0, PowerUps.Length)], transform.position, Quaternion.identity);
                                newPowerup.GetComponent<RDPowerUps>().manager = manager;
                            }

                        }
                        HPBar.transform.parent.gameObject.SetActive(false);
                        dead = true;
                    }

                    EnergyText.text = String.Format("+{0}", Energy);
                    EnergyTextObject.SetActive(true);
                    return;
                }
                Quaternion Rotation = Quaternion.LookRotation(target.transform.position - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, Rotation, speed * manager.speedUpValue * Time.deltaTime);

                transform.position = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime * speed * manager.speedUpValue);

                // The second condition lets a dead IsGrevious enemy start its retreat at once,
                // without first reaching a waypoint.
                if (Vector3.Distance(transform.position, target.position) <= MarginOfError || (Health <= 0 && !dead))
                {
                    if (Health > 0)
                    {
                        // Reaching the last waypoint removes Damage lives and the enemy itself.
                        if (CurrentWaypoint + 1 >= Waypoints.Length)
                        {
                            manager.Lives -= Damage;
                            Destroy(gameObject);
                        }
                        else
                        {
                            // Dialog triggers match the waypoint just reached. The break plays at
                            // most one dialog per waypoint.
                            foreach (int trigger in WaypointDialogTriggers)
                            {
                                if (CurrentWaypoint == trigger)
                                {
                                    manager.TriggerDialog();
                                    break;
                                }
                            }
                            CurrentWaypoint++;
                            target = Waypoints[CurrentWaypoint];
                            if (IsBoss == isBoss.Defoliator)
                            {
                                this.Defoliator();
                            }
                        }
                    }
                    else
                    {
                        // Speed triples only on the first retreat frame, because dead is set just
                        // below.
                        if (!dead)
                        {
                            speed *= 3;
                        }
                        if (DroidAnimator != null)
                        {
                            DroidAnimator.SetTrigger("death" + UnityEngine.Random.Range(1, DeathAnimCount).ToString());
                        }

                        dead = true;

                        // The retreat walks back one waypoint at a time and destroys the enemy at
                        // waypoint 0.
                        if (CurrentWaypoint > 0)
                        {
                            CurrentWaypoint--;
                            target = Waypoints[CurrentWaypoint];
                            if (IsBoss == isBoss.Defoliator)
                            {
                                this.Defoliator();
                            }
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }
                }
            }
        }

        public void CalcDist()
        {
            // Progress is the previous waypoint index plus the offset firstWaypoint. For example,
            // CurrentWaypoint 4 with firstWaypoint 2 gives 5 and the distance to waypoint 4. At
            // zero progress the pair is both zeros.
            if (CurrentWaypoint + firstWaypoint > 0)
            {
                targettingDist = new float[] { (CurrentWaypoint - 1) + firstWaypoint, Vector3.Distance(transform.position, target.position) };
            }
            else
            {
                targettingDist = new float[2];
            }
        }

        public void Stun(int duration = 3)
        {
            TimeSpan diff = System.DateTime.Now.Subtract(LastStunned);

            // A new stun is ignored while the current one is still running. For example, a
            // 3-second stun at speedUpValue 2 blocks new stuns for 1.5 seconds.
            if (diff.TotalSeconds >= StunDuration / (float)manager.speedUpValue)
            {
                this.speed = 0;
                // Boss animations keep playing while stunned; other droids freeze.
                if (IsBoss == isBoss.No && DroidAnimator != null)
                {
                    DroidAnimator.speed = 0;
                }
                StunDuration = duration;
                LastStunned = System.DateTime.Now;
            }
        }

        public void DealDamage(int damage)
        {
            // A hit goes wholly to the shield while it has any, and the remainder is not passed
            // on. For example, shield 2 and damage 5 leave the shield at -3 and health unchanged.
            if (this.ShieldHealth <= 0)
            {
                this.Health -= damage;
            }
            else
            {
                this.ShieldHealth -= damage;
            }
        }

        public void Defoliator()
        {
            // Called right after CurrentWaypoint changes. It attacks and pauses for 9 seconds when
            // the new index is 2 or 11.
            if (CurrentWaypoint - 1 == 1)
            {
                DroidAnimator.SetTrigger("attack1");
                this.Stun(9);
            }

            else if (CurrentWaypoint - 1 == 10)
            {
                DroidAnimator.SetTrigger("attack2");
                this.Stun(9);
            }
        }

        public void ToggleObject(int i)
        {
            Debug.Log("Attempting Toggle");
            // Runs on a child object. It reads the parent's RDEnemy manager and flips the active
            // state of ObjectsToToggle[i].
            this.gameObject.transform.parent.GetComponent<RDEnemy>().manager.ObjectsToToggle[i].SetActive(!this.gameObject.transform.parent.GetComponent<RDEnemy>().manager.ObjectsToToggle[i].activeSelf);
        }

        public void EnableScript()
        {
            Debug.Log("Attempting Enable");
            // Ends the parent's pause by copying back the TrueSpeed saved in its Start.
            this.gameObject.transform.parent.GetComponent<RDEnemy>().speed = this.gameObject.transform.parent.GetComponent<RDEnemy>().TrueSpeed;
        }

        public void SetCurrentWaypoint(int waypoint)
        {
            this.CurrentWaypoint = waypoint;
            // Waypoints must already be assigned and hold this index.
            this.target = this.Waypoints[this.CurrentWaypoint];
        }

        public void MarkDropshipSpawned()
        {
            this.isDropshipSpawned = true;
        }
    }
}
