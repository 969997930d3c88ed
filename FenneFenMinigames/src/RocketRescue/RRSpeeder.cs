/*
 * Hazard that moves toward negative x at speed units per second and takes 20 fuel from a living
 * player on contact, on top of RRCollidableObject's push-back.
 */
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRSpeeder : RRCollidableObject
    {
        public float speed;

        // Update is called once per frame
        void Update()
        {
            transform.position -= new Vector3(speed * Time.deltaTime, 0, 0);
        }

        private void OnCollisionEnter2D(Collision2D col)
        {
            RRPlayer player = col.gameObject.GetComponentInParent<RRPlayer>();
            if(!col.gameObject.CompareTag("Player") || player.isDead)
            {
                return;
            }
            player.HurtPlayerLoseFuel(20);
        }
    }
}
