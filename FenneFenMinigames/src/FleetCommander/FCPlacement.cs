/*
 * Lets the player drag a ship onto their own grid during placement. A click picks the ship up, and
 * each frame it snaps to the first own-grid slot under the pointer where it fits. Space turns it
 * clockwise and searches for a fitting slot if the turn no longer fits, and a second click drops
 * it. The static activePlacement allows only one ship to be dragged at a time across all
 * instances. FCManager calls cancelActivePlacement when placement time runs out, and the component
 * disables itself once the phase leaves Placement.
 */
using System.Collections.Generic;
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FenneFen.Minigames.FleetCommander
{
    [RequireComponent(typeof(FCShip))]
    [RequireComponent(typeof(FCAudioTrigger))]
    public class FCPlacement : EventTrigger
    {
        /// <summary>
        /// The ship that is currently being dragged, if any
        /// </summary>
        static FCPlacement activePlacement;

        FCShip ship;
        FCAudioTrigger audioTrigger;
        /// <summary>
        /// drag is true while this ship follows the pointer; hover only drives the highlight.
        /// </summary>
        bool drag = false;
        bool hover = false;

        GameObject dragImageHighlight;

        /// <summary>
        /// The latest slot where the ship fitted during this drag, and the drop target. It is
        /// cleared after a drop.
        /// </summary>
        FCGridSlot lastHoveredSlot;
        /// <summary>
        /// lastSuccessfulPlacement and lastSuccessfulDirection remember the last drop, so
        /// cancelPlacement can put the ship back. A direction of -1 means the ship was never
        /// dropped.
        /// </summary>
        FCGridSlot lastSuccessfulPlacement;

        EventSystem eSystem;
        GraphicRaycaster caster;

        EnumFCShipDirection lastSuccessfulDirection = (EnumFCShipDirection)(-1);

        /// <summary>
        /// Every instance clears the shared activePlacement, so a newly built fleet starts with no
        /// ship marked as dragged. The manager's eventSystem and raycaster are cached here, so
        /// FCManager.Start must run first.
        /// </summary>
        public void Start()
        {
            //Need to reset the node when regenerating fleets.
            activePlacement = null;
            audioTrigger = GetComponent<FCAudioTrigger>();
            ship = GetComponent<FCShip>();
            
            // The ship needs a child at ShipOffset/DragHighlight. Transform.Find returns null
            // otherwise, and reading gameObject then throws.
            dragImageHighlight = gameObject.transform.Find("ShipOffset/DragHighlight").gameObject;

            eSystem = FCManager.Instance.eventSystem;
            caster = FCManager.Instance.raycaster;
        }

        public void Update()
        {
            if (FCManager.Instance.currentPhase != EnumFCGamePhase.Placement)
            {
                // Once placement ends the component switches itself off, so Unity stops calling
                // Update on it.
                this.enabled = false;
                return;
            }
            dragImageHighlight.SetActive(drag || hover);
            if (drag)
            {
                // Defaults to the current position, so when no fitting slot is under the pointer
                // the ship stays where it last snapped.
                float x = transform.position.x;
                float y = transform.position.y;
                PointerEventData pointer = new PointerEventData(eSystem);
                pointer.position = Input.mousePosition;

                List<RaycastResult> hits = new List<RaycastResult>();
                caster.Raycast(pointer, hits);
                foreach (RaycastResult r in hits)
                {
                    FCGridSlot slot;
                    if (r.gameObject.TryGetComponent(out slot))
                    {
                        // Slots on the opponent grid and slots where the ship would not fit are
                        // skipped; the first accepted hit wins.
                        if (!slot.grid.opponentGrid && ship.validPlacement(slot))
                        {
                            lastHoveredSlot = slot;
                            x = slot.transform.position.x;
                            y = slot.transform.position.y;
                            break;
                        }
                    }
                }
                // Rotation needs a slot found during this drag. Each press turns the sprite 90
                // degrees clockwise and advances the ship's direction.
                if (Input.GetKeyDown(KeyCode.Space) && lastHoveredSlot)
                {
                    transform.Rotate(0, 0, -90);
                    ship.nextDirection();
                    if (!ship.validPlacement(lastHoveredSlot))
                    {
                        // If the turned ship no longer fits, the search first scans the hovered
                        // row or column away from where the ship now points, then toward it, then
                        // along the two perpendicular lines. Example: a ship turned to Right that
                        // overhangs the right edge is first moved left along its row to the
                        // nearest column where it fits.
                        switch (ship.direction)
                        {

                            case EnumFCShipDirection.Right:
                                findValidPlaceAfterRotate(new EnumFCShipDirection[] { EnumFCShipDirection.Left, EnumFCShipDirection.Right, EnumFCShipDirection.Up, EnumFCShipDirection.Down }, ship);
                                break;
                            case EnumFCShipDirection.Down:
                                findValidPlaceAfterRotate(new EnumFCShipDirection[] { EnumFCShipDirection.Up, EnumFCShipDirection.Down, EnumFCShipDirection.Left, EnumFCShipDirection.Right }, ship);
                                break;
                            case EnumFCShipDirection.Left:
                                findValidPlaceAfterRotate(new EnumFCShipDirection[] { EnumFCShipDirection.Right, EnumFCShipDirection.Left, EnumFCShipDirection.Up, EnumFCShipDirection.Down }, ship);
                                break;
                            case EnumFCShipDirection.Up:
                                findValidPlaceAfterRotate(new EnumFCShipDirection[] { EnumFCShipDirection.Down, EnumFCShipDirection.Up, EnumFCShipDirection.Left, EnumFCShipDirection.Right }, ship);
                                break;
                        }

                        // If no direction found a slot, lastHoveredSlot is unchanged and the ship
                        // sits where it does not fit. OnPointerDown then refuses the drop until
                        // the player moves or turns it.
                        x = lastHoveredSlot.transform.position.x;
                        y = lastHoveredSlot.transform.position.y;
                    }

                }
                transform.position = new Vector2(x, y);

            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            // While another ship is being dragged, pointer enter and exit on this one leave its
            // hover state alone.
            if (activePlacement && activePlacement != this)
            {
                //Don't enable hover
                return;
            }
            hover = true;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (activePlacement && activePlacement != this)
            {
                //Don't exit hover... we're not the one being hovered.
                return;
            }
            hover = false;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            // The first branch drops a dragged ship onto lastHoveredSlot if it still fits. The
            // second picks this ship up only when no ship is active. A click while dragging,
            // before any fitting slot has been seen, does nothing and the drag goes on.
            if (drag && lastHoveredSlot)
            {
                if (!ship.validPlacement(lastHoveredSlot))
                {
                    return;
                }
                drag = false;
                ship.setRootSlot(lastHoveredSlot);
                lastSuccessfulPlacement = lastHoveredSlot;
                lastSuccessfulDirection = ship.direction;

                audioTrigger.playClip();

                lastHoveredSlot = null;
                if (activePlacement == this)
                {
                    activePlacement = null;
                }
            }
            else if (!drag && !activePlacement)
            {
                drag = true;
                //Turn off ship if already placed
                if (ship.rootSlot)
                {
                    // A placed ship is detached on pickup, so its rootSlot stays empty for the
                    // whole drag; cancelPlacement checks for that.
                    ship.unsetRootSlot();
                }

                activePlacement = this;
            }
        }

        /// <summary>
        /// Row and col on a slot start at 1, so each scan subtracts 1 to index grid.grid[row, col].
        /// Every scan starts at the hovered slot and runs to the grid edge. The first slot where
        /// the ship fits becomes lastHoveredSlot, and later directions are not tried. Example:
        /// hovered row 4, col 7 scanning Left checks grid[3,6], then grid[3,5], down to grid[3,0].
        /// </summary>
        private void findValidPlaceAfterRotate(EnumFCShipDirection[] order, FCShip ship)
        {
            //for each direction, search along that direction for the first valid placement and use it.
            FCGrid grid = lastHoveredSlot.grid;
            for (int i = 0; i < order.Length; i++)
            {
                EnumFCShipDirection dir = order[i];

                //new slot candidate
                FCGridSlot finalSlot;
                bool found = false;
                switch (dir)
                {
                    case EnumFCShipDirection.Right:
                        //searching to the right
                        int row = lastHoveredSlot.row - 1;//inefficiency. Should of stored index instead of M,N. oh well
                        for (int scanCol = lastHoveredSlot.col - 1; scanCol < FCGrid.GRID_DIM; scanCol++)
                        {
                            finalSlot = grid.grid[row, scanCol];
                            if (ship.validPlacement(finalSlot))
                            {
                                lastHoveredSlot = finalSlot;
                                found = true;
                                break;
                            }
                        }
                        break;
                    case EnumFCShipDirection.Down:
                        //searching to "down"
                        int col = lastHoveredSlot.col - 1;
                        for (int scanRow = lastHoveredSlot.row - 1; scanRow < FCGrid.GRID_DIM; scanRow++)
                        {
                            finalSlot = grid.grid[scanRow, col];
                            if (ship.validPlacement(finalSlot))
                            {
                                lastHoveredSlot = finalSlot;
                                found = true;
                                break;
                            }
                        }
                        break;
                    case EnumFCShipDirection.Left:
                        // searching to "left"
                        row = lastHoveredSlot.row - 1;
                        for (int scanCol = lastHoveredSlot.col - 1; scanCol >= 0; scanCol--)
                        {
                            finalSlot = grid.grid[row, scanCol];
                            if (ship.validPlacement(finalSlot))
                            {
                                lastHoveredSlot = finalSlot;
                                found = true;
                                break;
                            }
                        }
                        break;

                    case EnumFCShipDirection.Up:
                        //searching to the up
                        col = lastHoveredSlot.col - 1;
                        for (int scanRow = lastHoveredSlot.row - 1; scanRow >= 0; scanRow--)
                        {
                            finalSlot = grid.grid[scanRow, col];
                            if (ship.validPlacement(finalSlot))
                            {
                                lastHoveredSlot = finalSlot;
                                found = true;
                                break;
                            }
                        }
                        break;
                }
                if (found)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// call this if force auto placement happens
        /// </summary>
        public static void cancelActivePlacement()
        {
            // Does nothing when no ship is being dragged.
            if (activePlacement)
            {
                //reset cached values to the previously "successful" position if possible
                activePlacement.cancelPlacement();
            }
        }

        /// <summary>
        /// Puts the dragged ship back at its last drop, with direction, position and rotation, when
        /// that slot still fits and the ship has no slot. Otherwise it keeps the player's current
        /// direction and leaves the ship without a slot for the forced auto placement that follows.
        /// </summary>
        private void cancelPlacement()
        {
            
            EnumFCShipDirection userDirection = ship.direction;//tracks the current value for if things go FUBAR :)
            if (lastSuccessfulDirection != (EnumFCShipDirection)(-1))
            {
                Debug.Log("restoring the ship's direction");
                // The old direction is applied before the validity check below, because whether
                // the ship fits its old slot depends on its direction.
                ship.direction = lastSuccessfulDirection;
            }
            if (lastSuccessfulPlacement && ship.validPlacement(lastSuccessfulPlacement) && !ship.rootSlot)
            {
                ship.setRootSlot(lastSuccessfulPlacement);
                transform.position = new Vector2(lastSuccessfulPlacement.transform.position.x, lastSuccessfulPlacement.transform.position.y);
                // The rotation is rebuilt as direction*-90 degrees (clockwise), so the enum order
                // must match the visual rotation steps.
                transform.rotation = Quaternion.Euler(0, 0, (int)ship.direction * -90);
                Debug.Log("using last successful placement");
            }
            else
            {
                // Restores the direction the player had when the old slot no longer fits, undoing
                // the change made above.
                ship.direction = userDirection;
                if (lastHoveredSlot && ship.validPlacement(lastHoveredSlot) && !ship.rootSlot)
                {

                    Debug.Log("using last hovered slot (DISABLED)");
                }
                else
                {
                    Debug.Log("Letting the auto place force the ship somewhere :tm:");
                    //Just leave it, auto place will be forced to do some random place anyway.
                }
            }

            // Clearing drag and the shared activePlacement ends the drag, so other ships react to
            // the pointer again.
            drag = false;
            activePlacement = null;
        }
    }
}
