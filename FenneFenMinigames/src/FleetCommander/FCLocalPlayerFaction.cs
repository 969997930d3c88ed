/*
 * Drives the local player's turn from mouse input. While the manager is in the Local phase, Update
 * raycasts the pointer each frame, keeps the opponent-grid slot under it in hoveredSlot and
 * highlights the area the active powerup would hit. A click routes to a plain shot or to the
 * active powerup, and each path checks its preconditions before telling the manager the turn
 * decision is made.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DarkRift;
using DarkRift.Client;

namespace FenneFen.Minigames.FleetCommander
{
	public class FCLocalPlayerFaction : FCFaction
	{
		public FCGridSlot hoveredSlot;

		private EnumFCPowerup previousActivePowerup;

		private void Update()
		{
			if (manager.currentPhase == EnumFCGamePhase.Local)
			{
				PointerEventData pointer = new PointerEventData(FCManager.Instance.eventSystem)
                {
                    position = Input.mousePosition
                };
                List<RaycastResult> raycastResults = new List<RaycastResult>();
				bool raycasthit = false;
                FCManager.Instance.raycaster.Raycast(pointer, raycastResults);

                foreach (RaycastResult result in raycastResults)  {
					if(result.gameObject.TryGetComponent(out FCGridSlot slot) && slot.grid.opponentGrid) {
						raycasthit = true;
						hoveredSlot = slot;
						enablePowerupHighlight(slot);
						break;
					}
				}

				// No opponent slot under the pointer clears hoveredSlot, which makes every click
				// handler return early.
				if(!raycasthit) {
					hoveredSlot = null;
				}

				previousActivePowerup = manager.activePowerUp;
			}
		}

		public void forceAutoShipPlacement()
		{
			if (!allShipsPlaced())
				randomPlaceShips();
		}

		public void onPlayerClick()
		{
			switch (manager.activePowerUp)
			{
				case EnumFCPowerup.NONE:
					tryBombSlot();
					break;
				case EnumFCPowerup.Missile:
					tryUseMissile();
					break;
				case EnumFCPowerup.Bomber:
					tryUseBomber();
					break;
				case EnumFCPowerup.Fighter:
					tryUseFighter();
					break;
			}
		}

		private void tryBombSlot()
		{
			// All checks come before onTurnDecisionMade, so a rejected click does not use up the
			// turn.
			if (!hoveredSlot) return;
			if (hoveredSlot.hit) return;
			FCManager.Instance.onTurnDecisionMade();
			hoveredSlot.click();
		}

		private void tryUseMissile()
		{
			if (!hoveredSlot) return;
			if (!missileDisplay.canUsePowerup()) return;
			if (hoveredSlot.hit) return;

			FCManager.Instance.onTurnDecisionMade();
			missileDisplay.usePowerup(this, hoveredSlot);
		}

		private void tryUseBomber()
		{
			// Unlike a plain shot or missile, an already hit centre slot is not rejected here.
			if (!hoveredSlot) return;
			if (!canUseBomberAt(hoveredSlot)) return;
			if (!bomberDisplay.canUsePowerup()) return;

			FCManager.Instance.onTurnDecisionMade();
			bomberDisplay.usePowerup(this, hoveredSlot);
		}

		private void tryUseFighter()
		{
			if (!hoveredSlot) return;
			if (!canUseFighterAt(hoveredSlot)) return;
			if (!fighterDisplay.canUsePowerup()) return;

			FCManager.Instance.onTurnDecisionMade();
			fighterDisplay.usePowerup(this, hoveredSlot);
		}

		public void enablePowerupHighlight(FCGridSlot center)
		{
			if (center == null)
				return;
			// half is the reach from the centre: 0 for a missile covers one slot, 1 covers a 3x3
			// area and 2 covers a 5x5 area.
			int half = 0;
			switch (manager.activePowerUp)
			{
				case EnumFCPowerup.NONE:
					return;
				case EnumFCPowerup.Bomber:
					if (!canUseBomberAt(hoveredSlot)) return;
					half = 1;
					break;
				case EnumFCPowerup.Fighter:
					if (!canUseFighterAt(hoveredSlot)) return;
					half = 2;
					break;
			}

			var grid = center.grid;
			// Subtracting 1 turns the 1-based row and column into grid indices; for a fighter
			// centred at row 3, rows 0 to 4 are lit.
			for (int row = center.row - 1 - half; row <= center.row - 1 + half; row++)
			{
				for (int col = center.col - 1 - half; col <= center.col - 1 + half; col++)
				{
					grid.grid[row, col].enableTargetHighlight();
				}
			}
		}
	}
}
