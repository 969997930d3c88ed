/*
 * Plays or stops one of three inspector-assigned audio sources, chosen by a StarTyper difficulty
 * value, so each difficulty choice can have its own sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using FenneFen.Shared;

namespace FenneFen.Minigames.StarTyper
{
    public class STDifficultySelectedAudio : MonoBehaviour
    {
        public AudioSource easy, medium, hard;

        public void playAudio(STGame.EnumSTDifficulty diff)
        {
            switch (diff)
            {
                case STGame.EnumSTDifficulty.Easy:
                // Easy and any value not listed both fall through to the easy source, so an
                // unexpected difficulty still plays a sound.
                default:
                    easy.Play();
                    break;
                case STGame.EnumSTDifficulty.Medium:
                    medium.Play();
                    break;
                case STGame.EnumSTDifficulty.Hard:
                    hard.Play();
                    break;

            }
        }
        public void stopAudio(STGame.EnumSTDifficulty diff)
        {
            switch (diff)
            {
                case STGame.EnumSTDifficulty.Easy:
                // This uses the same mapping as playAudio, so stopping with the difficulty that
                // was played halts the source that was started.
                default:
                    easy.Stop();
                    break;
                case STGame.EnumSTDifficulty.Medium:
                    medium.Stop();
                    break;
                case STGame.EnumSTDifficulty.Hard:
                    hard.Stop();
                    break;
            }
        }

    }
}
