using UnityEngine;
using FenneFen.Minigames.Starfighter;
using UnityEngine.SceneManagement;

namespace FenneFen.Minigames.Starfighter
{
    //  This script controls some game variables, objects and the possibility of changing background music when a powerup is getting used
    public class SFManager : MonoBehaviour
    {
        /// <summary>
        /// The stat counters are static so other scripts can update them without a reference. Start
        /// resets them for each run.
        /// </summary>
        [Header("Game Variables")]
        public GameObject[] animatorsForStart;
        public GameObject Starfighter; //this will be assigned by the 'ChooseStarfighter' script 
        public static int TotalKills;
        public static int CurrentKillStreak;
        public static int Hits;
        /// <summary>
        /// Only ever incremented, so the value stays whole.
        /// </summary>
        public static float TotalHits;
        public static int HighestKillStreak;
        public string LevelTag = "SF1";

        [Header("Audio")]
        public AudioSource Music;
        public AudioSource PoweredUpMusic;

        [Header("UI")]
        public GameObject ClickToPlay;
        public GameObject settingsMenu;
        public GameObject AnakinUI;
        public GameObject Crosshair;


        public static SFManager Instance { get; private set; }

        private void Start()
        {
            // A second manager logs an error and returns before playing music or resetting the
            // stats.
            if (Instance)
            {
                Debug.LogError("There already existance an instance of an SFManager!!! There should only be one!");
                return;
            }
            Instance = this;

            Music.Play();   //always start in normal music state
            TotalKills = 0;
            CurrentKillStreak = 0;
            Hits = 0;
            TotalHits = 0;
            HighestKillStreak = 0;
        }

        void Update()
        {
            // The first click while the prompt is showing starts the run.
            if (ClickToPlay.activeInHierarchy && Input.GetMouseButtonDown(0))
            {
                //this is shown at the beginning of the game
                LaunchGame();
            }
            // This is polled once per frame, so a streak that rises and resets within one frame is
            // not recorded as highest.
            if (CurrentKillStreak > HighestKillStreak)
            {
                HighestKillStreak = CurrentKillStreak;
            }
            // Escape toggles pause based on whether the settings menu is showing.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if(settingsMenu.activeInHierarchy)
                {
                  Resume();
                }
                else
                {
                    Pause();
                }
            }
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        //the public methods below are used on the UI button events
        private void LaunchGame()
        {
            // The timer base is reset here, and the start animators are enabled only here, so the
            // intro waits for the click.
            ClickToPlay.SetActive(false);
            AnakinUI.SetActive(true);
            SFUIManager.startTime = Time.time;  //this is in order to synchronize the minutes and the seconds
            foreach (GameObject o in animatorsForStart)
            {
                o.GetComponent<Animator>().enabled = true;
            }
        }   //method used when clicking while the Click to Play text is shown

        //The AudioSources needed didn´t work on the spaceship as they needed, so they have been definer here
        public void PlayPoweredMusic()  //method used on the spaceship menu by the powerup with the same name  
        {
            // Pause keeps the track position so PlayNormalMusic resumes where it left off. The
            // powered-up track is stopped, so it restarts each time.
            Music.Pause();
            Debug.Log(Music + " Pause");
            PoweredUpMusic.Play();
            Debug.Log(PoweredUpMusic + " Play");
        }
        public void PlayNormalMusic() //when exiting the powerup the audiosources are switched back to the original state
        {
            PoweredUpMusic.Stop();
            Debug.Log(PoweredUpMusic + " Stopped");
            Music.Play();
            Debug.Log(Music + " Play");
        }
        //this is for some UI items to work, usually the Escape Key
        public void Pause()
        {
            settingsMenu.SetActive(true);
            Cursor.visible = true;
            Crosshair.SetActive(false);
            // A zero timeScale halts FixedUpdate and time-based gameplay, but Update still runs,
            // so Escape can resume.
            Time.timeScale = 0;
        }
        //same as puase but in the other way
        public void Resume()
        {
            settingsMenu.SetActive(false);
            Cursor.visible = false;
            Crosshair.SetActive(true);
            Time.timeScale = 1;
        }
        //reload current scene if restart button is pressed
        public void RestartGame()
        {
            // Loads by scene name, so the scene must be in the build settings. A restart from the
            // pause menu must not carry the pause into the new run.
            Time.timeScale = 1;
            SceneManager.LoadScene("SF_Level1");
        }
    }

}
