/*
 * Pulses a low-fuel UI Text once each time its object is enabled. Text and outline alpha drop by
 * 0.005 every 0.01 s until below 0.5, then climb back to 1. Instances without isLowFuelText do
 * nothing here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRText : MonoBehaviour
    {
        public Text text;
        public Outline outline;

        public bool isLowFuelText;

        void OnEnable()
        {
            if (isLowFuelText)
            {
                outline = GetComponent<Outline>();
                text = GetComponent<Text>();

                StartCoroutine(LowFuel());
            }
        }

        IEnumerator LowFuel()
        {
            // Waits shorter than a frame resume on the next frame, so the 101 steps down take
            // about 1.7 s at 60 frames per second.
            while (text.color.a >= .5f)
            {
                text.color -= new Color(0f, 0f, 0f, .005f);
                outline.effectColor -= new Color(0f, 0f, 0f, .005f);

                yield return new WaitForSeconds(.01f);
            }

            while (text.color.a < 1f)
            {
                text.color += new Color(0f, 0f, 0f, .005f);
                outline.effectColor += new Color(0f, 0f, 0f, .005f);

                yield return new WaitForSeconds(.01f);
            }
        }

    }
}
