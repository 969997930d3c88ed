/*
 * Runs one tower-defense level. Start collects the ground, air and boss waypoint children. Each
 * Update spawns the current wave's enemies on timers scaled by the speed setting, gives each enemy
 * its waypoint path and settings, and then advances turret-unlock and dialog stages in order.
 * Power-ups sit in a five-slot inventory: UsePowerUp arms one slot's ability, and the next left
 * click outside the UI fires the matching area effect and empties that slot. A separate Tank Mine
 * ability recharges over time and places mines on click. Lives, energy and turret value feed the
 * final score on the win screen.
 */
using FenneFen.Shared;
using FenneFen.Minigames.Shared;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.SceneManagement;


namespace FenneFen.Minigames.RepublicDefender
{
    public class RDManager : MonoBehaviour
    {
        /// <summary>
        /// Update shows the lose screen and stops the round once this is zero or below. ExtraLife
        /// pickups raise it, and each remaining life is worth 5000 points on the win screen.
        /// </summary>
        public int Lives = 20;
        public int MaxTurretLevel = 2;
        [Header("Set Terrain layer to 'Water' for abilities to work properly.")]
        public GameObject quitSettings;
        public AudioSource selectSFX;
        /// <summary>
        /// Waves are played in array order, with Wave indexing the current entry. Spawning stops
        /// once Wave reaches waves.Length.
        /// </summary>
        public Waves[] waves;
        /// <summary>
        /// Each child of these three containers is one waypoint, read once in Start in hierarchy
        /// order.
        /// </summary>
        public GameObject GroundWaypoints;
        public GameObject AirWaypoints;
        public GameObject BossWaypoints;
        public GameObject EnemyParent;
        public GameObject mainUI;

        /// <summary>
        /// Start fills these from the container children. A copy of a list, from a spawn point's
        /// firstWaypoint onward, becomes an enemy's path.
        /// </summary>
        List<Transform> gWaypoints = new List<Transform>();
        List<Transform> bWaypoints = new List<Transform>();
        List<Transform> aWaypoints = new List<Transform>();

        /// <summary>
        /// Indexed by each enemy entry's spawnPoint; the cube's position is where that enemy
        /// appears.
        /// </summary>
        public SpawnPoint[] Spawns;
        public int Wave = 0;
        /// <summary>
        /// Horizontal speed of the waves banner, in local units per second, once the game starts.
        /// </summary>
        public float WavesUISpeed = 1;
        /// <summary>
        /// Divisor applied to every spawn delay, cycled through 1, 2 and 4 by SpeedUp.
        /// </summary>
        public int speedUpValue = 1;
        /// <summary>
        /// Five inventory slots, parallel to PowerUpInv. A new enum array holds the zero value None
        /// in every element, so all slots start empty.
        /// </summary>
        public PowerUp[] powerUp = new PowerUp[5];

        // Energy / Creds
        public int score = 0;
        /// <summary>
        /// Compared against Energy thresholds for turret unlocks and dialogs, and worth 21 points
        /// per unit on the win screen.
        /// </summary>
        public int Energy = 0;
        public Text LivesText;
        public Text ScoreText;
        public ScoreDisplay ScoreDisplay;
        public Text EnergyText;

        // Enemy Spawning Logic
        public int EnemySpawnQue;
        /// <summary>
        /// Time of the most recent spawn, from which both the wave delay and each enemy's delay are
        /// measured. It is not reset when a wave ends, so the next wave's delay counts from the
        /// previous wave's last spawn. EnemySpawnQue is the index of the next enemy within the
        /// current wave.
        /// </summary>
        DateTime LastSpawn;
        /// <summary>
        /// Compared against TurretValue thresholds and added to the score unchanged on the win
        /// screen.
        /// </summary>
        public int TurretValue;
        public Dialogs[] dialogs;
        /// <summary>
        /// Indexes of the next dialog and turret progression to check. Each advances by one only
        /// when its entry fires, so entries fire strictly in array order.
        /// </summary>
        int LastDialog = 0;
        int LastProgression = 0;
        public Text WavesText;

        public TurretProgression[] turretProgressions;

        public bool StartGame = false;
        public bool ShowHealth = false;
        public GameObject WinScreen;
        public GameObject LoseScreen;
        public Text FinalScore;
        public Text CreditsText;
        public Text RemainingEnergyScore;
        public Text TowerValueScore;
        public Text LivesRemainingScore;
        public Text RoundScore;
        public GameObject WavesUI;
        public GameObject ThermalDetonatorAbility;
        public GameObject ScatterMineAbility;
        public GameObject EMPGrenadeAbility;
        public GameObject TankMineAbility;
        public GameObject SiesmicChargeAbility;
        public string LevelTag = "RD1";
        /// <summary>
        /// Set by TriggerDialog and cleared only while a DroidDeath or Waypoint dialog is current.
        /// A trigger raised earlier therefore waits for the next such dialog and fires it at once.
        /// </summary>
        private bool DialogTrigger = false;
        public Transform DeadEnemyParent;
        public GameObject[] ObjectsToToggle;

        public Text speedUpText;
        public ability Ability;
        /// <summary>
        /// Tank mines left in the current charge. SetAbility sets this to 5, and Update refills it
        /// to 5 when the gauge is full again.
        /// </summary>
        int abilityUses;
        public Image AbilityImage;
        public Sprite[] AbilityImages;
        public RawImage[] PowerUpInv;
        /// <summary>
        /// Inventory slot last passed to UsePowerUp; the ability functions read and clear only this
        /// slot.
        /// </summary>
        int currentpowerup;

        /// <summary>
        /// Starts the spawn clock and fills the three waypoint lists from their containers'
        /// children, keeping child order as path order. The result screens stay hidden until
        /// needed.
        /// </summary>
        void Start()
        {
            LastSpawn = DateTime.Now;
            for (int d = 0; d < GroundWaypoints.transform.childCount; d++)
            {
                gWaypoints.Add(GroundWaypoints.transform.GetChild(d));
            }
            for (int d = 0; d < BossWaypoints.transform.childCount; d++)
            {
                bWaypoints.Add(BossWaypoints.transform.GetChild(d));
            }
            for (int d = 0; d < AirWaypoints.transform.childCount; d++)
            {
                aWaypoints.Add(AirWaypoints.transform.GetChild(d));
            }


            WinScreen.SetActive(false);
            LoseScreen.SetActive(false);
        }

        #region Abilities

        /// <summary>
        /// Toggles the ability object that matches slot i's power-up and shows its first child,
        /// then records i so the next click in Update fires and empties that slot. An empty slot
        /// toggles nothing but still becomes the current slot. i must be within powerUp's bounds.
        /// </summary>
        public void UsePowerUp(int i)
        {
            if (powerUp[i] == PowerUp.ThermalDetonator)
            {
                ThermalDetonatorAbility.SetActive(!ThermalDetonatorAbility.activeSelf);
                ThermalDetonatorAbility.transform.GetChild(0).gameObject.SetActive(true);
            }
            if (powerUp[i] == PowerUp.EMPGrenade)
            {
                EMPGrenadeAbility.SetActive(!EMPGrenadeAbility.activeSelf);
                EMPGrenadeAbility.transform.GetChild(0).gameObject.SetActive(true);
            }
            if (powerUp[i] == PowerUp.ScatterMines)
            {
                ScatterMineAbility.SetActive(!ScatterMineAbility.activeSelf);
                ScatterMineAbility.transform.GetChild(0).gameObject.SetActive(true);
            }
            if (powerUp[i] == PowerUp.SeismicCharge)
            {
                SiesmicChargeAbility.SetActive(!SiesmicChargeAbility.activeSelf);
                SiesmicChargeAbility.transform.GetChild(0).gameObject.SetActive(true);
            }
            currentpowerup = i;
        }
        #endregion

        #region GameLogic
        /// <summary>
        /// Totals the score only once. The guard is the round score line still holding its bare
        /// label, and filling that line in stops a second call from adding the bonuses again.
        /// Example: score 12000, Energy 300, Lives 4 and TurretValue 5000 add 6300 + 20000 + 5000,
        /// for a final 43300 and 216 credits by integer division by 200.
        /// </summary>
        public void ShowWinScreen()
        {
            if (RoundScore.text == "POINTS EARNED: ")
            {
                RoundScore.text = "POINTS EARNED: " + score.ToString();
                RemainingEnergyScore.text = "REMAINING ENERGY: " + (Energy * 21).ToString();
                LivesRemainingScore.text = "REMAINING LIVES: " + (Lives * 5000).ToString();
                TowerValueScore.text = "TOWER VALUE: " + TurretValue.ToString();
                WinScreen.SetActive(true);
                score += (Energy * 21) + (Lives * 5000) + TurretValue;
                FinalScore.text = score.ToString();
                CreditsText.text = (score / 200).ToString();

                AccountsManager.SubmitScore(score, Tags.RepublicDefender, LevelTag);
            }
        }
        #endregion
        private void LateUpdate()
        {
        }
        /// <summary>
        /// Slides the waves banner right each physics step while the game runs. Inside FixedUpdate,
        /// Time.deltaTime returns the fixed step, so the speed stays per second.
        /// </summary>
        private void FixedUpdate()
        {
            if (StartGame)
            {
                WavesUI.transform.localPosition = new Vector3(WavesUI.transform.localPosition.x + WavesUISpeed*Time.deltaTime, WavesUI.transform.localPosition.y, 0);
            }
        }
        public void ToggleHPBars()
        {
            ShowHealth = !ShowHealth;
        }

        public void AddEnergy(int amount)
        {
            Energy += amount;
        }
        /// <summary>
        /// Enables spawning and the round logic in Update, shows the waves banner and turns health
        /// bars on.
        /// </summary>
        public void PlayGame()
        {
            StartGame = true;
            WavesUI.SetActive(true);
            ShowHealth = true;
        }
        /// <summary>
        /// Keyboard toggles, the ability gauge, HUD text and the lose check run every frame.
        /// Spawning, click abilities, turret unlocks and dialogs run only while StartGame is set.
        /// The return after a wave advance skips the rest of that frame, including the Escape and H
        /// keys.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                SpeedUp();
            }
            // Space shows health bars only while held. Releasing it turns them off even if
            // ToggleHPBars or PlayGame had turned them on.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                ShowHealth = true;
            }
            if (Input.GetKeyUp(KeyCode.Space))
            {
                ShowHealth = false;
            }
            // The gauge gains 1/30 per second, so an empty gauge is full after 30 seconds. Image
            // clamps fillAmount at 1, which the equality checks here and in UseAbility rely on.
            AbilityImage.fillAmount += 1f / 30 * Time.deltaTime;

            // Reloads five Tank Mines once a spent gauge has refilled; TankMine resets the gauge
            // to 0 when its last mine is used.
            if(AbilityImage.fillAmount == 1 && abilityUses == 0 && Ability == ability.TankMine)
            {
                abilityUses = 5;
            }


            #region UGUIStuff
            LivesText.text = "x" + Lives.ToString();
            EnergyText.text = Energy.ToString();
            #endregion

            #region GameOverCheck
            // This runs even after StartGame is cleared, so the lose screen stays active while
            // lives are at zero or below.
            if (Lives <= 0)
            {
                StartGame = false;
                LoseScreen.SetActive(true);
            }
            #endregion

            if (StartGame)
            {
                #region Round
                ScoreDisplay.UpdateScore(score);
                if (Input.GetMouseButtonDown(0))
                {
                    // Clicks over UI elements are ignored, so pressing a button does not also fire
                    // an armed ability.
                    if (!EventSystem.current.IsPointerOverGameObject())
                    {
                        // An ability fires only while armed and before its DelayedDisable is
                        // enabled. Each function also checks that the current slot holds its type,
                        // so only the armed slot's ability acts.
                        if (ThermalDetonatorAbility.activeSelf && !ThermalDetonatorAbility.GetComponent<DelayedDisable>().enabled)
                        {
                            ThermalDetonator();
                        }
                        if (EMPGrenadeAbility.activeSelf && !EMPGrenadeAbility.GetComponent<DelayedDisable>().enabled)
                        {
                            EMPGrenade();
                        }
                        if (ScatterMineAbility.activeSelf && !ScatterMineAbility.GetComponent<DelayedDisable>().enabled)
                        {
                            ScatterMine();
                        }
                        if (SiesmicChargeAbility.activeSelf && !SiesmicChargeAbility.GetComponent<DelayedDisable>().enabled)
                        {
                            SiesmicCharge();
                        }
                        // Tank Mine has no DelayedDisable check; TankMine itself stops placing
                        // once uses run out.
                        if (TankMineAbility.activeSelf)
                        {
                            TankMine();
                        }

                    }
                }
                // Keeps the label at the last wave once Wave passes the end.
                if (Wave + 1 <= waves.Length)
                {
                    WavesText.text = "WAVE " + (Wave + 1).ToString() + " OF " + waves.Length.ToString();
                }
                // The wave delay applies only before the first enemy of a wave; the divisor is 1, 2
                // or 4 from SpeedUp.
                if (waves.Length > Wave && !(DateTime.Now.Subtract(LastSpawn).TotalSeconds < (waves[Wave].DelayInSeconds / speedUpValue) && EnemySpawnQue == 0))
                {
                    // Every enemy of this wave has spawned, so the code moves to the next wave and
                    // resets the queue. That brings back the wave delay before the new wave's
                    // first enemy.
                    if (EnemySpawnQue >= waves[Wave].enemies.Length)
                    {
                        Wave++;
                        EnemySpawnQue = 0;
                        return;
                    }
                    // Each enemy waits its own delay from the previous spawn, divided by the
                    // speed. For example, 3 seconds at speed 4 becomes 0.75 seconds.
                    if (DateTime.Now.Subtract(LastSpawn).TotalSeconds >= (waves[Wave].enemies[EnemySpawnQue].SpawnDelayInSeconds / speedUpValue))
                    {
                        GameObject enemy = Instantiate(waves[Wave].enemies[EnemySpawnQue].EnemyPrefab, Spawns[waves[Wave].enemies[EnemySpawnQue].spawnPoint].cube.transform.position, Quaternion.identity);
                        // AirUnit is checked before IsBoss. The path is the matching waypoint list
                        // from the spawn point's firstWaypoint onward.
                        if (waves[Wave].enemies[EnemySpawnQue].AirUnit)
                        {
                            enemy.GetComponent<RDEnemy>().Waypoints = splitarray(aWaypoints.ToArray(), Spawns[waves[Wave].enemies[EnemySpawnQue].spawnPoint].firstWaypoint);
                        }
                        else if (waves[Wave].enemies[EnemySpawnQue].IsBoss)
                        {
                            enemy.GetComponent<RDEnemy>().Waypoints = splitarray(bWaypoints.ToArray(), Spawns[waves[Wave].enemies[EnemySpawnQue].spawnPoint].firstWaypoint);
                        }
                        else
                        {
                            enemy.GetComponent<RDEnemy>().Waypoints = splitarray(gWaypoints.ToArray(), Spawns[waves[Wave].enemies[EnemySpawnQue].spawnPoint].firstWaypoint);
                        }
                        enemy.GetComponent<RDEnemy>().firstWaypoint = Spawns[waves[Wave].enemies[EnemySpawnQue].spawnPoint].firstWaypoint;
                        enemy.transform.parent = EnemyParent.transform;
                        // Hands the enemy this manager plus the entry's drop, dialog and waypoint
                        // settings.
                        enemy.GetComponent<RDEnemy>().manager = this;
                        enemy.GetComponent<RDEnemy>().PowerUps = waves[Wave].enemies[EnemySpawnQue].PowerUps;
                        enemy.GetComponent<RDEnemy>().SpawnChance = waves[Wave].enemies[EnemySpawnQue].PowerUpSpawnPercentage;
                        enemy.GetComponent<RDEnemy>().TriggerDialogOnDeath = waves[Wave].enemies[EnemySpawnQue].TriggerDialogOnDeath;
                        enemy.GetComponent<RDEnemy>().WaypointDialogTriggers = waves[Wave].enemies[EnemySpawnQue].WaypointDialogTriggers;
                        // Moves to the next entry and restarts the delay clock from this spawn.
                        EnemySpawnQue++;
                        LastSpawn = DateTime.Now;
                    }
                }
                // Only the entry at LastProgression is checked, and at most one advances per
                // frame. Once LastProgression passes the end, indexing throws and the empty catch
                // ends the check, so nothing more unlocks.
                try
                {
                    TurretProgression turretProgression = turretProgressions[LastProgression];
                    if (turretProgression.trigger == TurretProgression.Trigger.Energy)
                    {
                        if (Energy >= turretProgression.TriggerAfterValue)
                        {
                            foreach (GameObject enable in turretProgression.EnableUI)
                            {
                                enable.SetActive(true);
                            }
                            foreach (GameObject disable in turretProgression.DisableUI)
                            {
                                disable.SetActive(false);
                            }
                            LastProgression++;
                        }
                    }
                    if (turretProgression.trigger == TurretProgression.Trigger.TurretValue)
                    {
                        if (TurretValue >= turretProgression.TriggerAfterValue)
                        {
                            foreach (GameObject enable in turretProgression.EnableUI)
                            {
                                enable.SetActive(true);
                            }
                            foreach (GameObject disable in turretProgression.DisableUI)
                            {
                                disable.SetActive(false);
                            }
                            LastProgression++;
                        }
                    }
                    if (turretProgression.trigger == TurretProgression.Trigger.Wave)
                    {
                        if (Wave >= turretProgression.TriggerAfterValue)
                        {
                            foreach (GameObject enable in turretProgression.EnableUI)
                            {
                                enable.SetActive(true);
                            }
                            foreach (GameObject disable in turretProgression.DisableUI)
                            {
                                disable.SetActive(false);
                            }
                            LastProgression++;
                        }
                    }
                    // LevelComplete checks only that EnemyParent has no child objects; remaining
                    // waves are not considered.
                    if (turretProgression.trigger == TurretProgression.Trigger.LevelComplete)
                    {
                        if (EnemyParent.transform.childCount == 0)
                        {
                            foreach (GameObject enable in turretProgression.EnableUI)
                            {
                                enable.SetActive(true);
                            }
                            foreach (GameObject disable in turretProgression.DisableUI)
                            {
                                disable.SetActive(false);
                            }
                            LastProgression++;
                        }
                    }
                }
                catch
                {

                }
                // Works like the turret progressions: only dialogs[LastDialog] is checked, and
                // running past the end is absorbed by the catch.
                try
                {
                    Dialogs dialog = dialogs[LastDialog];
                    if (dialog.trigger == Dialogs.Trigger.Energy)
                    {
                        if (Energy >= dialog.TriggerAfterValue)
                        {
                            dialog.DialogBox.SetActive(true);
                            LastDialog++;
                        }
                    }
                    if (dialog.trigger == Dialogs.Trigger.TurretValue)
                    {
                        if (TurretValue >= dialog.TriggerAfterValue)
                        {
                            dialog.DialogBox.SetActive(true);
                            LastDialog++;
                        }
                    }
                    if (dialog.trigger == Dialogs.Trigger.Wave)
                    {
                        if (Wave >= dialog.TriggerAfterValue)
                        {
                            dialog.DialogBox.SetActive(true);
                            LastDialog++;
                        }
                    }
                    // Event-driven dialogs consume the DialogTrigger flag set by TriggerDialog
                    // instead of comparing a value.
                    if (dialog.trigger == Dialogs.Trigger.DroidDeath || dialog.trigger == Dialogs.Trigger.Waypoint)
                    {
                        if (DialogTrigger)
                        {
                            DialogTrigger = false;
                            dialog.DialogBox.SetActive(true);
                            LastDialog++;
                        }
                    }
                    if (dialog.trigger == Dialogs.Trigger.LevelComplete)
                    {
                        if (EnemyParent.transform.childCount == 0)
                        {
                            dialog.DialogBox.SetActive(true);
                            LastDialog++;
                        }
                    }
                }
                catch
                {

                }
                #endregion
            }
            // Escape toggles the quit settings panel and plays the select sound either way.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (quitSettings.activeSelf)
                {
                    quitSettings.SetActive(false);
                }
                else
                {
                    quitSettings.SetActive(true);
                }
                selectSFX.Play();
            }
            if (Input.GetKeyDown(KeyCode.H))
            {
                if (mainUI.activeSelf)
                {
                    mainUI.SetActive(false);
                }
                else
                {
                    mainUI.SetActive(true);
                }
            }
        }

        #region AbilityFunctions
        /// <summary>
        /// Deals 800 damage to each Enemy-layer collider within 10 units of the ability's first
        /// child whose parent's RDEnemy type is not Air, so Ground and Both are hit. Types are
        /// compared by enum name, so RDEnemy.Type needs a member named Air for the filter to
        /// exclude it. Every Enemy-layer collider hit must have a parent carrying RDEnemy.
        /// </summary>
        void ThermalDetonator()
        {
            if (powerUp[currentpowerup] == PowerUp.ThermalDetonator)
            {
                // Enabling DelayedDisable also makes Update skip this ability on later clicks.
                ThermalDetonatorAbility.GetComponent<DelayedDisable>().enabled = true;
                Collider[] hits;
                hits = Physics.OverlapSphere(ThermalDetonatorAbility.transform.GetChild(0).transform.position, 10);
                for (int d = 0; d < hits.Length; d++)
                {
                    Collider hit = hits[d];
                    if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Enemy") && hit.transform.parent.gameObject.GetComponent<RDEnemy>().Type.ToString() != EnemyType.Air.ToString())
                    {
                        hit.transform.parent.GetComponent<RDEnemy>().DealDamage(800);
                    }
                }
                // Hides the first child, clears the current slot and its inventory icon, and plays
                // the sound and particles on the second child.
                ThermalDetonatorAbility.transform.GetChild(0).gameObject.SetActive(false);
                powerUp[currentpowerup] = PowerUp.None;
                PowerUpInv[currentpowerup].enabled = false;
                ThermalDetonatorAbility.GetComponent<DelayedDisable>().enabled = true;
                ThermalDetonatorAbility.transform.GetChild(1).GetComponent<AudioSource>().Play();
                ThermalDetonatorAbility.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
            }
        }

        /// <summary>
        /// Same as ThermalDetonator with a 15-unit radius: 800 damage to enemies that are not Air,
        /// then the slot is emptied and the effect plays.
        /// </summary>
        void ScatterMine()
        {

            if (powerUp[currentpowerup] == PowerUp.ScatterMines)
            {
                ScatterMineAbility.GetComponent<DelayedDisable>().enabled = true;
                Collider[] hits;
                hits = Physics.OverlapSphere(ScatterMineAbility.transform.GetChild(0).transform.position, 15);
                for (int d = 0; d < hits.Length; d++)
                {
                    Collider hit = hits[d];
                    if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Enemy") && hit.transform.parent.gameObject.GetComponent<RDEnemy>().Type.ToString() != EnemyType.Air.ToString())
                    {
                        hit.transform.parent.GetComponent<RDEnemy>().DealDamage(800);
                    }
                }
                ScatterMineAbility.transform.GetChild(0).gameObject.SetActive(false);
                powerUp[currentpowerup] = PowerUp.None;
                PowerUpInv[currentpowerup].enabled = false;
                ScatterMineAbility.GetComponent<DelayedDisable>().enabled = true;
                ScatterMineAbility.transform.GetChild(1).GetComponent<AudioSource>().Play();
                ScatterMineAbility.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
               
            }
        }

        /// <summary>
        /// Calls Stun(3) on every Enemy-layer hit within 10 units, air units included. A hit that
        /// throws is logged and skipped instead of ending the loop. DelayedDisable is enabled only
        /// after the stun pass.
        /// </summary>
        void EMPGrenade()
        {
            if (powerUp[currentpowerup] == PowerUp.EMPGrenade)
            {
                Collider[] hits;
                hits = Physics.OverlapSphere(EMPGrenadeAbility.transform.GetChild(0).transform.position, 10);
                for (int d = 0; d < hits.Length; d++)
                {
                    Collider hit = hits[d];
                    if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Enemy"))
                    {
                        try
                        {
                            hit.transform.parent.GetComponent<RDEnemy>().Stun(3);
                        }
                        catch
                        {
                            Debug.LogError("c.transform.parent.name threw an error");
                        }
                    }
                }
                EMPGrenadeAbility.transform.GetChild(0).gameObject.SetActive(false);
                powerUp[currentpowerup] = PowerUp.None;
                PowerUpInv[currentpowerup].enabled = false;
                EMPGrenadeAbility.GetComponent<DelayedDisable>().enabled = true;
                EMPGrenadeAbility.transform.GetChild(1).GetComponent<AudioSource>().Play();
                EMPGrenadeAbility.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
            }
        }

        

        #endregion
        /// <summary>
        /// Raises the flag that the current DroidDeath or Waypoint dialog consumes in Update.
        /// </summary>
        public void TriggerDialog()
        {
            DialogTrigger = true;
            Debug.Log("Dialog Triggered");
        }

        #region SceneHandling
        /// <summary>
        /// Each level button loads a scene by its build index.
        /// </summary>
        public void _Level1()
        {
            SceneManager.LoadScene(64);
        }

        public void _level2()
        {
            SceneManager.LoadScene(144);
        }

        public void _level3()
        {
            SceneManager.LoadScene(154);
        }

        public void _level4()
        {
            SceneManager.LoadScene(157);
        }
        public void _level5()
        {
            SceneManager.LoadScene(162);
        }
        #endregion

        #region MineAbility

        /// <summary>
        /// Only index 0 is handled: it selects Tank Mine with five uses and shows AbilityImages[0]
        /// on the gauge. Any other value changes nothing.
        /// </summary>
        public void SetAbility(int i)
        {
            if (i == 0)
            {
                Ability = ability.TankMine;
                abilityUses = 5;
                AbilityImage.sprite = AbilityImages[i];
                AbilityImage.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Arms or disarms Tank Mine placement and shows its first child, but only when the gauge
        /// is full.
        /// </summary>
        public void UseAbility()
        {
            if (Ability != ability.None && AbilityImage.fillAmount == 1 && Ability == ability.TankMine)
            {
                TankMineAbility.SetActive(!TankMineAbility.activeSelf);
                TankMineAbility.transform.GetChild(0).gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Places one copy of Tank Mine's second child per click while uses remain, linking it to
        /// this manager and EnemyParent. The position passed to Instantiate is replaced by the
        /// template's own position, so that is where the mine lands. Using the last mine disarms
        /// the ability and empties the gauge, which starts the 30-second recharge.
        /// </summary>
        void TankMine()
        {
            if (abilityUses > 0)
            {
                GameObject mine = Instantiate(TankMineAbility.transform.GetChild(1).gameObject, ThermalDetonatorAbility.transform.GetChild(0).transform.position, Quaternion.identity);
                mine.SetActive(true);
                TankMines mineController = mine.GetComponent<TankMines>();
                mineController.manager = this;
                mineController.EnemyParent = EnemyParent.transform;
                mineController.transform.position = TankMineAbility.transform.GetChild(1).position;
                abilityUses--;
                if (abilityUses == 0)
                {
                    TankMineAbility.SetActive(false);
                    AbilityImage.fillAmount = 0;
                }
            }
        }
        #endregion
        /// <summary>
        /// Deals 800 damage within 20 units to enemies whose type is not Ground, so Air and Both
        /// are hit, and logs and skips any hit that throws. This ability plays only sound, with no
        /// particles.
        /// </summary>
        void SiesmicCharge()
        {

            if (powerUp[currentpowerup] == PowerUp.SeismicCharge)
            {
                Collider[] hits;
                hits = Physics.OverlapSphere(SiesmicChargeAbility.transform.GetChild(0).transform.position, 20);
                for (int d = 0; d < hits.Length; d++)
                {
                    Collider hit = hits[d];
                    if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Enemy") && hit.transform.parent.gameObject.GetComponent<RDEnemy>().Type.ToString() != EnemyType.Ground.ToString())
                    {
                        try
                        {
                            hit.transform.parent.GetComponent<RDEnemy>().DealDamage(800);
                        }
                        catch
                        {
                            Debug.LogError("c.transform.parent.name threw an error");
                        }
                    }
                }
                SiesmicChargeAbility.transform.GetChild(0).gameObject.SetActive(false);
                powerUp[currentpowerup] = PowerUp.None;
                PowerUpInv[currentpowerup].enabled = false;
                SiesmicChargeAbility.GetComponent<DelayedDisable>().enabled = true;
                SiesmicChargeAbility.transform.GetChild(1).GetComponent<AudioSource>().Play();
            }
        }
        /// <summary>
        /// Compared by name with RDEnemy.Type in the ability filters.
        /// </summary>
        public enum EnemyType
        {
            Ground,
            Air,
            Both
        }

        /// <summary>
        /// firstWaypoint is the list index where enemies from this point start and must lie between
        /// 0 and the waypoint list's length.
        /// </summary>
        [Serializable]
        public class SpawnPoint
        {
            public GameObject cube;
            public int firstWaypoint;
        }

        /// <summary>
        /// DelayInSeconds is the wait before the first enemy; enemies then spawn in array order.
        /// </summary>
        [Serializable]
        public class Waves
        {
            public float DelayInSeconds;
            public Enemies[] enemies;
        }
        /// <summary>
        /// SpawnDelayInSeconds counts from the previous spawn, and spawnPoint indexes Spawns.
        /// AirUnit and IsBoss choose the waypoint list, with AirUnit checked first.
        /// </summary>
        [Serializable]
        public class Enemies
        {
            public float SpawnDelayInSeconds;
            public GameObject EnemyPrefab;
            public bool AirUnit;
            public bool IsBoss;
            public GameObject[] PowerUps;
            public int PowerUpSpawnPercentage;
            public int spawnPoint;
            public bool TriggerDialogOnDeath;
            public int[] WaypointDialogTriggers;
        }
        /// <summary>
        /// TriggerAfterValue is the threshold for Wave, Energy and TurretValue triggers; the other
        /// triggers ignore it.
        /// </summary>
        [Serializable]
        public class Dialogs
        {
            public enum Trigger
            {
                Wave,
                Energy,
                TurretValue,
                LevelComplete,
                DroidDeath,
                Waypoint,
            }
            public Trigger trigger;
            public int TriggerAfterValue;
            public GameObject DialogBox;

        }
        /// <summary>
        /// When its threshold is met, the EnableUI objects are shown first and then the DisableUI
        /// objects are hidden.
        /// </summary>
        [Serializable]
        public class TurretProgression
        {
            public enum Trigger
            {
                Wave,
                Energy,
                TurretValue,
                LevelComplete
            }
            public Trigger trigger;
            public int TriggerAfterValue;
            public GameObject[] EnableUI;
            public GameObject[] DisableUI;
        }
        /// <summary>
        /// Inventory slot contents; None is the zero value and marks an empty slot.
        /// </summary>
        public enum PowerUp
        {
            None,
            ExtraLife,
            ExtraEnergy,
            ThermalDetonator,
            EMPGrenade,
            SeismicCharge,
            ScatterMines,
            TankMines,
            SpeederSquad,
            OrbitalStrike,
            YWingRun,
            JediHeroes
        }
        public enum ability
        {
            None,
            TankMine,
            SpeederSquad,
            YWingRun,
            OrbitalStrike,
            JediHeroes,
            IonBomb,
            WolfPack
        }

        /// <summary>
        /// Copies data from index to the end. For 8 waypoints and index 3, the result holds the 5
        /// waypoints at positions 3 through 7. index must lie between 0 and data.Length, and an
        /// index equal to the length gives an empty path.
        /// </summary>
        private Transform[] splitarray(Transform[] data, int index)
        {
            int length = data.Length - index;
            Transform[] result = new Transform[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }
        /// <summary>
        /// Cycles the spawn-delay divisor from 1 to 2 to 4 and back to 1, updating the arrow label;
        /// any other value is left as is.
        /// </summary>
        public void SpeedUp()
        {
            if(speedUpValue == 1)
            {
                speedUpValue = 2;
                speedUpText.text = ">>";
            }
            else if(speedUpValue == 2)
            {
                speedUpValue = 4;
                speedUpText.text = ">>>";
            }
            else if(speedUpValue == 4)
            {
                speedUpValue = 1;
                speedUpText.text = ">";
            }
        }
    }
}
