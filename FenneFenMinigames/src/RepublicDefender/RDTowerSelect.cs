using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.RepublicDefender
{
    /// <summary>
    /// The pre-round picker: the chosen turrets are passed to every RDTowerManager in the scene.
    /// </summary>
    public class RDTowerSelect : MonoBehaviour
    {
        //SelectTurret allows user to select set turret in the beginning stages of Republic Defender
        [System.Serializable]
        public class Stat
        {
            public float damage;
            public float range;
            public float firerate;
        }
        public GameObject[] Detailbank;
        /// <summary>
        /// The turret objects that can be selected
        /// </summary>
        public GameObject[] Turretbank;
        /// <summary>
        /// The turret images that can be selected
        /// </summary>
        public Texture[] TextureBank;
        /// <summary>
        /// Turrets set to be initialized after successful launches of RD
        /// </summary>
        public int[] AutoTurrets;
        /// <summary>
        /// The Turrets that are selected to play with
        /// </summary>
        public GameObject[] Turrets;
        /// <summary>
        /// Grabs the gameobject with the script manager component
        /// </summary>
        public GameObject ScriptsCont;
        /// <summary>
        /// Sets the maximum amount of turrets the user is allowed to spawn
        /// </summary>
        public int maxturrets = 6;
        /// <summary>
        /// whether or not the buttons are interactable
        /// </summary>
        public bool isSelectable = true;
        /// <summary>
        /// the List that contains the IDs for the selected turrets
        /// </summary>
        public List<Turret> TurretList;
        /// <summary>
        /// the List that contains turrets which are packed onto towers
        /// </summary>
        private List<GameObject> PackedList;
        /// <summary>
        /// HighlightImage complements
        /// </summary>
        public Texture SelectedHex, EmptyHex;
        /// <summary>
        /// Grabs all of the towers on the scene to pack turrets onto it.
        /// </summary>
        public RDTowerManager[] Towers;
        /// <summary>
        /// Used to print the turret names - (No Longer Used)
        /// </summary>
        public string[] TurretNames, TurretDesc;
        /// <summary>
        /// Grabs the turret stats from the editor
        /// </summary>
        public Stat[] TurretStat;
        public RDTowerSelect()
        {
            TurretList = new List<Turret>();
        }
        private void Awake()
        {
            foreach (Transform child in transform.Find("Weapons Grid"))
            {
                if (child.gameObject.TryGetComponent(out Button button))
                {
                    button.interactable = isSelectable;
                }
                
            }
            TurretList = new List<Turret>(); //Where we store selected turrets
            ScriptsCont = GameObject.Find("Scripts"); // Grabbing Scripts container
            foreach (int item in AutoTurrets) // Passes through AutoTurret List
            {
                SelectTurret(item);
            }
            PackTurrets();
        }
        private void Update()
        {
        }
        // Local Bank Will contatin the ID that correlates the Turret to it's equivalent in RDManager.
        public void SelectTurret(int NewID)
        {
            if (checkid(NewID))
            {
                // Picking an ID that is already chosen removes it, so the buttons act as toggles.
                TurretList.RemoveAll(turret =>
                {
                    if (turret.ID == NewID)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                });
            }
            else
            {
                Turret t = new Turret();
                t.ID = NewID;
                t.Img = TextureBank[NewID];
                // Turretbank is indexed by ID-1 but TextureBank by ID, so IDs start at 1 and
                // TextureBank has one more slot at the front.
                t.Object = Turretbank[NewID - 1];
                // Added at the front, then reversed again in PackTurrets, so the build menu lists
                // turrets in the order they were picked.
                TurretList.Insert(0, t);
            }
        }
        /// <summary>
        /// Pack Turrets Up To X amount into the towers
        /// </summary>
      
        public void PackTurrets() //Packs the Turrets into RDTowers
        {
            //List materials to use
            PackedList = new List<GameObject>();
            foreach (Turret turretitem in TurretList) // Select all turret objects from the turret bank stored in the Tower Select UI
            {   //Added to packlist with reference id from earlier.
                PackedList.Insert(0, turretitem.Object);
            }
            Turrets = PackedList.ToArray(); // Convert Packed List to Array
            // Every RDTowerManager gets the same array, so all build sites offer the same choices.
            Towers = FindObjectsOfType<RDTowerManager>(); // Find All of the RDTowers
            foreach (RDTowerManager item in Towers) // Loop through every tower
            {
                item.Towers = Turrets; // Sets tower turret array to packed turret array
            }
        }
        /// <summary>
        /// removes the turret at a given Index
        /// </summary>
        /// <param name="Index"></param>
        public void Removeturret(int Index) //Removes a turret
        {
            if(TurretList.Count > Index)
            {
                TurretList.RemoveAt(Index);
            }
        }

        private bool checkid(int CheckID) // Checks to make sure if a given ID is in the List
        {
            bool found = false;
            for (int i = 0; i < TurretList.Count; i++)
            {
                if (TurretList[i].ID == CheckID)
                {
                    found = true;
                }
            }
            return found;
        }
        #region DetailFunctions
        public void enableDetail(int index)
        {
            Detailbank[index].SetActive(true);
        }
        public void disableDetail(int index)
        {
            Detailbank[index].SetActive(false);
        }
        #endregion
    }
}
