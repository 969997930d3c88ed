/*
 * Plays one AudioSource on this object or its children, picked uniformly; Start must run first and
 * at least one source must exist.
 */
using UnityEngine;

namespace FenneFen.Minigames.Shared
{
    public class RandomAudioPicker : MonoBehaviour
    {
        private AudioSource[] clips;

        private void Start()
        {
            clips = GetComponentsInChildren<AudioSource>();
        }

        public void PlayRandomAudioClip()
        {
            int randIndex = Random.Range(0, clips.Length);
            clips[randIndex].Play();
        }
    }
}
