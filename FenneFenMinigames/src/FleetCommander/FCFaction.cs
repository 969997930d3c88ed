/*
 * Holds one side's fleet of seven ships, its grid and its three powerup displays, and tracks how
 * many ship slots remain and the side's score. Awake finds the ships and displays under the Ships
 * and PowerUps children and totals the ships' lengths. Hits then count slots down through
 * onShipSlotHit, while whole-ship losses arrive through onShipDeath, which disables powerups,
 * lowers health and reports defeat to the manager. Placement helpers put ships and pickups at
 * random grid positions, and the powerup queries tie each powerup to the ships that can launch it;
 * startTurn is virtual and does nothing here.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkRift;
using DarkRift.Client;
using System;
using FenneFen.Minigames.FleetCommander.VoiceOvers;

namespace FenneFen.Minigames.FleetCommander
{
	public class FCFaction : MonoBehaviour
	{
		/// <summary>
		/// Read once when the component is created, so later changes to FCManager.Instance are not
		/// seen by this faction.
		/// </summary>
		protected FCManager manager = FCManager.Instance;

		public FCShip two1;
		public FCShip two2;
		public FCShip three1;
		public FCShip three2;
		public FCShip four1;
		public FCShip four2;
		public FCShip five;
		public FCGrid grid;
		public FCHealthDisplay healthDisplay;
		public FCPowerupDisplay missileDisplay;
		public FCPowerupDisplay bomberDisplay;
		public FCPowerupDisplay fighterDisplay;
		public Animator turnUIAnimator;
		public FenneFen.Minigames.Shared.ScoreDisplay scoreDisplay;

		public FCFaction oppositeFaction { get; private set; }
		/// <summary>
		/// Summed as a float and rounded only for display and getScore, so fractional awards
		/// accumulate instead of being lost on each call.
		/// </summary>
		private float totalScore = 0.0f;
		/// <summary>
		/// Starts as the sum of all ship lengths and drops by one per onShipSlotHit;
		/// maxShipSlotsAlive keeps the starting total for the percentage.
		/// </summary>
		private int shipSlotsAlive;
		private int maxShipSlotsAlive;

		public delegate void ShipDeathDelegate(FCShip ship);
		public ShipDeathDelegate shipDeathCallback;
		
		private void Awake()
		{
			// Children are looked up by fixed names, so a missing Ships or PowerUps child or a
			// missing ship or display object throws a null reference here.
			var ships = transform.Find("Ships");
			two1 = ships.Find("SS1").gameObject.GetComponent<FCShip>();
			two2 = ships.Find("SS2").gameObject.GetComponent<FCShip>();
			three1 = ships.Find("CS1").gameObject.GetComponent<FCShip>();
			three2 = ships.Find("CS2").gameObject.GetComponent<FCShip>();
			four1 = ships.Find("PMF1").gameObject.GetComponent<FCShip>();
			four2 = ships.Find("PMF2").gameObject.GetComponent<FCShip>();
			five = ships.Find("VAC").gameObject.GetComponent<FCShip>();

			var allships = new List<FCShip> { two1, two2, three1, three2, four1, four2, five };
			foreach (var ship in allships) {
				shipSlotsAlive += ship.shipLength;
			}
			maxShipSlotsAlive = shipSlotsAlive;

			var powerups = transform.Find("PowerUps");
			
			missileDisplay = powerups.Find("Missile").gameObject.GetComponent<FCPowerupDisplay>();
            missileDisplay.setOwner(this);

			bomberDisplay = powerups.Find("Bomber").gameObject.GetComponent<FCPowerupDisplay>();
			bomberDisplay.setOwner(this);

			fighterDisplay = powerups.Find("Fighter").gameObject.GetComponent<FCPowerupDisplay>();
			fighterDisplay.setOwner(this);
		}

		public void addPowerupsToGrid(EnumFCPowerup type, int count)
		{
			// Picks random cells until count of them have received the pickup; a cell qualifies
			// only with no pickup already and no ship or ship slot on it. A count of zero or less
			// places nothing.
			while(count > 0)
			{
				int x = UnityEngine.Random.Range(0, FCGrid.GRID_DIM);
				int y = UnityEngine.Random.Range(0, FCGrid.GRID_DIM);
				var slot = grid.grid[x, y];

				if(slot.availableToPickup == EnumFCPowerup.NONE && slot.placedShip == null && slot.placedShipSlot == null) {
					slot.availableToPickup = type;
					count -= 1;
				}
			}
		}

		public void gainPowerup(EnumFCPowerup type)
		{
			switch (type) {
				case EnumFCPowerup.Missile:
					missileDisplay.onPowerupPickedup();
					break;
				case EnumFCPowerup.Bomber:
					bomberDisplay.onPowerupPickedup();
					break;
				case EnumFCPowerup.Fighter:
					fighterDisplay.onPowerupPickedup();
					break;
			}
		}

		public void setOppositeFaction(FCFaction op)
		{
			oppositeFaction = op;
		}

		public void onTurnTimerExpiring()
		{
			// Flash is started from its beginning only while layer 0 is in Idle, so repeated calls
			// during a flash do not restart it.
			if (turnUIAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
				turnUIAnimator.Play("Flash", 0, 0f); 
		}

		public void onShipDeath(FCShip ship)
		{
			// Listeners run before the powerup and health updates below.
			shipDeathCallback?.Invoke(ship);

			// A powerup is disabled once every ship that can launch it is dead, as decided by
			// hasShipForPowerup.
			if (!hasShipForPowerup(EnumFCPowerup.Missile)) {
				missileDisplay.onDisableOutOfShips();
			}
			if (!hasShipForPowerup(EnumFCPowerup.Bomber)) {
				bomberDisplay.onDisableOutOfShips();
			}
			if (!hasShipForPowerup(EnumFCPowerup.Fighter)) {
				fighterDisplay.onDisableOutOfShips();
			}

			healthDisplay.decreaseHealth();
			// Reaching zero health ends the faction through the manager and skips the voice line.
			if (healthDisplay.health == 0) {
				manager.onFactionDeath(this);
				return;
			}
			// If you haven't died, play a voiceline
			var local = this is FCLocalPlayerFaction;
			// The line is chosen by the dead ship's length and by which side lost it; lengths
			// other than 2 to 5 play nothing.
			switch (ship.shipLength) {
			case 2:
				if (local)
					FCVoiceOverController.PlayVoiceOver (EnumFCVoiceOver.StealthDestoryed);
				else
					FCVoiceOverController.PlayVoiceOver (EnumFCVoiceOver.TridentDestroyed);
				break;
			case 3:
				if (local)
					FCVoiceOverController.PlayVoiceOver (EnumFCVoiceOver.ConsularDestroyed);
				else
					FCVoiceOverController.PlayVoiceOver (EnumFCVoiceOver.MunificentDestoryed);
				break;
			case 4:
				if (local)
					FCVoiceOverController.PlayVoiceOver (EnumFCVoiceOver.PeltaDestroyed);
				else
					FCVoiceOverController.PlayVoiceOver (EnumFCVoiceOver.ProvidenceDestoryed);
				break;
			case 5:
				if (local)
					FCVoiceOverController.PlayVoiceOver (EnumFCVoiceOver.VenatorDestroyed);
				else
					FCVoiceOverController.PlayVoiceOver (EnumFCVoiceOver.RecusantDestroyed);
				break;
			}
		}

		public void onShipSlotHit()
		{
			shipSlotsAlive -= 1;
		}

		public int getShipSlotsLeft()
		{
			return shipSlotsAlive;
		}

		public float getShipSlotsLeftPercent()
		{
			// Example: with 20 starting slots and 15 left, 15 / 20 * 100 gives 75. The float cast
			// keeps the division from truncating to 0.
			return ((float)shipSlotsAlive / maxShipSlotsAlive) * 100.0f;
		}

		public void randomPlaceShips()
		{
			var ships = new List<FCShip> { two1, two2, three1, three2, four1, four2, five };
			// Every slot's ship references and every ship's root are cleared before any ship is
			// placed.
			grid.clearPlacements();
			foreach (var ship in ships)
				ship.unsetRootSlot();

			foreach (var ship in ships)
			{
				FCGridSlot root;
				// A random cell and direction are retried together until validPlacement accepts
				// them; Range(0, 4) gives directions 0 to 3.
				do {
					int x = UnityEngine.Random.Range(0, FCGrid.GRID_DIM);
					int y = UnityEngine.Random.Range(0, FCGrid.GRID_DIM);
					root = grid.grid[x, y];

					ship.direction = (EnumFCShipDirection) UnityEngine.Random.Range(0, 4);
				} while (!ship.validPlacement(root));
				ship.setRootSlot(root);
				// Each direction step rotates the ship a further -90 degrees about z, so direction
				// 2 faces -180.
				ship.transform.SetPositionAndRotation(root.transform.position, Quaternion.Euler(new Vector3(0, 0, -90 * (int)ship.direction)));
			}
		}
		
		public FCGridSlot getRandomAliveShip()
		{
			var allships = new List<FCShip> { two1, two2, three1, three2, four1, four2, five };
			// Ships are drawn in random order without repeats and dead ones skipped; for a live
			// ship its slots are drawn the same way until an unhit one is found. Null comes back
			// when no live ship has an unhit slot.
			while (allships.Count > 0) {
				int shipIndex = UnityEngine.Random.Range(0, allships.Count);
				FCShip selectedShip = allships[shipIndex];
				allships.RemoveAt(shipIndex);

				if (selectedShip.dead) continue;
				
				var slots = new List<FCShipSlot>(selectedShip.shipSlots);
				do {
					int slotIndex = UnityEngine.Random.Range(0, slots.Count);
					FCShipSlot selectedSlot = slots[slotIndex];
					slots.RemoveAt(slotIndex);

					if (!selectedSlot.hit) {
						return selectedSlot.gridSlot;
					}
				} while(slots.Count > 0);
			}
			return null; // something went wronge
		}

		public bool allShipsPlaced()
		{
			// Each ship's current root must pass its own validPlacement, and evaluation stops at
			// the first ship that fails.
			return true
			&& two1.validPlacement(two1.rootSlot)
			&& two2.validPlacement(two2.rootSlot)
			&& three1.validPlacement(three1.rootSlot)
			&& three2.validPlacement(three2.rootSlot)
			&& four1.validPlacement(four1.rootSlot)
			&& four2.validPlacement(four2.rootSlot)
			&& five.validPlacement(five.rootSlot);
		}

		public virtual void startTurn() {}

		public void startShipIdleAnimations()
		{
			two1.startIdleAnimations();
			two2.startIdleAnimations();
			three1.startIdleAnimations();
			three2.startIdleAnimations();
			four1.startIdleAnimations();
			four2.startIdleAnimations();
			five.startIdleAnimations();
		}

		public void setInitalPowerupCounts(int count)
		{
			missileDisplay.setInitialCount(count);
			bomberDisplay.setInitialCount(count);
			fighterDisplay.setInitialCount(count);
		}

		public bool hasShipForPowerup(EnumFCPowerup type)
		{
			// The five-slot ship can launch every powerup type, while each other pair serves one
			// type. NONE gives false.
			switch (type)
			{
				case EnumFCPowerup.Missile:
					if (!two1.dead) return true;
					if (!two2.dead) return true;
					if (!five.dead) return true;
					break;
				case EnumFCPowerup.Bomber:
					if (!three1.dead) return true;
					if (!three2.dead) return true;
					if (!five.dead) return true;
					break;
				case EnumFCPowerup.Fighter:
					if (!four1.dead) return true;
					if (!four2.dead) return true;
					if (!five.dead) return true;
					break;
			}
			return false;
		}

		public FCShip getShipForPowerup(EnumFCPowerup type)
		{
			// Returns null for a faction whose grid is marked as the opponent grid; otherwise the
			// first living ship in the order below is chosen.
			if (grid.opponentGrid)
				return null;
			
			switch (type)
			{
				case EnumFCPowerup.Missile:
					if (!two1.dead) return two1;
					if (!two2.dead) return two2;
					if (!five.dead) return five;
					break;
				case EnumFCPowerup.Bomber:
					if (!three1.dead) return three1;
					if (!three2.dead) return three2;
					if (!five.dead) return five;
					break;
				case EnumFCPowerup.Fighter:
					if (!four1.dead) return four1;
					if (!four2.dead) return four2;
					if (!five.dead) return five;
					break;
			}
			return null;
		}

		/// <summary>
		/// Rows and columns are 1-based here; the 5x5 fighter area centred on the slot must fit, so
		/// only 3..13 on each axis pass.
		/// </summary>
		public bool canUseFighterAt(FCGridSlot slot)
		{
			if (slot.row <= 2 || slot.row >= FCGrid.GRID_DIM - 1 || slot.col <= 2 || slot.col >= FCGrid.GRID_DIM - 1)
				return false;
			return true;
		}

		public bool canUseBomberAt(FCGridSlot slot)
		{
			// Rows and columns are 1-based, so 2 to 14 pass and the 3x3 bomber area around the
			// slot stays on the grid; row 1 would need a row 0.
			if (slot.row == 1 || slot.row == FCGrid.GRID_DIM || slot.col == 1 || slot.col == FCGrid.GRID_DIM)
				return false;
			return true;
		}

		public void addScore(float score)
		{
			// Example: awards of 2.4 and 0.3 leave 2.7 stored and show 3.
			totalScore += score;
			scoreDisplay.UpdateScore(Mathf.RoundToInt(totalScore));
		}
		
		public int getScore() {
			return Mathf.RoundToInt(totalScore);
		}

	}
}
