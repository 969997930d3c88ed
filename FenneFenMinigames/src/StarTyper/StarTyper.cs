/*
 * Runs a letter-typing shooter: letters fall toward the player ship, and pressing the matching key
 * locks onto that letter, slides the ship under it and fires. After a round's enemies are spawned
 * and cleared, a boss shows a word that must be typed letter by letter before it dives at the
 * player. Start loads the tuning for the chosen difficulty, and Update drives spawning, movement,
 * scoring and the win and loss screens while StartGame is true. A key match stores the target in
 * EnemyAwaitingDeath and TargetPosition, and later frames complete the hit once the ship's x
 * reaches the target. StartTime is reused as the timer for the round end, the loss delay and boss
 * laps, and NextRound, RestartGame and PlayGame resume play from the UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FenneFen.Shared;
using DarkRift;
using DarkRift.Client.Unity;
using FenneFen.Minigames.Shared;

namespace FenneFen.Minigames.StarTyper
{
    public class StarTyper : MonoBehaviour
    {
        KeyCode[] code = {
            KeyCode.A, KeyCode.B, KeyCode.C, KeyCode.D, KeyCode.E, KeyCode.F, KeyCode.G, KeyCode.H, KeyCode.I, KeyCode.J, KeyCode.K, KeyCode.L, KeyCode.M, KeyCode.N, KeyCode.O, KeyCode.P, KeyCode.Q, KeyCode.R, KeyCode.S, KeyCode.T, KeyCode.T, KeyCode.U, KeyCode.V, KeyCode.W, KeyCode.X, KeyCode.Y, KeyCode.Z
        };
        /// <summary> Difficulty Dictionaries, setup for alterable values </summary>
        public enum Difficulty { Easy, Medium, Hard };
        /// <summary>
        /// One row of difficulty tuning, edited in the inspector; ChangeDifficulty copies a row
        /// into the private fields, and RestartGame indexes the bank by the Difficulty enum value.
        /// </summary>
        [System.Serializable]
        public class DifficultyDict
        {
            public Difficulty difficultyTag;
            public int enemySpawnRate;
            public int enemiesInRound;
            public int lives;
            public int bossLives;
            public string[] words;
            public int bossLaps;
            public float enemySpeedMult;
        }
        public Difficulty difficulty;
        public DifficultyDict[] difficultyBank;

        /// <summary> Entity Gameobjects for wearing in inspector </summary>
        [Header("Entities")]
        public GameObject Player;
        /// <summary> Explosion prefab for player death </summary>
        public GameObject PlayerExplosion;
        public GameObject Enemy;
        public GameObject Boss;
        public GameObject[] BossMicroExplosions;
        public GameObject BossDeathExplosion;

        /// <summary> gameobejct for enemy's spawn and despawn positions
        /// 0 = left most, 1 = right most, 2 spawn, 3 despawn </summary>
        public GameObject[] ScreenEndPoints;

        /// <summary> Array of player lives </summary>
        public GameObject[] LifeIcons;
        public GameObject[] lifeIcons;
        public ScoreDisplay ScoreDisplay;

        /// <summary> Texts for displaying game scores </summary>
        [Header("Scores")]
        public Text Round;
        public Text Streak;
        public Text Multiplier;

        /// <summary> UI texts </summary>
        public GameObject NextRoundUI;
        public Text NextRoundScore;
        public Text NextroundStreak;
        public Text NextRoundRound;
        public Text NextRoundMutiplier;
        public GameObject BossRoundUI;
        public GameObject MutliplierPopup;
        public GameObject GameWonUI;
        public GameObject GameLostUI;
        public Text[] CreditsEarned;
        public Text FinalScore;
        public Text HighScore;
        public Text LHighScore;
        public Text LScore;
        private string[] Letters = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
        private string[] EasyWords = { "PLO", "JAWA", "FETT", "HUTT", "DURD", "BLY", "ZIRO", "GREE", "BANE", "YODA", "MACE", "CLONE", "KIT", "KIX", "REX", "DROID", "MAUL" };
        private string[] MediumWords = { "TAMBOR", "KENOBI", "FISTO", "RYLOTH", "SECURA", "ANAKIN", "PADME", "WINDU", "RODIA", "SATINE", "GUNRAY", "DOOKU", "HONDO", "AAYLA", "FIVES" };
        private string[] HardWords = { "VENTRESS", "SKYWALKER", "MUSTAFAR", "FELUCIA", "DAGOBAH", "GRIEVOUS", "YULAREN", "SAVAGE" };
        private string Word;
        private int IntScore;
        private int IntStreak;
        private int MaxStreak;
        private int IntMultiplier = 1;
        private float OldMultiplier = 1.0f;
        private int IntRound = 1;
        private float EnemySpawnRate;
        private int Lives;
        private int EnemiesInRound;
        private int BossLives;
        private string CurrentBossLetter;
        private string[] Words;
        private float SpawnedTime;
        private bool StartGame;
        private int EnemiesSpawned;
        /// <summary> Gameobject for tracking destined enemy for destruction </summary>
        private GameObject EnemyAwaitingDeath;
        /// <summary> Enemy lock on asset, for tracking enemy targeted </summary>
        private Vector3 TargetPosition;
        private Vector3 BossTargetPosition;
        private Animator PlayerAnim;
        private GameObject Lasers;
        private int RoundScore;
        private int BiggestMultiplier;
        private int BossLaps = 10;
        private bool BossRound;
        private int CurrentLap;
        private float StartTime;
        private float LapCompletedTime;
        public float PlayerSpeed = 60.0f;
        public float EnemySpeed = 30.0f;
        public float BossSpeed = 25.0f;
        /// <summary> Track current word as a char array for boss round </summary>
        private char[] chars;
        private int currentchar;
        private Animator BossAnim;
        private Vector3 BossPosition;
        private Vector3 PlayerPosition;

        // Start is called before the first frame update
        void Start()
        {
            // Both fields end up referring to the same array, so UpdateHearts can read lifeIcons.
            lifeIcons = LifeIcons;

            // This is set before the first frame so the round-end check in Update has a starting
            // time.
            StartTime = Time.fixedTime;
            ChangeDifficulty();
            SpawnedTime = Time.fixedTime;
            // Child 0 of the player is the ship model; its active flag is used throughout as the
            // "player alive" test.
            PlayerAnim = Player.transform.GetChild(0).GetComponent<Animator>();
            BossAnim = Boss.transform.GetChild(0).GetComponent<Animator>();
            PlayerPosition = Player.transform.position;
            BossPosition = Boss.transform.position;
        }

        // Update is called once per frame
        void Update()
        {
            // Outside the boss round, the boss is pinned to its starting position.
            if (BossRound == false && BossPosition != Boss.transform.position)
            {
                Boss.transform.position = BossPosition;
            }

            //Checks for Key Press
            string character = "";

            // The character stays empty when no listed key went down this frame. If several keys
            // went down, the last one in array order wins.
            foreach (KeyCode key in code)
            {
                if (Input.GetKeyDown(key))
                {
                    character = key.ToString();
                }
            }

            // BossLives only reaches zero once the boss is beaten. The 2-second wait counts from
            // the StartTime reset made when the boss dies, which leaves time for its explosion.
            if ((Time.fixedTime - StartTime >= 2) && BossLives <= 0)
            {
                // Beating the boss in round 3 ends the game with a win, and the activeSelf check
                // makes the win run once.
                if (IntRound == 3 && !GameWonUI.activeSelf)
                {
                    StartGame = false;
                    GameWonUI.SetActive(true);
                    foreach (Text element in CreditsEarned)
                    {
                        // Credits are the score divided by 250 with integer division; for example,
                        // 1240 points gives 4.
                        element.text = (IntScore / 250).ToString();
                    }
                    FinalScore.text = IntScore.ToString();
                    GameObject networkobject = GameObject.FindGameObjectWithTag("Network");
                    UnityClient client = networkobject.GetComponent<UnityClient>();
                    AccountsManager.SubmitScore(IntScore, Tags.StarTyper, "ST");
                }
                else if (IntRound < 3)
                {
                    // For rounds before 3, play pauses and the summary panel appears; NextRound
                    // resumes play.
                    StartGame = false;
                    NextRoundUI.SetActive(true);
                    NextroundStreak.text = MaxStreak.ToString();
                    NextRoundScore.text = RoundScore.ToString();
                    NextRoundRound.text = IntRound.ToString();
                    NextRoundMutiplier.text = BiggestMultiplier.ToString();
                }
            }

            if (StartGame)
            {

                //Update Score UI
                Round.text = IntRound.ToString();

                // The popup appears only when the multiplier rises; a drop just lowers the stored
                // value silently.
                if (OldMultiplier < IntMultiplier)
                {
                    MutliplierPopup.transform.GetChild(1).GetComponent<Text>().text = "MULTIPLIER: x" + IntMultiplier;
                    MutliplierPopup.SetActive(true);
                    OldMultiplier = IntMultiplier;
                }
                else if (OldMultiplier > IntMultiplier)
                {
                    OldMultiplier = IntMultiplier;
                }
                if (IntMultiplier > BiggestMultiplier)
                {
                    BiggestMultiplier = IntMultiplier;
                }
                // On the first frame with no lives left, the ship is hidden and StartTime
                // restarts, so the lost screen appears 3 seconds later.
                if (Lives <= 0 && Player.transform.GetChild(0).gameObject.activeSelf)
                {
                    Player.transform.GetChild(0).gameObject.SetActive(false);
                    StartTime = Time.fixedTime;
                }
                if (Lives <= 0 && !Player.transform.GetChild(0).gameObject.activeSelf && Time.fixedTime - StartTime >= 3)
                {
                    StartGame = false;
                    GameLostUI.SetActive(true);
                    LScore.text = IntScore.ToString();
                    // The high score key is the stored CurrentChar value followed by "STHS"; for
                    // example, character 1 uses "1STHS".
                    if (PlayerPrefs.GetInt(PlayerPrefs.GetInt("CurrentChar", 1) + "STHS", 0) < IntScore)
                    {
                        LHighScore.text = IntScore.ToString();
                        PlayerPrefs.SetInt(PlayerPrefs.GetInt("CurrentChar", 1) + "STHS", IntScore);
                    }
                    else
                    {
                        LHighScore.text = PlayerPrefs.GetInt(PlayerPrefs.GetInt("CurrentChar", 1) + "STHS", 0).ToString();
                    }
                }
                // The text is written before the multiplier is recalculated below, so it shows
                // last frame's value.
                Multiplier.text = IntMultiplier + "x";
                //Update Multiplier
                if (IntStreak < 10)
                {
                    IntMultiplier = 1;
                }
                else
                {
                    // The streak is divided by 10 with integer division, plus 1; for example, a
                    // streak of 25 gives x3 and a streak of 9 gives x1.
                    IntMultiplier = Mathf.FloorToInt(IntStreak / 10) + 1;
                }

                if (MaxStreak < IntStreak)
                {
                    MaxStreak = IntStreak;
                }

                if (Lasers != null)
                {
                    // The newest laser moves toward the target by a fraction of 40 times the frame
                    // time of the remaining gap each frame.
                    Lasers.transform.position = Vector3.Lerp(Lasers.transform.position, TargetPosition, 40.0f * Time.deltaTime);
                }

                if (EnemyAwaitingDeath != null)
                {
                    // While a target is locked, the ship eases sideways toward the target x and
                    // the tilt animation follows the direction.
                    Player.transform.position = Vector3.Lerp(Player.transform.position, TargetPosition, PlayerSpeed * Time.deltaTime);

                    if (TargetPosition.x > Player.transform.position.x)
                    {
                        PlayerAnim.SetTrigger("Right");
                    }
                    else if (TargetPosition.x < Player.transform.position.x)
                    {
                        PlayerAnim.SetTrigger("Left");
                    }
                    else
                    {
                        PlayerAnim.SetTrigger("Return");
                        PlayerAnim.ResetTrigger("Left");
                        PlayerAnim.ResetTrigger("Right");
                    }
                }
                else
                {
                    PlayerAnim.SetTrigger("Return");
                    PlayerAnim.ResetTrigger("Left");
                    PlayerAnim.ResetTrigger("Right");
                }

                //If Destroyed Tasks
                if (Mathf.FloorToInt(Player.transform.position.x) == Mathf.FloorToInt(TargetPosition.x) && EnemyAwaitingDeath != null)
                {
                    // Child 2 of the player serves as the laser template; a clone is made at the
                    // ship and kept in Lasers for the movement step above.
                    GameObject NewLaser = Instantiate(Player.transform.GetChild(2).gameObject, Player.transform.position, Quaternion.identity);
                    NewLaser.transform.SetParent(Player.transform);
                    NewLaser.transform.localScale = Player.transform.GetChild(2).transform.localScale;
                    NewLaser.SetActive(true);
                    Lasers = NewLaser;

                    IntStreak++;
                    Streak.text = IntStreak.ToString();
                    // Each hit is worth 20 times the multiplier; for example, x3 adds 60 to both
                    // the total and the round score.
                    IntScore += 20 * IntMultiplier;
                    RoundScore += 20 * IntMultiplier;
                    ScoreDisplay.UpdateScore(IntScore);

                    if (!BossRound)
                    {
                        TargetPosition = EnemyAwaitingDeath.transform.position;
                        // Child 1 is shown and child 0 is hidden. Hiding child 0 makes the enemy
                        // loop below skip this enemy from now on.
                        EnemyAwaitingDeath.transform.GetChild(1).gameObject.SetActive(true);
                        EnemyAwaitingDeath.transform.GetChild(0).gameObject.SetActive(false);
                        EnemyAwaitingDeath.GetComponent<DelayedDisable>().enabled = true;
                        EnemyAwaitingDeath = null;
                    }
                    else
                    {
                        if (currentchar < chars.Length)
                        {
                            //Get Last Letter and convert it to green
                            int LetterIndex = Boss.transform.GetChild(0).GetChild(0).GetComponent<Text>().text.LastIndexOf(">") + 1;
                            string LastChar = Boss.transform.GetChild(0).GetChild(0).GetComponent<Text>().text[LetterIndex].ToString();
                            Boss.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = Boss.transform.GetChild(0).GetChild(0).GetComponent<Text>().text.Remove(LetterIndex, 1).Insert(LetterIndex, "<color=#00CE03FF>" + LastChar + "</color>");
                            currentchar++;

                            // One of the boss's child-2 explosion templates is picked at random,
                            // cloned in place and activated.
                            int BossExplosionIndex = Random.Range(0, Boss.transform.GetChild(2).childCount);
                            Transform BossExplosion = Instantiate(Boss.transform.GetChild(2).GetChild(BossExplosionIndex).transform, Boss.transform.GetChild(2).GetChild(BossExplosionIndex).transform.position, Quaternion.identity);
                            BossExplosion.SetParent(Boss.transform.GetChild(2));
                            BossExplosion.localScale = Boss.transform.GetChild(2).GetChild(BossExplosionIndex).transform.localScale;
                            BossExplosion.transform.localPosition = Boss.transform.GetChild(2).GetChild(BossExplosionIndex).transform.localPosition;
                            BossExplosion.gameObject.SetActive(true);
                        }

                        // Finishing every letter of the word costs the boss one life; the block
                        // further down then loads a new word.
                        if (currentchar == chars.Length)
                        {
                            BossLives--;
                        }



                        if (BossLives <= 0)
                        {
                            // The boss's child 1 is shown in place of its model, and StartTime
                            // restarts the 2-second delay before the round end is checked.
                            Boss.transform.GetChild(1).gameObject.SetActive(true);
                            Boss.transform.GetChild(0).gameObject.SetActive(false);
                            StartTime = Time.fixedTime;
                        }
                        TargetPosition = Boss.transform.position;


                        Debug.Log(currentchar);
                        EnemyAwaitingDeath = null;
                    }
                }

                //Spawn Enemy
                if (((Time.fixedTime - SpawnedTime) >= EnemySpawnRate) && (Lives > 0) && EnemiesSpawned < EnemiesInRound)
                {
                    // The enemy gets a random x between the left and right end points, while y and
                    // z come from the template.
                    GameObject enemy = Instantiate(Enemy, new Vector3(Random.Range(ScreenEndPoints[0].transform.position.x, ScreenEndPoints[1].transform.position.x), Enemy.transform.position.y, Enemy.transform.position.z), Quaternion.identity);
                    enemy.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = Letters[Random.Range(0, Letters.Length)];
                    enemy.transform.SetParent(Enemy.transform.parent);
                    enemy.transform.localScale = Enemy.transform.localScale;

                    SpawnedTime = Time.fixedTime;

                    EnemiesSpawned++;
                }
                else
                {
                    // Once the quota is spawned and the enemies' parent has no more than two
                    // children, the boss round begins. The Enemy template and the Boss are the
                    // children that the move loop below skips.
                    if (EnemiesSpawned == EnemiesInRound && Enemy.transform.parent.childCount <= 2 && BossRound == false)
                    {
                        BossRound = true;
                        BossRoundUI.SetActive(true);
                        // The boss word is drawn from the word list of the selected difficulty.
                        Word = Words[Random.Range(0, Words.Length)];
                        chars = Word.ToCharArray();
                        Boss.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = Word;
                        BossTargetPosition = ScreenEndPoints[Random.Range(0, 1)].transform.position;
                    }
                    if (BossRound == true)
                    {
                        // Tilt triggers fire only once the boss has dropped to within 10 units
                        // above the left end point's height.
                        if (BossTargetPosition.x > Boss.transform.position.x && Boss.transform.position.y - ScreenEndPoints[0].transform.position.y < 10.0f)
                        {
                            BossAnim.SetTrigger("Right");
                        }
                        else if (BossTargetPosition.x < Boss.transform.position.x && Boss.transform.position.y - ScreenEndPoints[0].transform.position.y < 10.0f)
                        {
                            BossAnim.SetTrigger("Left");
                        }
                        else
                        {
                            BossAnim.SetTrigger("Return");
                            BossAnim.ResetTrigger("Left");
                            BossAnim.ResetTrigger("Right");
                        }

                        // Once a word is finished and the boss is still alive, a fresh word
                        // replaces it and typing starts again from its first letter.
                        if (currentchar == chars.Length && BossLives > 0)
                        {
                            Word = Words[Random.Range(0, Words.Length)];
                            chars = Word.ToCharArray();
                            Boss.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = Word;
                            currentchar = 0;
                        }

                        //If outside of start point, return to start point first
                        if (Boss.transform.position.y - ScreenEndPoints[0].transform.position.y >= 10.0f)
                        {
                            Boss.transform.position = new Vector3(Boss.transform.position.x, Boss.transform.position.y - (BossSpeed * Time.deltaTime), Boss.transform.position.z);
                        }
                        else if (BossLaps >= CurrentLap)
                        {
                            if (Boss.transform.position.x > BossTargetPosition.x)
                            {
                                Boss.transform.position = new Vector3(Boss.transform.position.x - (BossSpeed * Time.deltaTime), Boss.transform.position.y, Boss.transform.position.z);
                            }
                            else
                            {
                                Boss.transform.position = new Vector3(Boss.transform.position.x + (BossSpeed * Time.deltaTime), Boss.transform.position.y, Boss.transform.position.z);
                            }

                            // The boss patrols between the left and right ends and turns to the
                            // opposite end within 10 units. Every 2 seconds a lap is counted (once
                            // per loop pass) while the player has lives, so the loss delay's
                            // StartTime is left alone.
                            for (int i = 0; i < 2; i++)
                            {
                                if (Vector3.Distance(Boss.transform.position, ScreenEndPoints[i].transform.position) <= 10.0f)
                                {
                                    BossTargetPosition = ScreenEndPoints[1 - i].transform.position;
                                }
                                //Check if a lap has been crossed
                                if (Time.fixedTime - StartTime >= 2 && Lives > 0)
                                {
                                    StartTime = Time.fixedTime;
                                    CurrentLap++;
                                }
                            }

                            // Only the boss word's next letter locks on. The ship's target is the
                            // boss's current x at the ship's own height.
                            if (currentchar < chars.Length && chars[currentchar].ToString() == character && EnemyAwaitingDeath == null)
                            {
                                TargetPosition = new Vector3(Boss.transform.position.x, Player.transform.position.y, Player.transform.position.z);
                                EnemyAwaitingDeath = Boss;
                            }
                            else if (EnemyAwaitingDeath == null && character != "" && BossLives > 0)
                            {
                                Lives--;
                                UpdateHearts(Lives);
                                IntStreak = 0;
                                Streak.text = IntStreak.ToString();
                                GameObject Exp = Instantiate(PlayerExplosion, Player.transform.GetChild(0).transform.position, Quaternion.identity);
                                Exp.transform.SetParent(Player.transform);
                                Exp.SetActive(true);
                            }
                        }
                        else
                        {
                            // When the laps run out, the boss heads to the midpoint between the
                            // two end points. Within 10 units of it, the boss drops at four times
                            // BossSpeed.
                            BossTargetPosition = new Vector3((ScreenEndPoints[0].transform.position.x + ScreenEndPoints[1].transform.position.x) / 2, Boss.transform.position.y, Boss.transform.position.z);

                            if (Mathf.Abs(Boss.transform.position.x - BossTargetPosition.x) <= 10.0f)
                            {
                                Boss.transform.position = new Vector3(Boss.transform.position.x, Boss.transform.position.y - (BossSpeed * Time.deltaTime) * 4, Boss.transform.position.z);
                                if (Boss.transform.position.y <= Player.transform.position.y && Player.transform.GetChild(0).gameObject.activeSelf)
                                {
                                    // Reaching the ship's height while the ship is shown empties
                                    // all lives, and the loss sequence above then takes over.
                                    Lives = 0;
                                    UpdateHearts(Lives);
                                    IntStreak = 0;
                                    Streak.text = IntStreak.ToString();
                                    GameObject Exp = Instantiate(PlayerExplosion, Player.transform.GetChild(0).transform.position, Quaternion.identity);
                                    Exp.transform.SetParent(Player.transform);
                                    Exp.SetActive(true);
                                }
                            }
                            else if (BossTargetPosition.x > Boss.transform.position.x)
                            {
                                Boss.transform.position = new Vector3(Boss.transform.position.x + (BossSpeed * Time.deltaTime), Boss.transform.position.y, Boss.transform.position.z);
                            }
                            else
                            {
                                Boss.transform.position = new Vector3(Boss.transform.position.x - (BossSpeed * Time.deltaTime), Boss.transform.position.y, Boss.transform.position.z);
                            }
                        }
                    }
                }
                //Move existing enemies
                for (int i = 0; i < Enemy.transform.parent.transform.childCount; i++)
                {
                    GameObject CurrentEnemy = Enemy.transform.parent.transform.GetChild(i).gameObject;
                    if (CurrentEnemy != Enemy && CurrentEnemy != Boss && CurrentEnemy.transform.GetChild(0).gameObject.activeSelf)
                    {
                        //If the enemy has not been destroyed yet, move them down
                        if (CurrentEnemy.transform.GetChild(0).gameObject.activeSelf)
                        {
                            CurrentEnemy.transform.position = new Vector3(CurrentEnemy.transform.position.x, CurrentEnemy.transform.position.y - (EnemySpeed * Time.deltaTime), CurrentEnemy.transform.position.z);
                        }

                        //Check if key pressed corresponds to this enemy
                        if (CurrentEnemy.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text == character && EnemyAwaitingDeath == null)
                        {
                            TargetPosition = new Vector3(CurrentEnemy.transform.position.x, Player.transform.position.y, Player.transform.position.z);
                            EnemyAwaitingDeath = CurrentEnemy;
                        }
                        else if (EnemyAwaitingDeath == null && i == Enemy.transform.parent.transform.childCount - 1 && character != "" && Lives != 0)
                        {
                            Lives--;
                            IntStreak = 0;
                            Streak.text = IntStreak.ToString();
                            GameObject Exp = Instantiate(PlayerExplosion, Player.transform.GetChild(0).transform.position, Quaternion.identity);
                            Exp.transform.SetParent(Player.transform);
                            Exp.SetActive(true);
                        }

                        //If not destroyed in time, collide with player and destroy both
                        if (CurrentEnemy.transform.position.y <= Player.transform.GetChild(0).transform.position.y && Player.transform.GetChild(0).gameObject.activeSelf)
                        {
                            GameObject Exp = Instantiate(PlayerExplosion, Player.transform.GetChild(0).transform.position, Quaternion.identity);
                            Exp.transform.SetParent(Player.transform);
                            Exp.SetActive(true);
                            Lives--;

                            Destroy(CurrentEnemy);
                        }
                        UpdateHearts(Lives);
                    }
                }
            }
        }

        /// <summary>
        /// This advances to the next round and resets the per-round counters. Score, streak and
        /// lives carry over. Boss lives come from the fixed values 10, 7 or 5 for the difficulty,
        /// not from the difficulty bank.
        /// </summary>
        public void NextRound()
        {
            IntRound++;
            EnemiesSpawned = 0;
            BossRound = false;
            currentchar = 0;
            CurrentLap = 0;
            RoundScore = 0;
            Boss.transform.position = BossPosition;
            Boss.transform.GetChild(0).gameObject.SetActive(true);
            if (difficulty == Difficulty.Hard)
            {
                BossLives = 10;
            }
            else if (difficulty == Difficulty.Medium)
            {
                BossLives = 7;
            }
            else
            {
                BossLives = 5;
            }
            NextRoundUI.SetActive(false);
            StartGame = true;
        }

        /// <summary>
        /// The "door" player preference indexes difficultyBank, and the chosen row's values are
        /// copied into the game state. This runs from Start.
        /// </summary>
        void ChangeDifficulty()
        {
            DifficultyDict selectedDifficulty;

            // try match to door value (req inline script on door)
            try
            {
                // A door value outside the bank throws, and the catch then uses index 2.
                selectedDifficulty = difficultyBank[PlayerPrefs.GetInt("door", 0)];
            }
            //if can't find difficulty from door, choose last element
            catch
            {
                Debug.Log("error in difficulty calling, probably outside array");
                selectedDifficulty = difficultyBank[2];
            }

            //set values based on selected difficulty value
            EnemySpawnRate = selectedDifficulty.enemySpawnRate;
            EnemiesInRound = selectedDifficulty.enemiesInRound;
            Lives = selectedDifficulty.lives;
            BossLives = selectedDifficulty.bossLives;
            Words = selectedDifficulty.words;
            // The speed is multiplied rather than replaced, so each call compounds the multiplier
            // on the current EnemySpeed.
            EnemySpeed *= selectedDifficulty.enemySpeedMult;
            BossLaps = selectedDifficulty.bossLaps;
            difficulty = selectedDifficulty.difficultyTag;

            UpdateHearts(Lives);
        }
        /// <summary> Restarts Game without quiting application </summary>
        public void RestartGame()
        {
            EnemiesSpawned = 0;
            BossRound = false;
            currentchar = 0;
            CurrentLap = 0;
            RoundScore = 0;
            Boss.transform.position = BossPosition;
            Player.transform.position = PlayerPosition;
            Boss.transform.GetChild(0).gameObject.SetActive(true);
            Player.transform.GetChild(0).gameObject.SetActive(true);
            ScoreDisplay.resetDigits();
            Round.text = "1";
            Multiplier.text = "1x";
            Streak.text = "0";
            IntScore = 0;
            IntMultiplier = 1;
            IntRound = 1;
            IntStreak = 0;
            MaxStreak = 0;
            BiggestMultiplier = 0;
            OldMultiplier = 1.0f;
            StartTime = Time.fixedTime;
            SpawnedTime = Time.fixedTime;
            // Casting the enum to an index assumes the bank's rows follow the Easy, Medium, Hard
            // order.
            BossLives = difficultyBank[(int)difficulty].bossLives;
            Lives = difficultyBank[(int)difficulty].lives;
            UpdateHearts(Lives);
            GameLostUI.SetActive(false);
            NextRoundUI.SetActive(false);
            GameWonUI.SetActive(false);

            //reset enemies to default (no enemies)
            for (int i = 0; i < Enemy.transform.parent.childCount; i++)
            {
                if (Enemy.transform.parent.GetChild(i).gameObject != Enemy && Enemy.transform.parent.GetChild(i).gameObject != Boss)
                {
                    Destroy(Enemy.transform.parent.GetChild(i).gameObject);
                }
            }
        }

        public void PlayGame()
        {
            StartGame = true;
        }

        /// <summary>
        /// The lost screen is shown and the high score updated as in Update. The final score is
        /// also sent as an integer in a reliable DarkRift message tagged Tags.StarTyper through the
        /// UnityClient on the object tagged "Network".
        /// </summary>
        public void ShowEndScreen()
        {
            StartGame = false;
            GameLostUI.SetActive(true);
            LScore.text = IntScore.ToString();
            if (PlayerPrefs.GetInt(PlayerPrefs.GetInt("CurrentChar", 1) + "STHS", 0) < IntScore)
            {
                LHighScore.text = IntScore.ToString();
                PlayerPrefs.SetInt(PlayerPrefs.GetInt("CurrentChar", 1) + "STHS", IntScore);
            }
            else
            {
                LHighScore.text = PlayerPrefs.GetInt(PlayerPrefs.GetInt("CurrentChar", 1) + "STHS", 0).ToString();
            }
            foreach (Text element in CreditsEarned)
            {
                element.text = (IntScore / 250).ToString();
            }
            FinalScore.text = IntScore.ToString();
            GameObject networkobject = GameObject.FindGameObjectWithTag("Network");
            UnityClient client = networkobject.GetComponent<UnityClient>();
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(IntScore);

                using (Message data = Message.Create(Tags.StarTyper, writer))
                {
                    client.SendMessage(data, SendMode.Reliable);
                }
            }
        }

        /// <summary>
        /// Icon i is shown only when i is below livesLeft; for example, 2 lives shows icons 0 and 1
        /// and hides the rest, and zero or fewer hides all.
        /// </summary>
        public void UpdateHearts(int livesLeft)
        {
            for (int i = 0; i < lifeIcons.Length; i++)
                lifeIcons[i].SetActive(i < livesLeft);
        }
    }
}
