/*
 * Sorts grid slots into tiers by how many unhit slots lie in a square around them, then hands out
 * a random slot from a chosen tier. The constructor takes one minimum count per tier, highest
 * first. scanGridAt is then called once per slot to fill the tiers, and the getters only read
 * them. A slot joins every tier whose minimum it meets, so each tier also holds the slots of all
 * stricter tiers before it.
 */
using System.Collections.Generic;
using FenneFen.Minigames.FleetCommander;
using UnityEngine;

namespace FenneFen.Minigames.FleetCommander
{
    public class EmptyNeighborSlotList
    {
        /// <summary>
        /// Minimum unhit counts per tier, highest first; entry i belongs to key i of mainList.
        /// </summary>
        int[] countReqDescendingList;
        /// <summary>
        /// Tier index to the slots that met that tier's minimum; the same slot can appear in
        /// several tiers.
        /// </summary>
        Dictionary<int, List<FCGridSlot>> mainList;

        public EmptyNeighborSlotList(int[] countReqList)
        {
            countReqDescendingList = countReqList;
            mainList = new Dictionary<int, List<FCGridSlot>>();
            for (int i = 0; i < countReqList.Length; i++)
            {
                mainList[i] = new List<FCGridSlot>();
            }
        }

        public int getTierCount()
        {
            return countReqDescendingList.Length;
        }

        /// <summary>
        /// Returns a random slot from the first non-empty tier, searching from tier 0 up to
        /// leastTier inclusive, or null if all are empty. The -10000 default means every tier is
        /// searched. A leastTier at or past the tier count throws on the dictionary lookup once the
        /// earlier tiers prove empty.
        /// </summary>
        public FCGridSlot getRandomSlotWithHighestEmptyNeighborCount(int leastTier = -10000)
        {
            if (leastTier == -10000)//Highest value possible basically
            {
                leastTier = countReqDescendingList.Length - 1;
            }
            for (int i = 0; i <= leastTier; i++)
            {
                if (mainList[i].Count > 0)
                {
                    int index = Random.Range(0, mainList[i].Count);
                    return mainList[i][index];
                }
            }
            return null;
        }

        /// <summary>
        /// tierIndex must be an existing tier; an empty tier gives null.
        /// </summary>
        public FCGridSlot getRandomSlotFromTier(int tierIndex)
        {
            if (mainList[tierIndex].Count > 0)
            {
                int index = Random.Range(0, mainList[tierIndex].Count);
                return mainList[tierIndex][index];
            }
            return null;
        }

        /// <summary>
        /// Tier 0 has the strictest minimum.
        /// </summary>
        public FCGridSlot getRandomSlotWithMaxEmptyNeighborCount()
        {
            if (mainList[0].Count > 0)
            {
                int index = Random.Range(0, mainList[0].Count);
                return mainList[0][index];
            }
            return null;
        }

        /// <summary>
        /// Throws if the list was built with fewer than two tiers.
        /// </summary>
        public FCGridSlot getRandomSlotWithSecondMostNeighborCount()
        {
            if (mainList[1].Count > 0)
            {
                int index = Random.Range(0, mainList[1].Count);
                return mainList[1][index];
            }
            return null;
        }

        /// <summary>
        /// Example with minimums {9, 8, 7, 6, 3}: a count of 8 adds the slot to tiers 1 to 4, and a
        /// count of 2 adds it nowhere. Scanning the same slot twice adds it twice.
        /// </summary>
        public void scanGridAt(FCGridSlot slot, int radius)
        {
            int count = getEmptyNeighborSlotCount(slot, radius);
            for (int i = 0; i < countReqDescendingList.Length; i++)
            {
                if (count >= countReqDescendingList[i])
                {
                    if (mainList[i] == null)
                    {
                        mainList[i] = new List<FCGridSlot>();
                    }
                    mainList[i].Add(slot);
                }
            }
        }

        /// <summary>
        /// Counts unhit slots in the clamped square of side 2 × radius + 1 around the slot,
        /// including the slot itself when it is unhit.
        /// </summary>
        public static int getEmptyNeighborSlotCount(FCGridSlot slot, int radius)
        {
            FCGrid grid = slot.grid;
            // Slot rows and columns are 1-based, so the box is centred on the slot itself; edges
            // are clamped, so radius 1 gives at most 9 slots, or 4 at a corner.
            int centerRow = slot.row - 1;
            int centerCol = slot.col - 1;

            int minRow = System.Math.Max(0, centerRow - radius);
            int maxRow = System.Math.Min(FCGrid.GRID_DIM - 1, centerRow + radius);

            int minCol = System.Math.Max(0, centerCol - radius);
            int maxCol = System.Math.Min(FCGrid.GRID_DIM - 1, centerCol + radius);

            int count = 0;
            for (int i = minRow; i <= maxRow; i++)
            {
                for (int j = minCol; j <= maxCol; j++)
                {
                    if (!grid.grid[i, j].hit)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }
}
