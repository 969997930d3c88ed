/*
 * Drives one floating feedback label for a hit. A Set method fills in the text, parent, scale and
 * position, picks the animation through textType and activates the object, and Update then runs
 * that animation each frame until the object destroys itself. Score and ally-hit labels drift up
 * and fade, critical labels stretch, shrink, stretch and fade, and goal and bodyshot labels fade
 * in, hold and fade out. Most sizes come from the destroyed target's row through
 * GetCriticalScaleValue, and all timings count from startTime, taken in Start.
 */
using System.Runtime.CompilerServices;
using FenneFen.Minigames.BlasterTraining;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.BlasterTraining
{
    public class BTText : MonoBehaviour
    {
        public Text hitScoreText;
        public Text criticalText;
        public Text hitAllyText;
        public Text goalReachedText;
        public Text hitBodyText;
        public GameObject parent;

        private GameObject destroyedTarget;
        private float[] criticalScaleFactor = { 1, };


        private int score;
        private int criticalCount;
        /// <summary>
        /// Selects the animation in Update and defaults to 0, so an object never given a Set call
        /// animates as score text.
        /// </summary>
        private int textType;

        /// <summary>
        /// Row of the destroyed target's BTMovement, the key into GetCriticalScaleValue.
        /// </summary>
        private float row;

        /// <summary>
        /// Time.timeAsDouble when Start ran; every animation phase is measured from it.
        /// </summary>
        private double startTime;

        /// <summary>
        /// The values textType can take, one for each animation in Update.
        /// </summary>
        private const int SCORE_TYPE = 0;
        private const int CRITICAL_TYPE = 1;
        private const int GOAL_TYPE = 2;
        private const int BODY_TYPE = 3;

        void Start()
        {
            startTime = Time.timeAsDouble;
        }
        void Update()
        {
            switch (textType)
            {
                case SCORE_TYPE:
                    AnimateScoreText();
                    break;
                case CRITICAL_TYPE:
                    AnimateCriticalText();
                    break;
                case GOAL_TYPE:
                    AnimateScoreGoalReached();
                    break;
                case BODY_TYPE:
                    AnimateBodyshotText();
                    break;
            }
        }

        private void AnimateScoreText()
        {
            // Steps are per frame, not per second: at 60 fps the label rises 60 units and loses
            // 1.2 alpha over two seconds, so it is fully transparent before it is destroyed.
            transform.position += new Vector3(0, 0.5f);
            var color = gameObject.GetComponent<Text>().color;
            gameObject.GetComponent<Text>().color = new Color(color.r, color.g, color.b, color.a - 0.01f);
            color = gameObject.GetComponent<Outline>().effectColor;
            gameObject.GetComponent<Outline>().effectColor = new Color(color.r, color.g, color.b, color.a - 0.01f);
            // Destroyed two seconds after start, whatever alpha remains.
            if (startTime + 2f < Time.timeAsDouble) Destroy(gameObject);
        }

        public void AnimateScoreGoalReached()
        {
            Color textColor = gameObject.GetComponent<Text>().color;
            Color outlineColor = gameObject.GetComponent<Outline>().effectColor;
            // First 0.2 s: fade in at 5 per second, which from alpha 0 reaches about 1 by the end
            // of the window.
            if (textColor.a < 1 && startTime + 0.20f > Time.timeAsDouble)
            {
                textColor = new Color(textColor.r, textColor.g, textColor.b, textColor.a + 5f * Time.deltaTime);
                outlineColor = new Color(outlineColor.r, outlineColor.g, outlineColor.b, outlineColor.a + 5f * Time.deltaTime);
            }
            else if (startTime + 0.20f < Time.timeAsDouble && startTime + 1.5f > Time.timeAsDouble)
            {
                // From 0.2 to 1.5 s only the text is pinned at full opacity; the outline keeps the
                // alpha that the fade-in left it.
                textColor = new Color(textColor.r, textColor.g, textColor.b, 1);
            }
            else if (startTime + 1.5f <= Time.timeAsDouble)
            {
                // From 1.5 s: fade out at 5 per second, about 0.2 s from full, then destroy once
                // text alpha reaches zero.
                textColor = new Color(textColor.r, textColor.g, textColor.b, textColor.a - 5f * Time.deltaTime);
                outlineColor = new Color(outlineColor.r, outlineColor.g, outlineColor.b, outlineColor.a - 5f * Time.deltaTime);
                if (textColor.a <= 0)
                {
                    Destroy(gameObject);
                }
            }
            // Color is a struct, so the edited copies must be written back for the change to show.
            gameObject.GetComponent<Text>().color = textColor;
            gameObject.GetComponent<Outline>().effectColor = outlineColor;
        }

        private void AnimateBodyshotText()
        {
            Color textColor = gameObject.GetComponent<Text>().color;
            Color outlineColor = gameObject.GetComponent<Outline>().effectColor;
            // Same fade-in, hold and fade-out shape as the goal text, but the hold ends at 0.5 s
            // instead of 1.5 s.
            if (textColor.a < 1 && startTime + 0.20f > Time.timeAsDouble)
            {
                textColor = new Color(textColor.r, textColor.g, textColor.b, textColor.a + 5f * Time.deltaTime);
                outlineColor = new Color(outlineColor.r, outlineColor.g, outlineColor.b, outlineColor.a + 5f * Time.deltaTime);
            }
            else if (startTime + 0.20f < Time.timeAsDouble && startTime + 0.5f > Time.timeAsDouble)
            {
                textColor = new Color(textColor.r, textColor.g, textColor.b, 1);
            }
            else if (startTime + 0.5f <= Time.timeAsDouble)
            {
                textColor = new Color(textColor.r, textColor.g, textColor.b, textColor.a - 5f * Time.deltaTime);
                outlineColor = new Color(outlineColor.r, outlineColor.g, outlineColor.b, outlineColor.a - 5f * Time.deltaTime);
                if (textColor.a <= 0)
                {
                    Destroy(gameObject);
                }
            }
            gameObject.GetComponent<Text>().color = textColor;
            gameObject.GetComponent<Outline>().effectColor = outlineColor;
        }

        private void AnimateCriticalText()
        {
            // Every scale step is multiplied by the row factor, so rows with a smaller factor
            // stretch less.
            float scaleFactor = GetCriticalScaleValue(row);
            //Front Part of Animation
            if (startTime + 0.20f > Time.timeAsDouble)
            {
                // Grows for 0.2 s, y at 5 per second against x at 0.6, so the label stretches
                // mostly upward; with factor 0.8 this adds about 0.8 to the y scale.
                transform.localScale += new Vector3(0.6f * Time.deltaTime, 5f * Time.deltaTime) * scaleFactor;
            }
            //Middle 
            else if (startTime + 0.60f < Time.timeAsDouble && startTime + 0.65f > Time.timeAsDouble)
            {
                // No branch covers 0.2 to 0.6 s, so the label holds its size there and then
                // shrinks at the same rate for 0.05 s.
                transform.localScale -= new Vector3(0.6f * Time.deltaTime, 5f * Time.deltaTime) * scaleFactor;
            }
            else if (startTime + 0.65f < Time.timeAsDouble && startTime + 0.85f > Time.timeAsDouble)
            {
                // From 0.65 to 0.85 s it grows again while criticalText and its outline lose 0.03
                // alpha per frame.
                transform.localScale += new Vector3(0.6f * Time.deltaTime, 5f * Time.deltaTime) * scaleFactor;
                criticalText.color = criticalText.color - new Color(0, 0, 0, 0.03f);
                var outlineColor = criticalText.GetComponent<Outline>().effectColor;
                criticalText.GetComponent<Outline>().effectColor = outlineColor - new Color(0, 0, 0, 0.03f);
            }
            else if (startTime + 0.85f < Time.timeAsDouble)
            {
                // At 60 fps the 0.2 s fade takes only about 0.36 off alpha, so the label is
                // removed while still mostly visible.
                Destroy(gameObject);
            }
        }

        public void SetScoreGoalHitText()
        {
            // Fixed scale, not row-based; alpha starts at 0 so the goal animation fades the text
            // in.
            transform.parent = parent.transform;
            gameObject.transform.localScale = new Vector3(0.1f, 1f);
            goalReachedText.color = new Color(goalReachedText.color.r, goalReachedText.color.g, goalReachedText.color.b, 0);
            textType = GOAL_TYPE;
            gameObject.SetActive(true);
        }

        public void SetBodyshotText(Vector3 pointerPosition, GameObject destroyedTarget, System.Random rand)
        {
            transform.parent = parent.transform;
            transform.position = pointerPosition + new Vector3(15, 20);
            hitBodyText.color = new Color(hitBodyText.color.r, hitBodyText.color.g, hitBodyText.color.b, 0);
            textType = BODY_TYPE;
            // The destroyed target must carry a BTMovement, or reading row throws.
            row = destroyedTarget.GetComponent<BTMovement>().row;
            // Example: row 2 gives factor 0.65, so the scale is (0.078, 0.65).
            transform.localScale = new Vector3(0.12f, 1f) * GetCriticalScaleValue(row);
            // rand.Next(0, 3) returns 0, 1 or 2, so one of the three messages is always set.
            switch (rand.Next(0, 3))
            {
                case (0):
                    GetComponent<Text>().text = "Nice Hit!";
                    break;
                case (1):
                    GetComponent<Text>().text = "Good Shot!";
                    break;
                case (2):
                    GetComponent<Text>().text = "Excellent Aim!";
                    break;
            }
            gameObject.SetActive(true);
        }

        public void SetScoreText(int score, Vector3 pointerPosition, GameObject destroyedTarget)
        {
            this.destroyedTarget = destroyedTarget;
            transform.parent = parent.transform;
            row = destroyedTarget.GetComponent<BTMovement>().row;
            // Row 1 gives 0.8, so the scale is (0.08, 0.8); a row with no case gives 0 and the
            // label shrinks to nothing.
            transform.localScale = new Vector3(0.1f, 1f) * GetCriticalScaleValue(row);
            textType = SCORE_TYPE;
            this.score = score;
            hitScoreText.text = " + " + score.ToString();
            // Placed 45 units above the pointer.
            transform.position = pointerPosition + new Vector3(0, 45);
            gameObject.SetActive(true);
        }
        public void PrintBonusScore(GameObject target)
        {
            transform.parent = parent.transform;
            // No destroyed target is passed in, so row 2 (factor 0.65) is used, and the text sits
            // 80 units above the given target.
            transform.localScale = new Vector3(0.1f, 1f) * GetCriticalScaleValue(2);
            textType = SCORE_TYPE;
            score = BTBonusManager.BONUS_SCORE;
            hitScoreText.text = " + " + score.ToString();
            transform.position = target.transform.position + new Vector3(0f, 80f,0f);
            gameObject.SetActive(true);
        }

        public void SetHitAllyText(int score, Vector3 pointerPosition, GameObject destroyedTarget)
        {
            this.destroyedTarget = destroyedTarget;
            transform.parent = parent.transform;
            row = destroyedTarget.GetComponent<BTMovement>().row;
            transform.localScale = new Vector3(0.1f, 1f) * GetCriticalScaleValue(row);
            textType = SCORE_TYPE;
            this.score = score;
            // Same layout as SetScoreText, but it writes hitAllyText with a minus sign before the
            // score it is given.
            hitAllyText.text = " - " + score.ToString();
            transform.position = pointerPosition + new Vector3(0, 45);
            gameObject.SetActive(true);
        }

        public void SetCriticalText(int criticalCount, Vector3 pointerPosition, GameObject destroyedTarget)
        {
            this.destroyedTarget = destroyedTarget;
            transform.parent = parent.transform;
            // Starts tiny at (0.005, 0.05); AnimateCriticalText grows it from there.
            transform.localScale = new Vector3(0.005f, 0.05f);
            textType = CRITICAL_TYPE;
            this.criticalCount = criticalCount;
            row = destroyedTarget.GetComponent<BTMovement>().row;
            // A count of 1 or less shows the plain text; a count of 3 shows "CRITICAL!! x3".
            if (criticalCount <= 1)
            {
                criticalText.text = "CRITICAL!!";
            }
            else if (criticalCount > 1)
            {
                criticalText.text = "CRITICAL!! x" + criticalCount;
            }
            transform.position = pointerPosition + new Vector3(10, 20);
            gameObject.SetActive(true);
        }

        public float GetCriticalScaleValue(float row)
        {
            // Rows 0.5 to 1.5 give 0.8, row 2 gives 0.65, rows 3 and 3.5 give 0.5, and rows 4 to 5
            // give 0.45. A float switch matches exact values only, so 2.5, 1.49 or any other value
            // falls through to 0.
            switch (row)
            {
                case (2f):
                    return 0.65f;
                case (0.5f):
                case (1f):
                case (1.5f):
                    return 0.8f;
                case (3f):
                case (3.5f):
                    return 0.5f;
                case (4f):
                case (4.5f):
                case (5f):
                    return 0.45f;
            }
            return 0f;
        }
    }
}
