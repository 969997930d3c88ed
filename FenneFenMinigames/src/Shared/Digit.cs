/*
 * Shows one character of a number by activating one of ten digit objects or a comma object.
 * ScoreDisplay resets each Digit with awakeDigit, then calls setDigit per character and render to
 * show or hide it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.Shared
{
    public class Digit : MonoBehaviour
    {
        public GameObject[] digits;
        public GameObject comma;
        public Animator popoutAnimator;
        public Canvas canvas;

        private GameObject currentDigit;
        private char currentDigitChar;

        /// <summary>
        /// Hides every glyph and points currentDigit at digits[0], so the first setDigit has an
        /// object to deactivate.
        /// </summary>
        public void awakeDigit()
        {
            for (int i = 0; i < digits.Length; i++)
            {
                digits[i].SetActive(false);
            }
            comma.SetActive(false);
            // currentDigitChar goes back to '\0' here, so the next setDigit call with any valid
            // char always switches and pops out.
            currentDigit = digits[0];
            currentDigitChar = '\0';
        }
        public void setDigit(char c)
        {
            // A repeated character returns early, so the pop-out replays only on a real change.
            if (c == currentDigitChar)
            {
                return;
            }
            GameObject newDigit = getGOFromDigit(c);
            if (newDigit)
            {
                currentDigit.SetActive(false);
                newDigit.SetActive(true);
                currentDigit = newDigit;
                currentDigitChar = c;
                popOut();
            }
        }

        private GameObject getGOFromDigit(char c)
        {
            if(c >= '0' && c <= '9') {
                // '7' - '0' gives index 7, so digits must hold ten glyphs ordered 0 to 9.
                int index = c - '0';
                return digits[index];
            }
            if(c == ',')
            {
                return comma;
            }
            // Any other character yields null, and setDigit leaves the display untouched.
            return null;
        }

        private void popOut()
        {
            // Layer -1 with normalized time 0 restarts the state from its start even while it is
            // playing.
            popoutAnimator.Play("Popout", -1, 0f);
        }

        public char getCurrentDigitChar()
        {
            return currentDigitChar;
        }

        public void render(bool toRender)
        {
            canvas.enabled = toRender;
        }
    }
}
