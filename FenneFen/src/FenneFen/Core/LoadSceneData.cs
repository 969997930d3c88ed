/*
 * Attaches to a scene's data object and does three jobs: it holds that scene's spawn points and
 * render distance, it places the player at one of them, and it builds and updates housing-lot
 * furniture from network messages. Start subscribes LevelWasLoaded to scene loads and, outside the
 * start screen, LoadFurniture to the "Network" object's client messages. OnDestroy removes both
 * handlers. LevelWasLoaded copies settings from the newly loaded scene's "SceneData" object into
 * this component. Those copied arrays and the housing-lot flag are then read by SetCharPosition
 * and LoadFurniture. All furniture objects are kept in furnitureList, keyed by instance id, which
 * the edit, add and remove messages look up.
 */
using FenneFen.Shared;
using FenneFen.Utilities;
using DarkRift;
using DarkRift.Client;
using DarkRift.Client.Unity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenneFen.Core
{
    /// <summary>
    /// Loads the Scene Data
    /// </summary>
    public class LoadSceneData : MonoBehaviour
    {
        /// <summary>
        /// Start replaces a value of 0 with 500.
        /// </summary>
        public int RenderDistance = 3500;
        /// <summary>
        /// Parallel arrays where index i holds spawn point i's position and the rotation
        /// SetCharPosition applies there.
        /// </summary>
        public Vector3[] vector, Rotation;
        public GameObject Character; //Stores The player object for spawn.
        public bool isHousingLot;
        public int instance;
        /// <summary>
        /// Spawned furniture keyed by its instance id; the add handler derives new ids from the
        /// largest key here.
        /// </summary>
        public Dictionary<int, GameObject> furnitureList = new Dictionary<int, GameObject>();
        private GameObject network;


        /// <summary>
        /// Registers Level Was Loaded
        /// </summary>
        private void Start()
        {
            SceneManager.sceneLoaded += LevelWasLoaded;
            if (!SceneManager.GetActiveScene().name.ToLower().Contains("startscreen"))
            {
                // The network object is only looked up outside the start screen, so it stays null
                // there and OnDestroy has to check it.
                network = GameObject.Find("Network");
                AccountsManager.Instance.LoadNewRoom(instance);
                network.GetComponent<UnityClient>().MessageReceived += LoadFurniture;
            }
            if (RenderDistance == 0)
            {
                RenderDistance = 500;
            }
        }

        /// <summary>
        /// Removes Registration when script is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            // Unsubscribing matters because the handlers are registered with objects that can
            // outlive this component.
            SceneManager.sceneLoaded -= LevelWasLoaded;
            if (network != null && network.TryGetComponent(out UnityClient unityClient))
            {
                unityClient.MessageReceived -= LoadFurniture;
            }
        }

        private void LevelWasLoaded(Scene s, LoadSceneMode m)
        {
            // Loading screens are skipped, and nothing happens unless a "SceneData" object exists
            // in the loaded scene.
            if (!SceneManager.GetActiveScene().name.ToLower().Contains("loading") && GameObject.Find("SceneData"))
            {
                LoadSceneData sceneData = GameObject.Find("SceneData").GetComponent<LoadSceneData>();
                // The instance number flows out to the found object, while the other settings flow
                // in from it.
                sceneData.instance = instance;
                vector = sceneData.vector;
                Rotation = sceneData.Rotation;
                RenderDistance = sceneData.RenderDistance;
                isHousingLot = sceneData.isHousingLot;

                transform.localScale = sceneData.transform.localScale;
                transform.GetChild(1).localScale = Vector3.one;
                // Each axis is divided by this object's world scale so the child ends up with a
                // fixed world size; a lossy x scale of 2 gives a local x of 1.4285715.
                transform.GetChild(1).transform.localScale = new Vector3(2.857143f / transform.lossyScale.x, 2.857143f / transform.lossyScale.y, 2.857143f / transform.lossyScale.z);
            }
        }

        public void LoadFurniture(object sender, MessageReceivedEventArgs e)
        {
            if (e.Tag == Tags.LoadHouse && isHousingLot)
            {
                using (DarkRiftReader reader = e.GetMessage().GetReader())
                {
                    // The first int is read only to move past it; the owner id follows.
                    reader.ReadInt32();
                    int ownerId = reader.ReadInt32();
                    string furnitureMessage = reader.ReadString();
                    // The payload is a ';'-separated list of items. Each item is ':'-separated:
                    // id, "x,y,z" position, "x,y,z" Euler rotation, uniform scale, a field that is
                    // not read, then the instance id.
                    if (!string.IsNullOrEmpty(furnitureMessage))
                    {
                        string[] furnitureItems = furnitureMessage.Split(';');
                        foreach (string item in furnitureItems)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                try
                                {
                                    // The culture copy uses '.' as the decimal separator, so "1.5"
                                    // parses the same whatever the player's locale.
                                    CultureInfo cCulture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
                                    cCulture.NumberFormat.NumberDecimalSeparator = ".";
                                    string[] fields = item.Split(':');
                                    string[] pos = fields[1].Split(',');
                                    string[] rot = fields[2].Split(',');
                                    int ID = int.Parse(fields[0]);
                                    GameObject go = Instantiate(AssetManager.Furniture[ID].prefab, Vector3.zero, Quaternion.identity);
                                    go.transform.position = new Vector3(float.Parse(pos[0], cCulture), float.Parse(pos[1], cCulture), float.Parse(pos[2], cCulture));
                                    go.transform.eulerAngles = new Vector3(float.Parse(rot[0], cCulture), float.Parse(rot[1], cCulture), float.Parse(rot[2], cCulture));
                                    // One value sets all three axes, so furniture is only ever
                                    // scaled uniformly.
                                    go.transform.localScale = new Vector3(float.Parse(fields[3], cCulture), float.Parse(fields[3], cCulture), float.Parse(fields[3], cCulture));

                                    FurnitureManager fm = go.GetComponent<FurnitureManager>();
                                    fm.instanceId = int.Parse(fields[5]);
                                    fm.itemId = ID;
                                    SharedFunctionsRepository.SetObjectLayer(go, 11);
                                    // Add throws on a duplicate instance id, which the catch below
                                    // logs like any malformed item; the other items still load.
                                    furnitureList.Add(fm.instanceId, go);
                                }
                                catch
                                {
                                    Debug.LogError(string.Format("Failed to load furniture item {0} in {1}", item, instance));
                                }
                            }
                        }
                    }
                    // Only the lot's owner gets the owner panel, which shows the current scene
                    // name.
                    if (ownerId == AccountsManager.AccountID)
                    {
                        UIManager ui = UIManager.Instance;
                        ui.HouseVisitor.SetActive(false);
                        ui.HouseOwner.SetActive(true);
                        ui.HouseOwner.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = SceneManager.GetActiveScene().name;
                    }
                }
            }

            if (e.Tag == Tags.EditFurniture)
            {
                using (DarkRiftReader reader = e.GetMessage().GetReader())
                {
                    int sub = reader.ReadInt32();
                    int uniqueId = reader.ReadInt32();

                    // All seven floats are read before the lookup, so a message for an unknown id
                    // is consumed and then ignored.
                    Vector3 position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                    Vector3 rotation = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                    float scale = reader.ReadSingle();
                    Debug.Log("Updating Furniture!");
                    if (furnitureList.ContainsKey(uniqueId))
                    {
                        // Position goes through FurnitureManager.NewPosition rather than the
                        // transform, while rotation and scale are applied directly.
                        furnitureList[uniqueId].GetComponent<FurnitureManager>().NewPosition = position;
                        furnitureList[uniqueId].transform.eulerAngles = rotation;
                        furnitureList[uniqueId].transform.localScale = new Vector3(scale, scale, scale);
                    }
                }
            }
            if (e.Tag == Tags.AddFurniture)
            {
                using (DarkRiftReader reader = e.GetMessage().GetReader())
                {
                    int uniqueId = 0;
                    // The new id is worked out locally, not read from the message: keys {3, 8}
                    // give 9, and an empty list gives 0.
                    if (furnitureList.Count > 0)
                    {
                        uniqueId = furnitureList.Keys.Max() + 1;
                    }
                    int sub = reader.ReadInt32();
                    int itemId = reader.ReadInt32();
                    Debug.Log(itemId);
                    // The new piece spawns at the origin with identity rotation.
                    GameObject go = Instantiate(AssetManager.Furniture[itemId].prefab, Vector3.zero, Quaternion.identity);
                    FurnitureManager fm = go.GetComponent<FurnitureManager>();
                    fm.instanceId = uniqueId;
                    fm.itemId = itemId;
                    SharedFunctionsRepository.SetObjectLayer(go, 11);
                    furnitureList.Add(fm.instanceId, go);
                }
            }
            if (e.Tag == Tags.RemoveFurniture)
            {
                using (DarkRiftReader reader = e.GetMessage().GetReader())
                {
                    int sub = reader.ReadInt32();
                    int indexId = reader.ReadInt32();
                    Debug.Log(indexId);
                    // The indexer throws if the id is not in the list.
                    GameObject go = furnitureList[indexId];
                    furnitureList.Remove(indexId);
                    Destroy(go);
                }
            }
        }

        /// <summary>
        /// A positionNumber of 100 means "choose automatically"; any other value is used directly
        /// as a spawn index. Nothing happens when there are no spawn points.
        /// </summary>
        public void SetCharPosition(GameObject player, int positionNumber = 100)
        {
            Character = player;
            if (vector.Length > 0)
            {

                if (positionNumber != 100)
                {
                    Character.transform.position = vector[positionNumber];
                    // Rotate adds to the character's current rotation rather than replacing it.
                    Character.transform.Rotate(Rotation[positionNumber]);
                    // The character must have a parent, whose scale is matched to this scene
                    // object.
                    Character.transform.parent.localScale = transform.localScale;
                }
                else
                {
                    // PlayerPrefs.GetInt returns 0 for a missing key, so with no stored door the
                    // player spawns at index 0. The housing and last-location branches run only
                    // when "door" is stored as 100.
                    if (PlayerPrefs.GetInt("door") != 100)
                    {
                        Character.transform.position = vector[PlayerPrefs.GetInt("door")];
                        Character.transform.Rotate(Rotation[PlayerPrefs.GetInt("door")]);
                        Character.transform.parent.localScale = transform.localScale;
                    }
                    else if (positionNumber == 100 && isHousingLot)
                    {
                        Character.transform.position = vector[0];
                        Character.transform.Rotate(Rotation[0]);
                        Character.transform.parent.localScale = transform.localScale;
                    }
                    else
                    {
                        // The last location is read as "...;x,y,z;rx,ry,rz"; any "nan" in it falls
                        // back to spawn point 0.
                        if (!AccountsManager.LastLocation.ToLower().Contains("nan"))
                        {
                            string[] location = AccountsManager.LastLocation.Split(';');
                            string[] pos = location[1].Split(',');
                            string[] rot = location[2].Split(',');
                            CultureInfo cCulture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
                            cCulture.NumberFormat.NumberDecimalSeparator = ".";
                            Character.transform.position = new Vector3(float.Parse(pos[0], cCulture), float.Parse(pos[1], cCulture), float.Parse(pos[2], cCulture));
                            Character.transform.Rotate(new Vector3(float.Parse(rot[0], cCulture), float.Parse(rot[1], cCulture), float.Parse(rot[2], cCulture)));
                        }
                        else
                        {
                            Character.transform.position = vector[0];
                            Character.transform.Rotate(Rotation[0]);
                        }
                        Character.transform.parent.localScale = transform.localScale;
                    }
                }
            }
        }
    }
}
