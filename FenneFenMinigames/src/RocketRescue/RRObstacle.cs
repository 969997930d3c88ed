/*
 * Hazard that takes 10 fuel from the player on each new contact, while RRCollidableObject handles
 * the push-back and impact effect.
 */
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRObstacle : RRCollidableObject
    {

        public AudioClip[] gruntSounds;
        public AudioClip[] impactSounds;
        public AudioSource audio;

        

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (!collision.gameObject.tag.Equals("Player"))
            {
                return;
            }
            RRPlayer player = collision.gameObject.GetComponentInParent<RRPlayer>();
            player.HurtPlayerLoseFuel(10);
        }
    }
}
