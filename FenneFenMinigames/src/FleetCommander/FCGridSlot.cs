using UnityEngine;

namespace FenneFen.Minigames.FleetCommander
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class FCGridSlot : MonoBehaviour
    {
        // (1,1) == top left of a grid
        public int row;
        public int col;

        // mostly to apply colors
        public FCGrid grid;

        // determine if there's a miss tracker
        public bool hit = false;

        // more informative as to the ship we hit
        public FCShip placedShip;
        public FCShipSlot placedShipSlot;

        // to penalize a bomber for hitting water, we'll show a miss tracker so the player knows where the miss came from
        public Animator missAnimator;
        public GameObject missOverlay;

        // setup targeting info for this slot when the player is targetting
        public GameObject slotHighlight;

        // to pickup powerups, let's show an animation where the slot is hit
        public Animator pickupAnimator;
        public EnumFCPowerup availableToPickup;

        /// <summary>
        /// Each slot registers itself with its grid, so the grid reference must be assigned in the
        /// scene before Awake runs.
        /// </summary>
        private void Awake()
        {
            grid.addGridSlot(this);
        }

        public void click()
        {
            // Only slots on the opponent's grid react to clicks.
            if (!grid.opponentGrid)
            {
                return;
            }

            slotHit();
        }

        // NOTE: this just runs on the local client...
        public void slotHit(EnumFCPowerup usedPowerup = EnumFCPowerup.NONE)
        {
            // A slot is resolved at most once; repeat hits leave score, sounds and pickups
            // unchanged.
            if (hit)
            {
                return;
            }

            hit = true;

            grid.onSlotHit?.Invoke(this);

            if (availableToPickup != EnumFCPowerup.NONE)
            {
                // The powerup goes to the faction opposite the grid's owner, which is the side
                // that hit the slot.
                grid.ownerFaction.oppositeFaction.gainPowerup(availableToPickup);
                var type = availableToPickup.ToString();
                if (availableToPickup != EnumFCPowerup.Missile)
                {
                    // Every pickup animation except the missile has a separate state per grid,
                    // named with an "R" or "C" prefix.
                    type = (grid.opponentGrid ? "R" : "C") + type;
                }
                pickupAnimator.Play(type, -1, 0f);
            }

            if (placedShipSlot)
            {
                FCManager.Instance.playHitSound();

                // update health in grid
                placedShipSlot.slotHit();

                // update health in manager
                FCManager.Instance.onSlotBombed(true, usedPowerup, placedShipSlot.ship.shipLength, placedShipSlot.ship.dead);
            }
            else
            {
                FCManager.Instance.onSlotBombed(false, usedPowerup, 0, false);
                onMiss();
            }
        }
        
        private void onMiss()
        {
            FCManager.Instance.onAnimationStart(EnumFCAnimationType.Miss);
            FCManager.Instance.playMissSound();
            missAnimator.Play("MissExplosion");
            missOverlay.SetActive(true);
            // A random quarter turn of 0, 90, 180 or 270 degrees varies the look of the miss
            // marks.
            missOverlay.transform.Rotate(0, 0, 90 * Random.Range(0, 4));
        }

        public void onMissAnimationComplete()
        {
            FCManager.Instance.onAnimationComplete(EnumFCAnimationType.Miss);
        }

        public void enableTargetHighlight()
        {
            slotHighlight.SetActive(true);
        }

        public void disableTargetHighlight()
        {
            slotHighlight.SetActive(false);
        }

        /// <summary>
        /// Rows and columns are 1-based while the index is 0-based and row-major; with GRID_DIM 10,
        /// slot (2,3) gives index 12.
        /// </summary>
        public int getIndexOfSlot()
        {
            var row = this.row - 1;
            var col = this.col - 1;

            return row * FCGrid.GRID_DIM + col;
        }

        public static FCGridSlot convertIndexToSlot(int index, FCGrid grid)
        {
            if (index >= FCGrid.GRID_DIM * FCGrid.GRID_DIM)
            {
                // Out-of-range indexes are only logged, and the array access below still runs and
                // throws.
                Debug.LogError(string.Format("The index {0} is out of bounds, >= {1}, {2}", index, FCGrid.GRID_DIM * FCGrid.GRID_DIM, grid.opponentGrid));
            }
            if (index < 0)
            {
                Debug.LogError(string.Format("The index {0} is out of bounds, < 0, {1}", index, grid.opponentGrid));
            }

            // This reverses getIndexOfSlot; with GRID_DIM 10, index 12 gives row 1, col 2 in array
            // terms.
            var row = index / FCGrid.GRID_DIM; // NOTE: integer division truncates the result
            var col = index % FCGrid.GRID_DIM;

            return grid.grid[row, col];
        }

        // NOTE: meant to be used with convertIndexToSlot, but needed on it's own for things like the authoritative game controller
        public static (int row, int col) convertIndexToRowCol(int index)
        {
            var row = index / FCGrid.GRID_DIM; // NOTE: integer division truncates the result
            var col = index % FCGrid.GRID_DIM;

            return (row, col);
        }
    }
}
