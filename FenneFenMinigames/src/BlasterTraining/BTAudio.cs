/*
 * Plays one-shot sound effects for shots and hits, picking random clips from the blaster and
 * body-shot arrays with a Random supplied through SetRandom.
 */
using UnityEngine;
using System;
using Random = System.Random;

namespace FenneFen.Minigames.BlasterTraining
{
    public class BTAudio : MonoBehaviour
    {
        AudioSource audioSource;

        float blasterVolume = 1f;
        float criticalVolume = 0.75f;
        float bodyVolume = 0.75f;
        float friendlyVolume = 0.75f;

        public AudioClip[] blasterSound;
        public AudioClip[] bodyShots;
        public AudioClip critical;
        public AudioClip friendly;

        Random rand;

        /// <summary>
        /// SetRandom must run before PlayShootAudio or PlayBodyshotAudio, because both draw from
        /// this generator.
        /// </summary>
        public void SetRandom(Random rand)
        {
            this.rand = rand;
        }

        // Use this for initialization
        void Start()
        {

            audioSource = GetComponent<AudioSource>();


        }

        public void PlayShootAudio()
        {
            // Next(0, 5) never returns 5, so indices 0 to 4 are used and blasterSound needs at
            // least five clips.
            audioSource.PlayOneShot(blasterSound[rand.Next(0, 5)], blasterVolume);
        }

        public void PlayHeadshotAudio()
        {
            audioSource.PlayOneShot(critical, criticalVolume);
        }

        public void PlayBodyshotAudio()
        {
            // Picks index 0, 1 or 2, so bodyShots needs at least three clips.
            audioSource.PlayOneShot(bodyShots[rand.Next(0, 3)], bodyVolume);
        }

        public void PlayFriendlyShot()
        {
            audioSource.PlayOneShot(friendly, friendlyVolume);
        }
    }
}
