/*
 * Counts a shown integer toward a target score, one step every 0.02 seconds, and writes it right
 * to left into Digit objects with en-US separators. UpdateScore sets target and direction and
 * starts a coroutine; each setNumberInterval tick moves currentNum by increment and stops once the
 * target is reached.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

namespace FenneFen.Minigames.Shared
{
    public class ScoreDisplay : MonoBehaviour
    {
        [Header("Internals")] 
        public Digit[] digits;
        [Header("Modifiable")] 
        public int increment = 1;
        public bool autoIncrementValue;

        private bool positiveDir = true;
        private int targetNum = 0;
        private int currentNum = 0;
        private bool keepIteratorAlive;
        private bool forceUpdate;
        
        private static readonly CultureInfo US_DIGITS = new CultureInfo("en-US");

        public void Awake()
        {
            resetDigits();
        }

        public void setAutoMode()
        {
            autoIncrementValue = true;
        }

        public void UpdateScore(int score)
        {
            // An unchanged target is ignored unless resetDigits has set forceUpdate.
            if (score == targetNum && !forceUpdate)
            {
                return;
            }

            forceUpdate = false;

            stopInterval();

            if (score < 0)
            {
                score = 0;
            }
            
            // Direction compares against the old target, not currentNum; an equal score gives
            // positiveDir false.
            positiveDir = score > targetNum;
            targetNum = score;

            if (autoIncrementValue)
            {
                int gap = Math.Abs(targetNum - currentNum);
                int inc = 1;

                // The step is the largest power of ten that brings gap under 100: gap 2500 becomes
                // 250, then 25, so increment is 100.
                while (gap >= 100)
                {
                    inc *= 10;
                    gap /= 10;
                }

                increment = inc;
            }

            keepIteratorAlive = true;
            StartCoroutine(setNumberCoroutine());
        }

        public void resetDigits()
        {
            targetNum = 0;
            currentNum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                digits[i].render(false);
                digits[i].awakeDigit();
            }
            // forceUpdate lets UpdateScore(0) run although targetNum is already 0; the first tick
            // steps below 0, clamps back and shows "0".
            forceUpdate = true;
            UpdateScore(0);
        }

        private IEnumerator setNumberCoroutine()
        {
            while(keepIteratorAlive)
            {
                setNumberInterval();
                yield return new WaitForSeconds(0.02f);
            }
        }

        private void setNumberInterval()
        {
            currentNum += increment * (positiveDir ? 1 : -1);

            // An overshoot is clamped to the target before stopInterval ends the coroutine; the
            // rest of this tick still runs, so the final value is drawn.
            if ((positiveDir && currentNum >= targetNum) || (!positiveDir && currentNum <= targetNum))
            {
                currentNum = targetNum;
                stopInterval();
            }
            if (autoIncrementValue)
            {
                int gap = Math.Abs(targetNum - currentNum);
                int inc = 1;

                while (gap >= 100)
                {
                    inc *= 10;
                    gap /= 10;
                }
                increment = inc;
            }

            setDigits(currentNum);
        }

        private void stopInterval()
        {
            keepIteratorAlive = false;
            StopAllCoroutines();
        }

        private void setDigits(int n)
        {
            // 12345 formats as "12,345": digits[0] gets '5', digits[3] gets ',', digits[5] gets
            // '1', and any further Digit is hidden.
            string numStr = string.Format(US_DIGITS, "{0:n0}", n);
            if(n <= 0) {
                numStr = "0";
            }
            for (int i = 0; i < digits.Length; i++)
            {
                if(i < numStr.Length) {
                    digits[i].setDigit(numStr[numStr.Length - i - 1]);
                    digits[i].render(true);
                } else {
                    digits[i].render(false);
                }
            }
        }
    }
}
