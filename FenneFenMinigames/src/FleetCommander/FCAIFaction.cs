/*
 * Computer opponent for the grid battle: each turn it waits a random moment, scans the opponent's
 * grid over several frames, then takes one shot or launches one powerup. startTurn measures how
 * far the AI trails and starts a delay coroutine, and Update then drives the Scanning, Picking and
 * Waiting states while it is the opponent's phase. Hits on the opponent grid arrive through the
 * delegates set in Start; these record hit ship cells and aim the next shot along a line from
 * them, and destroyed ships are dropped from that record. Difficulty and the health gap set the
 * odds of using powerups and of being steered onto a live ship.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenneFen.Core;
using FenneFen.Shared;
using DarkRift;
using DarkRift.Client.Unity;
using UnityEngine;

namespace FenneFen.Minigames.FleetCommander
{
    public class FCAIFaction : FCFaction
    {

        //AI state machine
        private enum EnumFCAIState
        {
            Waiting,
            Scanning,
            Picking
        }

        /// <summary>
        /// Filled by scanGrid with unhit slots, grouped by how many orthogonal positions
        /// grid.isValid accepts: 3 or more, exactly 2, exactly 1.
        /// </summary>
        private List<FCGridSlot> slotsWithThreeEmpty = new List<FCGridSlot>();
        private List<FCGridSlot> slotsWithTwoEmpty = new List<FCGridSlot>();
        private List<FCGridSlot> slotsWithOneEmpty = new List<FCGridSlot>();

        /// <summary>
        /// Flat indices of opponent slots that hold a ship piece, were hit, and whose ship is not
        /// yet destroyed; entry 0 is the anchor pickNextMove aims from.
        /// </summary>
        private List<int> hitSlotIndices = new List<int>();


        /// <summary>
        /// startScanGrid sets Scanning, scanGrid sets Picking once the grid is covered, and
        /// pickMove sets Waiting after its decision.
        /// </summary>
        private EnumFCAIState state; //Started as wait, changed to scanning
        private EnumFCPowerup powerupToUse;
        /// <summary>
        /// Seconds left before pickMove fires at the aimed cell; counted down only while Update
        /// runs.
        /// </summary>
        private float pickNextMoveDelay;
        /// <summary>
        /// Opponent's ship-slots-left percentage minus the AI's own, so it is positive when the AI
        /// trails.
        /// </summary>
        private float playerToAIHealthDelta;
        private EmptyNeighborSlotList neighborSlotListLarge;
        private EmptyNeighborSlotList neighborSlotListMedium;
        /// <summary>
        /// Scan cursor, kept across frames because a scan spans several.
        /// </summary>
        private int rowScannedCount;
        private int colScannedCount;
        /// <summary>
        /// Cell chosen by pickNextMove; a row of -1 means no aimed cell.
        /// </summary>
        private int nextRowToPick;
        private int nextColToPick;
        /// <summary>
        /// Index into slotIndexOffsetDir of the direction tried first.
        /// </summary>
        private int slotIndexOffsetContinue;
        private int[] slotIndexOffsetDir;
        /// <summary>
        /// Turn counter; only read by the log.
        /// </summary>
        private int aiTurn = 0;
        // Start is called before the first frame update
        private void Start()
        {
            // Flat-index steps, which assume indices run row by row. pickNextMove rotates through
            // these four by position, so their order sets which direction follows which.
            slotIndexOffsetDir = new int[] {
        -FCGrid.GRID_DIM,   // Offset up
        + FCGrid.GRID_DIM,  // Offset down
        -1,             // Offset left
        +1              // Offset right
    };

            // Plain assignment replaces any handler already on these delegates rather than adding
            // to it.
            oppositeFaction.grid.onSlotHit = new FCGrid.SlotHitDelegate(onOpponentGridHitResult);
            oppositeFaction.shipDeathCallback = new FCFaction.ShipDeathDelegate(onOpponentShipDestroyed);

        }

        // Update is called once per frame
        private void Update()
        {
            // While the timer is stopped nothing advances, including the scan and the pick delay.
            if (FCManager.Instance.currentPhase != EnumFCGamePhase.Opponent || healthDisplay.health <= 0 || !FCManager.Instance.isTimerRunning())
            {
                return;
            }
            Debug.Log(string.Format("AI state for turn {0} is {1}", aiTurn, state));
            switch (state)
            {
                case EnumFCAIState.Waiting:
                    //Called by StartTurn()
                    break;
                case EnumFCAIState.Scanning:
                    scanGrid();
                    break;
                case EnumFCAIState.Picking:
                    pickMove();
                    break;
            }

        }


        #region Picking Moves Methods
        private void bombSlot(FCGridSlot slot)
        {
            FCManager.Instance.onTurnDecisionMade();
            slot.slotHit(EnumFCPowerup.NONE);
        }


        #endregion

        private void scanGrid()
        {
            FCGrid grid = oppositeFaction.grid;

            // Half a row of slots per frame, rounded up: a 10-wide grid scans 5 slots per frame
            // and covers 100 slots in 20 frames.
            int scanCount = Mathf.CeilToInt(FCGrid.GRID_DIM / 2f);

            for (int i = 0; i < scanCount; i++)
            {
                FCGridSlot curSlot = grid.grid[rowScannedCount, colScannedCount];

                //Only worry about special cases if we have one to play with
                if (bomberDisplay.canUsePowerup() && canUseBomberAt(curSlot))
                {
                    neighborSlotListMedium.scanGridAt(curSlot, 1);
                }
                if (fighterDisplay.canUsePowerup() && canUseFighterAt(curSlot))
                {
                    neighborSlotListLarge.scanGridAt(curSlot, 2);
                }


                if (!curSlot.hit)
                {
                    // Counts only positions grid.isValid accepts; a slot with none is left out of
                    // all three lists, and an interior slot with all four lands in the first.
                    int potentialNeighbor = 0;

                    // left neighbor
                    if (grid.isValid(rowScannedCount, colScannedCount - 1))
                    {
                        potentialNeighbor++;
                    }

                    // top neighbor
                    if (grid.isValid(rowScannedCount - 1, colScannedCount))
                    {
                        potentialNeighbor++;
                    }

                    // right neighbor
                    if (grid.isValid(rowScannedCount, colScannedCount + 1))
                    {
                        potentialNeighbor++;
                    }

                    // bottom neighbor
                    if (grid.isValid(rowScannedCount + 1, colScannedCount))
                    {
                        potentialNeighbor++;
                    }

                    if (potentialNeighbor >= 3)
                    {
                        slotsWithThreeEmpty.Add(curSlot);
                    }
                    if (potentialNeighbor == 2)
                    {
                        slotsWithTwoEmpty.Add(curSlot);
                    }
                    if (potentialNeighbor == 1)
                    {
                        slotsWithOneEmpty.Add(curSlot);
                    }

                }

                // The cursor advances row by row; reaching the end switches to Picking, which acts
                // on the next frame.
                colScannedCount++;
                if (colScannedCount >= FCGrid.GRID_DIM)
                {
                    colScannedCount = 0;
                    rowScannedCount++;
                }

                if (rowScannedCount >= FCGrid.GRID_DIM)
                {
                    state = EnumFCAIState.Picking;
                    break;
                }
            }

        }

        /// <summary>
        /// Records only slots with a ship piece. The first record of a fresh chase picks a random
        /// first direction. pickNextMove runs on misses too, so the aim is refreshed after every
        /// shot.
        /// </summary>
        public void onOpponentGridHitResult(FCGridSlot slot)
        {
            if (slot.placedShipSlot != null)
            {
                hitSlotIndices.Add(slot.getIndexOfSlot());
                if (hitSlotIndices.Count == 1)
                {
                    slotIndexOffsetContinue = UnityEngine.Random.Range(0, slotIndexOffsetDir.Length);
                }
            }

            pickNextMove();

        }

        //if we destroy a ship, remove it's data from the hitSlotIndices list and aim again from the next hit
        public void onOpponentShipDestroyed(FCShip ship)
        {
            // Removing every piece of the ship lets entry 0 fall to the oldest pending hit on
            // another ship; Remove does nothing for indices that were never recorded.
            for (int i = 0; i < ship.shipSlots.Length; i++)
            {
                FCGridSlot hitSlot = ship.shipSlots[i].gridSlot;
                hitSlotIndices.Remove(hitSlot.getIndexOfSlot());
            }
            pickNextMove();
        }

        /// <summary>
        /// Aims from the oldest pending hit. It tries each direction, starting with the last one
        /// that found a target, and walks over consecutive recorded hits. It takes the first cell
        /// beyond them if that cell is accepted by isValid, in line with the anchor, and unhit. On
        /// success it sets a two-second pause before pickMove fires.
        /// </summary>
        public void pickNextMove()
        {
            if (hitSlotIndices.Count > 0)
            {
                (int, int) startingRowCol = FCGridSlot.convertIndexToRowCol(hitSlotIndices[0]);
                int startingRow = startingRowCol.Item1;
                int startingCol = startingRowCol.Item2;

                for (int i = 0; i < slotIndexOffsetDir.Length; i++)
                {
                    // Wraps around the four directions: with slotIndexOffsetContinue = 2 the order
                    // is left, right, up, down.
                    int offsetIndex = (i + slotIndexOffsetContinue) % slotIndexOffsetDir.Length;

                    int rippleSlotIndex = hitSlotIndices[0];
                    do
                    {
                        rippleSlotIndex += slotIndexOffsetDir[offsetIndex];
                        if (!hitSlotIndices.Contains(rippleSlotIndex))
                        {
                            (int, int) checkSlotRowCol = FCGridSlot.convertIndexToRowCol(rippleSlotIndex);
                            nextRowToPick = checkSlotRowCol.Item1;
                            nextColToPick = checkSlotRowCol.Item2;


                            if (oppositeFaction.grid.isValid(nextRowToPick, nextColToPick))
                            {
                                // Up and down step by GRID_DIM, so a ±1 step off a row's end lands
                                // on a neighbouring row; that cell shares neither row nor column
                                // with the anchor and is rejected.
                                if (nextRowToPick == startingRow || nextColToPick == startingCol)
                                {
                                    // A cell that is hit but not recorded is a miss or a destroyed
                                    // ship's piece, so this line is closed and the next direction
                                    // is tried.
                                    if (FCGridSlot.convertIndexToSlot(rippleSlotIndex, oppositeFaction.grid).hit)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        // Keeps this direction first for the next call so a
                                        // confirmed line is followed on.
                                        pickNextMoveDelay = 2;
                                        slotIndexOffsetContinue = offsetIndex;
                                        return;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }

                    }
                    // Steps on only over recorded hits; the cell itself is tested, not the last one picked.
                    while (hitSlotIndices.Contains(rippleSlotIndex));
                }
                // No unhit cell lines up with the hits: pickMove takes a plain shot instead.
                nextRowToPick = -1;
            }
        }

        /// <summary>
        /// Runs each frame in the Picking state. With pending hits it waits out the delay, then
        /// fires at the aimed cell, or takes a random shot if that cell is rejected by isValid or
        /// already hit. Without pending hits it tries a powerup before a random shot. Returning
        /// during the delay keeps the state at Picking.
        /// </summary>
        private void pickMove()
        {
            if (hitSlotIndices.Count > 0)
            {
                if (pickNextMoveDelay > 0)
                {
                    pickNextMoveDelay -= Time.deltaTime;
                    return;
                }
                FCGridSlot slot = oppositeFaction.grid.isValid(nextRowToPick, nextColToPick) ? oppositeFaction.grid.grid[nextRowToPick, nextColToPick] : null;
                if (slot != null && !slot.hit)
                {
                    bombSlot(slot);
                }
                else
                {
                    pickRandomSlot();
                }
            }
            else if (!usePowerup())
            {
                pickRandomSlot();
            }

            state = EnumFCAIState.Waiting;
        }

        #region Use Powerup Methods

        /// <summary>
        /// When Missile is chosen this returns false, so the caller takes a random shot;
        /// bombRandomSpot then fires the missile because powerupToUse still holds Missile.
        /// </summary>
        private bool usePowerup()
        {
            pickPowerupToUse();

            switch (powerupToUse)
            {
                case EnumFCPowerup.Bomber:
                    return useBomberPowerup();
                case EnumFCPowerup.Fighter:
                    return useFighterPowerup();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Tries up to four ways in order and returns true once the bomber is launched. Hard mode
        /// when trailing by more than 15 points: the roll must beat 100 − 2 × delta, so delta 20
        /// needs above 60, a 40% chance. It then aims at a random live ship slot whose 3×3 square
        /// has more than 3 unhit.
        /// </summary>
        private bool useBomberPowerup()
        {
            //First try hard mode stuff
            if (FCManager.Instance.difficulty == EnumFCDifficulty.Hard && playerToAIHealthDelta > 15)
            {
                float chance = UnityEngine.Random.Range(0, 100f);
                if (chance > 100 - (playerToAIHealthDelta * 2))
                {
                    FCGridSlot slot = oppositeFaction.getRandomAliveShip();
                    if (this.canUseBomberAt(slot) && EmptyNeighborSlotList.getEmptyNeighborSlotCount(slot, 1) > 3)
                    {
                        Debug.Log(string.Format("AI Using Bomber 1 @ {0} {1} with {2} > {3}", slot.row, slot.col, chance, 100 - playerToAIHealthDelta * 2));
                        FCManager.Instance.onTurnDecisionMade();

                        bomberDisplay.usePowerup(this, slot);
                        return true;
                    }
                }
            }

            // A 0–1 roll plus a tenth of the difficulty's integer value. Tier 0 of the bomber list
            // means the whole 3×3 square is unhit.
            float chance2 = UnityEngine.Random.value + ((int)manager.difficulty * 0.1f);
            FCGridSlot slot2 = neighborSlotListMedium.getRandomSlotWithMaxEmptyNeighborCount();
            if (chance2 > 0.6f && slot2 != null)
            {
                Debug.Log(string.Format("AI Using Bomber 2 @ {0} {1} with {2} > 0.6f", slot2.row, slot2.col, chance2));
                FCManager.Instance.onTurnDecisionMade();
                bomberDisplay.usePowerup(this, slot2);
                return true;
            }

            // Reached with chance2 above 0.75 only when tier 0 was empty, since such a roll
            // already passed 0.6. Tier 1 means at least 8 unhit.
            slot2 = neighborSlotListMedium.getRandomSlotWithSecondMostNeighborCount();
            if (chance2 > 0.75f && slot2 != null)
            {
                Debug.Log(string.Format("AI Using Bomber 3 @ {0} {1} with {2} > 0.75f", slot2.row, slot2.col, chance2));
                FCManager.Instance.onTurnDecisionMade();
                bomberDisplay.usePowerup(this, slot2);
                return true;
            }

            // Easy falls back on the best non-empty tier, down to tier 4 (at least 3 unhit).
            slot2 = neighborSlotListMedium.getRandomSlotWithHighestEmptyNeighborCount(-10000);
            if (FCManager.Instance.difficulty == EnumFCDifficulty.Easy && slot2 != null)
            {
                Debug.Log(string.Format("AI Using Bomber 4 @ {0} {1}", slot2.row, slot2.col));
                FCManager.Instance.onTurnDecisionMade();
                bomberDisplay.usePowerup(this, slot2);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Medium or Hard when trailing by more than 5 points: the same 100 − 2 × delta roll, so
        /// delta 10 needs above 80. It then targets a random live ship slot with more than 20 of
        /// its 5×5 square unhit.
        /// </summary>
        private bool useFighterPowerup()
        {
            EnumFCDifficulty diff = FCManager.Instance.difficulty;
            if ((diff == EnumFCDifficulty.Medium || diff == EnumFCDifficulty.Hard) && playerToAIHealthDelta > 5)
            {
                float chance = UnityEngine.Random.Range(0, 100f);
                if (chance > 100 - (playerToAIHealthDelta * 2))
                {
                    FCGridSlot slot = oppositeFaction.getRandomAliveShip();
                    if (this.canUseFighterAt(slot) && EmptyNeighborSlotList.getEmptyNeighborSlotCount(slot, 2) > 20)
                    {
                        Debug.Log(string.Format("AI Using Fighter 1 @ {0} {1} with {2} > {3}", slot.row, slot.col, chance, 100 - playerToAIHealthDelta * 2));
                        FCManager.Instance.onTurnDecisionMade();
                        fighterDisplay.usePowerup(this, slot);
                        return true;
                    }
                }
            }

            //Just go down the list as per normal
            float chanceToLookForBest = UnityEngine.Random.value;
            int tierCount = neighborSlotListLarge.getTierCount();
            // One roll is judged at the first non-empty tier only: tier i needs a roll above 0.4 +
            // 0.1 × i, and a failed roll gives up instead of trying later tiers. With minimums
            // {25, 20, 15, 10}, tier 0 empty and a roll of 0.45, tier 1 needs 0.5, so no fighter
            // is sent.
            for (int i = 0; i < tierCount; i++)
            {

                FCGridSlot slot = neighborSlotListLarge.getRandomSlotFromTier(i);
                if (slot != null)
                {
                    if (chanceToLookForBest > 0.4f + i * .1f)
                    {
                        Debug.Log(string.Format("AI Using Fighter 2 @ {0} {1} with {2} > {3} i={4}", slot.row, slot.col, chanceToLookForBest, 0.4f + i * .1f, i));
                        FCManager.Instance.onTurnDecisionMade();
                        fighterDisplay.usePowerup(this, slot);
                        return true;
                    }
                    else
                    {
                        Debug.Log("AI Bailing out of Fighter with i = " + i.ToString());
                        return false;
                    }
                }

            }
            return false;
        }

        #endregion

        /// <summary>
        /// When the difficulty roll fails, powerupToUse keeps the NONE set by startTurn. Integer
        /// Random.Range excludes max, so the cast yields enum values 1, 2 or 3. A choice with no
        /// uses left becomes NONE.
        /// </summary>
        private void pickPowerupToUse()
        {
            if (!shouldUsePowerup())
            {
                return;
            }
            int min = 1;
            int max = 4;

            powerupToUse = (EnumFCPowerup)UnityEngine.Random.Range(min, max);
            if (!powerupHasUses(powerupToUse))
            {
                powerupToUse = EnumFCPowerup.NONE;
            }
        }

        /// <summary>
        /// A fuller opposing fleet makes this less likely: with 70% of its ship slots left the roll
        /// must beat 60, a 40% chance, and at 10% or less nearly every roll passes.
        /// </summary>
        private bool useHomingMissile()
        {
            if (powerupToUse == EnumFCPowerup.Missile &&
                UnityEngine.Random.Range(0f, 100f) > oppositeFaction.getShipSlotsLeftPercent() - 10f)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// list must be non-empty; pickRandomSlot checks Count before calling.
        /// </summary>
        private void randomSlotsWithEmptyNeighbors(List<FCGridSlot> list)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            FCGridSlot slot = list[index];
            bombRandomSpot(slot);
        }

        /// <summary>
        /// On Hard while trailing, a roll above 100 − min(1.5 × delta, 50) swaps the target for a
        /// random live ship slot. Delta 20 gives a 30% chance, and the chance stops rising at 50%
        /// from a delta of about 33. The missile path skips this swap.
        /// </summary>
        private void bombRandomSpot(FCGridSlot slot)
        {
            if (useHomingMissile())
            {
                FCManager.Instance.onTurnDecisionMade();
                missileDisplay.usePowerup(this, slot);
            }
            else
            {
                if (FCManager.Instance.difficulty == EnumFCDifficulty.Hard && playerToAIHealthDelta > 0
                    && UnityEngine.Random.Range(0f, 100f) > 100 - Mathf.Min(playerToAIHealthDelta * 1.5f, 50))
                {
                    slot = oppositeFaction.getRandomAliveShip();
                }

                bombSlot(slot);
            }
        }

        /// <summary>
        /// Prefers scan lists with more accepted neighbours; these are empty when the scan was
        /// skipped because hits were pending. The fallback sweeps every slot from a random row and
        /// column, wrapping around, and shoots the first unhit one. If every slot is hit, no shot
        /// is taken.
        /// </summary>
        private void pickRandomSlot()
        {
            if (slotsWithThreeEmpty.Count > 0)
            {
                randomSlotsWithEmptyNeighbors(slotsWithThreeEmpty);
            }
            else if (slotsWithTwoEmpty.Count > 0)
            {
                randomSlotsWithEmptyNeighbors(slotsWithTwoEmpty);
            }
            else if (slotsWithOneEmpty.Count > 0)
            {
                randomSlotsWithEmptyNeighbors(slotsWithOneEmpty);
            }
            else
            {
                int randomRow = UnityEngine.Random.Range(0, FCGrid.GRID_DIM);
                int randomCol = UnityEngine.Random.Range(0, FCGrid.GRID_DIM);

                for (int i = 0; i < FCGrid.GRID_DIM; i++)
                {
                    int row = (randomRow + i) % FCGrid.GRID_DIM;
                    for (int j = 0; j < FCGrid.GRID_DIM; j++)
                    {
                        int col = (randomCol + j) % FCGrid.GRID_DIM;
                        FCGridSlot slot = oppositeFaction.grid.grid[row, col];
                        if (!slot.hit)
                        {
                            bombRandomSpot(slot);
                            return;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Example: the opponent at 80% and the AI at 55% gives a delta of 25.
        /// </summary>
        public override void startTurn()
        {

            powerupToUse = EnumFCPowerup.NONE;


            //Function to get the difference in health to determine weird situations
            float opponentHealth = oppositeFaction.getShipSlotsLeftPercent();
            playerToAIHealthDelta = opponentHealth - getShipSlotsLeftPercent();


            //Start a coroutine so that we can wait a random amount of time before starting the scan
            StartCoroutine(startTurnWithDelay());
        }

        /// <summary>
        /// Random wait of 0.5 to 1.5 seconds; meanwhile the state left at Waiting from the last
        /// turn keeps Update idle.
        /// </summary>
        IEnumerator startTurnWithDelay()
        {
            float turnDelay = UnityEngine.Random.Range(.5f, 1.5f);
            Debug.Log(string.Format("AI Turn start delay: {0}s", turnDelay));
            yield return new WaitForSeconds(turnDelay);
            Debug.Log("AI Turn starting");
            startScanGrid();
        }


        /// <summary>
        /// Resets the cursor and lists and builds fresh tier lists. The fighter list (radius 2, at
        /// most 25 slots) uses {25, 20, 15, 10}, and the bomber list (radius 1, at most 9) uses {9,
        /// 8, 7, 6, 3}. With pending hits the scan is skipped, so the chase resumes at once and
        /// these lists stay empty.
        /// </summary>
        private void startScanGrid()
        {
            aiTurn++;
            state = EnumFCAIState.Scanning;
            rowScannedCount = 0;
            colScannedCount = 0;
            slotsWithThreeEmpty.Clear();
            slotsWithTwoEmpty.Clear();
            slotsWithOneEmpty.Clear();

            //We're adding to our lists as we scan.  Cleans lists each startTurn()
            neighborSlotListLarge = new EmptyNeighborSlotList(new int[] { 25, 20, 15, 10 });
            neighborSlotListMedium = new EmptyNeighborSlotList(new int[] { 9, 8, 7, 6, 3 });

            if (hitSlotIndices.Count > 0)
            {
                state = EnumFCAIState.Picking;
            }
        }

        /// <summary>
        /// Easy succeeds 15% of the time. Medium adds up to 10 when trailing: delta 12 adds 6, so
        /// the roll needs above 54, a 46% chance. Hard adds up to 15: delta 20 adds 15, so the roll
        /// needs above 15, about 85%. Any other difficulty always says yes.
        /// </summary>
        private bool shouldUsePowerup()
        {
            float chance = UnityEngine.Random.Range(0, 100f);
            switch (FCManager.Instance.difficulty)
            {
                case EnumFCDifficulty.Easy:
                    return chance > 85;
                case EnumFCDifficulty.Medium:
                    if (playerToAIHealthDelta > 0)
                    {
                        chance += Mathf.Min(10, playerToAIHealthDelta / 2f);
                    }
                    return chance > 60;
                case EnumFCDifficulty.Hard:
                    if (playerToAIHealthDelta > 0)
                    {
                        chance += Mathf.Min(15, playerToAIHealthDelta);
                    }
                    return chance > 30;
                default:
                    return true;
            }
        }

        /// <summary>
        /// NONE and any unlisted value count as having no uses.
        /// </summary>
        private bool powerupHasUses(EnumFCPowerup powerup)
        {
            switch (powerup)
            {
                case EnumFCPowerup.Missile:
                    return missileDisplay.canUsePowerup();
                case EnumFCPowerup.Bomber:
                    return bomberDisplay.canUsePowerup();
                case EnumFCPowerup.Fighter:
                    return fighterDisplay.canUsePowerup();
                default:
                    return false;
            }
        }
    }
}
