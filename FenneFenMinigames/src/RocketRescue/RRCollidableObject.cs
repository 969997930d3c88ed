/*
 * Base behaviour for hazards that, while the player stays in contact, emits an impact effect at
 * most every 0.2 s and pushes the player away from the contact point. The push moves the player's
 * rigidbody 30 units sideways or 20 units vertically. It also reverses and halves the matching
 * velocity through RRGravityControl and adds an outward kick. A stage can turn the push off while
 * the player is landed.
 */
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRCollidableObject : MonoBehaviour
    {
        
        private void OnCollisionStay2D(Collision2D col)
        {
            if (!col.gameObject.tag.Equals("Player"))
            {
                return;
            }

            GameObject player = col.gameObject;
            // The gravity control and the effects are looked up in the player's parents, so the
            // tagged collider can sit on a child of the rocket.
            RRGravityControl gravCtrl = player.GetComponentInParent<RRGravityControl>();
            Rigidbody2D rb = gravCtrl.GetRigidBody();
            RREffects effectManager = col.gameObject.GetComponentInParent<RREffects>();
            
            //delay between impact sounds
            if (Time.time - impactTimer > .2f)
            {
                impactTimer = Time.time;
                if (isPhysicalImpact)
                {
                    effectManager.EmitSparks(col.GetContact(0).point);
                }else if (isEnergyImpact)
                {
                    effectManager.EmitEnergy(col.GetContact(0).point);
                }
                
            }
           
            //Return if stage does not want collisions while landed
            if (gravCtrl.isLanded && !canCollideWhileLanded)
            {
                return;
            }

            Vector3 contactPoint = col.GetContact(0).point;
            
            // Each axis is checked on its own, so a corner contact can push on both x and y in one
            // call, while a centre exactly level with the contact on an axis gets no push on that
            // axis.
            if (player.transform.position.x > contactPoint.x) //Player to right
            {
                Vector3 positionFix = new Vector3(30f, 0f);
                rb.MovePosition(player.transform.position + positionFix);
                // Example: an x velocity of -40 becomes 40 × 0.5 + 20 = 40, sending the player
                // right at half speed plus a fixed 20.
                gravCtrl.SetVelocityX(gravCtrl.GetVelocityX() * -1 * 0.5f + 20);
            }

            if (player.transform.position.x < contactPoint.x) //Player to left
            {
                Vector3 positionFix = new Vector3(-30f, 0f);
                rb.MovePosition(player.transform.position + positionFix);
                gravCtrl.SetVelocityX(gravCtrl.GetVelocityX() * -1 * 0.5f - 20);
            }

            if (player.transform.position.y < contactPoint.y) //Player below
            {
                Vector3 positionFix = new Vector3(0f, -20f);
                rb.MovePosition(player.transform.position + positionFix);
                gravCtrl.SetVelocityY(gravCtrl.GetVelocityY() * -1 * 0.5f - 10);
            }

            if (player.transform.position.y > contactPoint.y) //player above
            {
                Vector3 positionFix = new Vector3(0f, 20f);
                rb.MovePosition(player.transform.position + positionFix);
                gravCtrl.SetVelocityY(gravCtrl.GetVelocityY() * -1 * 0.5f + 10);
            }
            
        }

        private float impactTimer = 0f; //Sometimes the OnCollision is double called, so we wait a few frames before doing impact sounds again
        
        [SerializeField] private bool canCollideWhileLanded;
        RaycastHit2D hit;

        [SerializeField] private bool isPhysicalImpact;
        [SerializeField] private bool isEnergyImpact;
    }
}
