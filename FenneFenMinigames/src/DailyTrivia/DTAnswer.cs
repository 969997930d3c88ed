using UnityEngine;
using UnityEngine.UI; // for text

using UnityEngine.Events; // for an event

namespace FenneFen.Minigames.DailyTrivia
{
    // attach to the 4 buttons that represent question answers
    public class DTAnswer : MonoBehaviour
    {
        // flag for checking if this is the answer
        public bool isCorrect;

        // Ref to manager to pass off to, and Left/Right equivalent correct incorrect game objects
        public DailyTriviaManager gameManager;
        public GameObject incorrect;
        public GameObject correct;

        // text holder
        public Text answerText;

        // button theming. not right/wrong but selected / not
        public Image buttonImage;

        // animator to css fadein the button
        public Animator fadeInAnimator;
        public UnityEvent onFadedIn; 

        // bool to stop clicking on second incorrect answer and gaining points
        private bool clicked;


        /// <summary>
        /// Each button accepts only one click per question, so a wrong button cannot be clicked
        /// again for a second penalty.
        /// </summary>
        public void OnAnswer()
        {
            if (!gameManager.isActive)
            {
                return;
            }
            if (clicked)
            {
                return;
            }
            clicked = true;
            if (isCorrect) // change color to green
            {
                gameManager.Correct();
                correct.SetActive(true);
            } 
            else // change color to red
            {
                gameManager.Incorrect();
                incorrect.SetActive(true);
            }            
        }

        public void fadeIn()
        {            
            // Restarts the fade from the beginning of layer 0, even if it is already playing.
            fadeInAnimator.Play("FadeIn", 0, 0);
        }

        public void onFadeinAnimationComplete()
        {
            // Raised by the end of the fade animation; the listeners are wired in the scene.
            onFadedIn.Invoke();
        }

        public void onNextQuestion(string text, bool isCorrectAnswer)
        {
            answerText.text = text;

            isCorrect = isCorrectAnswer;
            
            // Resets the per-question state and hides the previous question's correct or incorrect
            // marker.
            clicked = false;

            correct.SetActive(false);
            incorrect.SetActive(false);
            fadeInAnimator.Play("FadedOut");
        }
    }
}
