using FenneFen.Shared;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.RepublicDefender
{
    /// <summary>
    /// One build site: opens the build, upgrade and sell menu when clicked and holds the turret
    /// built on it.
    /// </summary>
    public class RDTowerManager : MonoBehaviour
    {
        public GameObject[] Towers; //The Towers this Upgrade can create
        public GameObject TowerUI; //User Interface for Creating or Upgrading towers
        public GameObject Projectorcont; //Shows a Cirle around the tower with it's range
        private Projector ProjectorInst; //Projects the range texture onto the map
        public Text[] ButtonText; // The texts in the UI display the buttons name and costs 
        [HideInInspector]
        public RawImage[] ButtonImage; // The texts in the UI display the buttons images 
        [HideInInspector]
        public GameObject[] Buttons; // The texts in the UI
        public RDManager Manager; //Communicates with the Game Manager 
        GameObject NextUpgrade; // Saves the next Upgrade of the current turret
        public Transform TowerParent; //Parent in which it positions the tower
        public Animator animator;
        public GameObject UpgradeButtons, PurchaseButtons, SellButton; // Contains the Upgrade and Purchase Buttons and Potentially the sell Button
        public Text UpgradeButtonText; // Saves the text that contains the upgrade text
        GameObject currentTurret = null;
        public Text SellText;

        bool Clicked;
        //Used to stop constant clicking from making multiple turrets
        DateTime LastPurchase;
        void Start()
        {
            ProjectorInst = Projectorcont.GetComponent<Projector>();
            LastPurchase = DateTime.Now;
        }

        private void LateUpdate()
        {
            // Clicked is set by OnMouseDown in the same frame, so the click that opens the menu
            // does not also close it here.
            if (Input.GetMouseButtonDown(0) && !Clicked && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) // Turns off the UI when clicked on later in the update function
            {
                if (TowerUI.activeInHierarchy)
                {
                    TowerUI.SetActive(false);
                }
                if (Projectorcont.activeInHierarchy)
                {
                    Projectorcont.SetActive(false);
                }
            }
            else
            {
                Clicked = false;
            }
        }
        void OnMouseEnter()
        {
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                GetComponent<HighlightPlus.HighlightEffect>().Refresh();
                GetComponent<HighlightPlus.HighlightEffect>().highlighted = true;
            }
        }
         
        void OnMouseExit()
        {
            GetComponent<HighlightPlus.HighlightEffect>().highlighted = false;
        }
        // Open Up the Tower Menu
        void OnMouseDown()
        {
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                // Opening the menu is blocked for 3 seconds after each buy, upgrade or sell, so
                // that quick clicks do not build twice.
                if (DateTime.Now.Subtract(LastPurchase).TotalSeconds > 3)
                {
                    Clicked = true;
                    TowerUI.SetActive(true);
                    TowerUI.transform.GetChild(0).position = Input.mousePosition;
                    // Buttons beyond the number of selectable turrets are hidden; ButtonText and
                    // ButtonImage must be at least as long as Towers.
                    for (int i = 0; i < Buttons.Length; i++)
                    {
                        if (i < Towers.Length)
                        {
                            Buttons[i].SetActive(true);
                        }
                        else
                        {
                            Buttons[i].SetActive(false);
                        }
                    }
                    for (int i = 0; i < Towers.Length; i++)
                    {
                        ButtonText[i].text = Towers[i].GetComponent<RDTower>().Name + " [<color=#00F7FF>" + Towers[i].GetComponent<RDTower>().BuyPrice + "</color>]";
                        ButtonImage[i].texture = Towers[i].GetComponent<RDTower>().Icon;
                    }
                    if (NextUpgrade && NextUpgrade.GetComponent<RDTower>().level <= Manager.MaxTurretLevel)
                    {
                        UpgradeButtonText.text = NextUpgrade.GetComponent<RDTower>().Name + " [<color=#00F7FF>" + NextUpgrade.GetComponent<RDTower>().BuyPrice + "</color>]";
                    }
                    else
                    {
                        UpgradeButtons.SetActive(false);
                    }

                    // The sell button only shows when MaxTurretLevel is above 2.
                    if (currentTurret != null && Manager.MaxTurretLevel > 2)
                    {
                        SellButton.SetActive(true);
                    }
                    if (SellText != null)
                    {
                        if (currentTurret != null)
                        {
                            SellText.text = "Sell [<color=#00F7FF>" + currentTurret.GetComponent<RDTower>().SellPrice + "</color>]";
                        }
                    }
                    if (currentTurret != null)
                    {
                        Projectorcont.SetActive(true);
                        // The projector's size is set to the turret's range so that the ring drawn
                        // matches what it can hit.
                        ProjectorInst.orthographicSize = currentTurret.GetComponent<RDTower>().range;
                    }
                    else
                    {
                        Projectorcont.SetActive(false);
                    }

                }
            }
        }

        public void PurchaseTower(int ID)
        {
            // ID is only checked against the upper bound; a negative ID throws.
            if (Towers.Length > ID && Manager.Energy >= Towers[ID].GetComponent<RDTower>().BuyPrice)
            {
                GameObject turret = Instantiate(Towers[ID], Vector3.zero, Quaternion.identity);
                //Set and Adjust tower transform so it will be set into the map correctly
                turret.transform.parent = TowerParent;
                turret.transform.localPosition = new Vector3(0, .07f, 0);
                turret.transform.localRotation = Quaternion.identity;
                turret.transform.localScale = new Vector3(.02f, .02f, .02f);
                RDTower turretScript = turret.GetComponent<RDTower>();//Gets the tower script 
                turretScript.EnemyParent = Manager.EnemyParent.transform; // Sets the EnemyParent variable ointo the turret script
                turretScript.DeadEnemyParent = Manager.DeadEnemyParent; // Sets the EnemyParent variable ointo the turret script
                NextUpgrade = turretScript.NextUpgrade; //Saves the Next Upgrade for later
                Manager.Energy -= turretScript.BuyPrice; //Subtracts energy based on the turret pruchased
                Manager.TurretValue += turretScript.BuyPrice; //Increments the turret value meter in the UI for End Game SCore
                animator.SetTrigger("Open"); //Plays the UI open animation


                UpgradeButtons.SetActive(true);
                PurchaseButtons.SetActive(false); //Turns off UI
                currentTurret = turret; //Saves the Current turret 
                LastPurchase = DateTime.Now;
            }
        }
        public void UpgradeTurret()
        {
            // Throws if NextUpgrade is null; OnMouseDown hides the upgrade button in that case.
            if (NextUpgrade.GetComponent<RDTower>().BuyPrice <= Manager.Energy)
            {
                currentTurret.GetComponent<RDTower>().animator.SetTrigger("Close");
                animator.SetTrigger("Upgrade");
                //The Old turret is Destroyed
                currentTurret.GetComponent<DelayedDisable>().enabled = true;
                currentTurret.GetComponent<RDTower>().DisableEffect();
                currentTurret.GetComponent<RDTower>().enabled = false;

                GameObject turret = Instantiate(NextUpgrade, Vector3.zero, Quaternion.identity); //Create and set the next upgrade
                turret.transform.parent = TowerParent;
                turret.transform.localPosition = new Vector3(0, .07f, 0);
                turret.transform.localRotation = Quaternion.identity;
                turret.transform.localScale = new Vector3(.02f, .02f, .02f);
                RDTower turretScript = turret.GetComponent<RDTower>();
                turretScript.EnemyParent = Manager.EnemyParent.transform;
                turretScript.DeadEnemyParent = Manager.DeadEnemyParent;
                NextUpgrade = turretScript.NextUpgrade;
                // The cost taken is the new turret's full BuyPrice, and TurretValue adds up all
                // the prices paid on this site.
                Manager.Energy -= turretScript.BuyPrice;
                Manager.TurretValue += turretScript.BuyPrice;

                currentTurret = turret; //Save Current turret var for next Upgrade
                if (NextUpgrade == null)
                {
                    UpgradeButtons.SetActive(false);
                }
                LastPurchase = DateTime.Now;
            }
        }
        public void SellTurret()
        {
            //Selling the Turret and it's Animations
            //The Old turret is Destroyed
            currentTurret.GetComponent<RDTower>().animator.SetTrigger("Close");
            animator.SetTrigger("Close");
            currentTurret.GetComponent<DelayedDisable>().enabled = true;
            currentTurret.GetComponent<RDTower>().enabled = false;

            Manager.Energy += currentTurret.GetComponent<RDTower>().SellPrice;
            // TurretValue drops by only the last turret's BuyPrice, while earlier upgrades stay
            // counted.
            Manager.TurretValue -= currentTurret.GetComponent<RDTower>().BuyPrice;

            currentTurret = null;
            UpgradeButtons.SetActive(false);
            PurchaseButtons.SetActive(true);
            SellButton.SetActive(false);
            LastPurchase = DateTime.Now;
        }

    }
}
