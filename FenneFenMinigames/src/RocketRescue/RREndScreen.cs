/*
 * Builds the end-of-stage panel when EnableEndScreen is called. It hides the listed gameplay
 * objects, copies the collected counts from the collectable manager, and computes, shows and
 * submits the score and credits. It then shows the win or lose visuals and activates itself.
 */
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.RocketRescue
{
    public class RREndScreen : MonoBehaviour
    {
        public string stageName;
        public int stageNumber;
        public RRPlayer player;
        public RRCollectableManager collectableManager;
        public Text stageNameObject;
        public Text fuelUpsNum;
        public Text smallCollectablesNum;
        public Text largeCollectablesNum;
        public Text livesCollectablesNum;
        public Text scoreText;
        public Text creditsEarnedText;
        public Text winLoseText;
        public GameObject winBackground;
        public GameObject loseBackground;

        [SerializeField] public GameObject[] disableOnEnd;

        public GameObject winAudioSource;
        public GameObject loseAudioSource;



        public void EnableEndScreen(bool isWin)
        {
            DisableOnEnd();
            DisplayCollectionStats();
            CalculateAndDisplayCredits();

            if (isWin)
            {
                RunOnWin();
            }
            else
            {
                RunOnLose();
            }

            this.gameObject.SetActive(true);
            // Appends rather than replaces, so the label's existing text serves as a prefix, and a
            // second call would add the stage name again.
            stageNameObject.text += stageName;
        }
        void RunOnWin()
        {
            winLoseText.text = "YOU WIN!";
            winBackground.SetActive(true);
            winAudioSource.SetActive(true);
        }
        void RunOnLose()
        {
            winLoseText.text = "YOU LOSE!";
            loseBackground.SetActive(true);
            loseAudioSource.SetActive(true);
        }

        void DisableOnEnd()
        {
            for (int i = 0; i < disableOnEnd.Length; i++)
            {
                disableOnEnd[i].SetActive(false);
            }
        }

        void DisplayCollectionStats()
        {

            fuelUpsNum.text = collectableManager.fuelCollectable.ToString();
            smallCollectablesNum.text = collectableManager.smallCollectable.ToString();
            largeCollectablesNum.text = collectableManager.largeCollectable.ToString();
            livesCollectablesNum.text = collectableManager.lifeCollectable.ToString();
        }

        void CalculateAndDisplayCredits()
        {
            // The score is the player's score plus 100 per remaining life, plus 100 if every
            // collectable was taken, floored at 0.
            int creds = player.GetComponent<RRPlayer>().score;
            creds += player.GetComponent<RRPlayer>().lifeCount * 100;
            if (collectableManager.CollectedAllCollectables())
            {
                creds += 100;
            }
            if (creds < 0)
            {
                creds = 0;
            }

            // Credits are the score divided by 10.5 and rounded up, so a score of 250 gives 23.8,
            // or 24 credits.
            int credsEarned = Mathf.CeilToInt(creds / 10.5f);
            scoreText.text = creds.ToString();
            creditsEarnedText.text = credsEarned.ToString();
            // Submits the floored score rather than the credits, keyed to the stage as "RR"
            // followed by stageNumber.
            AccountsManager.SubmitScore(creds, Tags.RocketRescue, $"RR{stageNumber}");
        }

    }
}
