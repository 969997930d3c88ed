/*
 * Switches a powerline and its audio object on for 3 seconds and off for 4, in a loop while this
 * object is active, and plays a shock clip on any collision with this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRPowerCupling : MonoBehaviour
    {
        public GameObject powerline;
        public GameObject audio;
        public AudioClip shockClip;

        void Start()
        {
            StartCoroutine(PowerLoop());
        }

        private void OnCollisionEnter2D(Collision2D col)
        {
            audio.GetComponent<AudioSource>().PlayOneShot(shockClip);
        }

        IEnumerator PowerLoop()
        {
            while(gameObject.activeSelf)
            {
                powerline.SetActive(true);
                audio.SetActive(true);
                yield return new WaitForSeconds(3f);
                powerline.SetActive(false);
                audio.SetActive(false);
                yield return new WaitForSeconds(4f);
            }
        }



    }
}
