/*
 * Moves a probe up and down around its start point in an endless loop and plays a random probe
 * sound on every collision.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRProbe : MonoBehaviour
    {
        System.Random rand = new System.Random();
        private Vector2 startPosition;

        public float flightDistance;
        public float speed;
        public AudioClip[] probeSounds;
        public AudioSource audioSource;

        Rigidbody2D rb;

        // Start is called before the first frame update
        void Start()
        {
            rb = GetComponent<Rigidbody2D>();
            startPosition = gameObject.transform.position;
            StartCoroutine(ProbeMovement());
        }
        private void OnCollisionEnter2D(Collision2D col)
        {
            audioSource.PlayOneShot(probeSounds[rand.Next(0, probeSounds.Length)]);
        }

        /// <summary>
        /// One cycle rises to flightDistance above the start, falls to flightDistance below it,
        /// then climbs back to the start. Each step moves speed units and waits 0.01 s, so speed 1
        /// with flightDistance 100 takes about 400 steps per cycle.
        /// </summary>
        IEnumerator ProbeMovement()
        {
            while (gameObject.transform.position.y < startPosition.y + flightDistance)
            {
                rb.MovePosition(rb.position + new Vector2(0, speed));
                yield return new WaitForSeconds(.01f);
            }
            while (gameObject.transform.position.y > startPosition.y - flightDistance)
            {
                rb.MovePosition(rb.position - new Vector2(0, speed));
                yield return new WaitForSeconds(.01f);
            }
            while (gameObject.transform.position.y < startPosition.y)
            {
                rb.MovePosition(rb.position + new Vector2(0, speed));
                yield return new WaitForSeconds(.01f);
            }
            //Should encompass startPosition + FlightDistance and startPosition - FlightDistance
            StartCoroutine(ProbeMovement());
        }
    }
}
