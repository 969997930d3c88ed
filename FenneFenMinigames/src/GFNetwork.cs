/*
 * Keeps a list of spawned troops with a running ID counter and gathers the platform info of each
 * CIS platform at startup. For the master of a multiplayer game, it hands a fixed platform layout
 * to GFPlatformReconstruction for the current faction. Start builds that layout before calling
 * GetServerInformation, which passes it on.
 */
using System.Collections;
using UnityEngine;
using FenneFen.Minigames.Assets.MiniGames.Galactic_Forces.Scripts;

namespace FenneFen.Minigames
{
    public class GFNetwork : MonoBehaviour
    {
        public bool isGameSinglePlayer;
        public bool isMaster;
        public ArrayList troops = new ArrayList();
        public int troopIDCounter = 0;
        public GameObject[] CISPlatforms;
        /// <summary>
        /// Sized for 12, so Start needs CISPlatforms to have at most 12 entries, each carrying a
        /// CISSelectionUI.
        /// </summary>
        public GFPlatformInfo[] CISPlatformInformation = new GFPlatformInfo[12];

        private GFPlatformInfo[] newInfo = new GFPlatformInfo[12];
        // Start is called before the first frame update
        void Start()
        {
            for (int i = 0; i < CISPlatforms.Length; i++)
            {
                CISPlatformInformation[i] = CISPlatforms[i].GetComponent<CISSelectionUI>().platformInfo;
            }

            GFPlatformInfo newPlatform = new GFPlatformInfo();
            GFPlatformInfo emptyInfo = new GFPlatformInfo();
            newPlatform.upgradeLevel = 2;
            newPlatform.upgradePath = GFConstants.INFANTRY;
            // Every slot refers to one shared emptyInfo object, and slots 0 and 1 to one shared
            // newPlatform object, so a field changed through one slot shows in all slots sharing
            // it.
            for (int i = 0; i < newInfo.Length; i++)
            {
                newInfo[i] = emptyInfo;
            }
            newInfo[0] = newPlatform;
            newInfo[1] = newPlatform;
            GetServerInformation();

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void AddTroop(GameObject troop)
        {
            troops.Add(troop);
        }

        /// <summary>
        /// Pre-increments, so the first ID returned is 1.
        /// </summary>
        public int GetNewID()
        {
            troopIDCounter += 1;
            return troopIDCounter;
        }

        public GameObject GetTroop(int ID)
        {
            // Linear search; every entry must carry a GFTroop, and null is returned when no ID
            // matches.
            foreach (GameObject troop in troops)
            {
                if (troop.GetComponent<GFTroop>().ID == ID)
                {
                    Debug.Log("troop ID " + troop.GetComponent<GFTroop>().ID);
                    return troop;
                }
            }

            return null;

        }

        private void GetServerInformation()
        {
            if (!isGameSinglePlayer && isMaster)
            {
                if (GFStats.faction == GFConstants.CIS)
                {
                    GetComponent<GFPlatformReconstruction>().ReconstructCISPlatforms(newInfo);
                }
                else
                {
                    GetComponent<GFPlatformReconstruction>().ReconstructRepublicPlatforms(newInfo);
                }

            }
        }

        private void SendServerInformation()
        {
            if (!isGameSinglePlayer && !isMaster)
            {
                if (GFStats.faction == GFConstants.CIS)
                {

                }
            }
        }
    }

}
