/*
 * Fills and shows the end-of-game panel for Mine Buster. The manager calls EnableEndScreen with
 * true after a won final round, or with false when the last life is lost. The method copies the
 * manager's destroy counters into the text fields, turns on the win or lose panel, and stops the
 * current clip to play a sting. It then lights the difficulty label, derives credits, submits the
 * score, and only at the end activates the panel itself.
 */
using FenneFen.Minigames.FleetCommander;
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.MineBuster
{
    public class MB_EndScreen : MonoBehaviour
    {
        public MB_MineBuster manager;
        public AudioSource managerAudio;
        public AudioClip winAudio;
        public AudioClip loseAudio;
        public Text greenMineNum;
        public Text blueMineNum;
        public Text redMineNum;
        public Text asteroidNum;
        public Text vultureNum;
        public Text scoreNum;
        public Text creditsNum;
        public GameObject winDisplay;
        public GameObject loseDisplay;
        public GameObject easyText;
        public GameObject mediumText;
        public GameObject hardText;


        public void EnableEndScreen(bool isWin)
        {
            SetDestroyedNums();
            EnableWinLoseDisplay(isWin);
            PlayAudioSting(isWin);
            DisplayDifficulty();
            SetScoreAndCredits();

            gameObject.SetActive(true);
        }

        private void SetDestroyedNums()
        {
            // The manager never zeroes the three mine-colour counters, so they cover the whole
            // game. Asteroid and vulture counts are cleared at each new round or retry, so they
            // show only the last attempt.
            greenMineNum.text = manager.destroyedGreenMines.ToString();
            blueMineNum.text = manager.destroyedBlueMines.ToString();
            redMineNum.text = manager.destroyedRedMines.ToString();
            asteroidNum.text = manager.destroyedAsteroids.ToString();
            vultureNum.text = manager.destroyedVultureDroids.ToString();
        }

        private void EnableWinLoseDisplay(bool isWin)
        {
            // Only the matching panel is activated; neither panel is switched off here.
            if (isWin)
                winDisplay.SetActive(true);
            else
                loseDisplay.SetActive(true);
        }

        private void SetScoreAndCredits()
        {
            // Integer division drops the remainder: a score of 500 gives 3 credits, and any score
            // under 139 gives 0.
            int credits = manager.score / 139;
            scoreNum.text = manager.score.ToString();
            creditsNum.text = credits.ToString();
            // The game name is built from EnumFCDifficulty, which starts at 1 where difficulty
            // starts at 0: difficulty 0 sends "MBEasy".
            string currentGameName = "MB" + ((EnumFCDifficulty)(manager.difficulty + 1)).ToString();
            AccountsManager.SubmitScore(manager.score, Tags.MineBuster, currentGameName);
        }

        private void DisplayDifficulty()
        {
            // Difficulties other than 0, 1 or 2 light no label.
            switch (manager.difficulty)
            {
                case 0:
                    easyText.SetActive(true);
                    break;
                case 1:
                    mediumText.SetActive(true);
                    break;
                case 2:
                    hardText.SetActive(true);
                    break;
            }
        }

        // plays a sad or happy sting when the game is won or lost
        private void PlayAudioSting(bool isWin)
        {
            // Stop halts whatever clip managerAudio is playing, so only the sting is heard.
            managerAudio.Stop();

            if (isWin)
                managerAudio.PlayOneShot(winAudio);
            else
                managerAudio.PlayOneShot(loseAudio);
        }
    }
}
