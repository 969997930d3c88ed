using FenneFen.Minigames.Shared;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace FenneFen.Minigames.MineBuster
{
    /// <summary>
    /// Runs rounds, lives, score and the end of round logic for the whole game.
    /// </summary>
    public class MB_MineBuster : MonoBehaviour
    {
        // keeps track of the current round
        public int currentRound = 0;
        private int totalRounds = 15;

        // Object types declarations
        public static int MINE = 0;
        public static int ASTEROID = 1;
        public static int VULTURE = 2;

        // various displays relating to the player's game stats
        public int lives = 6;
        public ScoreDisplay scoreDisplay;
        public TextMeshPro roundText;
        public TextMeshPro totalMinesText;
        public TextMeshPro goalText;
        public GameObject roundEndScreen;
        public GameObject tryAgainText;
        public GameObject[] livesSprites;
        public GameObject[] livesAnimator;
        
        public AudioSource audioSource;
        public AudioSource winSting;
        public AudioClip loseSting;

        public SpriteRenderer spaceBackground;

        // keeps track of player info if game is finished
        public MB_EndScreen endScreen;

        // denotes the difficulty, the score and the goal needed to win the round
        public int difficulty;
        public int score;
        private int goalNeededToWinRound;

        // denotes whether the player has clicked or not
        public bool hasClicked;
        private bool isResetActive;

        // denotes the time of the last click
        public float clickTime;

        // scale of each type of mine
        public float[] greenMineRadius = new float[3] { 1, 0.8f, 0.6f };
        public float[] blueMineRadius = new float[3] { 1.5f, 1.2f, 1.0f };
        public float[] redMineRadius = new float[3] { 2, 1.6f, 1.4f };

        // Used to ensure that the round is not automatically restarted
        // if the player has won the round.
        public bool roundIsOver;
        public bool isGameWon;

        // keeps track of how many mines the player has destroyed
        public int destroyedGreenMines;
        public int destroyedBlueMines;
        public int destroyedRedMines;
        public int destroyedMines;
        public int destroyedAsteroids;
        public int destroyedVultureDroids;

        // global sound bites
        public AudioClip[] mineSounds;
        public AudioClip[] asteroidSounds;
        public AudioClip[] difficultyMusic;

        // planet array
        public GameObject[] planets;

        // background array
        public Sprite[] backgrounds;

        // background array to light up when player wins
        public SpriteRenderer[] lightupBackground;

        // keeps track of round info like who spawns and where and how often
        private MB_RoundInfo roundInfo;

        // stores the currently active mineArray
        private GameObject[] minesArray;

        // stores the current planet spawn position
        private int currentPlanetPosition;
        private int currentBackgroundPosition;

        // Use this for initialization
        void Start()
        {
            // Any stored value above 2 is clamped to hard, because later code indexes three-entry
            // arrays by difficulty.
            difficulty = PlayerPrefs.GetInt("door", 0);
            if (difficulty > 2)
                difficulty = 2;
            roundInfo = GetComponent<MB_RoundInfo>();
            audioSource.clip = difficultyMusic[difficulty];
            audioSource.Play();
            SetLives(6);
            GenerateNewRound();
            // Cleared after the round is built, so the round cannot end before the first blast
            // finishes.
            MB_StartingExplosion.explosionFinished = false;
        }

        // checks every frame to see if the round should be ended or not
        void Update()
        {
            // The round ends only after a click; roundIsOver keeps this from firing again every
            // frame.
            if (hasClicked && AreAllMinesInactive() && !roundIsOver)
            {
                EndRound();
            }
        }

        private void EndRound()
        {
            roundIsOver = true;
            MB_StartingExplosion.explosionFinished = false;
            // Round 15 or later with the goal met shows the final end screen rather than the
            // round-end panel.
            if (destroyedMines >= goalNeededToWinRound && currentRound < totalRounds)
            {
                audioSource.Stop();
                winSting.Play();
                roundEndScreen.GetComponent<RoundEnd>().EnableRoundEnd(
                    destroyedMines.ToString(), destroyedAsteroids.ToString(),
                    destroyedVultureDroids.ToString(), "0");
            }
            else if (destroyedMines >= goalNeededToWinRound && currentRound >= totalRounds)
            {
                endScreen.EnableEndScreen(true);
            }
            else if (destroyedMines < goalNeededToWinRound && !isResetActive)
            {
                StartCoroutine(TryAgainReset());
            }
        }

        private bool AreAllMinesInactive()
        {
            // Waits at least 3 s after the click and until the starting blast has finished, so a
            // chain has time to begin.
            if (Time.time < clickTime + 3)
                return false;
            if (!MB_StartingExplosion.explosionFinished)
                return false;
            for (int i = 0; i < minesArray.Length; i++)
            {
                // Null entries are skipped, since vultures fill their slots one per second and
                // destroyed objects become null.
                if (minesArray[i] != null && 
                    minesArray[i].GetComponent<MB_ObjectInfo>().isExplosionActive)
                    return false;
            }
            return true;
        }

        // controls the spawning of a new round, including randomizing the
        // position of the planets and resetting the round variables
        public void GenerateNewRound()
        {
            currentRound++;
            if (minesArray != null)
                ClearMines();
            minesArray = roundInfo.GetRoundArray(difficulty, currentRound - 1);
            SetRoundVariables();
            DisplayNewPlanetArrangement();
            UpdateUIInfo();
            audioSource.Play();
            roundIsOver = false;
            isGameWon = false;
        }

        // sets the necessary variables that denote game progress
        private void SetRoundVariables()
        {
            destroyedMines = 0;
            destroyedAsteroids = 0;
            destroyedVultureDroids = 0;
            goalNeededToWinRound = roundInfo.GetRoundGoal(difficulty, currentRound - 1);
            hasClicked = false;
        }

        // sets a new combination of planets to display when a round ends
        private void DisplayNewPlanetArrangement()
        {
            // get a random number between 0 and the number of planets
            int randPlanet = Random.Range(0, planets.Length - 1);
            int randBackground = Random.Range(0, backgrounds.Length - 1);

            // ensures that that there is no duplicate planets or backgrounds on consecutive rounds
            if (randPlanet == currentPlanetPosition)
                randPlanet = (randPlanet + 1) % planets.Length;
            if (randBackground == currentBackgroundPosition)
                randBackground = (randBackground + 1) % backgrounds.Length;

            currentBackgroundPosition = randBackground;
            spaceBackground.sprite = backgrounds[randBackground];
            // deactivates one planet and activates the other            
            planets[currentPlanetPosition].SetActive(false);
            currentPlanetPosition = randPlanet;
            planets[currentPlanetPosition].SetActive(true);
        }

        private void UpdateUIInfo()
        {
            roundText.text = currentRound.ToString() + "/" + totalRounds.ToString();
            goalText.text = destroyedMines.ToString() + "/" + goalNeededToWinRound.ToString();
            totalMinesText.text = roundInfo.GetTotalMines(difficulty, currentRound - 1).ToString();
        }

        // destroys all mines
        private void ClearMines()
        {
            for (int i = 0; i < minesArray.Length; i++)
                Destroy(minesArray[i]);
        }

        public void ObjectDestroyed(int score, int type)
        {
            this.score += score;
            scoreDisplay.UpdateScore(this.score);

            if (type == MINE)
            {
                // Random.Range(0, 2) picks clip 0 or 1, so mineSounds needs at least two entries.
                audioSource.PlayOneShot(mineSounds[Random.Range(0, 2)]);
                destroyedMines++;
                goalText.text = destroyedMines.ToString() + "/" + goalNeededToWinRound.ToString();
            }
            else if (type == ASTEROID)
            {
                // Random.Range(0, 1) always returns 0.
                audioSource.PlayOneShot(asteroidSounds[Random.Range(0, 1)]);
                destroyedAsteroids++;
            }
            else if (type == VULTURE)
            {
                destroyedVultureDroids++;
            }
            // The alpha check stops a second brighten from starting while one is already running.
            if (destroyedMines >= goalNeededToWinRound && 
                lightupBackground[0].color.a <= 0 && !isGameWon)
                StartCoroutine(BrightenGame());
        }

        // resets the round after player has lost but still has a life remaining
        private IEnumerator TryAgainReset()
        {
            isResetActive = true;
            audioSource.Stop();
            audioSource.PlayOneShot(loseSting);
            StartCoroutine(RemoveLife());
            tryAgainText.SetActive(true);
            yield return new WaitForSeconds(3);
            audioSource.Play();
            ClearMines();
            SetRoundVariables();
            UpdateUIInfo();
            // The round is respawned without increasing currentRound, so the same row is replayed.
            minesArray = roundInfo.GetRoundArray(difficulty, currentRound - 1);
            roundIsOver = false;
            isGameWon = false;
            tryAgainText.SetActive(false);
            isResetActive = false;
        }

        private void SetLives(int lives)
        {
            this.lives = lives;
            // Hides every life icon from index lives upward.
            for (int i = lives; i < livesSprites.Length; i++)
                livesSprites[i].SetActive(false);
        }

        public void AddLife()
        {
            // Lives never go above the number of icons.
            if (lives < livesSprites.Length)
            {
                lives++;
                livesSprites[lives - 1].SetActive(true);
            }
        }

        // removes a life when the player loses
        private IEnumerator RemoveLife()
        {
            lives--;
            // At zero lives the game ends instead of restarting the round.
            if (lives > 0)
            {
                livesAnimator[lives].SetActive(true);
                yield return new WaitForSeconds(1.733f);
                livesAnimator[lives].SetActive(false);
                livesSprites[lives].SetActive(false);
            }
            else
            {
                endScreen.EnableEndScreen(false);
            }
        }

        // makes the game brighter when a round is won        
        private IEnumerator BrightenGame()
        {
            isGameWon = true;
            float maxAlpha = 0.025f;
            // Steps of 0.00025 up to 0.025 take 100 steps of 5 ms each way, with 1 s held at the
            // peak.
            while (lightupBackground[0].color.a < maxAlpha)
            {
                lightupBackground[0].color +=
                        new Color(0, 0, 0, 0.00025f);                
                lightupBackground[1].color +=
                       new Color(0, 0, 0, 0.00025f);
                yield return new WaitForSeconds(0.005f);
            }
            yield return new WaitForSeconds(1);
            while (lightupBackground[0].color.a > 0)
            {
                lightupBackground[0].color -=
                        new Color(0, 0, 0, 0.00025f);
                lightupBackground[1].color -=
                        new Color(0, 0, 0, 0.00025f);
                yield return new WaitForSeconds(0.005f);
            }
        }
    }

}
