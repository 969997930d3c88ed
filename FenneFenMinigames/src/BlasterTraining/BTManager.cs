/*
 * Runs one blaster training session: it reads the chosen difficulty from PlayerPrefs, counts down
 * each round, spawns enemies on a timer, turns mouse clicks into hits, kills and penalties, and
 * shows the round-complete, win, lose or quit screens. Start builds a single stats object and
 * hands it to the round info and bonus components, so this class and those components share one
 * score record. Each frame, Update refreshes the HUD and runs the round clock, which turns
 * shooting on or off. It then passes a click to Shoot or BonusShoot and handles spawning. The next
 * button calls SetupNextRound, which steps through nine normal rounds, with a bonus round after
 * rounds 3 and 6 and a final bonus round as round 10.
 */
using FenneFen.Minigames.Shared;
using FenneFen.Shared;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;


namespace FenneFen.Minigames.BlasterTraining
{
    public class BTManager : MonoBehaviour
    {
        /// <summary>
        /// Mirrors stats.difficulty for the end screens, which pick their title object from this
        /// value; ChangeDifficulty sets both together.
        /// </summary>
        public enum Difficulty
        {
            Easy, Medium, Hard
        }
        /// <summary>
        /// Round 10 is the final bonus round. SetupNextRound treats rounds below TotalRounds - 1 as
        /// normal and anything from round 9 on as leading to the end.
        /// </summary>
        private int TotalRounds = 10;
        public static int LEFT = 0;
        public static int CENTER = 1;
        public static int RIGHT = 2;
        /// <summary>
        /// Difficulty codes stored in stats.difficulty. MusicManager and SetupNextRound compare
        /// against these, and ChangeDifficulty maps the PlayerPrefs door value onto them.
        /// </summary>
        public static int EASY_DIF = 0;
        public static int MEDIUM_DIF = 1;
        public static int HARD_DIF = 2;
        public Difficulty difficulty;
        public bool SkipBonusRound;
        /// <summary>
        /// Largest criticalStreak reached in the session; it is never reset between rounds and is
        /// shown on every end screen.
        /// </summary>
        int HighestKillStreak;

        /// <summary>
        /// One-based round number. RoundEnv is indexed with round - 1 for the current round, so
        /// RoundEnv[round] read before the increment is the next round's environment.
        /// </summary>
        int round;
        /// <summary>
        /// ScoreGoal is the per-round points requirement set by difficulty. currentScoreGoal is an
        /// absolute score target: each new normal round sets it to the score at that moment plus
        /// ScoreGoal. Total counters span the session, while Round counters are zeroed in
        /// SetupNextRound. Because they are floats, the accuracy ratios divide without truncation.
        /// </summary>
        float ScoreGoal, currentScoreGoal, TotalHits, TotalShots, RoundHits, RoundShots;
        /// <summary>
        /// Number of consecutive shots that scored a headshot. Any other shot in Shoot resets it to
        /// zero, and it feeds GetCriticalMultiplier for kill scores.
        /// </summary>
        int criticalStreak;
        int roundCriticals = 0;


        /// <summary>
        /// Seconds left in the round. RoundTimerClock counts it down by Time.deltaTime and treats
        /// zero or below as the end of the round.
        /// </summary>
        public float RoundTime;

        float Minutes, Seconds;



        /// <summary>
        /// IsBonusRound switches click handling and spawning to the bonus path. IsFinalRound marks
        /// round 10, so the next time the clock runs out the game ends. hasGoalBeenReached limits
        /// the goal overlay to one per round.
        /// </summary>
        bool IsBonusRound, IsFinalRound, hasGoalBeenReached;
        public GameObject BonusRoundEnv;
        public GameObject[] RoundEnv;


        /// <summary>
        /// The paths enabled for a round are chosen by the comma-separated indexes in the Text
        /// component of that round's RoundEnv object.
        /// </summary>
        public GameObject[] Paths;

        /// <summary>
        /// ChangeDifficulty leaves only the array matching the chosen difficulty active.
        /// </summary>
        public GameObject[] EasyCollider, MediumCollider, HardCollider;
        public GameObject Laser;
        public GameObject ImpactSparks;

        public GameObject EasyMusic, HardMusic;

        bool gameOver = false;

        [Header("Hud")]
        public GameObject HUDParent;
        public Text RoundText;

        public GameObject BonusRoundText;

        public Text ScoreGoalText, ScoreText;
        public ScoreDisplay ScoreDisplay;
        public GameObject RoundCompleteUI;

        public Text RoundTimerText;

        public GameObject Crosshair;



        [Header("End Screen")]
        public Text ScoreTextEndScreen;
        public Text[] CreditText;
        public Text KillsText, LongestKillsStreakText;
        int TotalKills = 0;
        public Text AccuracyText, AccuracyEndScreenText;
        float Accuracy, RoundAccuracy;
        public GameObject EndScreen;
        public Text WinLoseText;
        public RawImage WinBackground, LoseBackground, WinLoseBackground;
        public AudioSource WinAudio, LoseAudio;
        public GameObject NextButton, DoneButton;

        public GameObject GameTitleEasy, GameTitleMedium, GameTitleHard;

        public GameObject HitScoreText, CriticalScoreText, HitAllyText, GoalScoreText, HitBodyText;

        public GameObject roundScoreText, roundCriticalText, roundAccuracyText;

        public GameObject maskFront1;
        public GameObject mask1;
        public GameObject maskFront2;
        public GameObject mask2;
        public GameObject mask3;
        public GameObject mask4;
        public GameObject maskFront4;
        public GameObject mask5;
        

        public Camera cam;
        public float SpawnTime;
        /// <summary>
        /// Wall-clock time of the last spawn. Spawn intervals are measured with DateTime.Now, so
        /// they follow real time rather than Unity's scaled game time.
        /// </summary>
        DateTime lastSpawn;

        BTRoundInfo roundInfo;
        BTStats stats;
        BTBonusManager bonusManager;
        BTAudio btAudio;

        public GameObject[] Enemies;
        /// <summary>
        /// The current round's enemy instances from BTRoundInfo. Update switches them on at random,
        /// entering a bonus round hides them, and leaving a round destroys them.
        /// </summary>
        public GameObject[] enemies;

        public GameObject b1, b2, clone, jedi;

        /// <summary>
        /// Seeded from Time.frameCount in Start and shared with BTAudio and BTRoundInfo. Here it
        /// supplies the random kill-score bonus and the bodyshot text.
        /// </summary>
        public System.Random rand;

        /// <summary>
        /// Set true on every frame the clock is running and false once it reaches zero, so clicks
        /// after the round ends are ignored.
        /// </summary>
        private bool isShootActive;

        // Start is called before the first frame update
        void Start()
        {
            //use same stats object for roundinfo and bonus script
            stats = new BTStats();

            //get difficulty and set up stats
            
            ChangeDifficulty();

            // ChangeDifficulty has already run against the new stats object by this point, which
            // it needs because it writes stats.difficulty.
            TotalKills = 0;
       
            TotalHits = 0f;
            round = 1;

            // BTRoundInfo is added at runtime. BTBonusManager and BTAudio must already be attached
            // to this object, because their GetComponent results are used directly.
            roundInfo = gameObject.AddComponent<BTRoundInfo>();

            bonusManager = gameObject.GetComponent<BTBonusManager>();
            bonusManager.SetStats(stats);


            //create new random and share, used for scoring
            rand = new System.Random(Time.frameCount);

            btAudio = GetComponent<BTAudio>();
            // rand is created before SetGameObjects so that audio and round info both receive the
            // same generator before any spawning or scoring uses it.
            btAudio.SetRandom(rand);

            //spawn first round of targets
            roundInfo.SetGameObjects(b1, b2, clone, jedi, rand, stats);
            // Enemy set for round 1; Update later switches random entries on. RoundEnv[0] is round
            // 1's environment.
            enemies = roundInfo.GetEnemiesArray(round);

            RoundEnv[round - 1].SetActive(true);

            SpawnTime = roundInfo.GetRoundSpawnTime(round);

            // MusicManager reads stats.difficulty, so it has to come after ChangeDifficulty.
            MusicManager();
            lastSpawn = DateTime.Now;
            // The system cursor is hidden and the crosshair stands in for it until the round ends.
            Cursor.visible = false;
            Crosshair.SetActive(true);

        }

        // Update is called once per frame
        void Update()
        {



            //if game is over, no need to run code
            if (gameOver)
                return;


            // The HUD is refreshed every frame from stats, so score changes made by any component
            // sharing stats appear on the next frame.
            ScoreDisplay.UpdateScore(stats.score);
            ScoreGoalText.text = string.Format("{0:n0}", currentScoreGoal);


            // shows accuracy stats
            CalculateTotalAccuracy();

            AccuracyText.text = Accuracy.ToString() + "%";




            //update HUD display
            RoundText.text = round.ToString() + " / " + TotalRounds.ToString();


            //RoundTimer code
            RoundTimerClock();


            //shoot when mouse is pressed
            if (Input.GetKeyDown(KeyCode.Mouse0) && isShootActive)
            {
                //logic for calculation targets on hud is in Target script

                if (!IsBonusRound)
                {
                    // The clock runs before this check, so on the frame when time runs out
                    // isShootActive is already false and the click is dropped.
                    Shoot();
                }
                else
                {
                    // Bonus clicks go through 2D physics instead of UI raycasts and do not add to
                    // shots, hits or accuracy.
                    BonusShoot();
                }

            }


            //while the round is going
            if (!IsBonusRound)
            {
                //dont spawn at last seconds of round
                if (RoundTime > 2f)
                {
                    //if spawn time has expired spawn enemy
                    if (DateTime.Now.Subtract(lastSpawn).TotalSeconds >= SpawnTime)
                    {

                        //select random enemy
                        int index = UnityEngine.Random.Range(0, enemies.Length);
                        // Random.Range with int bounds excludes the upper bound, so index stays
                        // inside the array. A null slot leaves lastSpawn unchanged, and the next
                        // frame tries again. Picking an enemy that is already active changes
                        // nothing visible but still resets the timer.
                        if (enemies[index] != null)
                        {
                            //set active since they are currently inactive
                            enemies[index].SetActive(true);

                            //reset timer
                            lastSpawn = DateTime.Now;
                        }

                    }
                }

                // isBonusActive stays false in normal rounds.
                bonusManager.isBonusActive = false;
            }
            else //while bonus round is going
            {
                //spawn timer or just wait until bonus target gets hit to spawn it
                if (RoundTime > 2f)
                {
                    // Bonus targets appear every 3 seconds of real time, independent of SpawnTime,
                    // and stop in the last 2 seconds of the round.
                    if (DateTime.Now.Subtract(lastSpawn).TotalSeconds >= 3)
                    {
                        GameObject bonusTarget = bonusManager.GetInstantiatedBonusTarget();
                        bonusTarget.GetComponent<BTBonusTarget>().AddStartingForce();

                        lastSpawn = DateTime.Now;
                        // isBonusActive is true only for this spawn frame: the early return skips
                        // the reset below, and the next frame clears it.
                        bonusManager.isBonusActive = true;
                        return;
                    }

                }

                bonusManager.isBonusActive = false;


            }



        }

        void ChangeDifficulty()
        {

            // The door key in PlayerPrefs selects difficulty: 0 is easy, 1 is medium, and any
            // other value is hard. A missing key falls back to 0.
            int door = PlayerPrefs.GetInt("door", 0);



            if (door == 0)
            {           
                stats.difficulty = BTManager.EASY_DIF;
                // Per-round goals are 2500, 5000 and 7500 by difficulty. Every level starts at 61
                // seconds, so the clock shows 1:00 after the first frame.
                ScoreGoal = 2500;
                currentScoreGoal = ScoreGoal;
                RoundTime = 61;

                // Each branch switches the other collider sets off before switching its own set
                // on, so an object listed in more than one set ends up active.
                foreach (GameObject go in MediumCollider)
                {
                    go.SetActive(false);
                }

                foreach (GameObject go in HardCollider)
                {
                    go.SetActive(false);
                }

                foreach (GameObject go in EasyCollider)
                {
                    go.SetActive(true);
                }


                // Kept in step with stats.difficulty for the end-screen title choice.
                difficulty = Difficulty.Easy;
            }
            else if (door == 1)
            {
                stats.difficulty = BTManager.MEDIUM_DIF;
                ScoreGoal = 5000;
                currentScoreGoal = ScoreGoal;

                
                RoundTime = 61;
    
                foreach (GameObject go in EasyCollider)
                {
                    go.SetActive(false);
                }

                foreach (GameObject go in HardCollider)
                {
                    go.SetActive(false);
                }

                foreach (GameObject go in MediumCollider)
                {
                    go.SetActive(true);
                }

                difficulty = Difficulty.Medium;
            }
            else
            {
                stats.difficulty = BTManager.HARD_DIF;
                ScoreGoal = 7500;
                currentScoreGoal = ScoreGoal;

                RoundTime = 61;

                foreach (GameObject go in MediumCollider)
                {
                    go.SetActive(false);
                }

                foreach (GameObject go in EasyCollider)
                {
                    go.SetActive(false);
                }

                foreach (GameObject go in HardCollider)
                {
                    go.SetActive(true);
                }

                difficulty = Difficulty.Hard;
            }
            
        }

        void RoundTimerClock()
        {
            // Once time is up, this branch repeats every frame until SetupNextRound restores
            // RoundTime or an end screen sets gameOver.
            if (RoundTime <= 0f)
            {
                isShootActive = false;
                Cursor.visible = true;
                Crosshair.SetActive(false);
                // The EndScreen check keeps the win screen from being shown twice. After
                // ShowWinScreen sets gameOver, Update stops calling this method.
                if (IsFinalRound && stats.score >= currentScoreGoal && !EndScreen.activeSelf)
                {
                    HardMusic.SetActive(false);
                    EasyMusic.SetActive(false);
                    ShowWinScreen();

                }
                else if (!IsFinalRound && stats.score >= currentScoreGoal)
                {

                    // A met goal in a non-final round refreshes the round-complete panel every
                    // frame until the next button is pressed.
                    RoundCompleteUI.SetActive(true);
                    ShowRoundCompleteScreen();
                    HardMusic.SetActive(false);
                    EasyMusic.SetActive(false);
                }
                else if (!EndScreen.activeSelf)
                {
                    // Falling short of the goal ends the game in any round, bonus rounds included.
                    ShowLoseScreen();

                    HardMusic.SetActive(false);
                    EasyMusic.SetActive(false);
                }

            }
            else
            {
                isShootActive = true;
                RoundTime -= Time.deltaTime;

                // Whole minutes and seconds are truncated from the remaining time. For example,
                // 45.7 shows 0:45, 7.3 shows 0:07 in red, and 60.98 gives 1 and 0, shown as 1:00
                // by the second branch. Rounds start at 61 or 31 seconds, so one minute with 1 to
                // 9 seconds never occurs.
                Minutes = (int)(RoundTime / 60f);
                Seconds = (int)(RoundTime % 60f);

                //display 1:0x for UI clock
                if (Minutes <= 0f && Seconds <= 9f)
                {
                    RoundTimerText.color = Color.red;
                    RoundTimerText.text = Minutes.ToString() + ":0" + Seconds.ToString();
                }

                else if (Minutes >= 1f && Seconds <= 0f)
                {
                    RoundTimerText.color = Color.white;
                    RoundTimerText.text = Minutes.ToString() + ":0" + Seconds.ToString();

                }

                else
                {
                    RoundTimerText.color = Color.white;
                    RoundTimerText.text = Minutes.ToString() + ":" + Seconds.ToString();
                }

            }
            
            //if score goal is reached show overlay that says reached 
            if (stats.score >= currentScoreGoal && !hasGoalBeenReached)
            {
                // The goal-reached overlay is spawned once per round; hasGoalBeenReached is
                // cleared only in SetupNextRound.
                GameObject scoreGoalReachedText = Instantiate(GoalScoreText, GoalScoreText.transform.position, Quaternion.identity);
                scoreGoalReachedText.GetComponent<BTText>().SetScoreGoalHitText();
                hasGoalBeenReached = true;
            }

        }

        //called by next button
        public void SetupNextRound()
        {
            //need to spawn in new bonus gameobject and new round gameobject
            //change round display

            RoundShots = 0;
            // Per-round counters start over, while session totals keep accumulating.
            RoundHits = 0;
            roundCriticals = 0;

            stats.roundScore = 0;

            //reinitialize this so the player can skip a goal hit
            hasGoalBeenReached = false;

            Cursor.visible = false;
            Crosshair.SetActive(true);

            //First check if current round is a bonus round

            if (IsBonusRound)
            {
                // Rounds 3 and 6 are each followed by a bonus round that keeps the same round
                // number. Leaving it therefore still sees 3 or 6, and only then does round advance
                // to 4 or 7.
                if (round == 3 || round == 6)
                {
                    IsBonusRound = false;
                    RoundTime = 61;
                    RoundText.gameObject.SetActive(true);
                    BonusRoundText.SetActive(false);

                    foreach (GameObject go in RoundEnv)
                    {
                        go.SetActive(false);
                    }

                    BonusRoundEnv.SetActive(false);
                    // Round has not been incremented yet, so RoundEnv[round] is the environment of
                    // the round about to start; for example, RoundEnv[3] is used for round 4.
                    RoundEnv[round].SetActive(true);

                    // The environment object's Text holds the path list; for example, "0,2"
                    // enables Paths[0] and Paths[2]. Every entry must parse as an integer inside
                    // the Paths array, otherwise Int32.Parse or the indexer throws and the rest of
                    // this setup does not run.
                    string currentRoundEnvText = RoundEnv[round].GetComponent<Text>().text;
                    string[] pathIndices = currentRoundEnvText.Split(',');

                    foreach (GameObject go in Paths)
                    {
                        go.SetActive(false);
                    }

                    foreach (string s in pathIndices)
                    {
                        Paths[Int32.Parse(s)].SetActive(true);

                    }


                    //destory last round stuff, spawn new info, clear bonus targets
                    for (int i = 0; i < enemies.Length; i++)
                    {
                        // Enemies hidden when the bonus round began are destroyed here and
                        // replaced once round has advanced.
                        Destroy(enemies[i]);
                    }

                    RoundCompleteUI.SetActive(false);

                    MusicManager();



                    //change to next round
                    round++;

                    // The enemy set and spawn interval are fetched for the new round number, so
                    // these calls must stay after round++.
                    SetMasksActive();
                    enemies = roundInfo.GetEnemiesArray(round);
                    SpawnTime = roundInfo.GetRoundSpawnTime(round);

                    // The goal becomes relative to the score carried out of the bonus round; for
                    // example, 6200 points on easy gives a target of 8700.
                    currentScoreGoal = stats.score + ScoreGoal;
                }

            }


            //else check to see if round is less than max rounds; the round after 9 is the final bonus round
            else if (round < TotalRounds - 1)
            {
                //destory last round stuff, spawn new info, clear bonus targets
                if (round == 3 || round == 6)
                {
                    // Entering a bonus round gives 31 seconds and leaves the round number
                    // unchanged. Normal enemies are only hidden, so the exit path can destroy
                    // them.
                    RoundTime = 31;

                    RoundText.gameObject.SetActive(false);
                    BonusRoundText.SetActive(true);

                    foreach (GameObject go in RoundEnv)
                    {
                        go.SetActive(false);
                    }

                    for (int i = 0; i < enemies.Length; i++)
                    {
                        enemies[i].SetActive(false);
                    }

                    BonusRoundEnv.SetActive(true);
                    IsBonusRound = true;
                    MusicManager();
                    RoundCompleteUI.SetActive(false);

                    // The bonus-round goal is a flat 1000 above the current score, whatever the
                    // difficulty.
                    currentScoreGoal = stats.score + 1000;

                    if(stats.difficulty == BTManager.HARD_DIF)
                        EasyMusic.SetActive(false);

                }

                else
                {
                    RoundTime = 61;

                    foreach (GameObject go in RoundEnv)
                    {
                        go.SetActive(false);
                    }

                    RoundEnv[round].SetActive(true);

                    // Same path-list format and parsing rules as the bonus-exit branch.
                    string roundEnvText = RoundEnv[round].GetComponent<Text>().text;
                    string[] pathIndices = roundEnvText.Split(',');

                    foreach (GameObject go in Paths)
                    {
                        go.SetActive(false);
                    }

                    foreach (string s in pathIndices)
                    {
                        Paths[Int32.Parse(s)].SetActive(true);

                    }
                    RoundCompleteUI.SetActive(false);
                    MusicManager();

                    //change to next round
                    round++;

                    //spawn stuff
                    for (int i = 0; i < enemies.Length; i++)
                    {
                        Destroy(enemies[i]);
                    }

                    // The masks are switched back on, and then the enemy set and spawn interval
                    // are read for the already-incremented round.
                    SetMasksActive();
                    enemies = roundInfo.GetEnemiesArray(round);
                    SpawnTime = roundInfo.GetRoundSpawnTime(round);

                    // For example, ending round 1 on medium with 5300 points makes round 2 need
                    // 10300.
                    currentScoreGoal = stats.score + ScoreGoal;
                }
                
            }

            //ELSE - Last round
            //check if it is end of game, update values and score goal if not
            else
            {
                // Reached from a normal round 9 or later. Round jumps to TotalRounds, and the
                // final bonus round needs the full difficulty goal rather than the 1000 of earlier
                // bonus rounds.
                round = TotalRounds;
                RoundTime = 31;

                RoundText.gameObject.SetActive(false);
                BonusRoundText.SetActive(true);

                foreach (GameObject go in RoundEnv)
                {
                    go.SetActive(false);
                }

                for (int i = 0; i < enemies.Length; i++)
                {
                    enemies[i].SetActive(false);
                }

                BonusRoundEnv.SetActive(true);
                IsBonusRound = true;
                // Nothing in this class clears IsFinalRound, so the next time the clock runs out
                // RoundTimerClock shows either the win screen or the lose screen.
                IsFinalRound = true;
                MusicManager();
                RoundCompleteUI.SetActive(false);


                currentScoreGoal = stats.score + ScoreGoal;


            }

            // Round 4 or 7 at this point means a bonus round was just left, which is when its
            // remaining bonus targets are removed.
            if (round == 4 || round == 7)
            {
                bonusManager.DestroyBonusTargets();
            }

        }


        /// <summary>
        /// Both tracks are switched off first. Easy and medium then share EasyMusic, while hard
        /// uses HardMusic.
        /// </summary>
        void MusicManager()
        {
            EasyMusic.SetActive(false);
            HardMusic.SetActive(false);

            if (stats.difficulty == BTManager.EASY_DIF || stats.difficulty == BTManager.MEDIUM_DIF)
            {
                EasyMusic.SetActive(true);
                HardMusic.SetActive(false);

            }
            else 
            {
                HardMusic.SetActive(true);
                EasyMusic.SetActive(false);
            }
        }   
       
        

        void BonusShoot()
        {
            Vector3 mousePos = Input.mousePosition;
            // The laser effect is placed 80 units below the pointer position.
            Laser.transform.position = mousePos - new Vector3(0f, 80f, 0f);
            Laser.SetActive(true);




            btAudio.PlayShootAudio();

            // A 2D raycast with zero direction tests only the point under the pointer. The
            // screen-pixel mouse position is used directly as that point.
            RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector2.zero);

            if (hit.collider != null)
            {
                // The hit collider is expected to belong to a Rigidbody2D whose object carries
                // BTBonusTarget. That target is pushed and then scored by the bonus manager.
                hit.rigidbody.gameObject.GetComponent<BTBonusTarget>().AddForce();
                bonusManager.AwardBonus(hit.rigidbody.gameObject);
                btAudio.PlayHeadshotAudio();
            }

        }




        
        void Shoot()
        {

            //stuff for screen effect when shooting and/or hitting enemies
            Vector3 mousePos = Input.mousePosition;
            Laser.transform.position = mousePos - new Vector3(0f, 80f, 0f);
            Laser.SetActive(true);

            


            //audio and accuracy stats
            btAudio.PlayShootAudio();
            // Every click counts as a shot, whether or not anything is hit.
            TotalShots++;
            RoundShots++;




            //all things that are in the UI are raycast objects
            //this collects all of those objects 
            List<RaycastResult> results = new List<RaycastResult>();
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = Input.mousePosition;
            // RaycastAll gathers every UI graphic under the pointer, covers and target parts
            // alike.
            EventSystem.current.RaycastAll(eventData, results);

            //check for UI effects, if a UI effect is hit, it will change bodyshot/head shot values
            bool headShot = false;
            // uiIndex ends as the highest sortingOrder among Cover objects under the pointer, or 0
            // when there are none; covers at order 0 or below never raise it. Each Cover-tagged
            // result needs a Canvas component for the check below.
            int uiIndex = 0;
            GameObject hitTarget = null;

            //a mask returns raycast as Image so dont put in same list
            foreach (RaycastResult result in results)
            {
                //check only if hit result is a cover (UI effect - fog, etc. ) and current sorting layer is not -1 or less than current uiIndex
                if (result.gameObject.tag == "Cover" && result.gameObject.GetComponent<Canvas>().sortingOrder > uiIndex)
                {
                    uiIndex = result.gameObject.GetComponent<Canvas>().sortingOrder;
                }

            }

            // Second pass: only results with a BoxCollider2D are treated as target parts.
            foreach (RaycastResult result in results)
            {


                if (result.gameObject.TryGetComponent<BoxCollider2D>(out _))

                {
                    // Any failure in the hierarchy walk or component lookups below is logged, and
                    // that result is skipped; the loop carries on with the next result.
                    try
                    {
                        //CHECKING FOR ENEMY HIT

                        //to get enemy and movement need to go through hierarchy
                        BTTarget EnemyBtTarget = result.gameObject.transform.parent.parent.parent.parent.parent.gameObject.GetComponent<BTTarget>();
                        // Target parts sit five levels below the target root. The root holds
                        // BTTarget and BTMovement and carries the B1, B2, Clone or Jedi tag. The
                        // root's parent has the Canvas whose sortingOrder is the target's layer.
                        BTMovement EnemyMovementScript = result.gameObject.transform.parent.parent.parent.parent.parent.GetComponent<BTMovement>();

                        //just for removing the change b2 sprite from this
                        //for loop when done
                        hitTarget = result.gameObject.transform.parent.parent.parent.parent.parent.gameObject;
                        // isB2B doubles the kill score and adds 100 to it below.
                        bool isB2B = false;

                        //check the sorting of the enemy vs the UI effects
                        int enemySortingLayer = hitTarget.transform.parent.gameObject.GetComponent<Canvas>().sortingOrder;

                        //if the enemy is already dead dont run
                        if (EnemyBtTarget.Health <= 0)
                            continue;



                        //we can check if enemies are hit correctly and root movement script
                        //so we can reset movement script if an ally is hit
                        if(hitTarget.tag == "B1" || hitTarget.tag == "B2")
                        {
                            //if enemy sorting layer is below ui, dont run and dont activate laser
                            if (enemySortingLayer > uiIndex)
                            {
                                // A hit only counts when the target's canvas draws above the top
                                // cover. With a cover at order 5, a target at order 3 is ignored
                                // and one at order 6 is hit.
                                Laser.SetActive(true);
                                ImpactSparks.transform.position = result.gameObject.transform.position;
                                ImpactSparks.SetActive(true);

                                if (hitTarget.tag == "B2")
                                {

                                    //we in b2, b2 script has change b2 sprite function,
                                    //so we get that here
                                    hitTarget.GetComponent<BTMovement>().SetB2Script(result.gameObject.transform.parent.parent.parent.GetComponent<BT_B2Script>());
                                    // The object holding BT_B2Script sits three levels above the
                                    // hit collider. It is handed to the movement script, and its
                                    // sprites change on every B2 hit, fatal or not.
                                    result.gameObject.transform.parent.parent.parent.GetComponent<BT_B2Script>().ChangeSprites();
                                    isB2B = true;
                                }

                                //checking if headshot or not
                                if (result.gameObject.tag == "Head")
                                {
                                    //this variable accounts for headshot red scale and also friendlies hit
                                    BTTarget.IsHeadshot = true;

                                    // headShot is shared by all results of this click, so one head
                                    // part under the pointer makes the whole shot a critical.
                                    // Heads take 2 damage and bodies 1. The static
                                    // BTTarget.IsHeadshot reflects the last part processed.
                                    headShot = true;
                                    EnemyBtTarget.Damage(2);

                                }
                                else
                                {
                                    BTTarget.IsHeadshot = false;
                                    btAudio.PlayBodyshotAudio();
                                    EnemyBtTarget.Damage(1);

                                }

                                //check if enemy is dead and if targer has died, score code
                                //JUSTDIED ensures this is hit once and not multiple times for damage in a frame
                                if (EnemyBtTarget.Health <= 0 && EnemyBtTarget.JustDied)
                                {

                                    // JustDied limits scoring to the result that killed the
                                    // target, even when more of its parts are under the pointer.
                                    Debug.Log("Running score adding again");

                                    // Kill score is ScoreToAdd times the critical multiplier times
                                    // (1 + 0.1 × round), truncated to int. With ScoreToAdd 100, no
                                    // streak and round 5, that is 150; a B2 gets 100 × 2 × 1.5 +
                                    // 100 = 400. criticalStreak here is the value before this
                                    // shot, since it only rises after the loop.
                                    int hitscore = 0;
                                    //point calculation is based on: score, critical ratio, and difficulty
                                    if(isB2B)
                                        hitscore = (int)(BTTarget.ScoreToAdd * 2 * GetCriticalMultiplier(criticalStreak) * (1 + (0.1f * round))) + 100;
                                    else
                                        hitscore = (int)(BTTarget.ScoreToAdd * GetCriticalMultiplier(criticalStreak) * (1 + (0.1f * round)));

                                    if (!headShot)
                                    {
                                        GameObject hitBodyShotText = Instantiate(HitBodyText, Vector3.zero, Quaternion.identity);
                                        hitBodyShotText.GetComponent<BTText>().SetBodyshotText(mousePos, hitTarget, rand);
                                    }

                                    //add random amount to account for added targets
                                    hitscore += rand.Next(0, 9);
                                    // rand.Next(0, 9) above adds 0 to 8 points, and the total goes
                                    // to both the session score and the round score.
                                    stats.score += hitscore;
                                    stats.roundScore += hitscore;

                                    //update stats for endscreen
                                    TotalKills++;

                                    //show text above hit target
                                    GameObject hitScoreText = Instantiate(HitScoreText, Vector3.zero, Quaternion.identity);
                                    hitScoreText.GetComponent<BTText>().SetScoreText(hitscore, mousePos, hitTarget);

                                }

                                //regardless of enemy hit or not, add a shot
                                TotalHits++;
                                // Hits are counted once per qualifying collider result, so one
                                // shot over two live enemy parts adds two hits and one shot.
                                RoundHits++;
                            }



                        }

                        //incase we missed an enemy and hit an ally
                        //set the movement script as attacking player
                        else if(hitTarget.tag == "Clone" || hitTarget.tag == "Jedi")
                        {

                            // Allies are subject to the same cover check, so a clone or Jedi
                            // behind a higher cover costs nothing.
                            if(enemySortingLayer > uiIndex)
                            {

                                btAudio.PlayFriendlyShot();
                                //friendlies take shot and have disappear/reappear code
                                //take away points
                                if (hitTarget.tag == "Clone")
                                {
                                    GameObject hitAllyText = Instantiate(HitAllyText, Vector3.zero, Quaternion.identity);
                                    hitAllyText.GetComponent<BTText>().SetHitAllyText(500, mousePos, hitTarget);
                                    // The penalty is 500 for a clone and 1000 for a Jedi, taken
                                    // from both the session score and the round score; the score
                                    // can drop below zero.
                                    stats.score -= 500;
                                    stats.roundScore -= 500;
                                }
                                else if (hitTarget.tag == "Jedi")
                                {
                                    GameObject hitAllyText = Instantiate(HitAllyText, Vector3.zero, Quaternion.identity);
                                    hitAllyText.GetComponent<BTText>().SetHitAllyText(1000, mousePos, hitTarget);

                                    stats.score -= 1000;
                                    stats.roundScore -= 1000;
                                }

                                EnemyMovementScript.Reset();

                                
                            }


                        }
                        //main idea is, if the object is not a bonus target, on laser effect
                        else if (result.gameObject.tag != "Bonus")
                        {

                            
                                // Other collider parts, except Bonus-tagged ones, only keep the
                                // laser effect on; Shoot already enabled it at the start.
                                Laser.SetActive(true);
                            

                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);

                    }


                }

            } //end foreach(RaycastResult result in results)

            //THIS IS STILL IN SHOOT FUNCTION
            //This checks crit streak and score multipliers
            //need the targetHit script bool variables, so cannot split into calculations so far
            if (headShot)
            {
                //headshot feedback

                criticalStreak++;

                //code for highest kill streak for end screen
                if (criticalStreak > HighestKillStreak)
                {
                    // HighestKillStreak records the longest headshot streak across all rounds.
                    HighestKillStreak = criticalStreak;
                }

                roundCriticals++;
               

                btAudio.PlayHeadshotAudio();
                GameObject criticalTargetText = Instantiate(CriticalScoreText, Vector3.zero, Quaternion.identity);
                criticalTargetText.GetComponent<BTText>().SetCriticalText(criticalStreak, mousePos, hitTarget);



            }

            //everything else counts as a miss, shot was hit but not a target
            else
            {
                // Any click without a headshot ends the streak, whether it missed, killed with a
                // body shot or hit an ally.
                criticalStreak = 0;
            }


        }


        //these functions are for table and and multipliers
        public void CalculateTotalAccuracy()
        {
            // With no shots the result is 0 instead of a division by zero.
            if (TotalShots <= 0 || (int)TotalShots == 0)
            {
                Accuracy = 0;

            }
            else
            {

                Accuracy = (TotalHits / TotalShots) * 100;
                // The percentage keeps two decimals: 7 hits in 9 shots gives 77.777…, which times
                // 100 rounds to 7778 and divides back to 77.78.
                Accuracy = (Mathf.RoundToInt(Accuracy * 100f) / 100f);
            }
        }

        public void CalculateRoundAccuracy()
        {
            if (RoundShots <= 0 || (int)RoundShots == 0)
            {
                RoundAccuracy = 0;
            }
            else
            {
                // Same rounding as the session accuracy, but over this round's counters only.
                RoundAccuracy = (RoundHits / RoundShots) * 100;
                RoundAccuracy = (Mathf.RoundToInt(RoundAccuracy * 100f) / 100f);

            }
        }

        public float GetCriticalMultiplier(int criticalStreak)
        {
            // Each streak step adds 10%, so a streak of 3 gives 1.3.
            return (1 + (0.1f * criticalStreak));
        }


        public void ShowLoseScreen()
        {
            // gameOver makes Update return at once, which freezes the HUD, the clock, shooting and
            // spawning.
            gameOver = true;
            HUDParent.SetActive(false);
            EndScreen.SetActive(true);
            NextButton.SetActive(false);
            DoneButton.SetActive(true);

            if (difficulty == Difficulty.Easy)
            {
                GameTitleHard.SetActive(false);
                GameTitleMedium.SetActive(false);
                GameTitleEasy.SetActive(true);
            }
            else if (difficulty == Difficulty.Medium)
            {
                GameTitleHard.SetActive(false);
                GameTitleEasy.SetActive(false);
                GameTitleMedium.SetActive(true);
            }
            else
            {
                GameTitleEasy.SetActive(false);
                GameTitleMedium.SetActive(false);
                GameTitleHard.SetActive(true);
            }

            WinLoseText.text = "You Lose!";

            WinLoseBackground.texture = LoseBackground.texture;
            LoseAudio.Play();
            ScoreTextEndScreen.text = string.Format("{0:n0}", stats.score);

            KillsText.text = string.Format("{0:n0}", TotalKills);
            LongestKillsStreakText.text = HighestKillStreak.ToString();

            CalculateTotalAccuracy();
            AccuracyEndScreenText.text = Accuracy.ToString() + "%";
            foreach (Text t in CreditText)
            {
                // Credits are the score divided by 180; for example, a score of 9000 shows 50 on
                // every credit text.
                t.text = (stats.score / 180).ToString();

            }
            foreach (GameObject go in RoundEnv)
            {
                go.SetActive(false);
            }

            //submit score
            AccountsManager.SubmitScore(stats.score, Tags.BlasterTraining, "BT");

        }

        public void ShowRoundCompleteScreen()
        {
            // RoundTimerClock calls this every frame while the round-complete panel is up, so the
            // texts follow the latest round totals.
            CalculateRoundAccuracy();

            roundScoreText.GetComponent<Text>().text = stats.roundScore.ToString();
            roundCriticalText.GetComponent<Text>().text = roundCriticals.ToString();
            roundAccuracyText.GetComponent<Text>().text = RoundAccuracy.ToString();

        }
        public void ShowWinScreen()
        {
            // Fills the end screen the same way as the lose screen, but shows NextButton instead
            // of DoneButton and uses the win background and audio.
            gameOver = true;
            HUDParent.SetActive(false);
            EndScreen.SetActive(true);
            DoneButton.SetActive(false);

            if (difficulty == Difficulty.Easy)
            {
                GameTitleHard.SetActive(false);
                GameTitleMedium.SetActive(false);
                GameTitleEasy.SetActive(true);
            }
            else if (difficulty == Difficulty.Medium)
            {
                GameTitleHard.SetActive(false);
                GameTitleEasy.SetActive(false);
                GameTitleMedium.SetActive(true);
            }
            else
            {
                GameTitleEasy.SetActive(false);
                GameTitleMedium.SetActive(false);
                GameTitleHard.SetActive(true);
            }

            NextButton.SetActive(true);
            WinLoseText.text = "You Win!";

            WinLoseBackground.texture = WinBackground.texture;
            WinAudio.Play();
            ScoreTextEndScreen.text = string.Format("{0:n0}", stats.score);

            KillsText.text = string.Format("{0:n0}", TotalKills);
            LongestKillsStreakText.text = HighestKillStreak.ToString();

            CalculateTotalAccuracy();
            AccuracyEndScreenText.text = Accuracy.ToString() + "%";

            foreach (Text t in CreditText)
            {
                t.text = (stats.score / 180).ToString();

            }
            foreach (GameObject go in RoundEnv)
            {
                go.SetActive(false);
            }

            //submit score
            AccountsManager.SubmitScore(stats.score, Tags.BlasterTraining, "BT");
        }

        public void ShowQuitScreen()
        {
            // Ends the session like the lose screen, with a quit message, and still submits the
            // score.
            gameOver = true;
            HUDParent.SetActive(false);
            EndScreen.SetActive(true);
            NextButton.SetActive(false);
            DoneButton.SetActive(true);

            if (difficulty == Difficulty.Easy)
            {
                GameTitleHard.SetActive(false);
                GameTitleMedium.SetActive(false);
                GameTitleEasy.SetActive(true);
            }
            else if (difficulty == Difficulty.Medium)
            {
                GameTitleHard.SetActive(false);
                GameTitleEasy.SetActive(false);
                GameTitleMedium.SetActive(true);
            }
            else
            {
                GameTitleEasy.SetActive(false);
                GameTitleMedium.SetActive(false);
                GameTitleHard.SetActive(true);
            }

            WinLoseText.text = "You Quit!";

            WinLoseBackground.texture = LoseBackground.texture;
            LoseAudio.Play();
            ScoreTextEndScreen.text = string.Format("{0:n0}", stats.score);

            KillsText.text = string.Format("{0:n0}", TotalKills);
            LongestKillsStreakText.text = HighestKillStreak.ToString();

            CalculateTotalAccuracy();
            AccuracyEndScreenText.text = Accuracy.ToString() + "%";

            foreach (Text t in CreditText)
            {
                t.text = (stats.score / 180).ToString();

            }

            //submit score
            AccountsManager.SubmitScore(stats.score, Tags.BlasterTraining, "BT");
        }

        

        private void SetMasksActive()
        {
            // Switches every mask and front mask back on. SetupNextRound calls this at the start
            // of each new round, after round has advanced.
            mask1.SetActive(true);
            maskFront1.SetActive(true);
            mask2.SetActive(true);
            maskFront2.SetActive(true);
            mask3.SetActive(true);
            mask4.SetActive(true);
            maskFront4.SetActive(true);
            mask5.SetActive(true);
        }



    }
}
