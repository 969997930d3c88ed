/*
 * Plays the assigned AudioSource once delaySec has run out, then again about every second.
 */
using UnityEngine;

namespace FenneFen.Minigames
{    public class DelayAudio : MonoBehaviour
    {

        public AudioSource timeraudio;

        private void Update()
        {
            delaySec -= Time.deltaTime;
            if (delaySec <= 0f)
            {
                timeraudio.Play();
                // Repeats reset to one second, not to the configured starting delay.
                delaySec = 1;
            }

        }

        public float delaySec = 1f;
    }
}
