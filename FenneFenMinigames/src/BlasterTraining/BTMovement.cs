/*
 * Drives a target's on-screen motion in one of three patterns: sliding across a row, popping up
 * from behind cover, or peeking sideways out from cover and back. Each setter stores the row,
 * side, speed and timings and places the target at its start point. On first use only, it also
 * reparents the target under that row's mask and scales it. Update then calls Move every frame,
 * which dispatches on movementType. Pop-up and peek turn their stored durations into absolute
 * clock deadlines on their first frame and call Reset once the last deadline passes. Reset replays
 * the same setter with the stored values, then deactivates the object.
 */
using System;
using DarkRift.Client;
using DarkRift.Client.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.BlasterTraining
{
    public class BTMovement : MonoBehaviour
    {
        public float row;
        /// <summary>
        /// Horizontal step sign: in MoveSlide 0 adds to x and 1 subtracts, while MovePeak uses the
        /// reverse for its outward move.
        /// </summary>
        int direction;
        /// <summary>
        /// Cover slot (Constants.LEFT, MID, RIGHT or MID_RIGHT), kept so Reset can replay the
        /// pop-up or peek setter.
        /// </summary>
        int position;
        int movementState;
        float speed;
        /// <summary>
        /// Clock value from Time.timeAsDouble at which the current pop-up or peek cycle began.
        /// </summary>
        double startTime;
        int movementType; //0=slideAcross 1=popCover 2=peekAcross
        /// <summary>
        /// nextPosition is the point written to the transform each frame; scaleStart is the scale
        /// read just before SetRow multiplies it.
        /// </summary>
        Vector3 nextPosition, scaleStart;
        /// <summary>
        /// Depth multiplier chosen by SetRow; it stays 0 until SetRow matches a row.
        /// </summary>
        float scaleFactor;
        /// <summary>
        /// posX and posY are the start point the setters compute, which Reset and MoveSlide snap
        /// back to.
        /// </summary>
        float posX, posY, startX, startY;
        /// <summary>
        /// True once the current pop-up or peek cycle has turned its durations into deadlines; the
        /// setters and Reset clear it so the next cycle recomputes them.
        /// </summary>
        bool hasBeenActivated = false;
        /// <summary>
        /// Set after the first setter call so SetRow runs only once; SetRow multiplies the current
        /// scale, so a second run would rescale the target again.
        /// </summary>
        bool hasEverBeenActivated = false;
        /// <summary>
        /// Parent containers, one per row, that SetRow moves the target under.
        /// </summary>
        public GameObject maskFront1, mask1, maskFront2, mask2, mask3, mask4, maskFront4, mask5;

        /// <summary>
        /// Seconds for the outward move, the hold and the return after a setter runs; MovePopup and
        /// MovePeak overwrite them with absolute Time.timeAsDouble deadlines.
        /// </summary>
        double moveTime, waitTime, returnTime;
        /// <summary>
        /// Optional; when set, Reset restores its sprite and the target's health.
        /// </summary>
        BT_B2Script btB2Script;
        /// <summary>
        /// Shared generator stored so Reset can pass it back to SetMovementPeakCover, which uses it
        /// to pick a MID target's direction.
        /// </summary>
        System.Random rand;
        /// <summary>
        /// Supplies the difficulty that picks the hold time.
        /// </summary>
        public BTStats stats;

        // Start is called before the first frame update
        void Start()
        {
            nextPosition = transform.localPosition;
            scaleStart = gameObject.GetComponent<RectTransform>().localScale;
            startTime = Time.timeAsDouble;
        }
    
        // Update is called once per frame
        void Update()
        {
            Move();
        }

        /// <summary>
        /// Configures a straight slide entering from one side, using the caller's speed as is. posY
        /// is not set here, so it keeps the value from SetRow or an earlier setter.
        /// </summary>
        public void SetMovementSlide(float row, int side, float speed, BTStats stats)
        {
            if (!hasEverBeenActivated)
            {
                SetRow(row);
                hasEverBeenActivated = true;
            }
            movementType = Constants.SLIDE;
            this.row = row;
            direction = side;
            this.speed = speed;
            this.stats = stats;
            // A side that is neither LEFT nor RIGHT keeps the previous posX.
            if (side == Constants.LEFT)
            {
                posX = Constants.LEFT_X;
            } 
            else if (side == Constants.RIGHT)
            {
                posX = Constants.RIGHT_X;
            }
            nextPosition = new Vector3(posX, posY);
            transform.localPosition = nextPosition;
        }
        /// <summary>
        /// Configures a rise from behind cover, a hold and a fall back. The speed argument is not
        /// used; the row table below sets the speed, and rows it omits keep the previous one.
        /// </summary>
        public void SetMovementPopupCover(float row, int position, float speed, BTStats stats)
        {
            movementType = Constants.POPUP;
            if (!hasEverBeenActivated)
            {
                SetRow(row);
                hasEverBeenActivated = true;
            }
            this.row = row;
            hasBeenActivated = false;
            this.position = position;

            this.stats = stats;
            moveTime = 1.5;
            returnTime = 1.5;

            // Rise speed per row in units per second; e.g. row 1 rises about 145 × 1.5 ≈ 217 units
            // over the rise.
            switch (row)
            {
                case 0.5f:
                    this.speed = 150;
                    break;
                case 1f:
                    this.speed = 145;
                    break;
                case 1.5f:
                    this.speed = 130;
                    break;
                case 2f:
                    this.speed = 120;
                    break;
                case 3f:
                    this.speed = 100;
                    break;
                case 3.5f:
                    this.speed = 100;
                    break;
                case 4f:
                    this.speed = 88;
                    break;
                case 5f:
                    this.speed = 60;
                    break;
            }
            // Hold between rise and fall: 2 s on easy, 1.5 s on medium, 1 s on hard; any other
            // difficulty keeps the previous waitTime.
            switch (stats.difficulty)
            {
                case Constants.EASY:
                    waitTime = 2;
                    break;
                case Constants.MEDIUM:
                    waitTime = 1.5;
                    break;
                case Constants.HARD:
                    waitTime = 1;
                    break;
            }
            // Matching the fall duration to the rise duration at the same speed brings the target
            // back down about as far as it rose.
            returnTime = moveTime;
            // Start points per slot and row; a row missing from a slot's table keeps the earlier
            // posX and posY.
            if (position == Constants.LEFT) {
                switch (row) {
                    case 0.5f:
                        posX = -200;
                        posY = -310;
                        break;
                    case 1:
                        posX = -200;
                        posY = -320;
                        break;
                    case 1.5f:
                        posX = -160;
                        posY = -300;
                        break;
                    case 2:
                        posX = -120;
                        posY = -255;
                        break;
                    case 3:
                        posX = -100;
                        posY = -197;
                        break;
                    case 3.5f:
                        posX = -75;
                        posY = -197;
                        break;
                    case 4:
                        posX = -80;
                        posY = -178;
                        break;
                }   
            }
            if (position == Constants.MID) {
                switch (row) {
                    case 1:
                        posX = 0;
                        posY = -320;
                        break;
                    case 2:
                        posX = 0;
                        posY = -275;
                        break;
                    case 3:
                        posX = 0;
                        posY = -197;
                        break;
                    case 4:
                        posX = 0;
                        posY = -178;
                        break;
                    case 5:
                        posX = 0;
                        posY = -130;
                        break;
                }   
            }
            if (position == Constants.RIGHT) {
                switch (row) {
                    case 1:
                        posX = 200;
                        posY = -320;
                        break;
                    case 1.5f:
                        posX = 165;
                        posY = -300;
                        break;
                    case 2:
                        posX = 120;
                        posY = -255;
                        break;
                    case 3:
                        posX = 100;
                        posY = -197;
                        break;
                    case 3.5f:
                        posX = 75;
                        posY = -197;
                        break;
                    case 4:
                        posX = 80;
                        posY = -178;
                        break;
                    case 5:
                        posX = 70;
                        posY = -245;
                        break;
                    }   
            }
            // MID_RIGHT uses one fixed point for every row.
            if (position == Constants.MID_RIGHT) {
                posX = 125;
                posY = -345;
            }
            nextPosition = new Vector3(posX, posY);
            transform.localPosition = nextPosition;
        }
        /// <summary>
        /// Configures a sideways peek out from cover and back; as with pop-up, the row table below
        /// replaces the speed argument for the rows it lists.
        /// </summary>
        public void SetMovementPeakCover(float row, int position, float speed, System.Random rand, BTStats stats)
        {   
            if (!hasEverBeenActivated)
            {
                SetRow(row);
                hasEverBeenActivated = true;
            }
            hasBeenActivated = false;
            movementType = Constants.PEAK;
            this.row = row;
            this.position = position;
            this.speed = speed;
            this.rand = rand;
            this.stats = stats;
            switch (stats.difficulty)
            {
                case Constants.EASY:
                    waitTime = 2;
                    break;
                case Constants.MEDIUM:
                    waitTime = 1.5;
                    break;
                case Constants.HARD:
                    waitTime = 1;
                    break;
            }
            // Per-row outward time, return time and speed; e.g. row 3 moves out 60 × 1 = 60 units
            // and back 60 × 0.8 = 48 units, and the Reset at the end snaps it to the start point
            // anyway.
            switch (row) {
                case 0.5f:
                    moveTime = 1;
                    returnTime = 1;
                    this.speed = 120;
                    break;
                case 1:
                    moveTime = 1;
                    returnTime = 1;
                    this.speed = 100;
                    break;
                case 1.5f:
                    moveTime = 1;
                    returnTime = 1;
                    this.speed = 80;
                    break;
                case 3:
                    moveTime = 1;
                    returnTime = .8f;
                    this.speed = 60;
                    break;
                case 4:
                    moveTime = .6f;
                    returnTime = .6f;
                    this.speed = 50;
                    break;
                case 4.5f:
                    moveTime = .6f;
                    returnTime = .6f;
                    this.speed = 50;
                    break;
                case 5:
                    moveTime = .6f;
                    returnTime = .6f;
                    this.speed = 50;
                    break;
            }
            if (position == Constants.LEFT) {
                // Direction 1 makes MovePeak increase x, moving the negative-x left target toward
                // the centre.
                direction = 1;
                switch (row) {
                    case 0.5f:
                        posX = -220;
                        posY = -130;
                        break;
                    case 1:
                        posX = -215;
                        posY = -120;
                        break;
                    case 4:
                        posX = -75;
                        posY = -50;
                        break;
                    case 4.5f:
                        posX = -60;
                        posY = -40;
                        break;
                    case 5:
                        posX = -65;
                        posY = -45;
                        break;
                }    
            }
            if (position == Constants.RIGHT) {
                direction = 0;
                switch (row) {
                    case 1:
                        posX = 225;
                        posY = -120;
                        break;
                    case 3:
                        posX = 120;
                        posY = -60;
                        break;
                    case 4:
                        posX = 80;
                        posY = -60;
                        break;
                    case 5:
                        posX = 65;
                        posY = -45;
                        break;
                }    
            }
            if (position == Constants.MID) {
                // An even or odd draw gives direction 0 or 1, so a middle target peeks either way
                // at random.
                direction = rand.Next(0, 100) % 2;
                switch (row) {
                    case 0.5f:
                        posX = 50;
                        posY = -95;
                        break;
                    case 1.5f:
                        posX = 0;
                        posY = -135;
                        break;
                }    
            }
            nextPosition = new Vector3(posX, posY);
            transform.localPosition = nextPosition;
        }

        /// <summary>
        /// Places the target in its row: picks a depth scale and base height, reparents under that
        /// row's mask and multiplies the current scale. The switch compares floats for equality, so
        /// row must equal a listed value exactly.
        /// </summary>
        private void SetRow(float row) {
            scaleStart = gameObject.GetComponent<RectTransform>().localScale;
            switch (row)
            {
                case 0.5f:
                    scaleFactor = Constants.SCALE0;
                    posY = Constants.Y1;
                    transform.SetParent(maskFront1.transform);
                    break;
                case 1f:
                    scaleFactor = Constants.SCALE1;
                    posY = Constants.Y1;
                    transform.SetParent(mask1.transform);
                    break;
                case 1.5f:
                    scaleFactor = 0.84999996f;
                    posY = Constants.Y1;
                    transform.SetParent(maskFront2.transform);
                    break;
                case 2:
                    scaleFactor = Constants.SCALE2;
                    posY = Constants.Y2;
                    transform.SetParent(mask2.transform);
                    break;
                case 3:
                    scaleFactor = Constants.SCALE3;
                    posY = Constants.Y3;
                    transform.SetParent(mask3.transform);
                    break;
                case 3.5f:
                    scaleFactor = Constants.SCALE3;
                    posY = Constants.Y3;
                    transform.SetParent(mask3.transform);
                    break;
                case 4:
                    scaleFactor = Constants.SCALE4;
                    posY = Constants.Y4;
                    transform.SetParent(mask4.transform);
                    break;
                case 4.5f:
                    scaleFactor = Constants.SCALE4;
                    posY = Constants.Y4;
                    transform.SetParent(maskFront4.transform);
                    break;
                case 5:
                    scaleFactor = Constants.SCALE5;
                    posY = Constants.Y5;
                    transform.SetParent(mask5.transform);
                    break;
            }
            // The two-argument Vector3 leaves the z scale at 0; only x and y are scaled by
            // scaleFactor.
            transform.localScale = new Vector3(scaleStart.x * scaleFactor, scaleStart.y * scaleFactor);
        }

        /// <summary>
        /// Ends a cycle and readies the target for reuse. Replaying the setter turns moveTime,
        /// waitTime and returnTime back into durations after the Move methods made them deadlines;
        /// without it the next cycle would add a new start time on top of the old deadlines.
        /// </summary>
        public void Reset()
        {
            BTTarget targetScript = GetComponent<BTTarget>();
            // Health is reset to 2 only for targets with a B2 script attached.
            if (btB2Script != null) {
                btB2Script.ResetSprite();
                targetScript.Health = 2;
            }
            if (movementType == Constants.SLIDE)
            {
                SetMovementSlide(row, direction, speed, stats);
            }
            else if (movementType == Constants.POPUP)
            {
                SetMovementPopupCover(row, position, speed, stats);
            }
            else if (movementType == Constants.PEAK)
            {
                SetMovementPeakCover(row, position, speed, rand, stats);
            }
            // Deactivating stops Update, so the target stays hidden at its start point until it is
            // enabled again.
            gameObject.SetActive(false);
            targetScript.ResetTarget();
            hasBeenActivated = false;
            nextPosition = new Vector3(posX, posY);
            transform.localPosition = nextPosition;
        }

        public void SetB2Script(BT_B2Script btB2Script) {
            this.btB2Script = btB2Script;
        }

        /// <summary>
        /// Called every frame from Update; a movementType matching none of the three constants
        /// moves nothing.
        /// </summary>
        public void Move()
        {
            switch (movementType)
            {
                case Constants.SLIDE:
                    MoveSlide();
                    break;
                case Constants.POPUP:
                    MovePopup();
                    break;
                case Constants.PEAK:
                    MovePeak();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Steps the target horizontally by speed × deltaTime each frame; e.g. at 200 units/s and
        /// 0.02 s per frame it moves 4 units.
        /// </summary>
        private void MoveSlide()
        {
            if (direction == 0)
            {
                nextPosition = new Vector3(transform.localPosition.x + (speed * Time.deltaTime), transform.localPosition.y);
            } 
            else if (direction == 1)
            {
                nextPosition = new Vector3(transform.localPosition.x - (speed * Time.deltaTime), transform.localPosition.y);
            }
            // The bound is checked on the position before this frame's step, so the target may
            // pass ±500 by one step. It is then hidden and sent to its start point, without the
            // health and sprite reset that Reset does.
            if (transform.localPosition.x > 500 || transform.localPosition.x < -500)
            {
                gameObject.SetActive(false);
                nextPosition = new Vector3(posX, posY);
            }
            gameObject.transform.localPosition = nextPosition;
        }

        private void MovePopup()
        {
            // On the first frame of a cycle the durations are chained into deadlines. E.g.
            // starting at t = 10 on medium: moveTime 1.5 gives 11.5, waitTime 1.5 gives 13,
            // returnTime 1.5 gives 14.5.
            if (!hasBeenActivated) {
                startTime = Time.timeAsDouble;
                moveTime += startTime;
                waitTime += moveTime;
                returnTime += waitTime;
                hasBeenActivated = true;
            }
            // In that example the target rises before 11.5, falls from 13 to 14.5 and resets after
            // 14.5. A frame landing exactly on a deadline matches no branch and holds still.
            if (Time.timeAsDouble < moveTime)
            {
                nextPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + (speed * Time.deltaTime));
            }
            else if (Time.timeAsDouble > waitTime && Time.timeAsDouble < returnTime)
            {
                nextPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - (speed * Time.deltaTime));
            } else if (Time.timeAsDouble > returnTime)
            {
                Reset();
            }
            
            // During the hold, nextPosition still holds the last rise position, so the target
            // stays still.
            transform.localPosition = nextPosition;
        }

        /// <summary>
        /// Uses the same timing chain as MovePopup, but moves sideways out and back. The transform
        /// is written only inside the move branches, so the target stays put during the hold.
        /// </summary>
        private void MovePeak()
        {   
            if (!hasBeenActivated) {
                startTime = Time.timeAsDouble;
                moveTime += startTime;
                waitTime += moveTime;
                returnTime += waitTime;
                hasBeenActivated = true;
            }
            if (Time.timeAsDouble < moveTime)
            {
                if (direction == 0)
                {
                    // Keeps nextPosition.y, the height set by the setter, instead of the
                    // transform's current y.
                    nextPosition = new Vector3(transform.localPosition.x - (speed * Time.deltaTime), nextPosition.y);
                }
                else if (direction == 1)
                {
                    nextPosition = new Vector3(transform.localPosition.x + (speed * Time.deltaTime), nextPosition.y);
                }
                transform.localPosition = nextPosition;
            }
            else if (Time.timeAsDouble > waitTime && Time.timeAsDouble < returnTime)
            {
                // The return reverses the outward step and keeps the current y.
                if (direction == 0)
                {
                    nextPosition = new Vector3(transform.localPosition.x + (speed * Time.deltaTime), transform.localPosition.y);
                }
                else if (direction == 1)
                {
                    nextPosition = new Vector3(transform.localPosition.x - (speed * Time.deltaTime), transform.localPosition.y);
                }
                transform.localPosition = nextPosition;
            } else if (Time.timeAsDouble > returnTime)
            {
                // Reset replays SetMovementPeakCover, which for a MID target may draw a new random
                // direction for the next cycle.
                Reset();
            }
        }
    }
}
