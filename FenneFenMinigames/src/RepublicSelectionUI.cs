/*
 * Runs the Republic build menu for one platform: four buttons each start one of four upgrade
 * paths. Later visits offer the next tier of that path and, at tier 3, an alternative build. Each
 * purchase checks GFStats.energy, spends through GFEnergy and advances upgradeLevel, then plays
 * Close on the previous building's Animator and Open on the new one. DisplaySelectionUI must
 * rebuild the buttons from upgradePath and upgradeLevel before showing the menu, because the click
 * handlers key off those fields and every click hides the menu again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames
{
    public class RepublicSelectionUI : MonoBehaviour
    {

        //UI information
        int uiScale = 80;

        //Cloning costs
        int cloneCost = 40;
        /// <summary>
        /// Each cost is both printed in a button label and charged when that tier is bought; the
        /// Sell labels show half a cost with integer division, so 65 would show as 32.
        /// </summary>
        int arcCost = 65;
        int flamethrowerCost = 80;
        int sniperCost = 80;

        //Ground Vehicle Cost
        int atrtCost = 100;
        int atptcost = 150;
        int atptSniperCost = 200;
        int atptGrenadierCost = 200;

        //Heavy Vehicle Cost
        int saberTankCost = 100;
        int atteCost = 150;
        int atteCannoneerCost = 200;
        int atteRepeaterCost = 200;

        //Herocost
        int anakinCost = 100;
        int obiwanCost = 150;
        int maceCost = 200;
        int yodaCost = 200;

        //UI Selection information
        public int upgradeLevel = 0;
        /// <summary>
        /// upgradeLevel counts tiers bought, from 0 to 3. upgradePath stays 0 until the first
        /// purchase sets it to one of the constants below, and while it is 0 SetButtons matches no
        /// case, so the labels and listeners from Start stay in place.
        /// </summary>
        public int upgradePath = 0;

        /// <summary>
        /// Rescaled and shown by DisplaySelectionUI and hidden at the end of every click handler,
        /// whether or not the purchase went through.
        /// </summary>
        public GameObject selectionUI;
        /// <summary>
        /// buttonObjectN toggles slot N's visibility, buttonN carries its listeners, buildingTextN
        /// its label and price, typeTextN its category. Once a path is chosen, slot 1 becomes Sell,
        /// slot 2 advances the path and slot 3 offers the alternative tier 3.
        /// </summary>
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

        public GFEnergy energyManager;

        //Building variables

        public GameObject[] infantry;
        /// <summary>
        /// Each array holds one path's buildings by tier: index 0 for tier 1, 1 for tier 2, 2 for
        /// the main tier 3 and 3 for the alternative tier 3. Every reachable entry needs an
        /// Animator.
        /// </summary>
        public GameObject[] lightVehicles;
        public GameObject[] heavyVehicles;
        public GameObject[] heros;

        //UI States constants
        private const int INFANTRY = 1;
        /// <summary>
        /// Values stored in upgradePath, in the same order as the four buttons wired in Start.
        /// </summary>
        private const int LIGHT_ARMOR = 2;
        private const int HEAVY_ARMOR = 3;
        private const int HERO = 4;

        

        // Start is called before the first frame update
        void Start()
        {
            // At level 0 each button starts a different path; the Set*Buttons methods rebind
            // buttons 2 and 3 once a path is chosen.
            button1.onClick.AddListener(InfantryOnClick);
            button2.onClick.AddListener(LightVehicleOnClick);
            button3.onClick.AddListener(HeavyVehicleOnClick);
            button4.onClick.AddListener(HeroOnClick);

            // These level 0 labels are overwritten by the Set*Buttons methods once a path is
            // chosen; Start leaves the typeText labels as they are.
            buildingText1.text = "Clone Trooper Barracks [" + cloneCost + "]";
            buildingText2.text = "AT-RT Factory [" + atrtCost + "]";
            buildingText3.text = "Saber Tank Factory [" + saberTankCost + "]";
            buildingText4.text = "Anakin Skywalker [" + anakinCost + "]";
        }

        /// <summary>
        /// Buttons are rebuilt first so the menu matches the current path and tier, then the panel
        /// gets a uniform scale of uiScale (80) and is shown.
        /// </summary>
        public void DisplaySelectionUI()
        {
            SetButtons();
            selectionUI.transform.localScale = new Vector3(uiScale,uiScale,uiScale);
            selectionUI.SetActive(true);
        }

        //sets and displays UI buttons
        public void SetButtons()
        {
            // No case for 0, so before the first purchase the buttons keep their Start setup.
            switch (upgradePath)
            {
                case (INFANTRY):
                    SetInfantryButtons();
                    break;
                case (LIGHT_ARMOR):
                    SetLightVehicleButtons();
                    break;
                case (HEAVY_ARMOR):
                    SetHeavyVehicleButtons();
                    break;
                case (HERO):
                    SetHeroButtons();
                    break;
            }
        }

        //infantry functions
        //selects the next infantry level and updates UI
        public void InfantryOnClick()
        {
            // Level 3 has no case, so a click at that point only hides the menu.
            switch (upgradeLevel)
            {
                case (0):
                    // Only the first purchase records the path, and there is no earlier building
                    // to close; ActivateInfantry(1) opens infantry[0].
                    if (GFStats.energy >= cloneCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-cloneCost);
                        upgradePath = INFANTRY;
                        ActivateInfantry(upgradeLevel);
                        
                    }
                    break;
                case (1):
                    // upgradeLevel is raised before the calls, so going from 1 to 2,
                    // DeactivateInfantry(2) closes infantry[0] and ActivateInfantry(2) opens
                    // infantry[1].
                    if (GFStats.energy >= arcCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-arcCost);
                        DeactivateInfantry(upgradeLevel);
                        ActivateInfantry(upgradeLevel);
                    }
                    break;
                case (2):
                    if (GFStats.energy >= flamethrowerCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-flamethrowerCost);
                        DeactivateInfantry(upgradeLevel);
                        ActivateInfantry(upgradeLevel);
                    }
                    break;
            }
            // Runs even when energy was short, so a refused purchase still closes the menu.
            selectionUI.SetActive(false);
        }

        //Sets UI buttons for Clone Trooper Barracks
        public void SetInfantryButtons()
        {
            switch (upgradeLevel)
            {
                // After tier 1, slots 3 and 4 are hidden and slot 1 shows a Sell price (40 / 2 =
                // 20). Button 1 loses its Start handler, and button 2 is rebound so it advances
                // this path instead of starting light vehicles.
                case (1):
                    buttonObject3.SetActive(false);
                    buttonObject4.SetActive(false);
                    buildingText1.text = "Sell [" + (cloneCost / 2).ToString() + "]";
                    typeText1.text = "";
                    buildingText2.text = "Arc Trooper Barracks [" + arcCost + "]";
                    typeText2.text = "INFANTRY";
                    button1.onClick.RemoveAllListeners();
                    button2.onClick.RemoveAllListeners();
                    button2.onClick.AddListener(InfantryOnClick);
                    break;
                case (2):
                    // Tier 2 reveals slot 3 for the alternative tier 3, while button 2 keeps
                    // InfantryOnClick from the level 1 case for the main tier 3.
                    buttonObject3.SetActive(true);
                    button3.onClick.RemoveAllListeners();
                    buildingText1.text = "Sell [" + (arcCost / 2).ToString() + "]";
                    typeText1.text = "";
                    buildingText2.text = "Flamethrower Clone Trooper Barracks [" + flamethrowerCost + "]";
                    typeText2.text = "INFANTRY";
                    buildingText3.text = "Sniper Clone Trooper Barracks [" + sniperCost + "]";
                    typeText3.text = "INFANTRY";
                    button3.onClick.AddListener(AlternateT3OnClick);
                    break;
                case (3):
                    // After tier 3 only the Sell slot stays visible.
                    buttonObject2.SetActive(false);
                    buttonObject3.SetActive(false);
                    buildingText1.text = "Sell [" + (flamethrowerCost / 2).ToString() + "]";
                    typeText1.text = "";
                    break;
            }
        }

        //Light Vehicle Functions
        //selects the next light vehicle level and updates UI
        public void LightVehicleOnClick()
        {
            // Same flow as InfantryOnClick, using the light vehicle costs and the lightVehicles
            // array, and recording LIGHT_ARMOR on the first purchase.
            switch (upgradeLevel)
            {
                case (0):
                    if (GFStats.energy >= atrtCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-atrtCost);
                        upgradePath = LIGHT_ARMOR;
                        ActivateLightVehicle(upgradeLevel);
                    }
                    break;
                case (1):
                    if (GFStats.energy >=  atptcost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-atptcost);
                        DeactivateLightVehicles(upgradeLevel);
                        ActivateLightVehicle(upgradeLevel);
                    }
                    break;
                case (2):
                    if (GFStats.energy >= atptSniperCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-atptSniperCost);
                        DeactivateLightVehicles(upgradeLevel);
                        ActivateLightVehicle(upgradeLevel);
                    }
                    break;
            }
            selectionUI.SetActive(false);
        }
        //sets the UI for the light vehicle case
        public void SetLightVehicleButtons()
        {
            // Mirrors SetInfantryButtons with light vehicle labels and LightVehicleOnClick on
            // button 2.
            switch (upgradeLevel)
            {
                case (1):
                    buttonObject3.SetActive(false);
                    buttonObject4.SetActive(false);
                    buildingText1.text = "Sell [" + (atrtCost / 2).ToString() + "]";
                    typeText1.text = "";
                    buildingText2.text = "AT-PT Factory [" + atptcost + "]";
                    typeText2.text = "LIGHT VEHICLES";
                    button1.onClick.RemoveAllListeners();
                    button2.onClick.RemoveAllListeners();
                    button2.onClick.AddListener(LightVehicleOnClick);
                    break;
                case (2):
                    buttonObject3.SetActive(true);
                    // Cleared before adding, so showing the menu again at level 2 leaves a single
                    // AlternateT3OnClick on button 3.
                    button3.onClick.RemoveAllListeners();
                    button3.onClick.AddListener(AlternateT3OnClick);
                    buildingText1.text = "Sell [" + (atptcost / 2).ToString() + "]";
                    typeText1.text = "";
                    buildingText2.text = "AT-PT Sniper Factory [" + atptSniperCost + "]";
                    typeText2.text = "LIGHT VEHICLES";
                    buildingText3.text = "AT-PT Grenadier [" + atptGrenadierCost + "]";
                    typeText3.text = "LIGHT VEHICLES";
                    break;
                case (3):
                    buttonObject2.SetActive(false);
                    buttonObject3.SetActive(false);
                    buildingText1.text = "Sell [" + (atptSniperCost / 2).ToString() + "]";
                    typeText1.text = "";
                    break;
            }
        }

        /// <summary>
        /// Mirrors SetInfantryButtons with heavy vehicle labels; at level 1 button 2 is rebound to
        /// HeavyVehicleOnClick.
        /// </summary>
        public void SetHeavyVehicleButtons()
        {
            switch (upgradeLevel)
            {
                case (1):
                    buttonObject3.SetActive(false);
                    buttonObject4.SetActive(false);
                    buildingText1.text = "Sell [" + (saberTankCost / 2).ToString() + "]";
                    typeText1.text = "";
                    buildingText2.text = "AT-TE Factory [" + atteCost + "]";
                    typeText2.text = "HEAVY VEHICLES";
                    button1.onClick.RemoveAllListeners();
                    button2.onClick.RemoveAllListeners();
                    button2.onClick.AddListener(HeavyVehicleOnClick);
                    break;
                case (2):
                    buttonObject3.SetActive(true);
                    button3.onClick.RemoveAllListeners();
                    button3.onClick.AddListener(AlternateT3OnClick);
                    buildingText1.text = "Sell [" + (atteCost / 2).ToString() + "]";
                    typeText1.text = "";
                    buildingText2.text = "AT-TE Cannoneer Factory [" + atteCannoneerCost + "]";
                    typeText2.text = "HEAVY VEHICLES";
                    buildingText3.text = "AT-TE Rpeater Factory [" + atteRepeaterCost + "]";
                    typeText3.text = "HEAVY VEHICLES";
                    break;
                case (3):
                    buttonObject2.SetActive(false);
                    buttonObject3.SetActive(false);
                    buildingText1.text = "Sell [" + (atteCannoneerCost / 2).ToString() + "]";
                    typeText1.text = "";
                    break;
            }
        }

        //selects the next vehicle level and updates UI 
        public void HeavyVehicleOnClick()
        {
            // Same flow as InfantryOnClick; going from 0 to 1 it records HEAVY_ARMOR and opens
            // heavyVehicles[0].
            switch (upgradeLevel)
            {
                case (0):
                    if (GFStats.energy >= saberTankCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-saberTankCost);
                        upgradePath = HEAVY_ARMOR;
                        ActivateHeavyVehicle(upgradeLevel);
                    }
                    break;
                case (1):
                    if (GFStats.energy >= atteCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-atteCost);
                        DeactivateHeavyVehicles(upgradeLevel);
                        ActivateHeavyVehicle(upgradeLevel);
                    }
                    break;
                case (2):
                    if (GFStats.energy >= atteCannoneerCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-atteCannoneerCost);
                        DeactivateHeavyVehicles(upgradeLevel);
                        ActivateHeavyVehicle(upgradeLevel);
                    }
                    break;
            }
            selectionUI.SetActive(false);
        }

        //selects the hero and updates UI
        public void HeroOnClick()
        {
            // Same flow as InfantryOnClick, using the hero costs and the heros array.
            switch (upgradeLevel)
            {
                case (0):
                    if (GFStats.energy >= anakinCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-anakinCost);
                        upgradePath = HERO;
                        ActivateHero(upgradeLevel);
                    }
                    break;
                case (1):
                    if (GFStats.energy >= obiwanCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-obiwanCost);
                        DeactivateHero(upgradeLevel);
                        ActivateHero(upgradeLevel);
                    }
                    break;
                case (2):
                    if (GFStats.energy >= maceCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-maceCost);
                        DeactivateHero(upgradeLevel);
                        ActivateHero(upgradeLevel);
                    }
                    break;
            }
            selectionUI.SetActive(false);
        }

        /// <summary>
        /// Mirrors SetInfantryButtons with hero labels under the COMMAND POST category, rebinding
        /// button 2 to HeroOnClick at level 1.
        /// </summary>
        public void SetHeroButtons()
        {
            switch (upgradeLevel)
            {
                case (1):
                    buttonObject3.SetActive(false);
                    buttonObject4.SetActive(false);
                    buildingText1.text = "Sell [" + (anakinCost / 2).ToString() + "]";
                    typeText1.text = "";
                    buildingText2.text = "Obi-Wan Kenobi [" + obiwanCost + "]";
                    typeText2.text = "COMMAND POST";
                    button1.onClick.RemoveAllListeners();
                    button2.onClick.RemoveAllListeners();
                    button2.onClick.AddListener(HeroOnClick);
                    break;
                case (2):
                    buttonObject3.SetActive(true);
                    button3.onClick.RemoveAllListeners();
                    buildingText1.text = "Sell [" + (obiwanCost / 2).ToString() + "]";
                    typeText1.text = "";
                    buildingText2.text = "Mace Windu [" + maceCost + "]";
                    buildingText3.text = "Yoda [" + yodaCost + "]";
                    button3.onClick.AddListener(AlternateT3OnClick);
                    typeText3.text = "COMMAND POST";
                    typeText2.text = "COMMAND POST";
                    break;
                case (3):
                    buttonObject2.SetActive(false);
                    buttonObject3.SetActive(false);
                    buildingText1.text = "Sell [" + (maceCost / 2).ToString() + "]";
                    typeText1.text = "";
                    break;
            }
        }

        /// <summary>
        /// Buys the alternative tier 3 of the recorded path; only the level 2 cases of the
        /// Set*Buttons methods bind it, to button 3. It opens the building one index past the main
        /// tier 3. With infantry at level 2, upgradeLevel becomes 3, DeactivateInfantry(3) closes
        /// infantry[1] and ActivateInfantry(4) opens infantry[3].
        /// </summary>
        void AlternateT3OnClick()
        {
            // No case for upgradePath 0, so with no path chosen a click only hides the menu.
            switch (upgradePath)
            {
                case (INFANTRY):
                    if (GFStats.energy >= sniperCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-sniperCost);
                        DeactivateInfantry(upgradeLevel);
                        ActivateInfantry(upgradeLevel + 1);
                    }
                    break;
                case (LIGHT_ARMOR):
                    if (GFStats.energy >= atptGrenadierCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-atptGrenadierCost);
                        DeactivateLightVehicles(upgradeLevel);
                        ActivateLightVehicle(upgradeLevel + 1);
                    }
                    break;
                case (HEAVY_ARMOR):
                    if (GFStats.energy >= atteRepeaterCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-atteRepeaterCost);
                        DeactivateHeavyVehicles(upgradeLevel);
                        ActivateHeavyVehicle(upgradeLevel + 1);
                    }
                    break;
                case (HERO):
                    if (GFStats.energy >= yodaCost)
                    {
                        upgradeLevel += 1;
                        energyManager.AddEnergy(-yodaCost);
                        DeactivateHero(upgradeLevel);
                        ActivateHero(upgradeLevel + 1);
                    }
                    break;
            }
            selectionUI.SetActive(false);
        }

        //Building Functions
        public void ActivateInfantry(int level)
        {
            // level is a tier number, so the index is level - 1. Both triggers are reset first, so
            // one left pending from an earlier click can't fire alongside the new Open.
            infantry[level - 1].GetComponent<Animator>().ResetTrigger("Open");
            infantry[level - 1].GetComponent<Animator>().ResetTrigger("Close");
            infantry[level - 1].SetActive(true);
            infantry[level - 1].GetComponent<Animator>().SetTrigger("Open");
        }
        /// <summary>
        /// Takes the already-raised level, so level - 2 is the tier just left: level 3 closes
        /// infantry[1]. It only sets Close and leaves the object active.
        /// </summary>
        public void DeactivateInfantry(int level)
        {
            infantry[level - 2].GetComponent<Animator>().ResetTrigger("Open");
            infantry[level - 2].GetComponent<Animator>().ResetTrigger("Close");
            infantry[level - 2].GetComponent<Animator>().SetTrigger("Close");
        }

        /// <summary>
        /// Same steps as ActivateInfantry on the lightVehicles array.
        /// </summary>
        public void ActivateLightVehicle(int level)
        {
            lightVehicles[level - 1].GetComponent<Animator>().ResetTrigger("Open");
            lightVehicles[level - 1].GetComponent<Animator>().ResetTrigger("Close");
            lightVehicles[level -1].SetActive(true);
            lightVehicles[level - 1].GetComponent<Animator>().SetTrigger("Open");
        }
        /// <summary>
        /// Same steps as DeactivateInfantry: level - 2 picks the light vehicle tier just left.
        /// </summary>
        public void DeactivateLightVehicles(int level)
        {
            lightVehicles[level - 2].GetComponent<Animator>().ResetTrigger("Open");
            lightVehicles[level - 2].GetComponent<Animator>().ResetTrigger("Close");
            lightVehicles[level - 2].GetComponent<Animator>().SetTrigger("Close");
        }

        /// <summary>
        /// Same steps as ActivateInfantry on the heavyVehicles array.
        /// </summary>
        public void ActivateHeavyVehicle(int level)
        {
            heavyVehicles[level - 1].GetComponent<Animator>().ResetTrigger("Open");
            heavyVehicles[level - 1].GetComponent<Animator>().ResetTrigger("Close");
            heavyVehicles[level - 1].SetActive(true);
            heavyVehicles[level - 1].GetComponent<Animator>().SetTrigger("Open");
        }
        /// <summary>
        /// Same steps as DeactivateInfantry on the heavyVehicles array.
        /// </summary>
        public void DeactivateHeavyVehicles(int level)
        {
            heavyVehicles[level - 2].GetComponent<Animator>().ResetTrigger("Open");
            heavyVehicles[level - 2].GetComponent<Animator>().ResetTrigger("Close");
            heavyVehicles[level - 2].GetComponent<Animator>().SetTrigger("Close");
        }

        /// <summary>
        /// Same steps as ActivateInfantry on the heros array.
        /// </summary>
        public void ActivateHero(int level)
        {

            heros[level - 1].GetComponent<Animator>().ResetTrigger("Open");
            heros[level - 1].GetComponent<Animator>().ResetTrigger("Close");
            heros[level - 1].SetActive(true);
            heros[level - 1].GetComponent<Animator>().SetTrigger("Open");
        }
        /// <summary>
        /// Same steps as DeactivateInfantry on the heros array.
        /// </summary>
        public void DeactivateHero(int level)
        {
            heros[level - 2].GetComponent<Animator>().ResetTrigger("Open");
            heros[level - 2].GetComponent<Animator>().ResetTrigger("Close");
            heros[level - 2].GetComponent<Animator>().SetTrigger("Close");
        }
    }

}
