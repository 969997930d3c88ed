/*
 * Drives a robot that guards its starting point. Each physics step it picks a state from the
 * player's distance to that point, then chases the player, returns home, or idles facing forward.
 * Movement scales each axis by a capped slope ratio, so both axes move in proportion toward the
 * target. A row of sprites is stepped one frame every 0.05 s to turn the robot left, right or back
 * to centre. Touching a living player costs them 20 fuel and plays a random beep, and the
 * RRCollidableObject base adds the contact push-back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRGoldie : RRCollidableObject
    {
        /// <summary>
        /// Index into sprites of the current pose. 6 is the forward frame, lower indices turn left
        /// and higher ones turn right, so sprites needs at least seven entries.
        /// </summary>
        int spritePos = 6;
        int range = 700;
        float xSpeed = 180;
        float ySpeed = 160;
        /// <summary>
        /// Direction of the last turn started. Each turn coroutine sets it before its first yield
        /// and keeps stepping only while it still holds that direction, so a new turn stops the old
        /// one and each step starts a coroutine only when the direction changes.
        /// </summary>
        int directionState = CENTER;

        public GameObject player;
        public AudioSource[] beepSounds;

        public Sprite[] sprites;


        private Rigidbody2D rb;

        private int state; // state of the robot is -> idle, retreating, pursuing

        private Vector2 startPos; // the starting position retrieved from Rigidbody on start

        private SpriteRenderer spriteRenderer;

        const int STATE_WAIT    = 0;
        const int STATE_RETREAT = 1;
        const int STATE_PURSUE  = 2;

        const int LEFT = 0;
        const int RIGHT = 1;
        const int CENTER = 2;

        const float conversion = 1.2f;


        // Start is called before the first frame update
        void Start()
        {
            rb = GetComponent<Rigidbody2D>();
            startPos = rb.position;
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        // FixedUpdate is called in sync with physics
        private void FixedUpdate()
        {
            UpdateState();
            switch (state)
            {
                case STATE_WAIT: Wait(); break;
                case STATE_RETREAT: Retreat(); break;
                case STATE_PURSUE: Pursue(); break;
                default: break;
            }
        }

        private void OnCollisionEnter2D(Collision2D col)
        {
            RRPlayer player = col.gameObject.GetComponentInParent<RRPlayer>();
            if(!col.gameObject.CompareTag("Player") || player.isDead)
            {
                return;
            }
            player.HurtPlayerLoseFuel(20);
            beepSounds[player.rand.Next(0, beepSounds.Length)].Play();
        }
        private void Wait()
        {
            // if not facing forwards then rotate to center
            if(directionState != CENTER)
            {
                StartCoroutine(TurnCenter());
            }
        }

        /**
         * Robot moves towards original position while rotating towards original direction
         * Speeds on axises are sync based on distance from origin
         */
        private void Retreat()
        {
            Vector2 deltaMovement;

            Vector2 pos = rb.position;

            // Each axis speed is scaled by a slope ratio capped at 1, so the axis with the larger
            // gap moves at full speed; a gap of (100, 50) moves x at full xSpeed and y at half
            // ySpeed.
            float xSlope = (float) CalculateXSlope(pos, startPos);
            float ySlope = (float) CalculateYSlope(pos, startPos);
           

            deltaMovement = new Vector2(0, 0);

            // Each step moves speed × slope × deltaTime × 1.2, so xSpeed 180 with slope 1 and a
            // 0.02 s step moves 4.32 units.
            if (pos.x > startPos.x)  // the position is to the right of origin
            {
                deltaMovement -= new Vector2(xSpeed * xSlope * Time.deltaTime * conversion, 0);
                if (directionState != LEFT)
                {
                    StartCoroutine(TurnLeft());
                }
            }
            if (pos.x < startPos.x)  // the position is to the left of origin
            {
                deltaMovement += new Vector2(xSpeed * xSlope * Time.deltaTime * conversion, 0);
                if (directionState != RIGHT)
                {
                    StartCoroutine(TurnRight());
                }
            }
            if (pos.y > startPos.y)  // the position is above the origin
            {
                deltaMovement -= new Vector2(0, ySpeed * ySlope * Time.deltaTime * conversion);
            }
            if (pos.y < startPos.y)  // the position is below the origin
            {
                deltaMovement += new Vector2(0, ySpeed * ySlope * Time.deltaTime * conversion);
            }
            
            rb.MovePosition(rb.position + deltaMovement);
        }
        
        private void Pursue()
        {
           
            Vector2 playerPos = player.transform.position;

            Vector2 pos = rb.position;

            float xSlope = (float) CalculateXSlope(playerPos, pos);
            float ySlope = (float) CalculateYSlope(playerPos, pos);

            Vector2 deltaMovement;

            deltaMovement = new Vector2(0, 0);

            if (playerPos.x > pos.x + 20) // the player's position is to the right of this robot
            {
                deltaMovement += new Vector2(xSpeed * xSlope * Time.deltaTime * conversion, 0);
                if(directionState != RIGHT)
                {
                    StartCoroutine(TurnRight());
                }
            }
            if (playerPos.x < pos.x + 20) // the player's position is to the left of this robot
            {
                deltaMovement -= new Vector2(xSpeed * xSlope * Time.deltaTime * conversion, 0);
                if (directionState != LEFT)
                {
                    StartCoroutine(TurnLeft());
                }
            }
            // When the player is within 50 units vertically, both y tests pass and their moves
            // cancel, so the robot climbs or sinks only when the player is 50 or more units above
            // or below.
            if (playerPos.y > pos.y - 50) // the player's position is above the robot
            {
                deltaMovement += new Vector2(0, ySpeed * ySlope * Time.deltaTime * conversion);
            }
            if (playerPos.y < pos.y + 50) // the player's position is below the robot
            {
                deltaMovement -= new Vector2(0, ySpeed * ySlope * Time.deltaTime * conversion);
            }

            Debug.Log("goldie delta: " + deltaMovement);

            rb.MovePosition(rb.position + deltaMovement);
        }


        private double CalculateDistance(Vector2 a, Vector2 b)
        {
            double xPow = System.Math.Pow(a.x - b.x, 2);
            double yPow = System.Math.Pow(a.y - b.y, 2);
            return System.Math.Sqrt(xPow + yPow);
        }
        
        /// <summary>
        /// Returns |dy/dx| capped at 1 as the y axis's share of full speed. A zero x gap with a
        /// nonzero y gap divides to infinity, which is capped to 1.
        /// </summary>
        private double CalculateYSlope(Vector2 a, Vector2 b)
        {
            double opposite = a.y - b.y;
            double adjacent = a.x - b.x;
            double ratio = opposite / adjacent;

            if (ratio < 0)
            {
                ratio *= -1;
            }

            if (ratio > 1)
            {
                ratio = 1;
            }
            return ratio;
        }
        

        /// <summary>
        /// The mirror of CalculateYSlope: |dx/dy| capped at 1, giving the x axis its share of
        /// speed.
        /// </summary>
        private double CalculateXSlope(Vector2 a, Vector2 b)
        {
            double opposite = a.y - b.y;
            double adjacent = a.x - b.x;
            double ratio = adjacent / opposite;
            if(ratio < 0)
            {
                ratio *= -1;
            }

            if (ratio > 1)
            {
                ratio = 1;
            }
            return ratio;
        }

        /** Update the state of the robot based on player distance */
        private void UpdateState()
        {
            // Both distances are measured from startPos, so the robot chases only while the player
            // is within range of its home, not of the robot itself.
            double playerDistance = CalculateDistance(startPos,player.transform.position);
            double thisDistance = CalculateDistance(startPos,rb.position);
            if (playerDistance < range){
                state = STATE_PURSUE;
            }
            else if (playerDistance > range && thisDistance > 50){
                state = STATE_RETREAT;
            }
            else {
                state = STATE_WAIT;
            }
        }





        private IEnumerator TurnLeft()
        {
            directionState = LEFT;
            // Stops at index 0, or as soon as another turn sets a different direction.
            while (directionState == LEFT && spritePos > 0)
            {
                spritePos--;
                spriteRenderer.sprite = sprites[spritePos];
                yield return new WaitForSeconds(.05f);
            }
            
        }
        private IEnumerator TurnRight()
        {
            directionState = RIGHT;
            while (directionState == RIGHT && spritePos < sprites.Length - 1)
            {
                spritePos++;
                spriteRenderer.sprite = sprites[spritePos];
                yield return new WaitForSeconds(.05f);
            }
            
        }
        private IEnumerator TurnCenter()
        {
            directionState = CENTER;
            // Steps one frame toward index 6 from either side every 0.05 s, stopping at 6 or when
            // another turn changes directionState.
            while (directionState == CENTER && spritePos != 6)
            {
                if(spritePos < 6)
                {
                    spritePos++;
                }
                else if(spritePos > 6)
                {
                    spritePos--;
                }
                spriteRenderer.sprite = sprites[spritePos];
                yield return new WaitForSeconds(.05f);
            }
            
        }
    }
}
