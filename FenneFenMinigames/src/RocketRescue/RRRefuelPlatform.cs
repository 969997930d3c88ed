/*
 * A refuelling pad for the Rocket Rescue craft. A collision from above parks the craft on it and
 * pauses its physics, and the trigger area marks it landed and turns it upright. While it stays,
 * Update fades a refuel effect in and tops fuel up toward 50. Leaving the trigger resets the flags
 * so the sound and effect replay on the next landing. The player is cached from the first
 * collision and used by Update.
 */
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRRefuelPlatform : RRCollidableObject
    {
        public AudioSource audioSource;

        public SpriteRenderer refuelAnimation;
        public SpriteRenderer refuelImage;

        float animationFadeInSpeed = 1.5f;

        bool isLanded;
        bool hasPlayedAudio;

        RRGravityControl gravity;
        float lastFuelTick;
        RRPlayer player;

        bool hasAnimationPlayed;

        void Update()
        {
            // && binds tighter than ||. The effect fades in while landed and either fuel is under
            // 50 or the effect has not yet reached 0.9 alpha, so even a full tank sees it once.
            // The image fades at half rate.
            if (isLanded && refuelAnimation.color.a <= 1f && (player && player.fuelQuantity < 50f || !hasAnimationPlayed))
            {
                refuelAnimation.color += new Color(0f, 0f, 0f, animationFadeInSpeed * Time.deltaTime);
                refuelImage.color += new Color(0f, 0f, 0f, animationFadeInSpeed * Time.deltaTime) / 2;
            }
            else if (refuelAnimation.color.a > 0f)
            {
                refuelAnimation.color -= new Color(0f, 0f, 0f, animationFadeInSpeed * Time.deltaTime);
                refuelImage.color -= new Color(0f, 0f, 0f, animationFadeInSpeed * Time.deltaTime) / 2;
            }

            if (refuelAnimation.color.a > .9)
            {
                hasAnimationPlayed = true;
            }

            lastFuelTick += Time.deltaTime;

            // Awards at most one fuel point per frame once 0.05 s has built up, then resets the
            // timer. E.g. at 30 frames per second that is every second frame, 15 fuel per second,
            // until fuel reaches 50.
            if (player != null && lastFuelTick > .05f && player.fuelQuantity < 50f && isLanded)
            {
                lastFuelTick = 0f;
                player.AwardFuel(1);
            }

        }

        void OnTriggerStay2D(Collider2D collision)
        {
            if (collision.gameObject.GetComponentInParent<RRPlayer>().isDead)
            {
                return;
            }
            collision.transform.rotation = Quaternion.Euler(0, 0, 0);

            // The sound plays only once the effect has fully faded out.
            if (!hasPlayedAudio && refuelAnimation.color.a <= 0f)
            {
                audioSource.Play();
                hasPlayedAudio = true;
            }
            isLanded = true;
            collision.gameObject.GetComponentInParent<RRMovement>().isLanded = true;

            StartCoroutine(collision.gameObject.GetComponentInParent<RRMovement>().FaceForward());
        }

        void OnTriggerExit2D(Collider2D other)
        {
            isLanded = false;
            other.gameObject.GetComponentInParent<RRMovement>().isLanded = false;
            hasPlayedAudio = false;
            hasAnimationPlayed = false;
        }

        public void OnCollisionEnter2D(Collision2D col)
        {
            if (player == null)
            {
                player = col.gameObject.GetComponentInParent<RRPlayer>();
            }

            GameObject playerObj = col.gameObject;
            if (playerObj.GetComponentInParent<RRPlayer>().isDead)
            {
                return;
            }
            RRGravityControl gravity = playerObj.GetComponentInParent<RRGravityControl>();
            Rigidbody2D rb = gravity.GetRigidBody();
            Vector3 contactPoint = col.GetContact(0).point;

            //colliding downwards
            if (playerObj.transform.position.y > contactPoint.y)
            {
                // Rests the craft 50 units above the contact, then stops and pauses it. With
                // gravity.isLanded set, only ThrustUp can lift it off.
                rb.MovePosition(new Vector3(playerObj.transform.position.x, contactPoint.y + 50f));
                gravity.SetVelocityX(0f);
                gravity.SetVelocityY(0f);
                gravity.Pause(true);
                playerObj.GetComponentInParent<RRMovement>().SetRotation(0);

                gravity.isLanded = true;
                gravity.changeInY = 0f;
                isLanded = gravity.isLanded;
            }
        }
    }
}
