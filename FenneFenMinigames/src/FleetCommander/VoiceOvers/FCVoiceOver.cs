/*
 * Plays the voice-over for its type, using the fixed AudioSource if one is assigned and otherwise
 * the RandomAudioPicker; with neither assigned it does nothing.
 */
using FenneFen.Minigames.Shared;
using UnityEngine;

namespace FenneFen.Minigames.FleetCommander.VoiceOvers
{
    public class FCVoiceOver : MonoBehaviour
    {
        public EnumFCVoiceOver type;
        public AudioSource audioSource;
        public RandomAudioPicker randomAudioPicker;

        public void playSound()
        {
            if (audioSource != null)
            {
                audioSource.Play();
                return;
            }

            if (randomAudioPicker != null)
            {
                randomAudioPicker.PlayRandomAudioClip();
                return;
            }
        }
    }
}
