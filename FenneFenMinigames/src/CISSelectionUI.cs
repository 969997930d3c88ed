/*
 * Runs the build menu of one CIS platform in the Galactic Forces minigame. A click buys or sells a
 * building along one of four paths: infantry, light vehicles, heavy vehicles and hero. Each path
 * has three tiers plus an alternate third tier. A purchase checks GFStats.energy, charges through
 * energyManager, advances upgradeLevel and upgradePath, closes the previous tier's model and opens
 * the new one through Animator triggers, then copies both values into platformInfo and hides the
 * menu. DisplaySelectionUI calls SetButtons before showing the panel, which relabels and rebinds
 * the buttons for the current path and level. Selling refunds energy, closes the current model and
 * restores the level-0 menu.
 */
namespace FenneFen.Minigames
{
	using FenneFen.Minigames.Assets.MiniGames.Galactic_Forces.Scripts;
	using UnityEngine;
	using UnityEngine.UI;


	//This script is for the buildings in the Galactic Forces minigame.
	public class CISSelectionUI : MonoBehaviour
	{
		/// <summary>
		/// Every click handler copies upgradeLevel and upgradePath into this object at its end,
		/// whether or not a purchase went through, so it holds the state after the last click.
		/// </summary>
		public GFPlatformInfo platformInfo = new GFPlatformInfo();
		public int platformID = 0;

		public GameObject selectionUI;
		public GameObject buttonObject1;
		public GameObject buttonObject2;
		public GameObject buttonObject3;
		public GameObject buttonObject4;

		public Button button1;
		public Button button2;
		public Button button3;
		public Button button4;

		public Text buildingText1;
		public Text buildingText2;
		public Text buildingText3;
		public Text buildingText4;
		public Text typeText1;
		public Text typeText2;
		public Text typeText3;
		public Text typeText4;

		/// <summary>
		/// Runs from 0 to 3. Each purchase adds one and SellButtonOnClick sets it back to 0; the
		/// Activate and Deactivate helpers turn it into array slots.
		/// </summary>
		public int upgradeLevel = 0;
		// 0 = Build levle none, 1 = Build level 1, 2 = Build Level 2, 3 = Build Level 3
		public int upgradePath = 0;
		// 0 = None, 1 = infantry, 2 = light armor, 3 = heavy armor , 4 = command center

		private int uiScale = 80;
		// Set when the alternate tier-3 model, one slot past the main one, was bought.
		private bool isAlternateT3 = false;

		/// <summary>
		/// Purchase prices in energy, one per tier. droidekaCost, triDroidCost, superTankCost and
		/// dookuCost are the alternate tier-3 prices, charged only by AlternateT3OnClick.
		/// </summary>
		private int b1Cost = 40;
		private int b2Cost = 65;
		private int commandoCost = 80;
		private int droidekaCost = 80;
		private int dwarfSpiderDroidCost = 100;
		private int octuptarraCost = 150;
		private int homingSpiderDroidCost = 200;
		private int triDroidCost = 200;
		private int AATCost = 100;
		private int HailFireCost = 150;
		private int MTTCost = 200;
		private int superTankCost = 200;
		private int savageOpresscost = 100;
		private int grievousCost = 150;
		private int ventressCost = 200;
		private int dookuCost = 200;

		/// <summary>
		/// Energy refunded by SellButtonOnClick, chosen by path and current level. The alternate
		/// tier-3 models have no entries of their own, so they refund the main tier-3 amount.
		/// </summary>
		private int b1Sell = 20;
		private int b2Sell = 40;
		private int commandoSell = 50;
		private int dwarfSpiderDroidSell = 40;
		private int octuptarraSell = 80;
		private int homingSpiderDroidSell = 100;
		private int AATSell = 40;
		private int HailFireSell = 80;
		private int MTTSell = 100;
		private int savageOpressSell = 40;
		private int grievousSell = 80;
		private int ventressSell = 100;

		/// <summary>
		/// buildingList is replaced in Start by the component on this GameObject. energyManager is
		/// not set in this class, so it has to be assigned before the first purchase or sale.
		/// </summary>
		public GFBuildingList buildingList;
		public GFEnergy energyManager;

		/// <summary>
		/// Building models per path, indexed by level minus one. Slots 0 to 2 hold tiers 1 to 3 and
		/// slot 3 holds the alternate tier 3, so each array needs four entries for the alternate
		/// purchase.
		/// </summary>
		public GameObject[] infantry;
		public GameObject[] lightVehicles;
		public GameObject[] heavyVehicles;
		public GameObject[] villians;

		/// <summary>
		/// Values stored in upgradePath. Path 0 means nothing is built, and SetButtons and
		/// SellButtonOnClick do nothing path-specific for it.
		/// </summary>
		private const int INFANTRY = 1;
		private const int LIGHT_ARMOR = 2;
		private const int HEAVY_ARMOR = 3;
		private const int HERO = 4;

		// Use this for initialization
		void Start()
		{
			// Binds the level-0 menu, one path per button. button4 keeps HeroOnClick for the
			// object's lifetime, because no method here removes its listeners.
			buildingList = GetComponent<GFBuildingList>();

			button1.onClick.AddListener(InfantryOnClick);
			button2.onClick.AddListener(LightVehicleOnClick);
			button3.onClick.AddListener(HeavyVehicleOnClick);
			button4.onClick.AddListener(HeroOnClick);
		}

		/// <summary>
		/// SetButtons runs before the panel is enabled, so labels and listeners already fit the
		/// current level when it appears. At level 0 SetButtons changes nothing, and the panel
		/// shows the base labels it already has.
		/// </summary>
		public void DisplaySelectionUI()
		{
			SetButtons();
			selectionUI.transform.localScale = new Vector3(uiScale, uiScale, uiScale);
			selectionUI.SetActive(true);
		}

		/// <summary>
		/// With upgradePath 0 (nothing built) no case matches, and the buttons stay as they are.
		/// </summary>
		public void SetButtons()
		{
			switch (upgradePath)
			{
				case INFANTRY:
					SetInfantryButtons();
					break;

				case LIGHT_ARMOR:
					SetLightVehicleButtons();
					break;

				case HEAVY_ARMOR:
					SetHeavyVehicleButtons();
					break;

				case HERO:
					SetHeroButtons();
					break;

				default:
					break;
			}
		}

		//Infantry
		public void InfantryOnClick()
		{
			// Level 0 buys tier 1 and fixes the path; levels 1 and 2 buy the next tier. At level
			// 3, or without enough energy, nothing is bought, but the lines after the switch still
			// run.
			switch (upgradeLevel)
			{
				//B1 Units
				case 0:
					// Example: with energy 50 at level 0, 50 >= 40 passes, so the level becomes 1,
					// 40 is charged, the path becomes INFANTRY and infantry[0] opens.
					if (GFStats.energy >= b1Cost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-b1Cost);
						upgradePath = INFANTRY;
						// The path is set only on the first purchase, so the later cases depend on
						// it already being INFANTRY.
						ActivateInfantry(upgradeLevel);
					}
					break;

				case 1:
					if (GFStats.energy >= b2Cost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-b2Cost);
						// Deactivate closes slot level-2 and Activate opens slot level-1. Going
						// from level 1 to 2 closes infantry[0] and opens infantry[1].
						DeactivateInfantry(upgradeLevel);
						ActivateInfantry(upgradeLevel);
					}
					break;

				case 2:
					if (GFStats.energy >= commandoCost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-commandoCost);
						DeactivateInfantry(upgradeLevel);
						ActivateInfantry(upgradeLevel);
					}
					break;

				default:
					break;
			}
			// These lines run even when nothing was bought, so a click without enough energy just
			// closes the panel.
			platformInfo.upgradeLevel = upgradeLevel;
			platformInfo.upgradePath = upgradePath;
			selectionUI.SetActive(false);
		}

		public void SetInfantryButtons()
		{
			switch (upgradeLevel)
			{
				// Button 1 becomes Sell and button 2 becomes the next tier, while buttons 3 and 4
				// are hidden. Listeners are removed before adding, so the level-0 handlers do not
				// fire alongside the new ones.
				case 1:
					//Units from B1's to B2's
					buttonObject3.SetActive(false);
					buttonObject4.SetActive(false);
					buildingText1.text = "Sell [" + b1Sell + "]";
					typeText1.text = "";
					//Normal button 1 with no alt button
					buildingText2.text = "B2 Factory [" + b2Cost + "]";
					typeText2.text = "INFANTRY";
					//Button 2 of B1
					button1.onClick.RemoveAllListeners();
					button2.onClick.RemoveAllListeners();
					button1.onClick.AddListener(SellButtonOnClick);
					button2.onClick.AddListener(InfantryOnClick);
					break;

				// Buttons 1 and 2 keep the listeners bound at level 1 and are only relabelled.
				// Button 3 comes back bound to the alternate tier-3 purchase.
				case 2:
					//Units from B2's to Commando's
					buttonObject3.SetActive(true);
					buildingText1.text = "Sell [" + b2Sell + "]";
					typeText1.text = "";

					button3.onClick.RemoveAllListeners();
					button3.onClick.AddListener(AlternateT3OnClick);

					buildingText2.text = "Commando Factory [" + commandoCost + "]";
					typeText2.text = "INFANTRY";
					buildingText3.text = "Droideka Factory [" + droidekaCost + "]";
					typeText3.text = "INFANTRY";
					break;

				// End of the tree: buttons 2 and 3 are hidden here, and 4 since level 1, so only
				// Sell is left.
				case 3:
					//Units from Commando's and Droideka's
					buttonObject2.SetActive(false);
					buttonObject3.SetActive(false);
					buildingText1.text = "Sell [" + commandoSell + "]";
					typeText1.text = "";
					break;

				default:
					break;
			}
		}

		//Light Vehicles
		public void LightVehicleOnClick()
		{
			// Same steps as InfantryOnClick over lightVehicles. Example: with energy 120 at level
			// 0, the Dwarf Spider Droid tier costs 100, which leaves 20.
			switch (upgradeLevel)
			{
				case 0:
					if (GFStats.energy >= dwarfSpiderDroidCost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-dwarfSpiderDroidCost);
						upgradePath = LIGHT_ARMOR;
						ActivateLightVehicle(upgradeLevel);
					}
					break;

				case 1:
					// Uses the same slot arithmetic as the infantry path: level 1 to 2 closes
					// lightVehicles[0] and opens lightVehicles[1].
					if (GFStats.energy >= octuptarraCost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-octuptarraCost);
						DeactivateLightVehicles(upgradeLevel);
						ActivateLightVehicle(upgradeLevel);
					}
					break;

				case 2:
					if (GFStats.energy >= homingSpiderDroidCost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-homingSpiderDroidCost);
						DeactivateLightVehicles(upgradeLevel);
						ActivateLightVehicle(upgradeLevel);
					}
					break;

				default:
					break;
			}
			platformInfo.upgradeLevel = upgradeLevel;
			platformInfo.upgradePath = upgradePath;
			selectionUI.SetActive(false);
		}

		/// <summary>
		/// Same layout and rebinding as SetInfantryButtons, with light-vehicle prices.
		/// </summary>
		public void SetLightVehicleButtons()
		{
			switch (upgradeLevel)
			{
				case 1:
					//Units from Dwarf Spider Droids to Octuptarras
					buttonObject3.SetActive(false);
					buttonObject4.SetActive(false);
					buildingText1.text = "Sell [" + dwarfSpiderDroidSell + "]";
					typeText1.text = "";

					buildingText2.text = "Octuptarra Factory [" + octuptarraCost + "]";
					typeText2.text = "LIGHT VEHICLES";

					button1.onClick.RemoveAllListeners();
					button2.onClick.RemoveAllListeners();
					button1.onClick.AddListener(SellButtonOnClick);
					button2.onClick.AddListener(LightVehicleOnClick);
					break;

				case 2:
					//Units from Octupatarras to Homing Spider Droids, and Tri-Droid
					buttonObject3.SetActive(true);
					button3.onClick.RemoveAllListeners();
					button3.onClick.AddListener(AlternateT3OnClick);
					buildingText1.text = "Sell [" + octuptarraSell + "]";
					typeText1.text = "";

					buildingText2.text = "Homing Spider Droid Factory [" + homingSpiderDroidCost + "]";
					typeText2.text = "LIGHT VEHICLES";
					buildingText3.text = "Tri-Droid Factory [" + triDroidCost + "]";
					typeText3.text = "LIGHT VEHICLES";
					break;

				case 3:
					//Units from Homing Spider Droids and Tri-Droids
					buttonObject2.SetActive(false);
					buttonObject3.SetActive(false);
					buildingText1.text = "Sell [" + homingSpiderDroidSell + "]";
					typeText1.text = "";
					break;

				default:
					break;
			}
		}

		//Heavy Vehicles
		public void SetHeavyVehicleButtons()
		{
			// Same layout as SetInfantryButtons. Button 2 is rebound to HeavyVehicleOnClick so the
			// next tier stays on this path.
			switch (upgradeLevel)
			{
				case 1:
					//Units from AATs to Hailfire Droids
					buttonObject3.SetActive(false);
					buttonObject4.SetActive(false);
					buildingText1.text = "Sell [" + AATSell + "]";
					typeText1.text = "";

					buildingText2.text = "Hailfire Droid Factory [" + HailFireCost + "]";
					typeText2.text = "HEAVY VEHICLES";

					button1.onClick.RemoveAllListeners();
					button2.onClick.RemoveAllListeners();
					button1.onClick.AddListener(SellButtonOnClick);
					button2.onClick.AddListener(HeavyVehicleOnClick);
					break;

				case 2:
					//Units from Hailfires to MTTs, and Super Tanks
					buttonObject3.SetActive(true);

					button3.onClick.RemoveAllListeners();
					button3.onClick.AddListener(AlternateT3OnClick);

					buildingText1.text = "Sell [" + HailFireSell + "]";
					typeText1.text = "";

					buildingText2.text = "MTT Factory [" + MTTCost + "]";
					typeText2.text = "HEAVY VEHICLES";
					buildingText3.text = "Super Tank [" + superTankCost + "]";
					typeText3.text = "HEAVY VEHICLES";

					break;

				case 3:
					//Unist from MTTs and Super Tanks
					buttonObject2.SetActive(false);
					buttonObject3.SetActive(false);
					buildingText1.text = "Sell [" + MTTSell + "]";
					typeText1.text = "";
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Same steps as InfantryOnClick over heavyVehicles, with prices 100, 150 and 200 for the
		/// three main tiers.
		/// </summary>
		public void HeavyVehicleOnClick()
		{
			switch (upgradeLevel)
			{
				case 0:
					if (GFStats.energy >= AATCost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-AATCost);
						upgradePath = HEAVY_ARMOR;
						ActivateHeavyVehicle(upgradeLevel);
					}
					break;

				case 1:
					if (GFStats.energy >= HailFireCost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-HailFireCost);
						DeactivateHeavyVehicles(upgradeLevel);
						ActivateHeavyVehicle(upgradeLevel);
					}
					break;

				case 2:
					if (GFStats.energy >= MTTCost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-MTTCost);
						DeactivateHeavyVehicles(upgradeLevel);
						ActivateHeavyVehicle(upgradeLevel);
					}
					break;

				default:
					break;
			}
			platformInfo.upgradeLevel = upgradeLevel;
			platformInfo.upgradePath = upgradePath;
			selectionUI.SetActive(false);
		}

		//Hero

		public void HeroOnClick()
		{
			// Same steps as InfantryOnClick over villians. The hero path is reached only through
			// button4, whose HeroOnClick listener is never replaced.
			switch (upgradeLevel)
			{
				case 0:
					if (GFStats.energy >= savageOpresscost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-savageOpresscost);
						upgradePath = HERO;
						ActivateHero(upgradeLevel);
					}
					break;

				case 1:
					if (GFStats.energy >= grievousCost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-grievousCost);
						DeactivateHero(upgradeLevel);
						ActivateHero(upgradeLevel);
					}
					break;

				case 2:
					if (GFStats.energy >= ventressCost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-ventressCost);
						DeactivateHero(upgradeLevel);
						ActivateHero(upgradeLevel);
					}
					break;

				default:
					break;
			}
			platformInfo.upgradeLevel = upgradeLevel;
			platformInfo.upgradePath = upgradePath;
			selectionUI.SetActive(false);
		}

		/// <summary>
		/// Same layout as SetInfantryButtons, with hero prices and the COMMAND POST type label.
		/// </summary>
		public void SetHeroButtons()
		{
			switch (upgradeLevel)
			{
				case 1:
					//Units from Savage Opress to Grievous
					buttonObject3.SetActive(false);
					buttonObject4.SetActive(false);
					buildingText1.text = "Sell [" + savageOpressSell + "]";
					typeText1.text = "";
					//Normal button 1 with no alt button
					buildingText2.text = "General Grievous [" + grievousCost + "]";
					typeText2.text = "COMMAND POST";
					button1.onClick.RemoveAllListeners();
					button2.onClick.RemoveAllListeners();
					button1.onClick.AddListener(SellButtonOnClick);
					button2.onClick.AddListener(HeroOnClick);
					break;

				case 2:
					//Units from Grievous to Ventress, and Dooku
					buttonObject3.SetActive(true);
					buildingText1.text = "Sell [" + grievousSell + "]";
					typeText1.text = "";

					button3.onClick.RemoveAllListeners();
					button3.onClick.AddListener(AlternateT3OnClick);

					buildingText2.text = "Asajj Ventress [" + ventressCost + "]";
					typeText2.text = "COMMAND POST";
					buildingText3.text = "Count Dooku [" + dookuCost + "]";
					typeText3.text = "COMMAND POST";
					break;

				case 3:
					//Units from Ventress and Dooku
					buttonObject2.SetActive(false);
					buttonObject3.SetActive(false);
					buildingText1.text = "Sell [" + ventressSell + "]";
					typeText1.text = "";
					break;

				default:
					break;
			}
		}

		//Overridden button functions
		private void SellButtonOnClick()
		{
			// The Deactivate calls below, which close index level-2, get the level + 1 so they close
			// the model built at the current tier: selling at level 2 closes index 1. The alternate
			// tier-3 model sits one slot further, at index 3.
			switch (upgradePath)
			{
				//Infantry
				case INFANTRY:
					// The refund depends only on the level, so an alternate tier-3 model refunds
					// commandoSell too.
					if (upgradeLevel == 1)
					{
						energyManager.AddEnergy(b1Sell);
					}
					else if (upgradeLevel == 2)
					{
						energyManager.AddEnergy(b2Sell);
					}
					else if (upgradeLevel == 3)
					{
						energyManager.AddEnergy(commandoSell);
					}

					// Example: selling at level 3 passes 4 and closes infantry[2]. When
					// isAlternateT3 is set it passes 5 and closes infantry[3].
					DeactivateInfantry(upgradeLevel + (isAlternateT3 ? 2 : 1));
					break;

				//Light Vehicles
				case LIGHT_ARMOR:
					if (upgradeLevel == 1)
					{
						energyManager.AddEnergy(dwarfSpiderDroidSell);
					}
					else if (upgradeLevel == 2)
					{
						energyManager.AddEnergy(octuptarraSell);
					}
					else if (upgradeLevel == 3)
					{
						energyManager.AddEnergy(homingSpiderDroidSell);
					}

					// Same arithmetic as the infantry path: selling at level 2 passes 3 and closes
					// lightVehicles[1].
					DeactivateLightVehicles(upgradeLevel + (isAlternateT3 ? 2 : 1));
					break;

				//Heavy Vehicls
				case HEAVY_ARMOR:
					if (upgradeLevel == 1) // AAT
                    {
						energyManager.AddEnergy(AATSell);
					}
					else if (upgradeLevel == 2) // HailFire
                    {
						energyManager.AddEnergy(HailFireSell);
					}
					else if (upgradeLevel == 3) // MTT or super tank
                    {
						energyManager.AddEnergy(MTTSell);
					}

					// Selling a Super Tank (level 3, alternate) passes 5 and closes
					// heavyVehicles[3].
					DeactivateHeavyVehicles(upgradeLevel + (isAlternateT3 ? 2 : 1));
					break;

				//Hero
				case HERO:
					if (upgradeLevel == 1) // Oppress
                    {
						energyManager.AddEnergy(savageOpressSell);
					}
					else if (upgradeLevel == 2) // Grievous
                    {
						energyManager.AddEnergy(grievousSell);
					}
					else if (upgradeLevel == 3) // Ventress or Dooku
                    {
						energyManager.AddEnergy(ventressSell);
					}

					// Selling at level 1 passes 2 and closes villians[0].
					DeactivateHero(upgradeLevel + (isAlternateT3 ? 2 : 1));
					break;

				default:
					break;
			}

			// Back to the empty state. The flag has to be cleared here, or the next sale of a main
			// tier-3 model would close slot 3 instead of slot 2.
			upgradeLevel = 0;
			upgradePath = 0;
			isAlternateT3 = false;
			platformInfo.upgradeLevel = upgradeLevel;
			platformInfo.upgradePath = upgradePath;
			// Restores the buttons the level menus hid, the base paths' listeners bound in Start and
			// the base labels the level menus replaced.
			buttonObject2.SetActive(true);
			buttonObject3.SetActive(true);
			buttonObject4.SetActive(true);
			button1.onClick.RemoveAllListeners();
			button2.onClick.RemoveAllListeners();
			button3.onClick.RemoveAllListeners();
			button1.onClick.AddListener(InfantryOnClick);
			button2.onClick.AddListener(LightVehicleOnClick);
			button3.onClick.AddListener(HeavyVehicleOnClick);
			// These must match the level-0 prices, because SetButtons does nothing at level 0 and
			// the next DisplaySelectionUI shows them unchanged.
			buildingText1.text = "B1 Factory [" + b1Cost + "]";
			typeText1.text = "INFANTRY";
			buildingText2.text = "Dwarf Spider Droid Factory [" + dwarfSpiderDroidCost + "]";
			typeText2.text = "LIGHT VEHICLES";
			buildingText3.text = "AAT Factory [" + AATCost + "]";
			typeText3.text = "HEAVY VEHICLES";
			selectionUI.SetActive(false);
		}

		private void AlternateT3OnClick()
		{
			// Bound only to button 3 in the level-2 menus. Buys the alternate tier 3 of the
			// current path.
			switch (upgradePath)
			{

				//INFANTRY
				//=============================================================================
				case INFANTRY:
					// Example: from level 2 with energy 90, 90 >= 80 passes. The level becomes 3,
					// 80 is charged, infantry[1] closes and infantry[3] opens, leaving infantry[2]
					// to the Commando tier.
					if (GFStats.energy >= droidekaCost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-droidekaCost);
						DeactivateInfantry(upgradeLevel);
						ActivateInfantry(upgradeLevel + 1); // + 1 because it is not the base of the tree. it is a seperate path from the commando.
					}
					break;

				//LIGHT VEHICLES
				//=============================================================================
				case LIGHT_ARMOR:
					// From level 2, this closes lightVehicles[1] and opens lightVehicles[3].
					if (GFStats.energy >= triDroidCost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-triDroidCost);
						DeactivateLightVehicles(upgradeLevel);
						ActivateLightVehicle(upgradeLevel + 1); // + 1 because it is not the base of the tree. it is a seperate path from the homing.
					}
					break;

				//HEAVY VEHICLES
				//=============================================================================
				case HEAVY_ARMOR:
					if (GFStats.energy >= superTankCost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-superTankCost);
						DeactivateHeavyVehicles(upgradeLevel);
						ActivateHeavyVehicle(upgradeLevel + 1); // + 1 because it is not the base of the tree. it is a seperate path from the MTT.
					}
					break;

				// COMMAND 
				//=============================================================================
				case HERO:
					// From level 2, this closes villians[1] and opens villians[3].
					if (GFStats.energy >= dookuCost)
					{
						upgradeLevel += 1;
						energyManager.AddEnergy(-dookuCost);
						DeactivateHero(upgradeLevel);
						ActivateHero(upgradeLevel + 1); // + 1 because it is not the base of the tree. it is a seperate path from the ventress.
					}
					break;

				default:
					break;
			}
			// Reached from level 2 only, so level 3 here means the alternate model was bought.
			isAlternateT3 = upgradeLevel == 3;
			platformInfo.upgradeLevel = upgradeLevel;
			platformInfo.upgradePath = upgradePath;
			selectionUI.SetActive(false);
		}

		public void ActivateInfantry(int level)
		{
			// Both triggers are cleared first so that a pending Open or Close from an earlier call
			// cannot fire after this Open. The object is enabled before the trigger is set, so its
			// Animator can take it.
			infantry[level - 1].GetComponent<Animator>().ResetTrigger("Open");
			infantry[level - 1].GetComponent<Animator>().ResetTrigger("Close");
			infantry[level - 1].SetActive(true);
			infantry[level - 1].GetComponent<Animator>().SetTrigger("Open");
		}

		public void DeactivateInfantry(int level)
		{
			// Only the Close trigger is set, and the object stays active. Level 2 maps to slot 0,
			// so callers must pass at least 2.
			infantry[level - 2].GetComponent<Animator>().ResetTrigger("Open");
			infantry[level - 2].GetComponent<Animator>().ResetTrigger("Close");
			infantry[level - 2].GetComponent<Animator>().SetTrigger("Close");
		}

		public void ActivateLightVehicle(int level)
		{
			// Same as ActivateInfantry, for lightVehicles.
			lightVehicles[level - 1].GetComponent<Animator>().ResetTrigger("Open");
			lightVehicles[level - 1].GetComponent<Animator>().ResetTrigger("Close");
			lightVehicles[level - 1].SetActive(true);
			lightVehicles[level - 1].GetComponent<Animator>().SetTrigger("Open");
		}

		public void DeactivateLightVehicles(int level)
		{
			// Same as DeactivateInfantry, for lightVehicles.
			lightVehicles[level - 2].GetComponent<Animator>().ResetTrigger("Open");
			lightVehicles[level - 2].GetComponent<Animator>().ResetTrigger("Close");
			lightVehicles[level - 2].GetComponent<Animator>().SetTrigger("Close");
		}

		public void ActivateHeavyVehicle(int level)
		{
			// Same as ActivateInfantry, for heavyVehicles.
			heavyVehicles[level - 1].GetComponent<Animator>().ResetTrigger("Open");
			heavyVehicles[level - 1].GetComponent<Animator>().ResetTrigger("Close");
			heavyVehicles[level - 1].SetActive(true);
			heavyVehicles[level - 1].GetComponent<Animator>().SetTrigger("Open");
		}

		public void DeactivateHeavyVehicles(int level)
		{
			// Same as DeactivateInfantry, for heavyVehicles.
			heavyVehicles[level - 2].GetComponent<Animator>().ResetTrigger("Open");
			heavyVehicles[level - 2].GetComponent<Animator>().ResetTrigger("Close");
			heavyVehicles[level - 2].GetComponent<Animator>().SetTrigger("Close");
		}

		public void ActivateHero(int level)
		{
			// Same as ActivateInfantry, for villians.
			villians[level - 1].GetComponent<Animator>().ResetTrigger("Open");
			villians[level - 1].GetComponent<Animator>().ResetTrigger("Close");
			villians[level - 1].SetActive(true);
			villians[level - 1].GetComponent<Animator>().SetTrigger("Open");
		}

		public void DeactivateHero(int level)
		{
			// Same as DeactivateInfantry, for villians.
			villians[level - 2].GetComponent<Animator>().ResetTrigger("Open");
			villians[level - 2].GetComponent<Animator>().ResetTrigger("Close");
			villians[level - 2].GetComponent<Animator>().SetTrigger("Close");
		}
	}
}
