/*
 * Lets the player cycle through the starfighters they own. inv maps each owned ID to a display
 * name. It starts with ID 0 and is filled from the server's OpenInv reply. ships maps IDs to the
 * player and preview objects set in the inspector. NextShip and PreviousShip find the active ship
 * in inv's key order, deactivate every sibling under the parents of ship 1501's objects, then
 * activate the chosen pair and show its name.
 */
using FenneFen.Shared;
using FenneFen.Utilities;
using DarkRift;
using DarkRift.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.Starfighter
{
    public class SFInventoryCheck : InventoryRepository
    {
        /// <summary>
        /// One inspector entry per ship. ID must match the IDs in the inventory for the ship to be
        /// shown.
        /// </summary>
        [Serializable]
        public class Starfighters
        {
            public int ID;
            public GameObject PlayerShip;
            public GameObject PreviewShip;
        }
        public Text StarfighterNameText;
        public Starfighters[] starfighters;

        private Dictionary<int, Starfighters> ships = new Dictionary<int, Starfighters>();
        private Dictionary<int, string> inv = new Dictionary<int, string>();



        /// <summary>
        /// The default ship is added before the request, so it comes first in inv. The reply
        /// arrives later through the MessageReceived event.
        /// </summary>
        void Start()
        {
            //add default starfighter
            inv.Add(0, "Default Starfighter");
            //get inventory
            RequestInventoryByType("Starfighters");
            AccountsManager.client.MessageReceived += Client_MessageReceived;

            //populate ships
            foreach (Starfighters ship in starfighters)
            {
                // Dictionary.Add throws on a duplicate ID.
                ships.Add(ship.ID, ship);
            }
        }



        /// <summary>
        /// Takes the key after the active ship. With keys 0, 1501, 1502 and 1501 active, it picks
        /// 1502. If the active ship is last, or none is active, nextKey stays 0, the default.
        /// </summary>
        public void NextShip()
        {
            bool startCounter = false;
            int nextKey = 0;
            foreach (int key in inv.Keys)
            {
                if (startCounter)
                {
                    nextKey = key;
                    break;
                }
                if (ships[key].PlayerShip.activeSelf)
                {
                    startCounter = true;
                    Debug.Log("Next is true");
                }
            }
            //set ALL gameobjects inactive
            foreach (Transform child in ships[1501].PlayerShip.transform.parent)
                child.gameObject.SetActive(false);
            // The parents of ship 1501's objects serve as the containers for all player and
            // preview ships, so ID 1501 must be in ships.
            foreach (Transform child in ships[1501].PreviewShip.transform.parent)
                child.gameObject.SetActive(false);
            ships[nextKey].PlayerShip.SetActive(true);
            ships[nextKey].PreviewShip.SetActive(true);
            StarfighterNameText.text = inv[nextKey];

        }
        public void PreviousShip()
        {
            // Starts at the last key, so when the first entry is active the choice wraps to the
            // last one. Otherwise it takes the key before the active ship. With 0, 1501, 1502 and
            // 1502 active, it picks 1501.
            int previousKey = inv.Keys.Last();
            foreach (int key in inv.Keys)
            {
                if (ships[key].PlayerShip.activeSelf)
                {
                    break;
                }
                previousKey = key;
            }
            //set ALL gameobjects inactive
            foreach (Transform child in ships[1501].PlayerShip.transform.parent)
                child.gameObject.SetActive(false);
            foreach (Transform child in ships[1501].PreviewShip.transform.parent)
                child.gameObject.SetActive(false);
            ships[previousKey].PlayerShip.SetActive(true);
            ships[previousKey].PreviewShip.SetActive(true);
            StarfighterNameText.text = inv[previousKey];
        }

        private void Client_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            using Message message = e.GetMessage();
            if (message.Tag == Tags.OpenInv)
            {
                using DarkRiftReader reader = message.GetReader();

                // The reply carries two strings, comma-separated IDs and names, whose entries
                // match by position.
                string idText = reader.ReadString();
                string nameText = reader.ReadString();

                List<string> ids = idText.Split(',').ToList();
                List<string> names = nameText.Split(',').ToList();
                Debug.Log(idText);
                for (int i = 0; i < ids.Count; i++)
                {
                    // Empty entries, such as those from an empty string, are skipped. int.Parse
                    // throws on text that is not a number, and Add throws on an ID already in inv.
                    if (ids[i] != "")
                        inv.Add(int.Parse(ids[i]), names[i]);

                }
            }
        }
        private void OnDestroy()
        {
            // Unsubscribes so the shared client stops calling into this destroyed object.
            AccountsManager.client.MessageReceived -= Client_MessageReceived;
        }
    }
}
