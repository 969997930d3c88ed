/*
 * Runs a five-round trivia game: questions are loaded from a JSON text asset into a list, and each
 * round draws one at random without replacement and shuffles its answers across the DTAnswer
 * buttons. A round can be answered only after questionsFadedIn sets isActive; Update then counts
 * down the 30-second timer. A correct answer banks the round's possible score, which is 100 less
 * 25 per wrong pick. It then starts a ticking animation that turns each remaining second into one
 * bonus point. When that drains to zero, the next round is set up, or after the fifth round the
 * end screen is shown and the score is sent over DarkRift.
 */
using FenneFen.Shared;
using DarkRift;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.DailyTrivia
{ 
    // these two are used to parse the questions json file and store the data in a Question object
    [System.Serializable]
    public class Questions
    {
        public Question[] questions;
    }
    [System.Serializable]
    public class Question
    {
        /// <summary>
        /// JsonUtility fills these public fields by matching their names to the JSON keys, so
        /// renaming a field leaves it at its default after parsing.
        /// </summary>
        public string question;
        public string correctAnswer;
        /// <summary>
        /// setupNextQuestion gives each incorrect answer its own button out of four, after the
        /// correct one has taken one, so this array can hold at most three entries.
        /// </summary>
        public string[] incorrectAnswers;
    }

    public class DailyTriviaManager : MonoBehaviour
    {
        [Header("Questions")]
        public TextAsset questionsAsJson;
        /// <summary>
        /// Pool of unused questions; setupNextQuestion removes each question it draws, so no
        /// question repeats within one game.
        /// </summary>
        private List<Question> questions;

        [Header("UI References")]
        public DTAnswer[] answers;
        public GameObject mainUI;
        public GameObject endScreenUI;
        public Text questionText;
        public Text timerText;
        public Text roundText;
        public Text totalScoreText;
        public Text previewScoreText;
        public Text endScreenCredits;
        public Text notificationCredits;
        /// <summary>
        /// Reset to 30 each question, counted down in Update while isActive is true, then drained
        /// one whole unit per bonus point during the ticking animation.
        /// </summary>
        public float timeLeft;
        public int currentQuestionIdx = 0;
        public Question currentQuestion;
        /// <summary>
        /// Set by questionsFadedIn and cleared by Correct; DTAnswer ignores clicks while it is
        /// false.
        /// </summary>
        public bool isActive = false;
        public bool isTicking = false;
        private const float tickDelta = 0.05f;
        public float tickingCounter = 0f;

        public bool gameOver = false;

        [Header("State tracking")]
        public int round = 1;
        private int score = 0;
        private static readonly int BONUS_PER_REMAINING_SECOND = 1;
        private static readonly int NUMBER_OF_QUESTIONS = 5;
        /// <summary>
        /// Starts each round at 100 and loses 25 per wrong pick, floored at 0, so a correct answer
        /// on the fourth pick earns 25.
        /// </summary>
        private int possibleScore = 100;

        [Header("Audio Sources")]
        public AudioSource incorrect;
        public AudioSource correct;
        public AudioSource nextQuestion;
        public AudioSource tickingSound;

        // Start is called before the first frame update
        void Start()
        {
            // Questions must be loaded before setupNextQuestion draws from them; round starts at 0
            // because that call increments it, so the first question shows as 1/5.
            loadQuestionsFromJSON();
            round = 0;
            setupNextQuestion();
        }

        // Update is called once per frame
        void Update()
        {
            // While the bonus is being counted, the countdown is paused; Correct has already
            // cleared isActive, so no answer can be clicked.
            if (isTicking)
            {
                tickAnimation();
                return;
            }

            if (!isActive)
            {
                return;
            }

            // Compares the whole second shown before and after this frame's decrement, so the tick
            // sound plays once each time the number drops, e.g. 3.02 to 2.98 turns a shown 4 into
            // 3.
            var initialTime = Mathf.CeilToInt(timeLeft);

            timeLeft = Mathf.Max(0, timeLeft - Time.deltaTime);
            var secondsLeft = Mathf.CeilToInt(timeLeft);

            timerText.text = secondsLeft.ToString();

            if (initialTime != secondsLeft)
            {                
                tickingSound.Play();
            }
        }

        private void startTickingAnimation()
        {
            isTicking = true;
            tickingCounter = 0;
        }

        private void tickAnimation()
        {
            if (timeLeft <= 0)
            {
                onFinishedTickingAnimation();
                return;
            }

            // A tick fires at most once per frame and only after more than tickDelta seconds have
            // built up; each removes one second and adds one point. From 12.3 seconds the steps go
            // 11.3, 10.3 ... 0.3, -0.7, paying 13 points before the check above ends the
            // animation.
            tickingCounter += Time.deltaTime;
            if (tickingCounter > tickDelta)
            {
                tickingCounter = 0;

                timeLeft--;
                timerText.text = Mathf.CeilToInt(timeLeft).ToString();

                score += BONUS_PER_REMAINING_SECOND;
                totalScoreText.text = score.ToString();
            }
        }

        private void onFinishedTickingAnimation()
        {
            isTicking = false;

            // round was incremented when this question was set up, so after the fifth question it
            // equals NUMBER_OF_QUESTIONS and the game ends instead of drawing another.
            if (round >= NUMBER_OF_QUESTIONS)
            {                
                endScreenCredits.text = totalScoreText.text;
                endScreenUI.SetActive(true);
                gameOver = true;
                notificationCredits.text = totalScoreText.text;

                // The final score goes out as a single int under the DailyTrivia tag with reliable
                // delivery; the using blocks dispose the writer and the message.
                using (DarkRiftWriter writer = DarkRiftWriter.Create())
                {
                    Debug.Log("Daily Trivia submitting " + score);
                    writer.Write(score);

                    using (Message message = Message.Create(Tags.DailyTrivia, writer))
                        AccountsManager.client.SendMessage(message, SendMode.Reliable);
                }
                return;
            }
            setupNextQuestion();
        }

        /// <summary>
        /// Opens the round for answers and lets Update start running the countdown.
        /// </summary>
        public void questionsFadedIn()
        {
            isActive = true;
        }

        public void Correct()
        {
            correct.Play();
            score += possibleScore;
            totalScoreText.text = score.ToString();
            startTickingAnimation();
            isActive = false;
        }

        /// <summary>
        /// Leaves isActive set, so the player can keep trying other buttons; each DTAnswer blocks a
        /// second click on itself.
        /// </summary>
        public void Incorrect()
        {
            incorrect.Play();
            possibleScore -= 25;
            if (possibleScore <= 0)
            {
                possibleScore = 0;
            }
            previewScoreText.text = possibleScore.ToString();
        }

        private void setupNextQuestion()
        {
            // An exhausted pool logs an error and leaves the round as it was, so the JSON needs at
            // least NUMBER_OF_QUESTIONS questions for a full game.
            if (questions.Count <= 0)
            {
                Debug.LogError("out of questions");                
                return;
            }

            // load question setup answers
            currentQuestionIdx = Random.Range(0, questions.Count);
            currentQuestion = questions[currentQuestionIdx];
            questions.RemoveAt(currentQuestionIdx);

            questionText.text = currentQuestion.question;

            // Shuffles by drawing button slots without replacement: the correct answer takes a
            // random one of the four, then each incorrect answer takes a random one of those left.
            List<int> possibleIndexes = new List<int> { 0, 1, 2, 3};

            int listIdx = Random.Range(0, possibleIndexes.Count);

            int answerIdx = possibleIndexes[listIdx];
            possibleIndexes.RemoveAt(listIdx);

            // setup just this one because we want to fade in button 1
            answers[answerIdx].onNextQuestion(currentQuestion.correctAnswer, true);

            // for idx in wrongs
            for (int i = 0; i < currentQuestion.incorrectAnswers.Length; i++)
            {
                listIdx = Random.Range(0, possibleIndexes.Count);

                answerIdx = possibleIndexes[listIdx];
                possibleIndexes.RemoveAt(listIdx);

                answers[answerIdx].onNextQuestion(currentQuestion.incorrectAnswers[i], false);
            }

            // reset timer
            round++;
            // Each round restarts with 30 seconds and a fresh 100-point possible score.
            timeLeft = 30f;
            possibleScore = 100;
            roundText.text = round.ToString() + "/" + NUMBER_OF_QUESTIONS.ToString();
            previewScoreText.text = possibleScore.ToString();
            timerText.text = Mathf.CeilToInt(timeLeft).ToString();

            // start fade in animation, and die
            answers[0].fadeIn();
            nextQuestion.Play();
        }

        private void loadQuestionsFromJSON()
        {
            // Copies the parsed array into a List so setupNextQuestion can remove questions as it
            // draws them.
            Questions theQuestions = JsonUtility.FromJson<Questions>(questionsAsJson.text);

            questions = new List<Question>(theQuestions.questions);
        }

        private void loadQuestionsFromServer()
        {
        }
    }
}
