/*
 * Manages one building spot: which of six building kinds stands on it (upgradePath, 0 until the
 * first purchase) and how far it is upgraded (upgradeLevel, 0 to 3). Start binds the six buttons
 * to the six purchase handlers, and DisplaySelectionUI runs SetButtons to relabel and rebind them
 * for the current path and level before showing the panel. Each purchase handler checks the static
 * GFStats.energy against the cost for the current level and charges it through energyManager. It
 * then raises the level, closes the previous model and opens the next one. The panel is hidden
 * after every click, whether or not anything was bought.
 */
using FenneFen.Minigames;


using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames
{
    /// <summary>
    /// Description: This class manages functionality of the unit spawn UI when a player plops cards down on the platform.
    /// </summary>
    public class AddOnUI : MonoBehaviour
    {
        /// <summary>
        /// Reference to the UIScale scalar used.
        /// </summary>
        private int uiScale = 80;

        /// <summary>
        /// The upgrade level of the building on this spot.
        /// </summary>
        public int upgradeLevel;

        /// <summary>
        /// Which building path this spot is on (see the path constants below).
        /// </summary>
        public int upgradePath;
        /// <summary>
        /// Panel scaled and shown by DisplaySelectionUI and hidden at the end of every purchase
        /// handler.
        /// </summary>
        public GameObject selectionUI;
        /// <summary>
        /// Containers for the six buttons; once a building exists, buttonObject3 to buttonObject6
        /// are hidden, and buttonObject2 is hidden at level 3.
        /// </summary>
        public GameObject buttonObject1;
        public GameObject buttonObject2;
        public GameObject buttonObject3;
        public GameObject buttonObject4;
        public GameObject buttonObject5;
        public GameObject buttonObject6;
        /// <summary>
        /// In Start, button1 to button6 are bound in path-constant order: power station, weapons
        /// lab, defense turret, comm tower, armory, supply center. After the first purchase, the
        /// level-1 case of each Set*Buttons method clears button1 and rebinds button2 to the chosen
        /// kind's handler.
        /// </summary>
        public Button button1;
        public Button button2;
        public Button button3;
        public Button button4;
        public Button button5;
        public Button button6;
        /// <summary>
        /// buildingText1 shows the sell label and buildingText2 shows the upgrade label with its
        /// cost, as set by the Set*Buttons methods.
        /// </summary>
        public Text buildingText1;
        public Text buildingText2;
        public Text buildingText3;
        public Text buildingText4;
        /// <summary>
        /// Costs are charged by passing a negative amount to AddEnergy, while affordability is read
        /// from GFStats.energy rather than through this reference.
        /// </summary>
        public GFEnergy energyManager;

        // Array of power station building gameobjects
        public GameObject[] powerStations;

        // Array of weapon lab gameobjects
        public GameObject[] weaponLabs;

        // Array of defense turret gameobjects
        public GameObject[] defenseTurrets;

        // Array of comm tower gameobjects
        public GameObject[] commTowers;

        // Array of armory gameobjects
        public GameObject[] armories;

        // Array of supply center gameobjects
        public GameObject[] supplyCenters;

        // Power station building cost for each level
        private int[] powerStationCost = { 135, 200, 250 };

        // Weapon lab building cost for each level
        private int[] weaponsLabCost = { 135, 200, 250 };

        // Defense turret building cost for each level
        private int[] defenseTurretCost = { 100, 150, 200 };

        // Comm tower building cost for each level
        private int[] commTowerCost = { 145, 210, 270 };

        // Armory building cost for each level
        private int[] armoryCost = { 125, 175, 225 };

        // Supply center building cost for each level
        private int[] supplyCenterCost = { 145, 210, 270 }; 

        // Sell building values for each corresponding building level
        private int[] powerStationSell = { 50, 100, 150 };
        /// <summary>
        /// Read by the Set*Buttons methods at index upgradeLevel - 1, so a level-2 building shows
        /// "Sell [100]".
        /// </summary>
        private int[] weaponsLabSell = { 50, 100, 150 };
        private int[] defenseTurretSell = { 50, 100, 150 };
        private int[] commTowerSell = { 50, 100, 150 };
        private int[] armorySell = { 50, 100, 150 };
        private int[] supplyCenterSell = { 50, 100, 150 };

        // Constants for which path the building belongs to
        private const int POWER_STATION = 1;
        /// <summary>
        /// Values 1 to 6 are written to upgradePath only by the level-0 branch of each purchase
        /// handler, and SetButtons switches on them; an upgradePath of 0 matches none of them.
        /// </summary>
        private const int WEAPONS_LAB = 2;
        private const int DEFENSE_TURRET = 3;
        private const int COMM_TOWER = 4;
        private const int ARMORY = 5;
        private const int SUPPLY_CENTER = 6;

        /// <summary>
        /// Description: Assigns the listeners to each of the UI buttons that are displayed when clicked on. Listeners can be thought of as event callbacks.
        /// Details: Many input types (such as mouse clicks) will have 'AddListener' and 'RemoveListener' components that allow actions (e.g. PowerStationOnClick()) when the mouseclick occurs on that object.
        /// </summary>
        void Start()
        {
            // These first-purchase bindings stay in effect while upgradeLevel is 0; SetButtons
            // makes no changes at level 0 because every Set*Buttons method has no case for it.
            button1.onClick.AddListener(PowerStationOnClick);
            button2.onClick.AddListener(WeaponLabOnClick);
            button3.onClick.AddListener(DefenseTurretOnClick);
            button4.onClick.AddListener(CommTowerOnClick);
            button5.onClick.AddListener(ArmoryOnClick);
            button6.onClick.AddListener(SupplyCenterOnClick);
        }

        /// <summary>
        /// Description: This method displays the UI object on the screen.
        /// </summary>
        public void DisplaySelectionUI()
        {
            // Buttons are relabelled before the panel becomes active so that it never appears with
            // the previous level's text or bindings.
            SetButtons();
            // The same uiScale value (80) is applied on all three axes each time the panel is
            // shown.
            selectionUI.transform.localScale = new Vector3(uiScale, uiScale, uiScale);
            selectionUI.SetActive(true);
        }

        /// <summary>
        /// Description: This method calls the respective methods to set the UI buttons appropriately according to the upgrade path the object is on.
        /// </summary>
        public void SetButtons()
        {
            // upgradePath is still 0 before the first purchase, so the default branch leaves the
            // six starting buttons unchanged.
            switch (upgradePath)
            {
                case POWER_STATION:
                    SetPowerStationButtons();
                    break;
                case WEAPONS_LAB:
                    SetWeaponLabButtons();
                    break;
                case DEFENSE_TURRET:
                    SetDefenseTurretButtons();
                    break;
                case COMM_TOWER:
                    SetCommTowerButtons();
                    break;
                case ARMORY:
                    SetArmoryButtons();
                    break;
                case SUPPLY_CENTER:
                    SetSupplyCenterButtons();
                    break;
                default:
                    break;
            }
        }

        #region Power Plants
        /// <summary>
        /// Buys or upgrades a power station. For example, at level 0 with exactly 135 energy the
        /// check passes, the level becomes 1, 135 is charged, the path becomes POWER_STATION and
        /// powerStations[0] opens. At level 1 the cost is 200: the level becomes 2,
        /// powerStations[0] closes and powerStations[1] opens. At level 3 the default branch buys
        /// nothing.
        /// </summary>
        public void PowerStationOnClick()
        {
            switch(upgradeLevel)
            {
                case 0:
                    // The comparison is >=, so having exactly the cost is enough.
                    if(GFStats.energy >= powerStationCost[0])
                    {
                        // The level must be raised before ActivatePowerStation, which indexes the
                        // array with level - 1.
                        upgradeLevel++;
                        energyManager.AddEnergy(-powerStationCost[0]);
                        // The path is set only on the first purchase, and SetButtons relies on it
                        // to pick this building's button layout later.
                        upgradePath = POWER_STATION;
                        ActivatePowerStation(upgradeLevel);
                    }
                    break;
                case 1:
                    if (GFStats.energy >= powerStationCost[1])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-powerStationCost[1]);
                        // Passing the new level closes index level - 2, which is the model that
                        // was just replaced. With the new level 2, index 0 closes and index 1
                        // opens.
                        DeactivatePowerStations(upgradeLevel);
                        ActivatePowerStation(upgradeLevel);
                    }
                    break;
                case 2:
                    if (GFStats.energy >= powerStationCost[2])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-powerStationCost[2]);
                        DeactivatePowerStations(upgradeLevel);
                        ActivatePowerStation(upgradeLevel);
                    }
                    break;
                default:
                    break;
            }
            // This runs even when the energy check failed, so a click the player cannot afford
            // still closes the panel.
            selectionUI.SetActive(false);
        }

        /// <summary>
        /// At level 1, this hides every option except buttons 1 and 2, shows the sell value and the
        /// level-II price, and points button2 at the upgrade handler. Level 2 only updates the
        /// text, because the button2 binding from level 1 stays in place. Level 3 hides the upgrade
        /// button.
        /// </summary>
        public void SetPowerStationButtons()
        {
            switch(upgradeLevel)
            {
                case 1:
                    buttonObject3.SetActive(false);
                    buttonObject4.SetActive(false);
                    buttonObject5.SetActive(false);
                    buttonObject6.SetActive(false);
                    buildingText1.text = "Sell [" + powerStationSell[0] + "]";
                    buildingText2.text = "Power Station II [" + powerStationCost[1] + "]";
                    // Clearing button2 before rebinding is needed because Start bound it to
                    // WeaponLabOnClick; without this step, one click would fire both handlers.
                    button1.onClick.RemoveAllListeners();
                    button2.onClick.RemoveAllListeners();
                    // This is the only time button2 is rebound; later levels rely on this binding
                    // still being there.
                    button2.onClick.AddListener(PowerStationOnClick);
                    break;
                case 2:
                    buildingText1.text = "Sell [" + powerStationSell[1] + "]";
                    buildingText2.text = "Power Station III [" + powerStationCost[2] + "]";
                    break;
                case 3:
                    // Three levels exist because each cost array has three entries, so the upgrade
                    // option is removed once level 3 is reached.
                    buttonObject2.SetActive(false);
                    buildingText1.text = "Sell [" + powerStationSell[2] + "]";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Levels 1 to 3 map to array indexes 0 to 2. Both triggers are cleared first so that a
        /// pending Open or Close cannot fire along with the new one, and the object is activated
        /// before the Open trigger is set.
        /// </summary>
        public void ActivatePowerStation(int level)
        {
            // Activate the object
            powerStations[(level - 1)].GetComponent<Animator>().ResetTrigger("Open");
            powerStations[(level - 1)].GetComponent<Animator>().ResetTrigger("Close");
            powerStations[(level - 1)].SetActive(true);
            powerStations[(level - 1)].GetComponent<Animator>().SetTrigger("Open");
        }

        /// <summary>
        /// Indexes level - 2, so it is only valid when level is 2 or higher; the purchase handler
        /// calls it only with the newly raised level 2 or 3. The object is not deactivated here, so
        /// hiding it depends on the Animator's Close state.
        /// </summary>
        public void DeactivatePowerStations(int level)
        {
            // Deactivate lesser level objects
            powerStations[(level - 2)].GetComponent<Animator>().ResetTrigger("Open");
            powerStations[(level - 2)].GetComponent<Animator>().ResetTrigger("Close");
            powerStations[(level - 2)].GetComponent<Animator>().SetTrigger("Close");
        }
        #endregion

        #region Weapon Factories
        /// <summary>
        /// Works like PowerStationOnClick, with costs of 135, 200 and 250 and the weaponLabs array.
        /// For example, at level 1 with 180 energy, 180 &lt; 200, so nothing changes and the panel
        /// still closes.
        /// </summary>
        public void WeaponLabOnClick()
        {
            switch(upgradeLevel)
            {
                case 0:
                    // Uses >= against the cost for the current level, so having exactly 135 is
                    // enough for the first purchase.
                    if (GFStats.energy >= weaponsLabCost[0])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-weaponsLabCost[0]);
                        upgradePath = WEAPONS_LAB;
                        // Runs after the increment, so the new level 1 opens weaponLabs[0].
                        ActivateWeaponsLab(upgradeLevel);
                    }
                    break;
                case 1:
                    if (GFStats.energy >= weaponsLabCost[1])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-weaponsLabCost[1]);
                        // With the new level 3, index 1 closes and ActivateWeaponsLab then opens
                        // index 2.
                        DeactivateWeaponsLab(upgradeLevel);
                        ActivateWeaponsLab(upgradeLevel);
                    }
                    break;
                case 2:
                    if (GFStats.energy >= weaponsLabCost[2])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-weaponsLabCost[2]);
                        DeactivateWeaponsLab(upgradeLevel);
                        ActivateWeaponsLab(upgradeLevel);
                    }
                    break;
                default:
                    break;
            }
            // The panel is hidden whether or not the lab was bought or upgraded.
            selectionUI.SetActive(false);
        }

        /// <summary>
        /// Follows the same layout steps as SetPowerStationButtons: level 1 reduces the panel to
        /// sell and upgrade, level 2 changes only the text, and level 3 hides the upgrade button.
        /// </summary>
        public void SetWeaponLabButtons()
        {
            switch (upgradeLevel)
            {
                case 1:
                    buttonObject3.SetActive(false);
                    buttonObject4.SetActive(false);
                    buttonObject5.SetActive(false);
                    buttonObject6.SetActive(false);
                    buildingText1.text = "Sell [" + weaponsLabSell[0] + "]";
                    buildingText2.text = "Weapons Lab II [" + weaponsLabCost[1] + "]";
                    button1.onClick.RemoveAllListeners();
                    button2.onClick.RemoveAllListeners();
                    // Replaces the Start binding on button2, which pointed at this same handler,
                    // so that after RemoveAllListeners it fires exactly once.
                    button2.onClick.AddListener(WeaponLabOnClick);
                    break;
                case 2:
                    buildingText1.text = "Sell [" + weaponsLabSell[1] + "]";
                    // At level 2 the label shows the level-III price, 250, read from
                    // weaponsLabCost[2].
                    buildingText2.text = "Weapon Lab III [" + weaponsLabCost[2] + "]";
                    break;
                case 3:
                    // At level 3 only the sell option, showing 150, is left visible.
                    buttonObject2.SetActive(false);
                    buildingText1.text = "Sell [" + weaponsLabSell[2] + "]";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps level 1 to 3 to weaponLabs indexes 0 to 2. Both triggers are reset first, and the
        /// object is activated before Open is set.
        /// </summary>
        public void ActivateWeaponsLab(int level)
        {
            // Activate the object
            weaponLabs[(level - 1)].GetComponent<Animator>().ResetTrigger("Open");
            weaponLabs[(level - 1)].GetComponent<Animator>().ResetTrigger("Close");
            weaponLabs[(level - 1)].SetActive(true);
            weaponLabs[(level - 1)].GetComponent<Animator>().SetTrigger("Open");
        }

        /// <summary>
        /// Closes the model one below the given level, so it only works with a level of 2 or 3. It
        /// sets the Close trigger and does not deactivate the object.
        /// </summary>
        public void DeactivateWeaponsLab(int level)
        {
            // Deactivate lesser level objects
            weaponLabs[(level - 2)].GetComponent<Animator>().ResetTrigger("Open");
            weaponLabs[(level - 2)].GetComponent<Animator>().ResetTrigger("Close");
            weaponLabs[(level - 2)].GetComponent<Animator>().SetTrigger("Close");
        }
        #endregion

        #region Defense Turrets
        /// <summary>
        /// Lays out the panel for a defense turret: at level 1 the sell value is 50 and the
        /// level-II price is 150, at level 2 the labels show 100 and 200, and at level 3 only the
        /// sell option (150) remains.
        /// </summary>
        public void SetDefenseTurretButtons()
        {
            switch (upgradeLevel)
            {
                case 1:
                    buttonObject3.SetActive(false);
                    buttonObject4.SetActive(false);
                    buttonObject5.SetActive(false);
                    buttonObject6.SetActive(false);
                    buildingText1.text = "Sell [" + defenseTurretSell[0] + "]";
                    buildingText2.text = "Defense Turret II [" + defenseTurretCost[1] + "]";
                    button1.onClick.RemoveAllListeners();
                    button2.onClick.RemoveAllListeners();
                    // button2 was bound to WeaponLabOnClick in Start, so it must be cleared before
                    // this binding or a turret upgrade click would also run the weapons lab
                    // handler.
                    button2.onClick.AddListener(DefenseTurretOnClick);
                    break;
                case 2:
                    buildingText1.text = "Sell [" + defenseTurretSell[1] + "]";
                    buildingText2.text = "Defense Turret III [" + defenseTurretCost[2] + "]";
                    break;
                case 3:
                    buttonObject2.SetActive(false);
                    buildingText1.text = "Sell [" + defenseTurretSell[2] + "]";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Turrets are the cheapest path at 100, 150 and 200. For example, at level 0 with 120
        /// energy, 100 is charged, the level becomes 1 and defenseTurrets[0] opens, leaving 20.
        /// </summary>
        public void DefenseTurretOnClick()
        {
            switch (upgradeLevel)
            {
                case 0:
                    // Exactly 100 energy is enough for the first purchase because the check is >=.
                    if (GFStats.energy >= defenseTurretCost[0])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-defenseTurretCost[0]);
                        upgradePath = DEFENSE_TURRET;
                        ActivateDefenseTurret(upgradeLevel);
                    }
                    break;
                case 1:
                    if (GFStats.energy >= defenseTurretCost[1])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-defenseTurretCost[1]);
                        // Called after the increment, so the new level 2 closes defenseTurrets[0]
                        // before defenseTurrets[1] opens.
                        DeactivateDefenseTurret(upgradeLevel);
                        ActivateDefenseTurret(upgradeLevel);
                    }
                    break;
                case 2:
                    if (GFStats.energy >= defenseTurretCost[2])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-defenseTurretCost[2]);
                        DeactivateDefenseTurret(upgradeLevel);
                        ActivateDefenseTurret(upgradeLevel);
                    }
                    break;
                default:
                    break;
            }
            selectionUI.SetActive(false);
        }

        /// <summary>
        /// Converts the 1-based level to a 0-based index. Both triggers are reset, the object is
        /// activated, and then Open is set.
        /// </summary>
        public void ActivateDefenseTurret(int level)
        {
            // Activate the object
            defenseTurrets[(level - 1)].GetComponent<Animator>().ResetTrigger("Open");
            defenseTurrets[(level - 1)].GetComponent<Animator>().ResetTrigger("Close");
            defenseTurrets[(level - 1)].SetActive(true);
            defenseTurrets[(level - 1)].GetComponent<Animator>().SetTrigger("Open");
        }

        /// <summary>
        /// Only valid for level 2 or 3, where level - 2 is 0 or 1; it sets Close on the previous
        /// model without deactivating it.
        /// </summary>
        public void DeactivateDefenseTurret(int level)
        {
            // Deactivate lesser level objects
            defenseTurrets[(level - 2)].GetComponent<Animator>().ResetTrigger("Open");
            defenseTurrets[(level - 2)].GetComponent<Animator>().ResetTrigger("Close");
            defenseTurrets[(level - 2)].GetComponent<Animator>().SetTrigger("Close");
        }
        #endregion

        #region Communications Towers
        /// <summary>
        /// Lays out the panel for a comm tower: at level 1 the labels show "Sell [50]" and a
        /// level-II price of 210, at level 2 "Sell [100]" and 270, and at level 3 only "Sell
        /// [150]".
        /// </summary>
        public void SetCommTowerButtons()
        {
            switch (upgradeLevel)
            {
                case 1:
                    buttonObject3.SetActive(false);
                    buttonObject4.SetActive(false);
                    buttonObject5.SetActive(false);
                    buttonObject6.SetActive(false);
                    buildingText1.text = "Sell [" + commTowerSell[0] + "]";
                    buildingText2.text = "Comm Tower II [" + commTowerCost[1] + "]";
                    button1.onClick.RemoveAllListeners();
                    button2.onClick.RemoveAllListeners();
                    // Button2 is rebound only in the level-1 case, so at levels 2 and 3 it keeps
                    // pointing at CommTowerOnClick.
                    button2.onClick.AddListener(CommTowerOnClick);
                    break;
                case 2:
                    buildingText1.text = "Sell [" + commTowerSell[1] + "]";
                    buildingText2.text = "Comm Tower III [" + commTowerCost[2] + "]";
                    break;
                case 3:
                    buttonObject2.SetActive(false);
                    buildingText1.text = "Sell [" + commTowerSell[2] + "]";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Costs 145, 210 and 270. For example, at level 2 with 300 energy, 270 is charged, the
        /// level becomes 3, commTowers[1] closes and commTowers[2] opens, leaving 30.
        /// </summary>
        public void CommTowerOnClick()
        {
            switch (upgradeLevel)
            {
                case 0:
                    if (GFStats.energy >= commTowerCost[0])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-commTowerCost[0]);
                        upgradePath = COMM_TOWER;
                        ActivateCommTower(upgradeLevel);
                    }
                    break;
                case 1:
                    if (GFStats.energy >= commTowerCost[1])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-commTowerCost[1]);
                        // Must follow the increment: with the new level 2 or 3 it targets index 0
                        // or 1, the model being replaced.
                        DeactivateCommTowers(upgradeLevel);
                        ActivateCommTower(upgradeLevel);
                    }
                    break;
                case 2:
                    if (GFStats.energy >= commTowerCost[2])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-commTowerCost[2]);
                        DeactivateCommTowers(upgradeLevel);
                        ActivateCommTower(upgradeLevel);
                    }
                    break;
                default:
                    break;
            }
            selectionUI.SetActive(false);
        }

        /// <summary>
        /// Level 1 to 3 maps to commTowers index 0 to 2. Both triggers are reset, the object is
        /// activated, and then Open is set.
        /// </summary>
        public void ActivateCommTower(int level)
        {
            // Activate the object
            commTowers[(level - 1)].GetComponent<Animator>().ResetTrigger("Open");
            commTowers[(level - 1)].GetComponent<Animator>().ResetTrigger("Close");
            commTowers[(level - 1)].SetActive(true);
            commTowers[(level - 1)].GetComponent<Animator>().SetTrigger("Open");
        }

        /// <summary>
        /// Targets index level - 2, so it must not be called with level 1; the purchase handler
        /// only calls it from its level-1 and level-2 branches, after the increment.
        /// </summary>
        public void DeactivateCommTowers(int level)
        {
            // Deactivate lesser level objects
            commTowers[(level - 2)].GetComponent<Animator>().ResetTrigger("Open");
            commTowers[(level - 2)].GetComponent<Animator>().ResetTrigger("Close");
            commTowers[(level - 2)].GetComponent<Animator>().SetTrigger("Close");
        }
        #endregion

        #region Armories
        /// <summary>
        /// Costs 125, 175 and 225. For example, at level 0 with 125 energy, the armory is built for
        /// exactly that amount and armories[0] opens.
        /// </summary>
        public void ArmoryOnClick()
        {
            switch (upgradeLevel)
            {
                case 0:
                    if (GFStats.energy >= armoryCost[0])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-armoryCost[0]);
                        // Setting the path here lets SetButtons choose SetArmoryButtons the next
                        // time the panel opens.
                        upgradePath = ARMORY;
                        ActivateArmory(upgradeLevel);
                    }
                    break;
                case 1:
                    if (GFStats.energy >= armoryCost[1])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-armoryCost[1]);
                        DeactivateArmory(upgradeLevel);
                        ActivateArmory(upgradeLevel);
                    }
                    break;
                case 2:
                    if (GFStats.energy >= armoryCost[2])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-armoryCost[2]);
                        DeactivateArmory(upgradeLevel);
                        ActivateArmory(upgradeLevel);
                    }
                    break;
                default:
                    break;
            }
            selectionUI.SetActive(false);
        }

        /// <summary>
        /// Lays out the panel for an armory: at level 1 the labels show "Sell [50]" and a level-II
        /// price of 175, at level 2 "Sell [100]" and 225, and at level 3 only "Sell [150]".
        /// </summary>
        public void SetArmoryButtons()
        {
            switch (upgradeLevel)
            {
                case 1:
                    buttonObject3.SetActive(false);
                    buttonObject4.SetActive(false);
                    buttonObject5.SetActive(false);
                    buttonObject6.SetActive(false);
                    buildingText1.text = "Sell [" + armorySell[0] + "]";
                    buildingText2.text = "Armory II [" + armoryCost[1] + "]";
                    button1.onClick.RemoveAllListeners();
                    button2.onClick.RemoveAllListeners();
                    // Clearing first removes the WeaponLabOnClick binding that Start put on
                    // button2, so only the armory upgrade runs.
                    button2.onClick.AddListener(ArmoryOnClick);
                    break;
                case 2:
                    buildingText1.text = "Sell [" + armorySell[1] + "]";
                    buildingText2.text = "Armory III [" + armoryCost[2] + "]";
                    break;
                case 3:
                    buttonObject2.SetActive(false);
                    buildingText1.text = "Sell [" + armorySell[2] + "]";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps level 1 to 3 to armories index 0 to 2. Both triggers are reset first, and the
        /// object is activated before Open is set.
        /// </summary>
        public void ActivateArmory(int level)
        {
            // Activate the object
            armories[(level - 1)].GetComponent<Animator>().ResetTrigger("Open");
            armories[(level - 1)].GetComponent<Animator>().ResetTrigger("Close");
            armories[(level - 1)].SetActive(true);
            armories[(level - 1)].GetComponent<Animator>().SetTrigger("Open");
        }

        /// <summary>
        /// Closes the previous level's armory at index level - 2 and leaves it active; it is only
        /// valid for level 2 or 3.
        /// </summary>
        public void DeactivateArmory(int level)
        {
            // Deactivate lesser level objects
            armories[(level - 2)].GetComponent<Animator>().ResetTrigger("Open");
            armories[(level - 2)].GetComponent<Animator>().ResetTrigger("Close");
            armories[(level - 2)].GetComponent<Animator>().SetTrigger("Close");
        }
        #endregion

        #region Supply Centers
        /// <summary>
        /// Costs 145, 210 and 270, the same as the comm tower. At level 3 the default branch buys
        /// nothing and the panel just closes.
        /// </summary>
        public void SupplyCenterOnClick()
        {
            switch (upgradeLevel)
            {
                case 0:
                    if (GFStats.energy >= supplyCenterCost[0])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-supplyCenterCost[0]);
                        // The path is set only in the level-0 branch; the higher branches assume
                        // it is already SUPPLY_CENTER.
                        upgradePath = SUPPLY_CENTER;
                        ActivateSupplyCenter(upgradeLevel);
                    }
                    break;
                case 1:
                    if (GFStats.energy >= supplyCenterCost[1])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-supplyCenterCost[1]);
                        DeactivateSupplyCenter(upgradeLevel);
                        ActivateSupplyCenter(upgradeLevel);
                    }
                    break;
                case 2:
                    if (GFStats.energy >= supplyCenterCost[2])
                    {
                        upgradeLevel++;
                        energyManager.AddEnergy(-supplyCenterCost[2]);
                        DeactivateSupplyCenter(upgradeLevel);
                        // After the increment to 3, this opens supplyCenters[2], the model one
                        // step above the one DeactivateSupplyCenter just closed.
                        ActivateSupplyCenter(upgradeLevel);
                    }
                    break;
                default:
                    break;
            }
            selectionUI.SetActive(false);
        }

        /// <summary>
        /// Lays out the panel for a supply center: at level 1 the labels show "Sell [50]" and a
        /// level-II price of 210, at level 2 "Sell [100]" and 270, and at level 3 only "Sell
        /// [150]".
        /// </summary>
        public void SetSupplyCenterButtons()
        {
            switch (upgradeLevel)
            {
                case 1:
                    buttonObject3.SetActive(false);
                    buttonObject4.SetActive(false);
                    buttonObject5.SetActive(false);
                    buttonObject6.SetActive(false);
                    buildingText1.text = "Sell [" + supplyCenterSell[0] + "]";
                    buildingText2.text = "Supply Center II [" + supplyCenterCost[1] + "]";
                    button1.onClick.RemoveAllListeners();
                    button2.onClick.RemoveAllListeners();
                    // Replaces the WeaponLabOnClick binding that Start gave button2, so an upgrade
                    // click runs only SupplyCenterOnClick.
                    button2.onClick.AddListener(SupplyCenterOnClick);
                    break;
                case 2:
                    buildingText1.text = "Sell [" + supplyCenterSell[1] + "]";
                    buildingText2.text = "Supply Center III [" + supplyCenterCost[2] + "]";
                    break;
                case 3:
                    buttonObject2.SetActive(false);
                    buildingText1.text = "Sell [" + supplyCenterSell[2] + "]";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps level 1 to 3 to supplyCenters index 0 to 2. Both triggers are reset before the
        /// object is activated and Open is set.
        /// </summary>
        public void ActivateSupplyCenter(int level)
        {
            // Activate the object
            supplyCenters[(level - 1)].GetComponent<Animator>().ResetTrigger("Open");
            supplyCenters[(level - 1)].GetComponent<Animator>().ResetTrigger("Close");
            supplyCenters[(level - 1)].SetActive(true);
            supplyCenters[(level - 1)].GetComponent<Animator>().SetTrigger("Open");
        }

        /// <summary>
        /// Valid only for level 2 or 3, where it sets Close on supplyCenters[0] or supplyCenters[1]
        /// and leaves the object active.
        /// </summary>
        public void DeactivateSupplyCenter(int level)
        {
            // Deactivate lesser level objects
            supplyCenters[(level - 2)].GetComponent<Animator>().ResetTrigger("Open");
            supplyCenters[(level - 2)].GetComponent<Animator>().ResetTrigger("Close");
            supplyCenters[(level - 2)].GetComponent<Animator>().SetTrigger("Close");
        }
        #endregion
    }
}
