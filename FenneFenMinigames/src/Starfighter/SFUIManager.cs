using FenneFen.Minigames.Shared;
using FenneFen.Shared;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.Starfighter
{
    /// <summary>
    /// Starfighter HUD and end screen. It reads the player's and manager's statics every frame, so
    /// gameplay scripts never push values here.
    /// </summary>
    public class SFUIManager : MonoBehaviour
    {

        /// <summary>
        /// The start time is never set in this class, so the elapsed time shown depends on another
        /// script setting it.
        /// </summary>
        public static float startTime; // for calculating how long it took the player to finish the game

        /// *** PUBLIC GAMEOBJECT REFS *** \\\
        public GameObject shieldsOn;
        public GameObject shieldsOff;
        public GameObject cornerFlash; // low health flash
        public GameObject textPopUps; 
        public GameObject FloatingWordText; // text popup for showing GOOD etc
        public GameObject FloatingScoreText; //text popups for killing an enemy
        public GameObject MissileImageReady;
        public GameObject MissileImageEmpty; // ammo indicator
        public GameObject Crosshair;
        //Health UI
        public RectTransform HealthUI; // health
        public Text ScoreUI;
        public Text MultiplierText; // Text of Multiplier
        public Image MultiplierProgressBar;
        //hits UI
        public GameObject HitParent;
        public ScoreDisplay HitText; // hit counter
        public GameObject settingsMenu; // Esc to bring up the settings
        public ScoreDisplay scoreDisplay; // numbers turning for Points //

        private float TotalTime;
        Dictionary<int, string> multiText = new Dictionary<int, string>();
        //UI ELEMENTS //
        //WIN OR LOSE SCREEN//
        [Header("End Screen")]
        public Text[] CreditText;
        public Text KillsText;
        public Text LongestKillsStreakText;
        public Text TotalTimeText;
        public Text AccuracyText; /// a big portion of our score is the accuracy they have shooting and not killing allies
        public Text WinLoseText;
        public RawImage WinBackground;
        public RawImage LoseBackground;
        public RawImage WinLoseBackground;
        public GameObject PlayAgainButton;
        public GameObject EndScreen;
        public GameObject DoneButton;
        public AudioSource WinAudio;
        public AudioSource LoseAudio;

        /// private vars 
        //used for End Screen Stat
        private float oldHealth;
        private float Accuracy;
        //SINGLETON REF ///
        public static SFUIManager Instance { get; private set; }
        private void Start()
        {
            /// SINGLETON ///
            if (Instance) /// Instance exists ///
            {
                Debug.LogError("There already existance an instance of a StarfighterPlayer!!! There should only be one!");
                return;
            }
            Instance = this;
            ///
            Cursor.visible = false;
            // score multis
            multiText.Add(2, "GOOD");
            multiText.Add(3, "GREAT");
            multiText.Add(4, "IMPRESSIVE");
            multiText.Add(5, "AMAZING!");
            multiText.Add(6, "OUTSTANDING");
        }
        private void Update()
        {
            ///// VISUAL UIDPATE SINCE STATEING OCCUR IN OTHER SCRIPTS /////
            scoreDisplay.UpdateScore(SFPlayer.Score);
            MultiplierProgressBar.fillAmount = SFPlayer.multiplierProgress;
            MultiplierText.text = SFPlayer.multiplier.ToString() + " x";
            // A split missile or a missile if there are 0 exists on screen ///
            if (SFPlayer.MissileCount >= 1)
            {
                MissileImageEmpty.SetActive(false);
                MissileImageReady.SetActive(true);
            }
            else
            {
                MissileImageReady.SetActive(false);
                MissileImageEmpty.SetActive(true);
            }

            // a smooth transition from high health to low health  /////
            float smoothedHealth = Mathf.Lerp(oldHealth, SFPlayer.Health, 0.05F);
            oldHealth = smoothedHealth;
            HealthUI.sizeDelta = new Vector2(smoothedHealth, smoothedHealth);
            // when you hit an ally and break your streak 
            if (SFManager.Hits >= 1)
            {
                HitParent.SetActive(true);
                HitText.UpdateScore(SFManager.Hits);
            }
            else if (SFManager.Hits <= 0)
            {
                HitText.UpdateScore(0);
                HitParent.SetActive(false);
            }
        }
        private void OnDestroy() { Instance = null; }

        /// MULTI TEXT ///

        public void ShowMultiText()
        {
            GameObject mText = Instantiate(FloatingWordText, textPopUps.transform);
            Transform mTXT = mText.transform.GetChild(1);
            mText.transform.position = Input.mousePosition + new Vector3(0, 15, 0);
            // The indexer throws if the multiplier has no entry, for example at 1.
            mTXT.GetComponent<Text>().text = multiText[SFPlayer.multiplier]; ///// DICTIONARY PUMPED OUT STRING VALUE /////
        }

        /// FLOATING TEXT POP UPS FROM EARNING POINTS - COMBAT TEXT SO TO SPEAK  AS YOU WOULD SEE IN CLASSIC WOW///

        public void ShowText(int amount, Vector3 pos)
        {
            GameObject mText = Instantiate(FloatingScoreText, textPopUps.transform);
            Vector3 ScreenPos = Camera.main.WorldToScreenPoint(pos);
            Text TXT = mText.GetComponentInChildren<Text>();
            mText.transform.position = new Vector3(ScreenPos.x, ScreenPos.y + 30, 0);
            TXT.text = amount.ToString();
            // Amounts of 400 or less hide the first child and switch to a green outlined style,
            // keeping small kills apart from the big popups.
            if (amount <= 400) // this makes the effect more immersive and distinguishes it from the general text for multis, etc
            {
                mText.transform.GetChild(0).gameObject.SetActive(false);
                TXT.color = new Color(0, 0.5019608f, 0.01960784f);
                TXT.GetComponent<Outline>().effectColor = Color.black;
                TXT.GetComponent<Outline>().effectDistance = new Vector2(1.5f, 1.5f);
            }
        }

        ///// SHIELD VISUALS ///// 

        public void FillHealth()
        {
            shieldsOn.SetActive(true);
            shieldsOff.SetActive(false);
            cornerFlash.SetActive(false);
        }
        public void LowHealth() // no shields
        {
            shieldsOn.SetActive(false);
            shieldsOff.SetActive(true);
            cornerFlash.SetActive(true);
        }

        /// WIN OR LOSE - END GAME SCREEN - SUPER IMPORTANT TO FUNCITONALITY (because thats how the game ends) AND
        /// IMPRESSING THE USER OR FRUSTRATING THE USER ///

        public void ShowLoseScreen()
        {
            // The time scale is put back to normal so the end screen's UI animations run.
            Time.timeScale = 1f;
            Cursor.visible = true;
            DoneButton.SetActive(false);
            EndScreen.SetActive(true);
            PlayAgainButton.SetActive(true);
            WinLoseText.text = "GAME OVER!";
            WinLoseBackground.texture = LoseBackground.texture;
            LoseAudio.Play();
            ScoreUI.text = string.Format("{0:n0}", SFPlayer.Score);
            KillsText.text = string.Format("{0:n0}", SFManager.TotalKills);
            LongestKillsStreakText.text = SFManager.HighestKillStreak.ToString();
            CalculateAccuracy();
            AccuracyText.text = Accuracy.ToString() + "%";
            TotalTime = Time.time - startTime;
            TotalTimeText.text = Mathf.Floor(TotalTime / 60).ToString() + "m : " + Mathf.Floor(TotalTime % 60).ToString() + "s";
            foreach (Text T in CreditText)
            {
                T.text = "0"; ////// NO CREDIT //////
            }
        }

        public void ShowWinScreen()
        {
            Cursor.visible = true;
            EndScreen.SetActive(true);
            DoneButton.SetActive(false);
            PlayAgainButton.SetActive(true);
            WinLoseText.text = "YOU WIN!";
            WinLoseBackground.texture = WinBackground.texture;
            WinAudio.Play();
            ScoreUI.text = string.Format("{0:n0}", SFPlayer.Score);
            KillsText.text = string.Format("{0:n0}", SFManager.TotalKills);
            LongestKillsStreakText.text = SFManager.HighestKillStreak.ToString();
            CalculateAccuracy();
            AccuracyText.text = Accuracy.ToString() + "%";
            TotalTime = Time.time - startTime;
            TotalTimeText.text = Mathf.Floor(TotalTime / 60).ToString() + "m : " + Mathf.Floor(TotalTime % 60).ToString() + "s";
            foreach (Text T in CreditText)
            {
                // One credit per full 800 points, using integer division; for example 2,399 points
                // gives 2 credits.
                T.text = ((SFPlayer.Score / 800)).ToString(); //// CREDIT GIVEN - ONLY OPTION IS WIN SCREEN ////// 
            }
        }
        /// MINOR UTILTIY///
        private void CalculateAccuracy()
        {
            // Hits divided by shots as a percentage, with 0 when no shots were fired to avoid
            // dividing by zero. Missile volleys count as one shot each.
            Accuracy = SFPlayer.TotalShots > 0 ? (SFManager.TotalHits / SFPlayer.TotalShots) * 100F : 0f; /// ratio of blaster shots to hits ///
            // Rounded to two decimals, so 66.6667 becomes 66.67.
            Accuracy = (Mathf.RoundToInt(Accuracy * 100f) / 100f); /// rounding accuracy to nearest hundreth ///
        }

    }


}
