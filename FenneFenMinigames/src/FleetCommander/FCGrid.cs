/*
 * Stores the 15 by 15 slots of one board, indexed from zero although slots report 1-based rows and
 * columns. On the opponent board it turns every target highlight off each frame, so a highlight
 * stays only while something re-enables it every frame.
 */
using UnityEngine;
using DarkRift;
using DarkRift.Client;

namespace FenneFen.Minigames.FleetCommander
{
	public class FCGrid : MonoBehaviour
	{
        public static readonly int GRID_DIM = 15;

		[Tooltip("Set to true for the opponent grid")]
		public bool opponentGrid = false;

		public FCFaction ownerFaction;

		public readonly FCGridSlot[,] grid = new FCGridSlot[GRID_DIM, GRID_DIM]; 

		public delegate void SlotHitDelegate(FCGridSlot slot);
		public SlotHitDelegate onSlotHit;
		private void Update()
		{
			if(opponentGrid) {
				for (int row = 0; row < GRID_DIM; row++)
					for (int col = 0; col < GRID_DIM; col++)
						grid[row, col].disableTargetHighlight();
			}
		}
		public void addGridSlot(FCGridSlot slot)
		{
			// Shifts the slot's 1-based row and column to zero-based indices.
			grid[slot.row - 1, slot.col - 1] = slot;
		}

		public void clearPlacements()
		{
			foreach (var g in grid) {
				g.placedShip = null;
				g.placedShipSlot = null;
			}
		}


		public bool isValid(int row, int col)
		{
			return 0 <= row && 0 <= col && row < GRID_DIM && col < GRID_DIM;
		}
	}
}
