/*
 * Runs one Fleet Commander match through the static Instance. Start builds the local faction,
 * reads the difficulty, attaches an AI opponent and opens a 60-second placement phase. Update
 * counts the phase timer down and calls phaseEnd when it expires; phaseEnd moves from placement to
 * a randomly chosen first turn and then alternates Local and Opponent turns. Factions, grids and
 * UI report decisions, hits, animations, powerups and deaths back through public methods. An
 * animation pauses the timer, and when the acting side's last animation ends the turn passes. A
 * death sets the winner, and after a win or lose animation gameOver scores the match.
 */
using FenneFen.Minigames.Shared;
using FenneFen.Shared;
using FenneFen.Minigames.FleetCommander.VoiceOvers;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace FenneFen.Minigames.FleetCommander
{
    public class FCManager : MonoBehaviour
    {
        public const bool EnhancedLogging = true;

        //Singleton
        public static FCManager Instance { get; private set; }
        /// <summary>
        /// Horizontal world scale of mainUI, captured once in Start; only the x component is read.
        /// </summary>
        public static float GlobalUIScale { get; private set; }

        //Enums
        [Header("Enums")]
        public EnumFCDifficulty difficulty;
        /// <summary>
        /// Powerup the local player has armed; it returns to NONE only when onPlayerPowerupDisable
        /// is called with this same type.
        /// </summary>
        public EnumFCPowerup activePowerUp;
        /// <summary>
        /// Drives the switch in Update, gates clicks and the start button, and decides which side's
        /// animation counts and score are touched.
        /// </summary>
        public EnumFCGamePhase currentPhase;

        //UI
        [Header("UI References")]
        public Text timer;
        public GameObject preGameUI;
        public GameObject gameUI;
        public RectTransform mainUI;
        public TEMPFCEndScreen tempEndScreen;
        public Animator mainUiAnimator;
        public Animator winAnimator;
        public Animator loseAnimator;
        public Button startBtnBtn;

        //Player Reference
        [Header("Local Player")]
        public RectTransform localPlayerRoot;
        public Text localPlayerName;
        public RectTransform localPlayerTurnImage;
        public FCLocalPlayerFaction localPlayerFaction;
        public FCHealthDisplay localPlayerHealthDisplay;
        public FCGrid localPlayerGrid;
        public ScoreDisplay localPlayerScore;

        //Opponent Reference
        [Header("Opponent")]
        public RectTransform opponentRoot;
        public Text opponentName;
        public RectTransform opponentTurnImage;
        public FCFaction opponentFaction;
        public FCHealthDisplay opponentHealthDisplay;
        public FCGrid opponentGrid;
        public ScoreDisplay opponentScore;

        //Raycasting
        [Header("Raycasting")]
        public EventSystem eventSystem;
        public GraphicRaycaster raycaster;

        //Audio
        [Header("Audio")]
        [SerializeField] AudioPool missSoundPool;
        [SerializeField] AudioSource alarmSound;
        [SerializeField] RandomAudioPicker hitSounds;
        [SerializeField] RandomAudioPicker shipDestroySounds;
        [SerializeField] RandomAudioPicker ywingFlySounds;
        [SerializeField] RandomAudioPicker torentFlySounds;
        [SerializeField] RandomAudioPicker hyenaFlySounds;
        [SerializeField] RandomAudioPicker vultureFlySounds;


        //Active Animations and isAnimating() 
        private readonly int[] localPlayerActiveAnimations = new int[(int)EnumFCAnimationType.SIZE];
        /// <summary>
        /// Per-side counts of animations in flight, indexed by EnumFCAnimationType, whose SIZE
        /// member gives the length. onAnimationStart increments and onAnimationComplete decrements
        /// the array chosen from currentPhase.
        /// </summary>
        private readonly int[] opponentActiveAnimations = new int[(int)EnumFCAnimationType.SIZE];
        /// <summary>
        /// Seconds left in the current phase: 60 for placement, turnTime for each turn. It only
        /// decreases while runTimer is true.
        /// </summary>
        private float phaseTimeLeft;
        /// <summary>
        /// Update does nothing for the first half second, so the placement countdown starts only
        /// after this delay.
        /// </summary>
        private float startupTime = 0.5f;
        //Stop Timer De Sync
        private bool runTimer = true;

        //Win State Logic
        private EnumFCGamePhase firstPlayerPhase;
        /// <summary>
        /// Placement doubles as 'no winner yet'. Once onFactionDeath sets Local or Opponent, Update
        /// returns at once on every frame.
        /// </summary>
        private EnumFCGamePhase winnerFaction = EnumFCGamePhase.Placement;
        //Turn Logic
        int turnTime;
        /// <summary>
        /// turnTime and initialPowerupCount are set only by setupDifficulty, so both are zero until
        /// Start has run.
        /// </summary>
        int initialPowerupCount;

        //Score
        int scorePerSecond = 5;
        /// <summary>
        /// Every branch of setupDifficulty overwrites these score values, and scorePerSecond above,
        /// so these initializers matter only until Start.
        /// </summary>
        int scorePerTile = 500;
        float scoreMultiplierMissile = 0.50f;
        float scoreMultiplierBomber = 0.75f;
        float scoreMultiplierFighter = 0.90f;

        /// <summary>
        /// Order matters here. localPlayerFaction is created before setupDifficulty because
        /// initOpponent links it to the opponent as its opposite faction. placementPhase comes last
        /// to set the phase and its 60-second timer.
        /// </summary>
        private void Start()
        {
            //Init singleton
            if (Instance)
            {
                Debug.LogError("There already existance an instance of an FCManager!!!! There should only be one!");
                // A second manager stops here without any setup, leaving the first one as
                // Instance.
                return;
            }

            Instance = this;
            //Ensure we're using the right eventsystem
            if (eventSystem.gameObject.activeSelf)
            {
                // When the assigned EventSystem is active, it is replaced by the last active one
                // found in the scene. FCPlacement later reads this field for its raycasts.
                foreach (EventSystem e in FindObjectsOfType<EventSystem>())
                {
                    if (e.gameObject.activeSelf)
                    {
                        this.eventSystem = e;
                    }
                }
            }

            GlobalUIScale = mainUI.lossyScale.x;


            // The pre-game placement UI stays up until placementPhaseDelegate swaps it for the
            // game view.
            preGameUI.SetActive(true);
            gameUI.SetActive(false);


            //Setup Players
            localPlayerFaction = localPlayerRoot.gameObject.AddComponent<FCLocalPlayerFaction>();
            localPlayerFaction.grid = localPlayerGrid;
            localPlayerFaction.healthDisplay = localPlayerHealthDisplay;
            localPlayerFaction.turnUIAnimator = localPlayerTurnImage.gameObject.GetComponent<Animator>();
            localPlayerFaction.scoreDisplay = localPlayerScore;
            localPlayerGrid.ownerFaction = localPlayerFaction;
            localPlayerName.text = AccountsManager.PlayerName;

            setupDifficulty();

            placementPhase();



        }

        private void Update()
        {
            //Win state has been determined
            if (winnerFaction != EnumFCGamePhase.Placement)
            {

                return;
            }

            // Helps prevent some bad timing
            if (startupTime > 0)
            {
                startupTime -= Time.deltaTime;
                return;
            }

            // Info that's always shown
            if (runTimer)
            {
                phaseTimeLeft -= Time.deltaTime;
                // Example: 75.4 seconds left truncates to 75, and 75 / 60 = 1 with 75 % 60 = 15,
                // so the text reads 1:15.
                timer.text = string.Format("{0:0}:{1:00}", (int)phaseTimeLeft / 60, (int)phaseTimeLeft % 60);
            }
            // The check reads phaseTimeLeft even when runTimer is false. A paused timer keeps its
            // value, so it cannot expire during an animation unless it had already reached zero.
            bool timerHasTime = false;
            if (phaseTimeLeft > 0)
            {
                timerHasTime = true;
            }

            //Game Phase Specific Logic
            switch (currentPhase)
            {
                case EnumFCGamePhase.Placement:
                    if (!timerHasTime)
                    {
                        // Running out of placement time ends the phase with timeUp set, which
                        // forces auto placement of the local fleet.
                        phaseEnd(timeUp: true);
                    }
                    //Player can start only while every ship is on the grid
                    startBtnBtn.interactable = localPlayerFaction.allShipsPlaced();
                    break;
                case EnumFCGamePhase.Local:

                    // During the last five seconds of the local turn this calls
                    // onTurnTimerExpiring on every frame, not once. The runTimer check skips the
                    // call while an animation has paused the timer.
                    if (phaseTimeLeft < 5 && runTimer)
                    {
                        localPlayerFaction.onTurnTimerExpiring();
                    }

                    if (!timerHasTime)
                    {
                        phaseEnd(timeUp: true);
                    }
                    break;
                case EnumFCGamePhase.Opponent:


                    // This is the same last-five-seconds callback for the opponent, repeated each
                    // frame while the timer runs.
                    if (phaseTimeLeft < 5 && runTimer)
                    {
                        opponentFaction.onTurnTimerExpiring();
                    }


                    if (!timerHasTime)
                    {
                        phaseEnd(timeUp: true);
                    }
                    break;
                // Nothing is done here. In practice Update has already returned, because
                // onFactionDeath sets winnerFaction together with this phase.
                case EnumFCGamePhase.GameOver:
                    break;

            }

        }

        /// <summary>
        /// Clearing the singleton lets a later manager's Start pass its duplicate check.
        /// </summary>
        private void OnDestroy()
        {
            Instance = null;
        }


        /// <summary>
        /// Maps the PlayerPrefs integer 'door' to turn length, starting powerup count and score
        /// values. 0 is Easy, 1 is Medium, 2 is Hard, and anything else is Easy with an error
        /// logged. After that it attaches the AI opponent and picks who moves first. As the value
        /// rises, turn time falls from 15 to 12 to 8 seconds and powerups from 3 to 2 to 1.
        /// </summary>
        void setupDifficulty()
        {
            int door = PlayerPrefs.GetInt("door", 0);

            switch (door)
            {
                case 0:
                    difficulty = EnumFCDifficulty.Easy;
                    turnTime = 15;
                    initialPowerupCount = 3;

                    scorePerSecond = 5;
                    scorePerTile = 500;
                    scoreMultiplierMissile = 0.50f;
                    scoreMultiplierBomber = 0.90f;
                    scoreMultiplierFighter = 0.75f;

                    break;
                case 1:
                    difficulty = EnumFCDifficulty.Medium;
                    turnTime = 12;
                    initialPowerupCount = 2;

                    scorePerSecond = 5;
                    scorePerTile = 600;
                    scoreMultiplierMissile = 0.50f;
                    scoreMultiplierBomber = 0.90f;
                    scoreMultiplierFighter = 0.75f;

                    break;
                case 2:
                    difficulty = EnumFCDifficulty.Hard;
                    turnTime = 8;
                    initialPowerupCount = 1;

                    scorePerSecond = 10;
                    scorePerTile = 700;
                    scoreMultiplierMissile = 0.50f;
                    scoreMultiplierBomber = 0.90f;
                    scoreMultiplierFighter = 0.75f;

                    break;
                default://uh this shouldn't happen, but good to assume it'll become easy
                    Debug.LogError($"Invalid Difficulty of {door} for Fleet commander, expected value between 0-2. Defaulting to Easy.");
                    difficulty = EnumFCDifficulty.Easy;
                    turnTime = 15;
                    initialPowerupCount = 3;

                    scorePerSecond = 5;
                    scorePerTile = 500;
                    scoreMultiplierMissile = 0.50f;
                    scoreMultiplierBomber = 0.90f;
                    scoreMultiplierFighter = 0.75f;

                    break;
            }

            Debug.Log($"Fleet commander difficulty: {difficulty}");

            //Temp setting opponent type.
            initOpponent<FCAIFaction>();

            // Random.Range with int arguments excludes the upper bound, so this returns 0 or 1 and
            // each side starts first half the time.
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                firstPlayerPhase = EnumFCGamePhase.Local;
            }
            else
            {
                firstPlayerPhase = EnumFCGamePhase.Opponent;
            }

        }

        /// <summary>
        /// Adds a faction component of type T to opponentRoot and wires it to the opponent grid and
        /// UI the same way Start wires the local one. It then links both factions to each other, so
        /// localPlayerFaction must already exist when this is called.
        /// </summary>
        void initOpponent<T>() where T : FCFaction
        {
            //Setup Players together
            opponentFaction = opponentRoot.gameObject.AddComponent<T>();
            opponentFaction.grid = opponentGrid;
            opponentFaction.healthDisplay = opponentHealthDisplay;
            opponentFaction.scoreDisplay = opponentScore;
            opponentFaction.turnUIAnimator = opponentTurnImage.gameObject.GetComponent<Animator>();
            opponentGrid.ownerFaction = opponentFaction;
            opponentFaction.setOppositeFaction(localPlayerFaction);
            localPlayerFaction.setOppositeFaction(opponentFaction);
        }

        //Game Phase Logic
        void placementPhase()
        {
            //Logic
            Debug.Log("Placement Phase Started");
            currentPhase = EnumFCGamePhase.Placement;
            // The placement phase always lasts 60 seconds, whatever the difficulty.
            phaseTimeLeft = 60;

            //UI Will have player place ships & click a "ready" button

        }

        /// <summary>
        /// Runs once when placement ends, just before the first turn. It swaps to the game view,
        /// completes the local fleet and places the opponent fleet at random. Both sides then get
        /// the same starting powerup counts and the same grid powerups: 2 missiles, 3 fighters and
        /// 3 bombers.
        /// </summary>
        void placementPhaseDelegate(bool timeUp = false)
        {
            switchToGameView();
            // On time-up a ship may still be mid-drag. The drag is cancelled first, restoring the
            // ship's last valid spot when possible, so auto placement only has to fill in what is
            // left.
            if (timeUp)
            {
                //Time ran out, need to cancel any active placement
                FCPlacement.cancelActivePlacement();
                localPlayerFaction.forceAutoShipPlacement();
            }

            opponentFaction.randomPlaceShips();

            localPlayerFaction.setInitalPowerupCounts(initialPowerupCount);
            opponentFaction.setInitalPowerupCounts(initialPowerupCount);

            localPlayerFaction.addPowerupsToGrid(EnumFCPowerup.Missile, 2);
            localPlayerFaction.addPowerupsToGrid(EnumFCPowerup.Fighter, 3);
            localPlayerFaction.addPowerupsToGrid(EnumFCPowerup.Bomber, 3);

            opponentFaction.addPowerupsToGrid(EnumFCPowerup.Missile, 2);
            opponentFaction.addPowerupsToGrid(EnumFCPowerup.Fighter, 3);
            opponentFaction.addPowerupsToGrid(EnumFCPowerup.Bomber, 3);

            // Idle animations are started only for the local fleet.
            localPlayerFaction.startShipIdleAnimations();
        }

        void playerTurn()
        {
            //Logic
            Debug.Log("Player Turn Started");
            currentPhase = EnumFCGamePhase.Local;
            // The turn timer restarts at turnTime. The local side then acts through
            // onPlayerClickedOpponentGrid rather than through a startTurn call.
            phaseTimeLeft = turnTime;

            localPlayerTurnImage.gameObject.SetActive(true);
            opponentTurnImage.gameObject.SetActive(false);
            //UI
        }

        void opponentTurn()
        {
            //Logic
            Debug.Log("Opponent Turn Started");
            currentPhase = EnumFCGamePhase.Opponent;
            phaseTimeLeft = turnTime;

            // Unlike playerTurn, this tells the opponent faction to begin acting.
            opponentFaction.startTurn();

            localPlayerTurnImage.gameObject.SetActive(false);
            opponentTurnImage.gameObject.SetActive(true);

            //UI
        }

        /// <summary>
        /// Reached only through the win and lose animation callbacks. Shows the end screen with the
        /// score and its credit conversion, submits the raw score, then hides mainUI. After this
        /// Instance reads null, although the object still exists.
        /// </summary>
        void gameOver()
        {
            //What Won
            bool localPlayerWon = winnerFaction == EnumFCGamePhase.Local;

            Debug.Log($"Game Over! The local player won if true: {localPlayerWon}");
            int score = localPlayerFaction.getScore();
            string diff = difficulty.ToString();
            tempEndScreen.showEndScreen(localPlayerWon, convertScoreToCredits(diff, score), score, difficulty);

            // The board name is built from the enum name, so Easy submits under 'FCEasy'.
            AccountsManager.SubmitScore(score, Tags.FleetCommander, "FC" + diff);

            //Hide the mainUI to reveal the temp end screen.
            mainUI.gameObject.SetActive(false);

            //Clear instance so on campaign complete FC isn't "active" anymore. :L
            Instance = null;

        }

        //TEMP. ALSO APTLY NAMED <3
        int convertScoreToCredits(string difficulty, int score)
        {
            //We need to convert score -> credits and have it respect min/max of diffculty.
            int creditsGained = 0;

            // The string comes from EnumFCDifficulty.ToString, so the cases must match the enum
            // member names exactly; any other value leaves credits at 0. Example for 10000 points:
            // Easy gives 48.72 + 103.85 + 9.13 = 161.69, rounded to 162. Medium gives 129.88,
            // rounded to 130. Hard gives 111.56, rounded to 112.
            switch (difficulty)
            {
                case ("Easy"):
                    creditsGained = quadraticFunction(0.0000004871794872, 0.0103846154, 9.128205128, score);
                    break;
                case ("Medium"):
                    creditsGained = quadraticFunction(0.0000007063492064, 0.0058214286, 1.031746032, score);
                    break;
                case ("Hard"):
                    creditsGained = quadraticFunction(0.0000006984126984, 0.004, 1.714285714, score);
                    break;
            }

            return creditsGained;
        }

        //I am so angry that c# doesn't know how fucking functional programming fucking works. I want to pass operators to functions.
        //So I have to define this clunky fucking shit instead.
        int quadraticFunction(double a, double b, double c, int x)
        {
            // Evaluates a·x² + b·x + c in double. x is widened from int when multiplied by a, so
            // x² cannot overflow int.
            double quadration = a * x * x;
            double linear = b * x;
            double constant = c;
            // Math.Round with no mode argument rounds halves to the nearest even number (2.5
            // becomes 2, 3.5 becomes 4) before the cast to int.
            return (int)(Math.Round(quadration + linear + constant));
        }

        /// <summary>
        /// Rewards the side whose turn it is with whole unused seconds times scorePerSecond; the
        /// call is ignored outside Local and Opponent turns. Example: 7.8 seconds left on Easy
        /// gives 7 × 5 = 35.
        /// </summary>
        public void onTurnDecisionMade()
        {
            if (currentPhase != EnumFCGamePhase.Local && currentPhase != EnumFCGamePhase.Opponent)
            {
                return; //Something wrong.
            }
            FCFaction faction = localPlayerFaction;
            if (currentPhase == EnumFCGamePhase.Opponent)
            {
                faction = opponentFaction;
            }
            faction.addScore(Mathf.FloorToInt(phaseTimeLeft) * scorePerSecond);
        }

        /// <summary>
        /// A hit scores scorePerTile scaled by the powerup multiplier and shakes the main UI. A hit
        /// that sinks a ship adds a bonus from getScoreFromShipLen, and misses score nothing.
        /// Example on Medium with a bomber: 600 × 0.90 = 540, plus 400 if it sank a length-3 ship.
        /// </summary>
        public void onSlotBombed(bool hit, EnumFCPowerup usedPowerup, int shipLength = 0, bool shipDied = false)
        {
            // The winning shot is scored for the winner, as game over is set before it is scored.
            EnumFCGamePhase side = currentPhase == EnumFCGamePhase.GameOver ? winnerFaction : currentPhase;
            if (side != EnumFCGamePhase.Local && side != EnumFCGamePhase.Opponent)
            {
                return; //Something wrong.
            }
            FCFaction faction = localPlayerFaction;
            if (side == EnumFCGamePhase.Opponent)
            {
                faction = opponentFaction;
            }

            if (hit)
            {
                faction.addScore(scorePerTile * getScoreMultiplierForPowerup(usedPowerup));
                // Passing normalizedTime 0 restarts DamageMovement from its first frame, even if
                // it is already playing.
                mainUiAnimator.Play("DamageMovement", -1, 0f);
                if (shipDied)
                {
                    faction.addScore(getScoreFromShipLen(shipLength));

                }
            }
        }
        //Animation Managementent
        public void onAnimationStart(EnumFCAnimationType type)
        {
            // The side is read from currentPhase at call time. Any phase other than Local,
            // including GameOver, uses the opponent counts.
            int[] animations = currentPhase == EnumFCGamePhase.Local ? localPlayerActiveAnimations : opponentActiveAnimations;

            // Starting any animation pauses the turn timer until phaseEnd turns it back on.
            stopTimerForAnimation();
            animations[(int)type] += 1;
        }
        public void onAnimationComplete(EnumFCAnimationType type)
        {
            // Each call must pair with an earlier onAnimationStart of the same type on the same
            // side, or the counts never return to zero. When the last one finishes, phaseEnd
            // restarts the timer and passes the turn, so a turn ends as soon as all the animations
            // started in it have finished.
            int[] animations = currentPhase == EnumFCGamePhase.Local ? localPlayerActiveAnimations : opponentActiveAnimations;

            animations[(int)type] -= 1;

            //See if all animations have completed
            bool allDone = true;
            for (int i = 0; i < (int)EnumFCAnimationType.SIZE; i++)
            {
                if (animations[i] != 0)
                {
                    allDone = false;
                    break;
                }
            }
            if (allDone)
                phaseEnd();
        }



        void stopTimerForAnimation()
        {
            runTimer = false;
        }

        /// <summary>
        /// Returns false while an animation has paused the timer; phaseEnd sets it back to true.
        /// </summary>
        public bool isTimerRunning()
        {
            return runTimer;
        }

        /// <summary>
        /// Called on time-up from Update, from the start button, and when a side's animations have
        /// all finished. Placement goes through placementPhaseDelegate and then to whichever side
        /// firstPlayerPhase picked; after that Local and Opponent alternate. GameOver has no case,
        /// so in that phase only runTimer changes.
        /// </summary>
        void phaseEnd(bool timeUp = false)
        {
            //Everything wrapping up
            //Start the Timer Again
            runTimer = true;



            //Phase Specific End
            switch (currentPhase)
            {
                case EnumFCGamePhase.Placement:
                    placementPhaseDelegate(timeUp);

                    if (firstPlayerPhase == EnumFCGamePhase.Local)
                    {
                        playerTurn();
                    }
                    else
                    {
                        opponentTurn();
                    }
                    break;
                case EnumFCGamePhase.Local:
                    opponentTurn();
                    break;
                case EnumFCGamePhase.Opponent:
                    playerTurn();
                    break;
            }
        }

        #region communication from other classes

        public void onPlayerPowerupActivate(EnumFCPowerup type)
        {
            activePowerUp = type;
        }

        public void onPlayerPowerupDisable(EnumFCPowerup type)
        {
            // Only the armed type is cleared, so turning off an older powerup does not disarm a
            // newer one.
            if (type == activePowerUp)
            {
                activePowerUp = EnumFCPowerup.NONE;
            }
        }

        public void onPlayerClickedOpponentGrid()
        {
            // Clicks count only on the local turn and while no animation has paused the timer, so
            // a second shot cannot be fired while the first is still playing out.
            if (currentPhase != EnumFCGamePhase.Local)
            { //Ignore clicks outside player turn
                return;
            }
            if (!runTimer) //helps prevent some bad timing
                return;

            localPlayerFaction.onPlayerClick();
        }


        public void onAutoArrangeButton()
        {
            localPlayerFaction.randomPlaceShips();
        }

        public void onStartButton()
        {
            // Once the first press has moved the phase to a turn, further presses return here and
            // do nothing.
            if (currentPhase != EnumFCGamePhase.Placement)
                return;
            phaseEnd();
        }

        public void onFactionDeath(FCFaction deadFaction)
        {
            // Factions other than the two in this match are ignored. Setting winnerFaction stops
            // Update; the victory voice-over plays only on a win. The chosen animation's
            // completion callback is what leads on to gameOver.
            if (deadFaction != opponentFaction && deadFaction != localPlayerFaction) return;

            currentPhase = EnumFCGamePhase.GameOver;

            //Handle the win states
            if (deadFaction == opponentFaction)
            {
                //Player Won
                winnerFaction = EnumFCGamePhase.Local;
            }
            if (deadFaction == localPlayerFaction)
            {
                //Player Lost
                winnerFaction = EnumFCGamePhase.Opponent;
            }
            //After animations are completed, see the below two methods (lose/win animation complete)
            bool win = winnerFaction == EnumFCGamePhase.Local;
            if (win)
            {
                FCVoiceOverController.PlayVoiceOver(EnumFCVoiceOver.Victory);
            }

            //Win vs Lose animations
            if (win)
            {
                winAnimator.Play("WinAnimation");//From there -> onWinAnimationComplete()
            }
            else
            {
                loseAnimator.Play("LoseAnimation");//From there -> onLoseAnimationComplete()
            }

        }

        public void onWinAnimationComplete()
        {
            gameOver();
        }

        public void onLoseAnimationComplete()
        {
            gameOver();
        }

        void switchToGameView()
        {
            preGameUI.SetActive(false);
            gameUI.SetActive(true);
        }


        /// <summary>
        /// Any powerup other than Missile, Bomber and Fighter, NONE included, scores at full value
        /// with a multiplier of 1.
        /// </summary>
        public float getScoreMultiplierForPowerup(EnumFCPowerup type)
        {
            switch (type)
            {
                case EnumFCPowerup.Missile:
                    return scoreMultiplierMissile;
                case EnumFCPowerup.Bomber:
                    return scoreMultiplierBomber;
                case EnumFCPowerup.Fighter:
                    return scoreMultiplierFighter;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// The bonus falls as ships get longer. Lengths outside 2 to 5 give nothing, including the
        /// default length of 0 in onSlotBombed.
        /// </summary>
        public int getScoreFromShipLen(int shipLen)
        {
            switch (shipLen)
            {
                case 2: return 500;
                case 3: return 400;
                case 4: return 300;
                case 5: return 250;
                default: return 0;
            }
        }

        /// <summary>
        /// These helpers let other classes play the manager's serialized audio through Instance.
        /// </summary>
        public void playMissSound()
        {
            missSoundPool.PlaySound();
        }

        public void playHitSound()
        {
            hitSounds.PlayRandomAudioClip();
        }

        public void playShipDestroyed()
        {
            shipDestroySounds.PlayRandomAudioClip();
        }

        public void playVultureFlyBy()
        {
            vultureFlySounds.PlayRandomAudioClip();
        }

        public void playTorrentFlyBy()
        {
            torentFlySounds.PlayRandomAudioClip();
        }

        public void playHyenaFlyBy()
        {
            hyenaFlySounds.PlayRandomAudioClip();
        }

        public void playYWingFlyBy()
        {
            ywingFlySounds.PlayRandomAudioClip();
        }

        #endregion

    }
}
