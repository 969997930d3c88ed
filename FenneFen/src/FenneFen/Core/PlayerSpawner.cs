/*
 * Listens for spawn and despawn messages from the DarkRift client and builds or removes player
 * objects to match. A spawn message is read in a fixed field order, then dropped unless its scene
 * id equals the build index of the scene last reported by SceneManager.sceneLoaded, so a scene
 * load must happen before any spawn is accepted. The local player gets the controllable prefab,
 * and its appearance and gear are copied into the static AccountsManager fields. Any other id gets
 * the network prefab, and that prefab's NetworkPlayer is registered in PlayerManager. Despawns are
 * handed to PlayerManager, which destroys the registered object.
 */
namespace FenneFen.Core
{
    using FenneFen.Shared;
    using FenneFen.UI;
    using DarkRift;
    using DarkRift.Client;
    using DarkRift.Client.Unity;
    using System;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class PlayerSpawner : MonoBehaviour
    {
        #region Fields

        /// <summary>
        ///     The spawn tag
        /// </summary>
        private const byte SPAWN_TAG = 0;

        /// <summary>
        ///     The DarkRift client to communicate on.
        /// </summary>
        [SerializeField]
        [Tooltip("The DarkRift client to communicate on.")]
        private UnityClient client;

        /// <summary>
        ///     The Controllable player prefab.
        /// </summary>
        [SerializeField]
        [Tooltip("The Controllable player prefab.")]
        private GameObject controllablePrefab;

        /// <summary>
        ///     The Network controllable player prefab.
        /// </summary>
        [SerializeField]
        [Tooltip("The Network controllable player prefab.")]
        private GameObject networkPrefab;

        /// <summary>
        ///     The character manager.
        /// </summary>
        [SerializeField]
        private PlayerManager characterManager;
        /// <summary>
        /// Found on this same object in Awake; its transform scale is copied onto every spawned
        /// player, and it places the local player after spawning.
        /// </summary>
        LoadSceneData sceneData;
        /// <summary>
        /// Root UI object, switched on when the local player first spawns.
        /// </summary>
        public GameObject UI;
        /// <summary>
        /// Set only by LevelWasLoaded; SpawnPlayer compares the message's scene id against its
        /// build index.
        /// </summary>
        Scene currentScene;
        #endregion

        #region Methods

        /// <summary>
        ///     Called when [awake].
        /// </summary>
        private void Awake()
        {
            // Each check logs and calls Application.Quit, but Quit does not return from Awake, so
            // the subscriptions below still run.
            if (client == null)
            {
                Debug.LogError("Client unassigned in PlayerSpawner.");
                Application.Quit();
            }

            if (controllablePrefab == null)
            {
                Debug.LogError("Controllable Prefab unassigned in PlayerSpawner.");
                Application.Quit();
            }

            if (networkPrefab == null)
            {
                Debug.LogError("Network Prefab unassigned in PlayerSpawner.");
                Application.Quit();
            }

            // Both handlers run for every received message and every scene load while subscribed.
            client.MessageReceived += this.Message_Received;
            sceneData = GetComponent<LoadSceneData>();
            SceneManager.sceneLoaded += LevelWasLoaded;
        }

        /// <summary>
        /// The load mode is ignored, so an additive load also replaces currentScene and sets
        /// Teleport.Loading back to false.
        /// </summary>
        private void LevelWasLoaded(Scene s, LoadSceneMode m)
        {
            currentScene = s;
            Debug.Log($"New Scene Loaded: {s.name} {s.buildIndex} '{s.path}'");
            Teleport.Loading = false;

        }

        /// <summary>
        ///     Handles our client receiving a MessageReceived event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MessageReceivedEventArgs" /> instance containing the event data.</param>
        private void Message_Received(object sender, MessageReceivedEventArgs e)
        {
            // The message is disposed when the using block ends, and each tag is checked on its
            // own.
            using (Message message = e.GetMessage())
            {
                if (message.Tag == Tags.SpawnPlayerTag)
                {
                    using (DarkRiftReader reader = message.GetReader())
                    {
                        this.SpawnPlayer(reader);
                    }
                }
                if (message.Tag == Tags.DespawnPlayerTag)
                {
                    using (DarkRiftReader reader = message.GetReader())
                    {
                        this.DespawnPlayer(reader);
                    }
                }
            }
        }

        /// <summary>
        ///     Despawns the player.
        /// </summary>
        /// <param name="reader">The reader.</param>
        private void DespawnPlayer(DarkRiftReader reader)
        {
            // An id that is not in PlayerManager's dictionary is ignored, so a repeated despawn
            // does nothing.
            ushort id = reader.ReadUInt16();

            if (this.characterManager.HasCharacter(id))
            {
                this.characterManager.RemoveCharacter(id);
            }
        }

        /// <summary>
        ///     Spawns the player.
        /// </summary>
        /// <param name="reader">The reader.</param>
        private void SpawnPlayer(DarkRiftReader reader)
        {
            // Fields are read in the exact order the sender wrote them. All of them are read
            // before the scene check, so a rejected message is still fully consumed.
            ushort ID = reader.ReadUInt16();
            Vector3 NewPosition = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            Vector3 NewRotation = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            ushort SceneID = reader.ReadUInt16();
            string equippedGear = reader.ReadString();
            string CharacterString = reader.ReadString();
            string Name = reader.ReadString();
            int credits = reader.ReadInt32();
            ushort companionID = reader.ReadUInt16();
            float weaponType = reader.ReadSingle();
            int accountID = reader.ReadInt32();
            int isStaff = reader.ReadInt32();
            // This local int has the same name as the field, so "currentScene" alone in the log
            // strings below means this value, while this.currentScene is the loaded Scene.
            int currentScene = reader.ReadInt32();
            // Spawns for a different scene than the one last loaded are discarded, so players only
            // appear in the scene they are in.
            if(SceneID != this.currentScene.buildIndex)
            {
                Debug.Log($"Spawning for player in scene has been prevented. Target ({SceneID}) and current scene ({this.currentScene.buildIndex}) IDs do not match.");
                return;
            }
            // The local player gets the controllable prefab and fills the static AccountsManager
            // fields; everyone else gets the network prefab and stores the same values on its
            // NetworkPlayer.
            if (ID == client.ID)
            {
                Debug.Log($"Spawned local player in scene {this.currentScene.name} {SceneID}:{currentScene} at position {NewPosition}");

                // The local player always starts with identity rotation; the rotation read from
                // the message is only used for remote players.
                GameObject CP = Instantiate(controllablePrefab, NewPosition, Quaternion.identity);
                CP.transform.localScale = sceneData.transform.localScale;
                // The movement component sits on the prefab's first child and gets the connection
                // id before Setup is handed the client.
                CharacterServerMovement CSM = CP.transform.GetChild(0).GetComponent<CharacterServerMovement>();
                CSM.PlayerID = ID;
                CSM.Setup(this.client);
                CharacterManager CM = CP.GetComponent<CharacterManager>();
                // The character string is species, hair, facial hair, eye colour as an HTML
                // colour, and overlay number, in that order; fewer than five fields throws.
                string[] SplitCharacter = CharacterString.Split(',');
                CM.SetSpecies(SplitCharacter[0]);
                CM.SetHair(SplitCharacter[1]);
                CM.SetFacialHair(SplitCharacter[2]);
                // Int32.Parse throws if the fifth field is not an integer, and the same field is
                // parsed again for AccountsManager.PlayerOverlay.
                CM.SetOverlay(Int32.Parse(SplitCharacter[4]));
                CM.SetName(Name, isStaff);
                Color color;
                // If the eye colour fails to parse, the out value is left at its default.
                ColorUtility.TryParseHtmlString(SplitCharacter[3], out color);
                CM.SetEyeColor(color);
                AccountsManager.PlayerFacialHair = SplitCharacter[2];
                AccountsManager.PlayerHair = SplitCharacter[1];
                AccountsManager.PlayerSpecies = SplitCharacter[0];
                AccountsManager.AccountID = accountID;
                AccountsManager.PlayerName = Name;
                AccountsManager.PlayerOverlay = Int32.Parse(SplitCharacter[4]);
                // Any positive staff value enables the staff panel; the same value is also passed
                // to SetName above.
                if (isStaff > 0)
                {
                    UIManager.Instance.EnableStaffPanel();
                }
                // Equipped gear is armour, boots, gloves, helmet, weapon and one more slot; the
                // literal "null" marks an empty slot, except armour, which is always parsed.
                string[] EquippedItems = equippedGear.Split(',');
                CM.EquipItem(Int32.Parse(EquippedItems[0]), true);
                AccountsManager.PlayerArmor = Int32.Parse(EquippedItems[0]);
                if (EquippedItems[1] != "null")
                {
                    CM.EquipItem(Int32.Parse(EquippedItems[1]), true);
                    AccountsManager.PlayerBoots = Int32.Parse(EquippedItems[1]);
                }
                else
                {
                    AccountsManager.PlayerBoots = 0;
                }
                if (EquippedItems[2] != "null")
                {
                    CM.EquipItem(Int32.Parse(EquippedItems[2]), true);
                    AccountsManager.PlayerGloves = Int32.Parse(EquippedItems[2]);
                }
                else
                {
                    AccountsManager.PlayerGloves = 0;
                }
                if (EquippedItems[3] != "null")
                {
                    CM.EquipItem(Int32.Parse(EquippedItems[3]), true);
                    AccountsManager.PlayerHelmet = Int32.Parse(EquippedItems[3]);
                }
                else
                {
                    AccountsManager.PlayerHelmet = 0;
                }
                // The weapon slot is equipped with the weaponType float from this message and is
                // not recorded in AccountsManager; when the slot is "null" nothing is changed.
                if (EquippedItems[4] != "null")
                {
                    CM.WeaponScript.GetComponent<Weapons>().EquipWeapon(Int32.Parse(EquippedItems[4]), weaponType);
                }
                // The sixth slot is equipped but not stored in AccountsManager.
                if (EquippedItems[5] != "null")
                {
                    CM.EquipItem(Int32.Parse(EquippedItems[5]), true);
                }
                // A companion id of 0 means the player has none.
                if (companionID != 0)
                {
                    // Unlike the gear above, the companion is equipped with false even for the
                    // local player.
                    CM.EquipItem(companionID, false);
                }
                // Runs after all equipment, on the same first child that holds the movement
                // component.
                sceneData.SetCharPosition(CP.transform.GetChild(0).gameObject, 100);
                if (!UI.activeSelf)
                {
                    UI.SetActive(true);
                }
                // Credits and name reach the UI only for the local player; remote spawns never
                // touch these UI fields.
                UIManager.Instance.SetCredits(credits);
                UIManager.Instance.SetName(Name);
                // PlayerManager is only enabled once the local player exists, so its handlers can
                // reach the Player-tagged object.
                GetComponent<PlayerManager>().enabled = true;
                enabled = true;
            }
            else if (!this.characterManager.HasCharacter(ID))
            {
                Debug.Log($"Spawned network player in scene {this.currentScene.name} {SceneID}:{currentScene} at position {NewPosition}");

                // Remote players spawn facing the reported rotation, which NetworkPlayer then
                // keeps smoothing toward from movement updates.
                GameObject CP = Instantiate(networkPrefab, NewPosition, Quaternion.Euler(NewRotation));
                CP.transform.localScale = sceneData.transform.localScale;
                // NetworkPlayer is on the first child, so PlayerManager destroying its parent
                // removes this whole instantiated prefab.
                NetworkPlayer NP = CP.transform.GetChild(0).GetComponent<NetworkPlayer>();
                // The dictionary key is the connection id, while NP.ID holds the account id shown
                // in the profile popup.
                this.characterManager.AddCharacter(ID, NP);
                NP.ID = accountID;
                CharacterManager CM = CP.GetComponent<CharacterManager>();
                string[] SplitCharacter = CharacterString.Split(',');
                // The remote path applies the same character string layout as the local one but
                // stores the values on the NetworkPlayer for its profile popup.
                CM.SetName(Name, isStaff);
                CM.SetSpecies(SplitCharacter[0]);
                CM.SetHair(SplitCharacter[1]);
                CM.SetFacialHair(SplitCharacter[2]);
                CM.SetOverlay(Int32.Parse(SplitCharacter[4]));
                Color color;
                ColorUtility.TryParseHtmlString(SplitCharacter[3], out color);
                CM.SetEyeColor(color);
                NP.PlayerFacialHair = SplitCharacter[2];
                NP.PlayerHair = SplitCharacter[1];
                NP.PlayerSpecies = SplitCharacter[0];
                string[] EquippedItems = equippedGear.Split(',');
                // Remote gear is equipped with false, where the local path passes true.
                CM.EquipItem(Int32.Parse(EquippedItems[0]), false);
                NP.PlayerArmor = Int32.Parse(EquippedItems[0]);
                if (EquippedItems[1] != "null")
                {
                    CM.EquipItem(Int32.Parse(EquippedItems[1]), false);
                    NP.PlayerBoots = Int32.Parse(EquippedItems[1]);
                }
                else
                {
                    NP.PlayerBoots = 0;
                }
                if (EquippedItems[2] != "null")
                {
                    CM.EquipItem(Int32.Parse(EquippedItems[2]), false);
                    NP.PlayerGloves = Int32.Parse(EquippedItems[2]);
                }
                else
                {
                    NP.PlayerGloves = 0;
                }
                if (EquippedItems[3] != "null")
                {
                    CM.EquipItem(Int32.Parse(EquippedItems[3]), false);
                    NP.PlayerHelmet = Int32.Parse(EquippedItems[3]);
                }
                else
                {
                    NP.PlayerHelmet = 0;
                }
                if (EquippedItems[4] != "null")
                {
                    // The weaponType from the spawn message is passed on for remote players too;
                    // PlayerManager's later weapon updates for remote players pass 0 instead.
                    CM.WeaponScript.GetComponent<Weapons>().EquipWeapon(Int32.Parse(EquippedItems[4]), weaponType);
                }
                if (EquippedItems[5] != "null")
                {
                    CM.EquipItem(Int32.Parse(EquippedItems[5]), false);
                }
                // As for the local player, a companion id of 0 means none is equipped.
                if (companionID != 0)
                {
                    CM.EquipItem(companionID, false);
                }
            }
        }
        #endregion
    }
}
