/*
 * Runs a lightsaber duel minigame in which the player types a shown sequence of arrow keys before
 * the opponent finishes theirs. Offline, the component builds random sequences, advances a timed
 * enemy one step every EnemyWaitTime and scores points locally. Online, it forwards each key to a
 * DarkRift server and applies the sequences and score updates the server sends back. Each finished
 * sequence pauses play through EndOfRound and plays an attack animation; the static PlayerReady
 * then resumes play through the shared GamePaused flag and LastAttack time. Ten points win a
 * round, two rounds end the game, and the end screen turns time, accuracy and streaks into a score
 * and credits.
 */
using DarkRift;
using DarkRift.Client;
using DarkRift.Client.Unity;
using FenneFen.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.LightsaberDuels
{
    /// <summary>
    /// Holds all duel state on one scene object; the static members let the static PlayerReady
    /// reach the game state, and it finds the instance by the LDScript tag.
    /// </summary>
    public class LDMaster : MonoBehaviour
    {
        /// <summary>
        /// Both accuracy counters start at 1, so CalculateAccuracy reads 100 before any key is
        /// pressed and never divides by zero; every handled arrow press adds to TotalInputs, and
        /// correct ones also add to TotalSuccesfulKeyPress.
        /// </summary>
        int TotalInputs = 1;
        int TotalSuccesfulKeyPress = 1;
        bool HUDVisible = true;
        /// <summary>
        /// Elapsed time from Start to the end screen, set by CalculateTotalTime and shown with the
        /// TimeSpan constant format, for example 00:02:00 plus any fractional seconds.
        /// </summary>
        private TimeSpan timeScoreModifier;
        public Text[] timeScoreModifierText;
        private DateTime startTime;
        private float speedBonus;
        public Text[] speedBonusText;
        private float accuracyValue;
        public Text[] accuracyValueText;
        /// <summary>
        /// Highest winStreak seen so far, raised every frame by CalculateLongestWinStreak.
        /// </summary>
        private int longestWinStreak;
        public Text[] longestWinStreakText;
        /// <summary>
        /// Correct presses in a row; a wrong press outside a combo round sets it back to 0.
        /// </summary>
        private int winStreak;
        public Text[] winStreakText;
        private int totalScore;
        public Text[] totalScoreText;

        /// <summary>
        /// Points in the current round; either side reaching 10 decides the round, and online both
        /// values are overwritten by LDScore messages.
        /// </summary>
        private int PlayerScore;
        private int EnemyScore;

        /// <summary>
        /// Objects shown or hidden together when H is pressed.
        /// </summary>
        public GameObject[] CaptureHUD;

        public GameObject settings;
        public AudioSource UISelect;

        public bool CanStart;
        public string LevelTag = "LD1";
        /// <summary>
        /// Order matters: index 0 to 3 (Up, Down, Left, Right) selects the same index in
        /// SequencePrefabs and ComboUIElements, and the online parser uses the same mapping.
        /// </summary>
        private KeyCode[] Keys = new KeyCode[4] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow };

        public GameObject Camera;

        public Animator PlayerAnimator;
        public Animator EnemyAnimator;

        /// <summary>
        /// Delay between offline enemy progress steps; a combo round adds 400 ms to it.
        /// </summary>
        [Tooltip("In Milliseconds")]
        public float EnemyWaitTime;
        /// <summary>
        /// Keys per offline sequence and enemy steps needed to score; EnemyProgressUI needs at
        /// least this many entries, since EnemyWin indexes it by EnemyProgress - 1.
        /// </summary>
        public int SequenceLength;
        public GameObject SequenceUI;

        public Text PlayerScoreUI;
        public Text EnemyScoreUI;

        public Image PlayerComboBar;
        public Image EnemyComboBar;

        public Image PlayerRoundsWonUI;
        public Image EnemyRoundsWonUI;

        public GameObject[] SequencePrefabs;
        /// <summary>
        /// Keys the player must press in order; Progress indexes the next expected key.
        /// </summary>
        List<KeyCode> Sequence = new List<KeyCode>();
        /// <summary>
        /// Static so PlayerReady can clear it; while it is set, Update ignores arrow keys and runs
        /// no enemy timer, which covers the start screen, attack animations and round breaks.
        /// </summary>
        public static bool GamePaused = true;
        public bool OnlineMode;

        public GameObject[] EnemyProgressUI;
        public Sprite EnemyProgress1;
        public Sprite EnemyProgress2;
        public Sprite NextInputHighlight;
        public Sprite NormalInputBackground;

        public Text PlayerName;
        public Text[] IntroPlayerNames;
        public Text OpponentName;

        public Sprite RoundWonImage;
        public Sprite GameWonImage;
        public Text RoundsText;


        /// <summary>
        /// Shown by PlayerReady as ROUND n; ResetRound adds one after each decided round.
        /// </summary>
        private int Round = 1;

        /// <summary>
        /// Sequences won since the last combo; at 5 a combo round is scheduled and the counter
        /// returns to 0, and the combo bars fill toward combo / 5.
        /// </summary>
        private int PlayerCombo;
        private int EnemyCombo;

        public GameObject EndGameUI;
        /// <summary>
        /// Start of the current enemy step interval; reset on every enemy step and whenever play
        /// resumes, so time spent paused never counts against the player.
        /// </summary>
        public static DateTime LastAttack;

        /// <summary>
        /// The first side to reach 2 ends the game.
        /// </summary>
        private int RoundsWon;
        private int RoundsLost;

        /// <summary>
        /// False until a key is pressed on the start screen and again after the game ends, which
        /// keeps Update calling LaunchGame.
        /// </summary>
        private bool StartGame;

        /// <summary>
        /// Progress indexes Sequence for the player; EnemyProgress counts enemy steps toward
        /// SequenceLength.
        /// </summary>
        private int Progress;
        private int EnemyProgress;

        public GameObject Player1;
        public GameObject Player2;

        /// <summary>
        /// Static copies read by the static PlayerReady, which has no instance of its own until it
        /// looks one up.
        /// </summary>
        private static UnityClient client;
        private static bool Online;

        public AudioSource WrongButtonSound;
        public AudioSource RightButtonSound;

        /// <summary>
        /// True during a combo round: wrong keys are ignored, combo counters don't grow and the
        /// offline enemy waits 400 ms longer per step.
        /// </summary>
        private bool IsComboRound;

        public Transform ComboUI;
        public GameObject[] ComboUIElements;

        public Animator CamAnim;
        public Animator UIAnim;

        public GameObject StartingText;
        public GameObject GameWonScreen;
        public GameObject GameLostScreen;

        public Text[] CreditEndScreenText;

        /// <summary>
        /// EnemyWaitTime plus any combo round delay, recomputed on every unpaused frame.
        /// </summary>
        private float NewEnemyWaitTime;

        /// <summary>
        /// Records the clock start, finds the shared client by the Network tag and subscribes to
        /// its messages, which OnDestroy undoes. It then asks the server for data: online, the duel
        /// info for UIManager.InstanceID; offline, player info, answered through the
        /// RequestPlayerInfo branch of HandleMessages.
        /// </summary>
        private void Start()
        {
            startTime = DateTime.Now;
            Online = OnlineMode;
            client = GameObject.FindGameObjectWithTag("Network").GetComponent<UnityClient>();
            client.MessageReceived += HandleMessages;

            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                if(OnlineMode)
                {
                    writer.Write(UIManager.InstanceID);

                    using (Message message = Message.Create(Tags.RequestLDInfo, writer))
                        client.SendMessage(message, SendMode.Reliable);
                }
                else
                {
                    // Offline the request carries only the false flag, not an instance id.
                    writer.Write(OnlineMode);

                    using (Message message = Message.Create(Tags.RequestPlayerInfo, writer))
                        client.SendMessage(message, SendMode.Reliable);
                }
            }
        }

        /// <summary>
        /// Delays the combo prompt by 2.5 s; ComboRound then shows the key at whatever Progress
        /// holds when the wait ends.
        /// </summary>
        IEnumerator setComboUI()
        {
            yield return new WaitForSeconds(2.5f);

            ComboRound();
        }

        /// <summary>
        /// Per frame: H toggles the HUD, accuracy and the longest streak are refreshed and the
        /// combo bars ease toward their targets. Once the characters exist, the game then waits for
        /// the start key, opens the end screen, or reads arrows and runs the offline enemy timer.
        /// </summary>
        private void Update()
        { 

            if (Input.GetKeyDown(KeyCode.H))
            {
                HideHUD();
            }

            CalculateAccuracy();

            // A Lerp factor of 0.05 moves each bar 5% of the remaining gap per frame, so from 0
            // toward 0.4 (combo 2) it reads 0.02, then 0.039, and so on.
            PlayerComboBar.fillAmount = Mathf.Lerp(PlayerComboBar.fillAmount, (float)PlayerCombo / 5, 0.05f);
            EnemyComboBar.fillAmount = Mathf.Lerp(EnemyComboBar.fillAmount, (float)EnemyCombo / 5, 0.05f);

            // Online, nothing below runs until HandleMessages has set both animators.
            if (!OnlineMode || (PlayerAnimator != null && EnemyAnimator != null))
            {
                if (CanStart)
                {
                    // CallEndScreen clears CanStart, so the end screen opens only once; it waits
                    // for GamePaused to drop, which happens when PlayerReady resumes play after
                    // the final point.
                    if (RoundsWon == 2 || RoundsLost == 2)
                    {
                        if (!GamePaused)
                        {
                            CallEndScreen();
                        }
                    }
                }

                if (!StartGame && RoundsLost != 2 && RoundsWon != 2)
                {
                    LaunchGame();
                }
                else
                {
                    if (!GamePaused)
                    {
                        HandleInputKeys();

                        if (IsComboRound)
                        {
                            // With EnemyWaitTime 600 the enemy steps every 1000 ms in a combo
                            // round, so a SequenceLength of 5 gives the player 5 s instead of 3 s.
                            NewEnemyWaitTime = EnemyWaitTime + 400;
                        }
                        else
                        {
                            NewEnemyWaitTime = EnemyWaitTime;
                        }

                        // Offline only; online the opponent's progress comes from the server. Each
                        // step resets LastAttack, so steps come at a steady rate whatever keys the
                        // player presses.
                        if (DateTime.Now.Subtract(LastAttack).TotalMilliseconds >= NewEnemyWaitTime && !OnlineMode)
                        {
                            EnemyWin();
                        }
                    }
                }
            }

            CalculateLongestWinStreak();
        }

        /// <summary>
        /// Polled every frame before the game starts; the first key pressed after AllowGameToStart
        /// raises the sequence panel. Offline it starts the enemy clock, builds a sequence and
        /// unpauses at once. Online it sends LDConfirm and leaves the game paused until
        /// PlayerReady, while the server's LDSequence reply supplies the sequence.
        /// </summary>
        private void LaunchGame()
        {
            if (Input.anyKeyDown && CanStart == true)
            {
                StartGame = true;

                UIAnim.SetBool("Up", true);

                StartingText.SetActive(false);

                if (!OnlineMode)
                {
                    LastAttack = DateTime.Now;
                    GenerateSequence();

                    GamePaused = false;
                }
                else
                {
                    using (DarkRiftWriter writer = DarkRiftWriter.Create())
                    {
                        writer.Write(UIManager.InstanceID);

                        using (Message message = Message.Create(Tags.LDConfirm, writer))
                            client.SendMessage(message, SendMode.Reliable);
                    }
                }
            }
        }

        /// <summary>
        /// Each arrow is checked separately, so two arrows pressed in the same frame are both
        /// handled, in Up, Down, Left, Right order.
        /// </summary>
        private void HandleInputKeys()
        {
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                HandleInput(KeyCode.UpArrow);
            }

            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                HandleInput(KeyCode.DownArrow);
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                HandleInput(KeyCode.LeftArrow);
            }

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                HandleInput(KeyCode.RightArrow);
            }
        }

        /// <summary>
        /// Computes the final stats in order: accuracy and elapsed time first, since
        /// CalculateTotalScore reads both, then the end screen texts. A win submits the full score
        /// through AccountsManager.SubmitScore; a loss sends totalScore / 200 directly under the
        /// LDScore tag.
        /// </summary>
        private void CallEndScreen()
        {
            if (RoundsWon == 2)
            {
                GameWonScreen.SetActive(true);
                CanStart = false;

                CalculateAccuracy();
                CalculateTotalTime();
                CalculateTotalScore();
                UpdateEndScreenText();

                AccountsManager.SubmitScore(totalScore, Tags.LDScore, LevelTag);
                // Integer division, so a score of 11400 gives 139 credits on a win.
                Debug.Log(string.Format("Credits: {0}", totalScore / 82));
            }
            else
            {
                GameLostScreen.SetActive(true);
                CanStart = false;

                CalculateAccuracy();
                CalculateTotalTime();
                CalculateTotalScore();
                UpdateEndScreenText();

                using(DarkRiftWriter writer = DarkRiftWriter.Create())
                {
                    // With integer division, 11400 / 200 sends 57, and any score under 200 sends
                    // 0.
                    writer.Write(totalScore / 200);

                    using (Message message = Message.Create(Tags.LDScore, writer))
                        AccountsManager.client.SendMessage(message, SendMode.Reliable);
                }

                Debug.Log(string.Format("Credits: {0}", totalScore / 200));

            }
        }

        /// <summary>
        /// Writes every stat to each of its Text copies; an empty array leaves that stat unshown.
        /// </summary>
        public void UpdateEndScreenText()
        {
            foreach (Text scoreText in timeScoreModifierText)
                scoreText.text = string.Format("{0:c}", timeScoreModifier);

            foreach (Text scoreText in speedBonusText)
                scoreText.text = speedBonus.ToString();

            foreach (Text scoreText in accuracyValueText)
                scoreText.text = accuracyValue.ToString();

            foreach (Text scoreText in longestWinStreakText)
                scoreText.text = longestWinStreak.ToString();

            foreach (Text scoreText in winStreakText)
                scoreText.text = winStreak.ToString();

            foreach (Text scoreText in totalScoreText)
                scoreText.text = totalScore.ToString();

            // A loss shows the score / 200 that it sends as credits.
            foreach (Text scoreText in CreditEndScreenText)
                scoreText.text = (totalScore / (RoundsWon == 2 ? 82 : 200)).ToString();
        }

        /// <summary>
        /// Until this runs, LaunchGame ignores key presses and PlayerReady does nothing.
        /// </summary>
        public void AllowGameToStart()
        {
            CanStart = true;
        }

        private void OnDestroy()
        {
            client.MessageReceived -= HandleMessages;
        }

        /// <summary>
        /// Online, every arrow pressed while a sequence is shown is forwarded to the server, wrong
        /// ones too, and the server decides the score; locally the method only moves the highlight.
        /// Offline it also scores: finishing the sequence ends the exchange, and a wrong key sends
        /// the player back to the first key.
        /// </summary>
        private void HandleInput(KeyCode Key)
        {
            if (OnlineMode)
            {
                if (SequenceUI.transform.childCount != 0)
                {
                    using (DarkRiftWriter writer = DarkRiftWriter.Create())
                    {
                        writer.Write(UIManager.InstanceID);
                        writer.Write(Key.ToString());

                        using (Message message = Message.Create(Tags.LDSequence, writer))
                            client.SendMessage(message, SendMode.Reliable);
                    }
                }
            }

            if (Sequence.Count == 0) return; // no sequence from the server yet
            // Progress stays inside Sequence because it returns to 0 whenever an exchange ends and
            // is advanced only while it is short of the last index.
            if (Key == Sequence[Progress])
            {
                TotalInputs++;
                TotalSuccesfulKeyPress++;

                winStreak++;

                if (!OnlineMode)
                {
                    // For any key but the last, the finished box is dimmed to 40% alpha and the
                    // highlight moves on; in a combo round the combo prompt is swapped for the
                    // next key.
                    if (Progress != SequenceLength - 1)
                    {
                        SequenceUI.transform.GetChild(Progress).GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
                        SequenceUI.transform.GetChild(Progress).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
                        SequenceUI.transform.GetChild(Progress).GetChild(0).GetComponent<Image>().sprite = NormalInputBackground;

                        Progress++;

                        SequenceUI.transform.GetChild(Progress).GetChild(0).GetComponent<Image>().sprite = NextInputHighlight;
                        if (IsComboRound == true)
                        {
                            if (ComboUI.gameObject.activeSelf)
                            {
                                SetUpComboRound();
                            }
                        }
                    }
                    else
                    {
                        // Combo round wins don't feed the combo bar, so a combo round can't lead
                        // straight into another; this check must come before EndOfRound, which
                        // clears IsComboRound.
                        if (!IsComboRound)
                        {
                            PlayerCombo++;
                        }

                        PlayerScore++;

                        if (ComboUI.childCount > 0)
                        {
                            DestroyComboChildUI();
                        }

                        EndOfRound();

                        EnemyAnimator.SetBool("Win", false);
                        PlayerAnimator.SetBool("Win", true);

                        // Five normal wins schedule a combo round 2.5 s later and restart the
                        // count.
                        if (PlayerCombo == 5)
                        {
                            StartCoroutine(setComboUI());
                            PlayerCombo = 0;
                        }


                        foreach (GameObject progress in EnemyProgressUI)
                        {
                            progress.GetComponent<Image>().sprite = EnemyProgress2;
                        }

                        // Ten points win a round. ResetRound runs first, so scores and combos
                        // start from zero and Round advances; on the second won round StartGame is
                        // cleared, and Update's end check then opens the end screen once play
                        // resumes.
                        if (PlayerScore == 10)
                        {
                            RoundsWon++;
                            ResetRound();

                            if (RoundsWon == 2)
                            {
                                EndGameUI.SetActive(true);
                                GamePaused = true;
                                StartGame = false;
                                PlayerRoundsWonUI.sprite = GameWonImage;

                                EnemyAnimator.SetTrigger("Lose Round");
                                PlayerAnimator.SetTrigger("Win Round");
                            }
                            else
                            {
                                PlayerRoundsWonUI.sprite = RoundWonImage;

                                GamePaused = true;

                                EnemyAnimator.SetTrigger("Lose Round");
                                PlayerAnimator.SetTrigger("Win Round");
                            }
                        }
                    }
                }
                else
                {
                    // Online the sequence length comes from the boxes the server built, not from
                    // SequenceLength; the last key only keeps its highlight, and the server's
                    // LDScore reply ends the exchange.
                    if (Progress != SequenceUI.transform.childCount - 1)
                    {
                        SequenceUI.transform.GetChild(Progress).GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
                        SequenceUI.transform.GetChild(Progress).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
                        SequenceUI.transform.GetChild(Progress).GetChild(0).GetComponent<Image>().sprite = NormalInputBackground;
                        Progress++;
                        SequenceUI.transform.GetChild(Progress).GetChild(0).GetComponent<Image>().sprite = NextInputHighlight;
                    }

                    // In an online combo round each correct key removes the prompt and schedules a
                    // new one, for the next key, 2.5 s later.
                    if (IsComboRound)
                    {
                        DestroyComboChildUI();
                        StartCoroutine(setComboUI());
                    }
                }

                RightButtonSound.Play();
            }
            else if (IsComboRound == false)
            {
                TotalInputs++;

                winStreak = 0;

                Progress = 0;
                foreach (Transform sequenceBox in SequenceUI.transform)
                {
                    sequenceBox.GetChild(0).GetComponent<Image>().color = Color.white;
                    sequenceBox.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.white;
                    sequenceBox.GetChild(0).GetComponent<Image>().sprite = NormalInputBackground;
                }
                SequenceUI.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = NextInputHighlight;
                WrongButtonSound.Play();
            }
        }

        /// <summary>
        /// Replaces the single combo prompt under ComboUI with the prompt for Sequence[Progress];
        /// it is called after Progress has advanced, so the prompt shows the next expected key.
        /// </summary>
        private void SetUpComboRound()
        {
            Destroy(ComboUI.GetChild(0).gameObject);
            int prefabIndex;

            // Same key-to-index mapping as Keys; any key outside Keys falls to index 3.
            if (Sequence[Progress] == Keys[0])
            {
                prefabIndex = 0;
            }
            else if (Sequence[Progress] == Keys[1])
            {
                prefabIndex = 1;
            }
            else if (Sequence[Progress] == Keys[2])
            {
                prefabIndex = 2;
            }
            else
            {
                prefabIndex = 3;
            }

            GameObject g = Instantiate(ComboUIElements[prefabIndex], Vector3.zero, Quaternion.identity);
            g.transform.SetParent(ComboUI);
            g.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Removes only the first child; callers either check childCount first or call it in a
        /// combo round, where ComboRound has created one prompt.
        /// </summary>
        private void DestroyComboChildUI()
        {
            Destroy(ComboUI.GetChild(0).gameObject);
        }

        /// <summary>
        /// Shared by both offline scoring paths: clears the combo flag and both progress counters,
        /// pauses play and lowers the panel, so play continues only after PlayerReady. The attack
        /// type is drawn from 1 to 22, since the int Range excludes 23, and the same value goes to
        /// both animators.
        /// </summary>
        private void EndOfRound()
        {
            IsComboRound = false;
            Progress = 0;
            EnemyProgress = 0;
            GamePaused = true;

            int attackType = UnityEngine.Random.Range(1, 23);
            EnemyAnimator.SetInteger("AttackType", attackType);
            PlayerAnimator.SetInteger("AttackType", attackType);

            EnemyAnimator.SetTrigger("Attack");
            PlayerAnimator.SetTrigger("Attack");

            UIAnim.SetBool("Up", false);
        }

        /// <summary>
        /// Runs when a round is decided; RoundsWon and RoundsLost are kept, so the match result
        /// carries over.
        /// </summary>
        private void ResetRound()
        {
            EnemyScore = 0;
            PlayerScore = 0;
            EnemyCombo = 0;
            PlayerCombo = 0;
            Round++;
        }

        /// <summary>
        /// One offline enemy step: lights the next enemy progress icon and restarts the timer. At
        /// SequenceLength steps the enemy scores, mirroring the player's scoring path, and the
        /// colours of the sequence boxes are restored while EndOfRound returns Progress to 0.
        /// </summary>
        private void EnemyWin()
        {
            EnemyProgress++;
            LastAttack = DateTime.Now;

            // EnemyProgress is at least 1 here, so the index runs from 0 to SequenceLength - 1.
            EnemyProgressUI[EnemyProgress - 1].GetComponent<Image>().sprite = EnemyProgress1;
            if (EnemyProgress == SequenceLength)
            {
                if (ComboUI.childCount > 0)
                {
                    DestroyComboChildUI();
                }

                EnemyScore++;

                if (!IsComboRound)
                {
                    EnemyCombo++;
                }


                EndOfRound();

                EnemyAnimator.SetBool("Win", true);
                PlayerAnimator.SetBool("Win", false);

                if (EnemyCombo == 5)
                {
                    StartCoroutine(setComboUI());
                    EnemyCombo = 0;
                }

                foreach (GameObject progress in EnemyProgressUI)
                {
                    progress.GetComponent<Image>().sprite = EnemyProgress2;
                }

                foreach (Transform sequenceBox in SequenceUI.transform)
                {
                    sequenceBox.GetChild(0).GetComponent<Image>().color = Color.white;
                    sequenceBox.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.white;
                }

                // Ten enemy points lose the round; on the second lost round the enemy's marker
                // shows the game-won image and StartGame is cleared, so the end screen follows
                // once play resumes.
                if (EnemyScore == 10)
                {
                    RoundsLost++;
                    ResetRound();
                    
                    if (RoundsLost == 2)
                    {
                        EndGameUI.SetActive(true);
                        GamePaused = true;
                        StartGame = false;
                        EnemyRoundsWonUI.sprite = GameWonImage;
                    }
                    else
                    {
                        EnemyRoundsWonUI.sprite = RoundWonImage;

                        GamePaused = true;

                        EnemyAnimator.SetTrigger("Win Round");
                        PlayerAnimator.SetTrigger("Lose Round");
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches server messages by tag, reading fields in the exact order the server wrote
        /// them. RequestPlayerInfo builds a character, LDSequence replaces the current sequence,
        /// and LDScore applies a point for either side and pauses for the attack animation.
        /// </summary>
        private void HandleMessages(object sender, MessageReceivedEventArgs messageReceived)
        {
            using (Message message = messageReceived.GetMessage())
            {
                if(message.Tag == Tags.RequestPlayerInfo)
                {
                    using(DarkRiftReader reader = message.GetReader())
                    {
                        ushort id = reader.ReadUInt16();
                        string race = reader.ReadString();
                        string equipped = reader.ReadString();
                        string name = reader.ReadString();

                        // The client's own id is the local player, set up on Player1 as slot 1;
                        // any other id is the opponent, set up on Player2 as slot 2. Online,
                        // Update waits for both animators before running the game.
                        if(id == client.ID)
                        {
                            PlayerAnimator = PrepareCharacter.SetupCharacter(Player1, race, name, equipped, 1, PlayerAnimator, EnemyAnimator);

                            PlayerName.text = name;
                            foreach(Text t in IntroPlayerNames)
                            {
                                t.text = name;
                            }
                        }
                        else
                        {
                            EnemyAnimator = PrepareCharacter.SetupCharacter(Player2, race, name, equipped, 2, PlayerAnimator, EnemyAnimator);

                            OpponentName.text = name;
                        }
                    }
                }

                if(message.Tag == Tags.LDSequence)
                {
                    using (DarkRiftReader reader = message.GetReader())
                    {
                        // A new sequence discards the old one and restarts at its first key.
                        Progress = 0;
                        Sequence.Clear();

                        string[] ReceivedSequence = reader.ReadStrings();
                        bool IsCombo = reader.ReadBoolean();

                        foreach (Transform sequenceBox in SequenceUI.transform)
                        {
                            Destroy(sequenceBox.gameObject);
                        }

                        for (int i = 0; i < ReceivedSequence.Length; i++)
                        {
                            // Each string must be an exact KeyCode name such as UpArrow;
                            // Enum.Parse throws on a name it doesn't know.
                            KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), ReceivedSequence[i]);
                            Sequence.Add(key);

                            int prefabIndex;

                            if (key == KeyCode.UpArrow)
                            {
                                prefabIndex = 0;
                            }
                            else if (key == KeyCode.DownArrow)
                            {
                                prefabIndex = 1;
                            }
                            else if (key == KeyCode.LeftArrow)
                            {
                                prefabIndex = 2;
                            }
                            else
                            {
                                prefabIndex = 3;
                            }

                            GameObject g = Instantiate(SequencePrefabs[prefabIndex], Vector3.zero, Quaternion.identity);
                            g.transform.SetParent(SequenceUI.transform);
                            g.transform.localScale = Vector3.one;

                            if(i == 0)
                            {
                                g.transform.GetChild(0).GetComponent<Image>().sprite = NextInputHighlight;
                            }
                        }

                        // A combo sequence sets the flag now but shows its prompt 2.5 s later, and
                        // the panel is raised only for non-combo sequences; a non-combo message
                        // leaves the flag as it was, and LDScore clears it.
                        if(IsCombo)
                        {
                            IsComboRound = true;

                            StartCoroutine(setComboUI());
                        }

                        if(!IsComboRound)
                        UIAnim.SetBool("Up", true);
                    }
                }

                if(message.Tag == Tags.LDScore)
                {
                    using(DarkRiftReader reader = message.GetReader())
                    {
                        ushort id = reader.ReadUInt16();

                        // An id of 0 is ignored; the using blocks still dispose the reader and the
                        // message.
                        if(id == 0)
                        {
                            return;
                        }

                        // The local player scored. Score, combo, round and rounds won are taken as
                        // sent rather than counted here.
                        if(id == client.ID)
                        {
                            int attackType = reader.ReadInt32();
                            int score = reader.ReadInt32();
                            int comboScore = reader.ReadInt32();
                            int newRound = reader.ReadInt32();
                            int roundsWon = reader.ReadInt32();

                            if (IsComboRound)
                            {
                                foreach (Transform UIElement in ComboUI.transform)
                                {
                                    Destroy(UIElement.gameObject);
                                }
                                IsComboRound = false;
                            }

                            PlayerScore = score;
                            PlayerCombo = comboScore;
                            Round = newRound;
                            RoundsWon = roundsWon;

                            // When the sent score is 0 the enemy's score is zeroed too, so both
                            // sides start the new round together.
                            if (score == 0)
                            {
                                EnemyScore = 0;
                            }

                            if (roundsWon == 1)
                            {
                                PlayerRoundsWonUI.sprite = RoundWonImage;
                            }
                            else if (roundsWon == 2)
                            {
                                PlayerRoundsWonUI.sprite = GameWonImage;
                            }

                            Progress = 0;
                            EnemyProgress = 0;
                            GamePaused = true;

                            EnemyAnimator.SetBool("Win", false);
                            PlayerAnimator.SetBool("Win", true);

                            EnemyAnimator.SetInteger("AttackType", attackType);
                            PlayerAnimator.SetInteger("AttackType", attackType);

                            EnemyAnimator.SetTrigger("Attack");
                            PlayerAnimator.SetTrigger("Attack");


                            foreach (GameObject progress in EnemyProgressUI)
                            {
                                progress.GetComponent<Image>().sprite = EnemyProgress2;
                            }

                            // Destroying the boxes empties SequenceUI, which stops HandleInput
                            // from sending keys and makes PlayerReady send LDConfirm to ask for
                            // the next sequence.
                            foreach (Transform UIElement in SequenceUI.transform)
                            {
                                Destroy(UIElement.gameObject);
                            }

                            UIAnim.SetBool("Up", false);
                        }
                        else
                        {
                            int attackType = reader.ReadInt32();
                            int enemyScore = reader.ReadInt32();
                            int enemyCombo = reader.ReadInt32();
                            int newRound = reader.ReadInt32();
                            int roundsLost = reader.ReadInt32();

                            if (IsComboRound)
                            {
                                foreach (Transform UIElement in ComboUI.transform)
                                {
                                    Destroy(UIElement.gameObject);
                                }
                                IsComboRound = false;
                            }

                            EnemyScore = enemyScore;

                            if (enemyScore == 0)
                            {
                                PlayerScore = 0;
                            }
                            EnemyCombo = enemyCombo;
                            Round = newRound;
                            RoundsLost = roundsLost;

                            if (roundsLost == 1)
                            {
                                EnemyRoundsWonUI.sprite = RoundWonImage;
                            }
                            else if (roundsLost == 2)
                            {
                                EnemyRoundsWonUI.sprite = GameWonImage;
                            }

                            Progress = 0;
                            EnemyProgress = 0;
                            GamePaused = true;

                            EnemyAnimator.SetBool("Win", true);
                            PlayerAnimator.SetBool("Win", false);

                            EnemyAnimator.SetInteger("AttackType", attackType);
                            PlayerAnimator.SetInteger("AttackType", attackType);

                            EnemyAnimator.SetTrigger("Attack");
                            PlayerAnimator.SetTrigger("Attack");

                            foreach (GameObject progress in EnemyProgressUI)
                            {
                                progress.GetComponent<Image>().sprite = EnemyProgress2;
                            }

                            foreach (Transform UIElement in SequenceUI.transform)
                            {
                                Destroy(UIElement.gameObject);
                            }

                            UIAnim.SetBool("Up", false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Offline only: clears the old list and boxes, then picks SequenceLength random keys. The
        /// random index selects both the key and its prefab, so Keys and SequencePrefabs must stay
        /// in the same order, and the first box is highlighted because Progress starts at 0.
        /// </summary>
        private void GenerateSequence()
        {
            if (!OnlineMode)
            {
                Sequence.Clear();

                foreach (Transform sequenceBox in SequenceUI.transform)
                {
                    Destroy(sequenceBox.gameObject);
                }

                for (int i = 0; i < SequenceLength; i++)
                {
                    // Range with int bounds excludes the maximum, so indexes run from 0 to 3.
                    int randomNumber = UnityEngine.Random.Range(0, Keys.Length);
                    Sequence.Add(Keys[randomNumber]);
                    GameObject g = Instantiate(SequencePrefabs[randomNumber], Vector3.zero, Quaternion.identity);
                    g.transform.SetParent(SequenceUI.transform);
                    g.transform.localScale = Vector3.one;

                    if (i == 0)
                    {
                        g.transform.GetChild(0).GetComponent<Image>().sprite = NextInputHighlight;
                    }
                }
            }
        }

        /// <summary>
        /// Static entry that resumes play after a pause; it does nothing unless CanStart is set and
        /// the game is paused. It refreshes the round and score texts, unpauses and restarts the
        /// enemy clock before choosing the next sequence.
        /// </summary>
        public static void PlayerReady()
        {
            LDMaster script = GameObject.FindWithTag("LDScript").GetComponent<LDMaster>();

            if (script.CanStart)
            {
                if (GamePaused)
                {
                    script.RoundsText.text = "ROUND " + script.Round.ToString();
                    script.PlayerScoreUI.text = script.PlayerScore.ToString();
                    script.EnemyScoreUI.text = script.EnemyScore.ToString();

                    GamePaused = false;

                    LastAttack = DateTime.Now;

                    // Online with no sequence boxes, as after LDScore removes them: ask the server
                    // for the next sequence and stop, leaving the LDSequence reply to build it.
                    if (Online && script.SequenceUI.transform.childCount == 0)
                    {
                        using (DarkRiftWriter writer = DarkRiftWriter.Create())
                        {
                            writer.Write(UIManager.InstanceID);

                            using (Message message = Message.Create(Tags.LDConfirm, writer))
                                client.SendMessage(message, SendMode.Reliable);
                        }
                        return;
                    }

                    // Offline this raises the panel and builds a new sequence, while online
                    // GenerateSequence does nothing. It is skipped before the start key and after
                    // the game ends, when StartGame is false, and while IsComboRound is set, so an
                    // active combo round keeps its sequence.
                    if (script.StartGame && !script.IsComboRound)
                    {
                        script.UIAnim.SetBool("Up", true);
                        script.GenerateSequence();
                    }

                }
            }
        }

        /// <summary>
        /// Places the given player at a fixed local position in the duel scene.
        /// </summary>
        public void SetPlayerPosition(GameObject player)
        {
            player.transform.localPosition = new Vector3(-5.362316f, -11.38002f, -60.7921f);
        }

        /// <summary>
        /// For the intro, the object named Network Player is placed 7.2 units further along x than
        /// any other player, so the two characters stand apart.
        /// </summary>
        public void SetPlayerIntroPosition(GameObject player)
        {
            if(player.name == "Network Player")
            {
                player.transform.localPosition = new Vector3(-1.762316f, -11.38002f, -60.7921f);
            }

            else
            {
                player.transform.localPosition = new Vector3(-8.962316f, -11.38002f, -60.7921f);
            }
        }

        /// <summary>
        /// Starts the combo phase: sets the flag, shows ComboUI and spawns the prompt for
        /// Sequence[Progress]. It needs a non-empty Sequence with Progress inside it when the 2.5 s
        /// delay in setComboUI ends.
        /// </summary>
        public void ComboRound()
        {
            IsComboRound = true;
            ComboUI.gameObject.SetActive(true);

            int prefabIndex;

            if (Sequence[Progress] == Keys[0])
            {
                prefabIndex = 0;
            }
            else if (Sequence[Progress] == Keys[1])
            {
                prefabIndex = 1;
            }
            else if (Sequence[Progress] == Keys[2])
            {
                prefabIndex = 2;
            }
            else
            {
                prefabIndex = 3;
            }

            GameObject g = Instantiate(ComboUIElements[prefabIndex], Vector3.zero, Quaternion.identity);
            g.transform.SetParent(ComboUI);
            g.transform.localScale = Vector3.one;
        }

        // A handy algorithm for finding all occurances of a value in a string
        public List<int> AllIndexesOf(string str, string value)
        {
            // Matches don't overlap: after each hit the search resumes past the match, so "aaaa"
            // with "aa" yields 0 and 2, not 0, 1, 2. An empty value is rejected, since IndexOf
            // would match at every index and the loop would not advance.
            if (String.IsNullOrEmpty(value))
                throw new ArgumentException("the string to find may not be empty", "value");
            List<int> indexes = new List<int>();
            for (int index = 0; ; index += value.Length)
            {
                index = str.IndexOf(value, index);
                if (index == -1)
                    return indexes;
                indexes.Add(index);
            }
        }

        /// <summary>
        /// Flips HUDVisible and applies the new state to every CaptureHUD object.
        /// </summary>
        private void HideHUD()
        {
            HUDVisible = !HUDVisible;

            foreach (GameObject g in CaptureHUD)
            {
                g.SetActive(HUDVisible);
            }
        }

        /// <summary>
        /// Percentage of correct presses, rounded to two decimals. One right and one wrong press
        /// make 2 / 3 with the starting counts, which is 66.666…, and rounding 6666.67 gives 6667 /
        /// 100 = 66.67.
        /// </summary>
        private void CalculateAccuracy()
        {
            accuracyValue = ((float)TotalSuccesfulKeyPress / TotalInputs) * 100;
            accuracyValue = Mathf.RoundToInt(accuracyValue * 100f) / 100f;
        }

        /// <summary>
        /// Measured from Start, so it covers the whole scene, pauses and the start screen included.
        /// </summary>
        private void CalculateTotalTime()
        {
            timeScoreModifier = DateTime.Now - startTime;
        }

        /// <summary>
        /// Runs every frame from Update, so the record follows each correct key within the same
        /// frame.
        /// </summary>
        private void CalculateLongestWinStreak()
        {
            if (winStreak > longestWinStreak)
            {
                longestWinStreak = winStreak;
            }
        }

        /// <summary>
        /// The score is whole elapsed seconds times the sum of rounded accuracy and both streaks:
        /// 120 s at 80% with a longest streak of 12 and a current streak of 3 gives 120 × 95 =
        /// 11400. CalculateAccuracy and CalculateTotalTime must run first, as CallEndScreen does.
        /// </summary>
        private void CalculateTotalScore()
        {
            int time = (int)timeScoreModifier.TotalSeconds;
            int speed = (int)speedBonus;
            int accuracy = Mathf.RoundToInt(accuracyValue);

            totalScore = time * (accuracy + longestWinStreak + winStreak);

            Debug.Log(string.Format("TimeModifier: {0}, SpeedBonusInt: {1}, AccuracyValueInt: {2}, LongestWinStreak: {3}, WinStreak: {4}", time, speed, accuracy, longestWinStreak, winStreak));
        }
    }
}
