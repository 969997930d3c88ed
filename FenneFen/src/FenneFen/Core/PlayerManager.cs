/*
 * Keeps the other players' NetworkPlayer objects by network id and turns incoming DarkRift
 * messages into calls on them or on the UI. Client_MessageReceived, subscribed in Awake, picks a
 * branch by tag. Movement and animation data go to the stored NetworkPlayer. Equip changes go to
 * the local player when the id is this client's own, and otherwise to the stored player's parent
 * CharacterManager. Credits, purchases, inventory and leaderboard data go to UIManager or
 * InventoryUI. Entries come in through AddCharacter and leave with their parent objects destroyed.
 */
namespace FenneFen.Core
{
    using FenneFen.Shared;
    using FenneFen.UI;
    using DarkRift;
    using DarkRift.Client;
    using DarkRift.Client.Unity;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    internal class PlayerManager : MonoBehaviour
    {
        /// <summary>
        ///     The client to communicate with the server via.
        /// </summary>
        [SerializeField]
        [Tooltip("The client to communicate with the server via.")]
        private UnityClient client;

        /// <summary>
        ///     The characters
        /// </summary>
        public Dictionary<ushort, NetworkPlayer> characters = new Dictionary<ushort, NetworkPlayer>();

        UIManager UIM;
        // Use this for initialization
        private void Start()
        {
            GetComponent<ChatSetup>().enabled = true;
            // UIM is only assigned here, so the handler's credit, purchase and leaderboard
            // branches depend on Start having run.
            UIM = UIManager.Instance;
        }

        /// <summary>
        ///     Called when [awake].
        /// </summary>
        private void Awake()
        {
            this.client.MessageReceived += this.Client_MessageReceived;
        }

        public string GetPlayerName(ushort ID)
        {
            // Throws KeyNotFoundException for an unknown id. The returned text can include a
            // second line holding the squad, which NetworkPlayer.LoadPopUp splits off.
            return characters[ID].Name.text;
        }
        /// <summary>
        ///     Handles our client receiving a MessageReceived event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MessageReceivedEventArgs" /> instance containing the event data.</param>
        private void Client_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            // The using blocks dispose the reader and the message on every path, including the
            // early returns below, which end the whole handler.
            using (Message message = e.GetMessage())
            {
                if (message.Tag == Tags.Movement)
                {
                    using (DarkRiftReader reader = message.GetReader())
                    {
                        // Fields are read in the order the sender wrote them: id, position x y z,
                        // rotation x y z as Euler angles, then scene id. Changing only one side
                        // misreads everything after the change.
                        ushort id = reader.ReadUInt16();
                        Vector3 new_position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                        Vector3 new_rotation = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                        ushort SceneID = reader.ReadUInt16();

                        // Messages for unknown ids are dropped. So are messages for entries whose
                        // object was destroyed, because Unity's == reports a destroyed object as
                        // null.
                        if (!this.characters.ContainsKey(id) || this.characters[id] == null)
                        {
                            return;
                        }
                        this.characters[id].NewPosition = new_position;

                        this.characters[id].NewRotation = new_rotation;
                        this.characters[id].SceneID = SceneID;
                    }
                }
                if (message.Tag == Tags.Anims)
                {
                     using (DarkRiftReader reader = message.GetReader())
                     {
                         ushort ID = reader.ReadUInt16();
                         int currentHash = reader.ReadInt32();
                         float normalizedTime = reader.ReadSingle();
                         int nextHash = reader.ReadInt32();
                         float duration = reader.ReadSingle();
                         bool IsTransition = reader.ReadBoolean();
                         if (characters.ContainsKey(ID))
                         {
                             characters[ID].GetComponent<NetworkPlayer>().Animate(currentHash, normalizedTime, nextHash, duration, IsTransition);
                         }
                     }
                }
                if (message.Tag == Tags.EquipItem)
                {
                    using (DarkRiftReader reader = message.GetReader())
                    {
                        ushort ID = reader.ReadUInt16();
                        ushort itemID = reader.ReadUInt16();
                        ushort itemType = reader.ReadUInt16();
                        if(ID == this.client.ID)
                        {
                            // Item type 5 goes through the Weapons component. Only for the local
                            // player is a further float read and used as the weapon type; remote
                            // players get 0.
                            if(itemType == 5)
                            {
                                float weaponType = reader.ReadSingle();
                                GameObject.FindGameObjectWithTag("Player").transform.parent.GetComponent<CharacterManager>().WeaponScript.GetComponent<Weapons>().EquipWeapon(itemID, weaponType);
                                return;
                            }
                            GameObject.FindGameObjectWithTag("Player").transform.parent.GetComponent<CharacterManager>().EquipItem(itemID, true);
                        }
                        else if (characters.ContainsKey(ID))
                        {
                            if(itemType == 5)
                            {
                                characters[ID].transform.parent.GetComponent<CharacterManager>().WeaponScript.GetComponent<Weapons>().EquipWeapon(itemID, 0);
                                return;
                            }
                            characters[ID].transform.parent.GetComponent<CharacterManager>().EquipItem(itemID, false);
                        }
                    }
                }
                if (message.Tag == Tags.UnEquipItem)
                {
                    using (DarkRiftReader reader = message.GetReader())
                    {
                        ushort ID = reader.ReadUInt16();
                        ushort itemID = reader.ReadUInt16();
                        if (ID == this.client.ID)
                        {
                            GameObject.FindGameObjectWithTag("Player").transform.parent.GetComponent<CharacterManager>().UnEquipItem(itemID, true);
                            return;
                        }
                        if (characters.ContainsKey(ID))
                        {
                            characters[ID].transform.parent.GetComponent<CharacterManager>().UnEquipItem(itemID, false);
                        }
                    }
                }
                if (message.Tag == Tags.RecievedCredits)
                {
                    using (DarkRiftReader reader = message.GetReader())
                    {
                        int amount = reader.ReadInt32();
                        int total = reader.ReadInt32();
                        // Any positive third value asks for the popup; 0 or a negative value
                        // passes false.
                        bool showPopUp = reader.ReadInt32() > 0;
                        UIM.CreditsGained(amount, total, showPopUp);
                    }
                }
                if(message.Tag == Tags.PurchaseSuccessful)
                {
                    using (DarkRiftReader reader = message.GetReader())
                    {
                        int itemID = reader.ReadInt32();
                        int setID =0;
                        // Only item id 0 (a whole set) carries a set id; other items are reported
                        // with set id 0.
                        if(itemID == 0)
                        {
                            setID = reader.ReadInt32();

                        }
                        UIM.RecievedItem(itemID, setID);
                    }
                }
                if(message.Tag == Tags.OpenInv)
                {
                    using (DarkRiftReader reader = message.GetReader())
                    {
                        string ids = reader.ReadString();
                        string names = reader.ReadString();
                        // Items sit between consecutive commas. For ids ",12,40," the commas are
                        // at 0, 3 and 6, so the loop cuts "12" (start 1, length 2) and "40" (start
                        // 4, length 2). Text before the first comma or after the last is never
                        // read.
                        List<int> idIndexes = AllIndexesOf(ids, ",");
                        List<int> nameIndexes = AllIndexesOf(names, ",");
                        if (idIndexes.Count > 1)
                        {
                            for (int j = 1; j < idIndexes.Count; j++)
                            {
                                string itemID = ids.Substring(idIndexes[j - 1] + 1, (idIndexes[j] - (idIndexes[j - 1] + 1)));
                                // Names are cut with the same j, so the names string needs at
                                // least as many commas as the ids string.
                                string itemName = names.Substring(nameIndexes[j - 1] + 1, (nameIndexes[j] - (nameIndexes[j - 1] + 1)));
                                InventoryUI IU = transform.GetChild(0).GetComponent<InventoryUI>();
                                IU.SetupInventoryPreview();
                                // Int32.Parse throws on an id that is not a plain integer.
                                IU.GenerateInvButton(Int32.Parse(itemID), itemName);
                            }
                        }
                    }
                }
                if(message.Tag == Tags.Leaderboard)
                {
                    // The leaderboard message is handed over whole for UIManager to read.
                    UIM.PopulateLeaderboard(message);
                }
            }
        }

        /// <summary>
        ///     Adds the character.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="character">The character.</param>
        public void AddCharacter(ushort id, NetworkPlayer character)
        {
            // Dictionary.Add throws if the id is already present, so a player must be removed
            // before being added again.
            this.characters.Add(id, character);
        }

        /// <summary>
        ///     Removes the character.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public void RemoveCharacter(ushort id)
        {
            // Destroying the parent takes the whole spawned object with it. The catch swallows
            // every exception, so an unknown id does nothing.
            try {
                Destroy(this.characters[id].transform.parent.gameObject);
                this.characters.Remove(id);
            }
            catch
            {

            }
        }

        internal void RemoveAllCharacters()
        {
            foreach (NetworkPlayer controllablePlayer in characters.Values)
            {
                if (controllablePlayer != null)
                {
                    // As in RemoveCharacter, the whole spawned prefab goes through the parent of
                    // the stored NetworkPlayer.
                    Destroy(controllablePlayer.transform.parent.gameObject);
                }
            }

            // The table is cleared after the loop, because a Dictionary cannot change while its
            // values are being enumerated.
            this.characters.Clear();
        }

        /// <summary>
        ///     Clears the characters.
        /// </summary>
        public void ClearCharacters()
        {
            this.RemoveAllCharacters();
        }

        /// <summary>
        ///     Determines whether the specified identifier has character.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>
        ///     <c>true</c> if the specified identifier has character; otherwise, <c>false</c>.
        /// </returns>
        public bool HasCharacter(ushort id)
        {
            return this.characters.ContainsKey(id);
        }

        /// <summary>
        /// Returns the start of each non-overlapping match of value in str, in order. For example,
        /// "a,,b" with "," gives [1, 2], and "aaaa" with "aa" gives [0, 2]. An empty value would
        /// match at the same index forever, which is why it throws.
        /// </summary>
        public List<int> AllIndexesOf(string str, string value)
        {
            if (String.IsNullOrEmpty(value))
                throw new ArgumentException("the string to find may not be empty", "value");
            List<int> indexes = new List<int>();
            int index = 0;
            while (true)
            {
                index = str.IndexOf(value, index);
                if (index == -1)
                    return indexes;
                indexes.Add(index);
                index += value.Length;
            }
        }
    }
}
