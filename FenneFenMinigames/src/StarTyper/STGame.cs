/*
 * Runs one Star Typer session. Start reads the difficulty from PlayerPrefs, then loads its data
 * and star field and builds a table of key states. After that, each unpaused frame turns new key
 * presses into matches against the live enemies' key sequences. A kill adds hits, score and a
 * multiplier that climbs every ten hits, while a miss resets the streak and multiplier and costs a
 * life. Finishing a bonus round pauses play and shows an end-stage screen whose hide callback
 * starts the next stage, and curStage raises spawn rate and enemy speed for every stage after the
 * first.
 */
using System.Collections.Generic;
using FenneFen.Minigames.Shared;
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.StarTyper
{
    public class STGame : MonoBehaviour
    {
        #region Singleton Values

        /// <summary>
        /// Set by the first instance in Start, and cleared in OnDestroy only while it still points
        /// at this object.
        /// </summary>
        public static STGame Instance { get; private set; }

        #endregion

        #region UI & Components

        [Header("UI References")]
        public Text tfHits;
        public Text tfMultiplier;
        public Text tfRound;
        public ScoreDisplay display;
        public RectTransform spawnParent;
        public GameObject mainUI;

        [Header("Star Fields")]
        [Tooltip("Star Field GameObject for easy")]
        public GameObject starFieldEasy;
        [Tooltip("Star Field GameObject for medium")]
        public GameObject starFieldMedium;
        [Tooltip("Star Field GameObject for hard")]
        public GameObject starFieldHard;

        [Header("Prefabs")]
        public GameObject explosion2;

        [Header("Player")]
        public STPlayerShip player;
        #endregion

        #region Instance Values

        public bool isGameOver { get; private set; }
        public STGameData diffData { get; private set; }
        /// <summary>
        /// Starts true so Update ignores input until startGame runs after setup.
        /// </summary>
        public bool paused { get; private set; } = true;

        private int highestStreak = 0;
        private int highestMultiplier = 0;
        private int curStage = 0;
        private int stageScore = 0;
        private int score = 0;


        private int scoreMultiplier = 1;

        private int hits = 0;

        /// <summary>
        /// Holds each key's pressed state from the previous frame, so Update can spot the frame a
        /// key goes down; setDifficulty fills it once.
        /// </summary>
        private Dictionary<KeyCode, bool> keyState = new Dictionary<KeyCode, bool>();
        private List<KeyCode> allKeys;
        #endregion

        #region Audio Resources

        [Header("Audio")]
        public AudioSource shipLoop;
        public AudioSource bossLoop;
        public AudioSource bonusRound;

        public RandomAudioPicker bonusLetterExplode;
        public AudioSource multiplier;
        public RandomAudioPicker laser;
        public RandomAudioPicker explode;
        public RandomAudioPicker bonusEntry;
        public RandomAudioPicker bonusComplete;

        [Header("Music")]
        public STDifficultySelectedAudio music;
        public STDifficultySelectedAudio bossMusic;
        public STDifficultySelectedAudio winStinger;

        #endregion

        #region TEMP SYSTEMS
        [Header("TMEP SYSTEMS")]
        public EndStageScreen stageScreen;
        public MinigamePowerupNotification notif;
        public TEMPSTEndScreen endScreen;

        #endregion

        void Start()
        {
            // A second instance returns here before any setup, so its paused flag stays true and
            // its Update never touches the empty key table.
            if (Instance)
            {
                Debug.LogError("There already existance an instance of STGame!!!! There should only be one!");
                return;
            }
            Instance = this;

            // The stored int is cast to the enum, so 0 (also the default) is Easy, 1 Medium and 2
            // Hard; any other value reaches the default case below.
            EnumSTDifficulty diff = (EnumSTDifficulty)PlayerPrefs.GetInt("door", 0);
            setDifficulty(diff);

            initialStartGame();
        }

        void setDifficulty(EnumSTDifficulty difficulty)
        {
            switch (difficulty)
            {
                case EnumSTDifficulty.Easy:
                    diffData = STGameData.getEasy();
                    starFieldEasy.SetActive(true);
                    break;
                case EnumSTDifficulty.Medium:
                    diffData = STGameData.getMedium();
                    starFieldMedium.SetActive(true);
                    break;
                case EnumSTDifficulty.Hard:
                    diffData = STGameData.getHard();
                    starFieldHard.SetActive(true);
                    break;
                default:
                    Debug.LogError("StarTyper loaded into game with invalid door.");
                    // Out-of-range values are logged, then loaded exactly as Easy, star field
                    // included.
                    goto case EnumSTDifficulty.Easy;
            }

            allKeys = STGameData.allKeys();
            foreach (KeyCode key in allKeys)
            {
                // Dictionary.Add throws if a key appears twice, so this loop must run only once
                // per object and allKeys must not repeat keys.
                keyState.Add(key, false);
            }
        }

        void initialStartGame()
        {
            tfRound.text = "1";
            // getBoosterValue returns 0 for every booster, so lives come from PlayerLives and
            // EnemySpeed is left as it is; this change to EnemySpeed is applied once per session.
            player.setLives(diffData.PlayerLives + getBoosterValue(EnumSTBooster.ExtraLife));
            diffData.EnemySpeed += getBoosterValue(EnumSTBooster.SlowEnemies);
            music.playAudio(diffData.Difficulty);
            startGame();
        }

        /// <summary>
        /// Resets only per-stage stats; the running score and curStage carry over, so the round
        /// label reads curStage + 1.
        /// </summary>
        void startGame()
        {
            shipLoop.Play();

            highestStreak = 0;
            highestMultiplier = 0;
            stageScore = 0;
            scoreMultiplier = 1;
            hits = 0;
            tfHits.text = "0";
            tfMultiplier.text = "1x";
            tfRound.text = (curStage + 1).ToString();
            paused = false;
        }

        // Update is called once per frame
        void Update()
        {
            if (!paused && !isGameOver)
            {
                foreach (KeyCode key in allKeys)
                {
                    // Compares with last frame's state so onKeyDown fires only on the frame a key
                    // goes down; holding a key never repeats it.
                    var oldState = keyState[key];
                    keyState[key] = Input.GetKey(key);

                    // On Key Down
                    if (keyState[key] != oldState && keyState[key])
                    {
                        onKeyDown(key);
                    }
                }
            }
        }

        void onKeyDown(KeyCode code)
        {
            var enemies = STEnemySpawner.Instance.enemies;

            // With no enemies on screen, any press counts as a miss and is not stored.
            if (enemies.Count == 0)
            {
                onMissed();
                return;
            }

            bool matchfound = false;
            // The key is stored before matching, so the joined text below is everything typed
            // toward the current target.
            player.savedKeys.Enqueue(code);

            foreach (STEnemyShip enemy in enemies)
            {
                // Dead enemies are skipped and can neither match nor keep the typed text alive.
                if (!enemy.Alive) continue;

                string typedKeys = string.Join("", player.savedKeys);

                // check Code
                if (enemy.isFullMatch(typedKeys))
                {
                    matchfound = true;
                    player.targetEnemey(enemy);
                    break;
                }
                else if (enemy.isPartialMatch(typedKeys))
                {
                    matchfound = true;
                }
            }

            // Player mashing keys
            if (!matchfound)
            {
                player.savedKeys.Clear();
                onMissed();
            }
        }

        public void notifyText()
        {
            notif.showNotification($"Multiplier: x{scoreMultiplier}", 3f);
        }
        public void onEnemyDestroyed(int keyLength)
        {
            hits++;
            tfHits.text = hits.ToString();

            // Points are per letter, scaled by length and multiplier: 10 per letter at 2x on a
            // 3-key enemy gives 60.
            addScore(diffData.ScorePerLetter * scoreMultiplier * keyLength);

            // Checked after scoring, so the tenth kill still scores at 1x and then raises it to
            // 2x; the twentieth makes 3x, the thirtieth 4x.
            if (hits == scoreMultiplier * 10)
            {
                scoreMultiplier++;
                tfMultiplier.text = scoreMultiplier.ToString() + "x";
                notifyText();
                multiplier.Play();
            }

            highestStreak = System.Math.Max(hits, highestStreak);
            highestMultiplier = System.Math.Max(scoreMultiplier, highestMultiplier);
        }
        /// <summary>
        /// The parameter hides the field of the same name, hence this.score; both the running total
        /// and the stage total grow.
        /// </summary>
        void addScore(int score)
        {
            this.score += score;
            stageScore += score;
            display.UpdateScore(this.score);
        }

        /// <summary>
        /// A finished bonus round is what ends a stage: play pauses, boss audio stops and the
        /// summary opens.
        /// </summary>
        public void onBonusRoundComplete()
        {
            pause();
            bossLoop.Stop();
            bossMusic.stopAudio(this.diffData.Difficulty);
            showEndStageScreen();
        }

        public void onBonusWordDestroyed()
        {
            // Bonus words score a flat amount times the multiplier, not per letter.
            addScore(diffData.ScorePerWord * scoreMultiplier);
        }
        /// <summary>
        /// A miss empties the streak and drops the multiplier to 1, but the best streak and
        /// multiplier recorded for the stage stay.
        /// </summary>
        public void onMissed()
        {
            hits = 0;
            tfHits.text = hits.ToString();
            player.loseLife();
            scoreMultiplier = 1;
            tfMultiplier.text = scoreMultiplier.ToString() + "x";
        }

        void showEndStageScreen()
        {
            winStinger.playAudio(diffData.Difficulty);
            EndStageScreenFieldInputList list = new EndStageScreenFieldInputList();
            // The round shown is read before curStage is raised below, so stage 0 shows as round
            // 1.
            list.addField("ROUND", curStage + 1);
            list.addField("Stage Score:", stageScore);
            list.addField("Biggest Multiplier:", highestMultiplier);
            list.addField("Highest Streak:", highestStreak);
            // The screen gets two callbacks: going on to the next stage, or gameOver.
            stageScreen.Show(list, onHideEndStageScreen, gameOver);
            // Raising curStage here makes the next stage's spawn decrement and ship speed larger.
            curStage++;
        }

        void onHideEndStageScreen()
        {
            music.playAudio(diffData.Difficulty);
            resume();
            // startGame clears the stage stats and unpauses again, so stats shown on the closed
            // screen are lost here.
            startGame();
        }

        public void gameOver()
        {
            // Set first so Update stops reading keys before the spawner and audio are shut down.
            isGameOver = true;
            STEnemySpawner.Instance.onGameOver();
            shipLoop.Stop();
            music.stopAudio(diffData.Difficulty);
            bossMusic.stopAudio(diffData.Difficulty);
            bossLoop.Stop();
            pause();
            onPlayerExit();
        }

        void onPlayerExit()
        {
            bool playerWin = false;
            {
                // A win once at least one end-stage screen has been shown, unless every life is lost.
                if (curStage > 0 && player.lives > 0) playerWin = true;
            }

            // Credits come only from the final score and the difficulty's enum name.
            int creds = StarTyperCredits(diffData.Difficulty.ToString(), score);
            endScreen.showEndScreen(playerWin, creds, score, diffData.Difficulty);
            // The board key is "ST" plus the difficulty name, such as "STEasy".
            AccountsManager.SubmitScore(score, Tags.StarTyper, "ST" + diffData.Difficulty.ToString());
            mainUI.SetActive(false);
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public float getSpwawnDecrement()
        {
            // Grows linearly with stage: stage 0 gives 0, and 50 per stage at stage 3 gives 150.
            return diffData.SpawnFreqDecrementPerStageMS * curStage;
        }
        public float getShipSpeed()
        {
            // Base speed plus a per-stage step: base 2 with step 0.5 at stage 4 gives 4.
            return diffData.EnemySpeed + diffData.EnemySpeedIncrementPerStage * curStage;
        }

        #region Spawners 

        public void spawnExplosion2(Vector3 position, float scale = 1f)
        {
            GameObject explosion = GameObject.Instantiate(explosion2, spawnParent);
            explosion.transform.localPosition = position;
            var localScale = explosion.transform.localScale;
            // Only x and y take the scale; z keeps the prefab's value.
            localScale.x = localScale.y = scale;
            explosion.transform.localScale = localScale;
        }

        #endregion 

        void pause()
        {
            paused = true;
        }
        void resume()
        {
            paused = false;
        }

        #region boosters 
        public enum EnumSTBooster
        {
            SlowEnemies,
            ExtraLife,
            ExtendedBoss,
        }

        /// <summary>
        /// Returns 0 for every booster type, so no booster has any effect.
        /// </summary>
        public static int getBoosterValue(EnumSTBooster type)
        {
            return 0;
        }

        #endregion

        public static int StarTyperCredits(string difficulty, int score)
        {
            // All three names use the same factor; any other name earns 0 credits.
            switch (difficulty)
            {
                case "Easy":
                    return xLogXFunction(0.0025, score);
                case "Medium":
                    return xLogXFunction(0.0025, score);
                case "Hard":
                    return xLogXFunction(0.0025, score);
                default:
                    break;
            }
            return 0;
        }

        private static int xLogXFunction(double factor, int x)
        {
            // Zero or negative scores give 0 and never reach Log, which would be negative infinity
            // at 0.
            if (x <= 0) return 0;
            // Rounds up ln(x) · factor · x: a score of 1000 gives 6.908 · 0.0025 · 1000 ≈ 17.27,
            // so 18 credits.
            return (int)System.Math.Ceiling(System.Math.Log(x) * factor * x);
        }

        #region difficulty
        /// <summary>
        /// Member order matters, since Start casts the stored PlayerPrefs int straight into this
        /// enum.
        /// </summary>
        public enum EnumSTDifficulty
        {
            Easy,
            Medium,
            Hard,
        }

        #endregion
    }

}
