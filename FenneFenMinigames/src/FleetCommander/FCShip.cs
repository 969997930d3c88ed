/*
 * Places a ship of shipLength cells on a grid from its root slot in one of four directions,
 * linking grid slots and ship slots both ways, and tracks hits until every cell is struck. Grid
 * slots carry 1-based row and col while the grid array is 0-based, so each lookup subtracts one. A
 * placement is checked with validPlacement, written with setRootSlot and cleared with
 * unsetRootSlot under the same direction. On the last hit the ship plays its death effects and
 * reports to its owner faction and to FCManager. While alive and past placement, it now and then
 * plays a flying-ship animation.
 */
using FenneFen.Minigames.FleetCommander.VoiceOvers;
using System;
using UnityEngine;

namespace FenneFen.Minigames.FleetCommander
{
    public class FCShip : MonoBehaviour
    {
        /// <summary>
        /// Number of grid cells the ship covers; shipSlots needs at least this many entries, since
        /// every loop indexes it up to shipLength − 1.
        /// </summary>
        [SerializeField]
        public int shipLength;               

        /// <summary>
        /// Direction from the root slot along which the other cells lie.
        /// </summary>
        public EnumFCShipDirection direction;
 
        /// <summary>
        /// Root grid slot of the current placement, or null when not placed.
        /// </summary>
        public FCGridSlot rootSlot;

        // First ship slot is the root, reads left to right
        public FCShipSlot[] shipSlots;

        public UnityEngine.Animator deathAnimator;

        /// <summary>
        /// Disabled on death and re-enabled by startIdleAnimations.
        /// </summary>
        public UnityEngine.Animator[] idleAnimators;        

        public UnityEngine.GameObject[] idleDisableOnDeath;

        /// <summary>
        /// Ambient animators; one may be started at random every few seconds.
        /// </summary>
        public UnityEngine.Animator[] flyingShips;

        private float lastFlyingShipTime;

        /// <summary>
        /// Set once by onShipDeath; stops ambient animations and any repeat of the death handling.
        /// </summary>
        public bool dead = false;


        // --- Functions --- 
        void Start()
        {
            // Backdated by 2 s so the first flying-ship chance comes 1.5 s after Start instead of
            // 3.5 s.
            lastFlyingShipTime = Time.time - 2;
        }

        // Update is called once per frame
        void Update()
        {
            if (dead) return;
            if (FCManager.Instance.currentPhase == EnumFCGamePhase.Placement) return;

            // After 3.5 s since the last attempt, each frame has a 40% chance to pick a random
            // animator; it plays only if that animator is in its Idle state, but the timer
            // restarts either way.
            if ((Time.time - lastFlyingShipTime) > 3.5f  && UnityEngine.Random.value > 0.6 && flyingShips.Length > 0)
            {
                lastFlyingShipTime = Time.time;
                int shipIndex = UnityEngine.Random.Range(0, flyingShips.Length);
                var flyingShip = flyingShips[shipIndex];
                if (flyingShip.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                    flyingShip.Play("Ship", 0, 0f);                
            }
        }

        /// <summary>
        /// Reports the hit to the owner faction first, then checks whether all shipLength cells are
        /// hit.
        /// </summary>
        public void onSlotHit()
        {
            rootSlot.grid.ownerFaction.onShipSlotHit();

            bool isDead = true;
            for (int i = 0; i < shipLength; i++)
            {
                isDead = isDead && shipSlots[i].hit;
            }

            // onShipDeath returns early once dead, so repeated calls do not replay the death.
            if (isDead)
            {                
                onShipDeath();                
            }
            else
            {
                // The damage voice plays only for the local player's ships, and only when the ship
                // survives the hit.
                if (rootSlot.grid.ownerFaction is FCLocalPlayerFaction)
                    FCVoiceOverController.PlayVoiceOver(EnumFCVoiceOver.Damage);
            }                     
        }

        /// <summary>
        /// Stops idle visuals, plays the death animation, adds a ShipDeath animation to FCManager's
        /// count, tells the owner faction, and stops each cell's animation.
        /// </summary>
        void onShipDeath()
        {
            if (dead) return;
            dead = true;

            // Stop idle animations
            foreach(var item in idleAnimators)
            {
                item.enabled = false;
            }

            foreach(var item in idleDisableOnDeath)
            {
                item.SetActive(false);
            }

            deathAnimator.Play("ShipDeath");
            // Ended by onAnimationComplete in onShipExplosionAnimComplete.
            FCManager.Instance.onAnimationStart(EnumFCAnimationType.ShipDeath);
            FCManager.Instance.playShipDestroyed();
            
            rootSlot.grid.ownerFaction.onShipDeath(this);
            for (int i = 0; i < shipLength; i++)
            {
                shipSlots[i].stopAnimation();
            }            
        }

        // Called by animation system upon completion of transition to expload state
        public void onShipExplosionTransitionComplete()
        {
            // Ship Euler angles with z negated; e.g. a ship at z = 90° turns each spark effect by
            // −90° about z.
            Vector3 rotation = this.transform.rotation.eulerAngles;
            rotation.z = -rotation.z;
            // The child path must exist, since Find returns null when it does not.
            foreach (var anim in (this.transform.Find("ShipOffset/AnimationRotationParent/DestroyedShipSmokeParent")).gameObject.GetComponentsInChildren<Animator>())
            {                
                anim.Play("SparksLoop");                
                anim.transform.Rotate(rotation);
            }

        }

        // Called by animation system upon completion of full explosion animation
        public void onShipExplosionAnimComplete()
        {
            
            FCManager.Instance.onAnimationComplete(EnumFCAnimationType.ShipDeath);
        }

        /// <summary>
        /// Cycles Right, Down, Left, Up, then Right again; any other value stays unchanged. Change
        /// direction only while unplaced, since unsetRootSlot finds cells by the current direction.
        /// </summary>
        public void nextDirection()
        {
            switch (direction)
            {
                case EnumFCShipDirection.Right:
                    direction = EnumFCShipDirection.Down;
                    break;
                case EnumFCShipDirection.Down:
                    direction = EnumFCShipDirection.Left;
                    break;
                case EnumFCShipDirection.Left:
                    direction = EnumFCShipDirection.Up;
                    break;
                case EnumFCShipDirection.Up:
                    direction = EnumFCShipDirection.Right;
                    break;
                default:
                    break;
            }
        }

        public void startIdleAnimations()
        {
            foreach(var item in idleAnimators)
            {
                item.enabled = true;
            }
        }

        /// <summary>
        /// Returns whether the ship fits from slot in the current direction, with every cell inside
        /// the grid and none held by another ship. Cells held by this ship count as free, so a
        /// placed ship can be re-checked where it stands.
        /// </summary>
        public bool validPlacement(FCGridSlot slot)
        {
            if (slot == null) return false;
            FCGrid grid = slot.grid;
            switch (direction)
            {
                case EnumFCShipDirection.Right:
                    // The last covered 1-based column is col + shipLength − 1, and it may not
                    // exceed GRID_DIM.
                    if (slot.col + shipLength - 1 > FCGrid.GRID_DIM)
                        return false;
                    
                    for (int i = 0; i < shipLength; i++)
                    {
                        // Row and column minus one turn the 1-based slot coordinates into array
                        // indices.
                        FCShip checkShip = grid.grid[slot.row - 1, slot.col + i - 1].placedShip;
                        if (checkShip != null && checkShip != this)
                            return false;
                    }
                    break;
                case EnumFCShipDirection.Left:
                    // Cells run leftward from col to col − shipLength + 1, which must be at least
                    // 1; e.g. col 3 with length 3 fits, col 2 does not.
                    if (slot.col - shipLength < 0)
                        return false;
                   
                    for (int i = 0; i < shipLength; i++)
                    {
                        FCShip checkShip = grid.grid[slot.row - 1, slot.col - i - 1].placedShip;
                        if (checkShip != null && checkShip != this)
                            return false;
                    }
                    break;
                case EnumFCShipDirection.Up:
                    // Same rule upward: row − shipLength + 1 must be at least 1.
                    if (slot.row - shipLength < 0)
                        return false;
                    for (int i = 0; i < shipLength; i++)
                    {
                        FCShip checkShip = grid.grid[slot.row - i - 1, slot.col - 1].placedShip;
                        if (checkShip != null && checkShip != this)
                            return false;
                    }
                    break;
                case EnumFCShipDirection.Down:
                    // The last covered row is row + shipLength − 1, at most GRID_DIM.
                    if (slot.row + shipLength - 1 > FCGrid.GRID_DIM)
                        return false;
                    for (int i = 0; i < shipLength; i++)
                    {
                        FCShip checkShip = grid.grid[slot.row + i - 1, slot.col - 1].placedShip;
                        if (checkShip != null && checkShip != this)
                            return false;
                    }
                    break;
            }
            // Any direction value outside the four cases passes without checks.
            return true;
        }

        /// <summary>
        /// Writes the placement without checking it: call validPlacement first, and unsetRootSlot
        /// before moving a placed ship, or its old cells keep pointing at it.
        /// </summary>
        public void setRootSlot(FCGridSlot slot)
        {
            this.rootSlot = slot;
            slot.placedShip = this;
            slot.placedShipSlot = shipSlots[0];
            shipSlots[0].gridSlot = slot;

            FCGrid grid = slot.grid;
            switch (direction)
            {
                case EnumFCShipDirection.Right:                    
                    // shipSlots[i] goes to the i-th cell from the root along direction, matching
                    // validPlacement's walk.
                    for (int i = 1; i < shipLength; i++)
                    {
                        FCGridSlot gridSlot = grid.grid[slot.row - 1, slot.col + i - 1];
                        gridSlot.placedShip = this;
                        gridSlot.placedShipSlot = this.shipSlots[i];
                        this.shipSlots[i].gridSlot = gridSlot;
                    }
                    break;
                case EnumFCShipDirection.Left:
                    for (int i = 1; i < shipLength; i++)
                    {
                        FCGridSlot gridSlot = grid.grid[slot.row - 1, slot.col - i - 1];
                        gridSlot.placedShip = this;
                        gridSlot.placedShipSlot = this.shipSlots[i];
                        this.shipSlots[i].gridSlot = gridSlot;
                    }
                    break;
                case EnumFCShipDirection.Up:                    
                    for (int i = 1; i < shipLength; i++)
                    {
                        FCGridSlot gridSlot = grid.grid[slot.row - i - 1, slot.col - 1];
                        gridSlot.placedShip = this;
                        gridSlot.placedShipSlot = shipSlots[i];
                        shipSlots[i].gridSlot = gridSlot;
                    }
                    break;
                case EnumFCShipDirection.Down:                    
                    for (int i = 1; i < shipLength; i++)
                    {
                        FCGridSlot gridSlot = grid.grid[slot.row + i - 1, slot.col - 1];
                        gridSlot.placedShip = this;
                        gridSlot.placedShipSlot = this.shipSlots[i];
                        this.shipSlots[i].gridSlot = gridSlot;
                    }
                    break;
            }            
        }

        /// <summary>
        /// Clears both links on every covered cell and forgets the root; does nothing when not
        /// placed.
        /// </summary>
        public void unsetRootSlot()
        {
            if (rootSlot == null) return;
            rootSlot.placedShip = null;
            this.shipSlots[0].gridSlot = null;
            this.rootSlot.placedShipSlot = null;

            FCGrid grid = rootSlot.grid;
            // Uses the current direction, which must still be the one used in setRootSlot.
            switch (direction)
            {
                case EnumFCShipDirection.Right:
                    for (int i = 1; i < shipLength; i++)
                    {
                        FCGridSlot gridSlot = grid.grid[rootSlot.row - 1, rootSlot.col + i - 1];
                        gridSlot.placedShip = null;
                        this.shipSlots[i].gridSlot = null;
                        gridSlot.placedShipSlot = null;
                    }
                    break;
                case EnumFCShipDirection.Down:
                    for (int i = 1; i < shipLength; i++)
                    {
                        FCGridSlot gridSlot = grid.grid[rootSlot.row + i - 1, rootSlot.col - 1];
                        gridSlot.placedShip = null;
                        this.shipSlots[i].gridSlot = null;
                        gridSlot.placedShipSlot = null;
                    }
                    break;
                case EnumFCShipDirection.Left:
                    for (int i = 1; i < shipLength; i++)
                    {
                        FCGridSlot gridSlot = grid.grid[rootSlot.row - 1, rootSlot.col - i - 1];
                        gridSlot.placedShip = null;
                        this.shipSlots[i].gridSlot = null;
                        gridSlot.placedShipSlot = null;
                    }
                    break;
                case EnumFCShipDirection.Up:
                    for (int i = 1; i < shipLength; i++)
                    {
                        FCGridSlot gridSlot = grid.grid[rootSlot.row - i - 1, rootSlot.col - 1];
                        gridSlot.placedShip = null;
                        this.shipSlots[i].gridSlot = null;
                        gridSlot.placedShipSlot = null;
                    }
                    break;
            }            
            // Cleared last because the loops above read rootSlot's row and col.
            rootSlot = null;
        }

        /// <summary>
        /// World position of the child named ShipOffset, which the powerups use as their launch
        /// point.
        /// </summary>
        public Vector3 getPowerupSpawnPoint()
        {
            return this.transform.Find("ShipOffset").position;

        }
    }
}
