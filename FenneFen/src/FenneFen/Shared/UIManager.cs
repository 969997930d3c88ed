/*
 * Drives the in-game HUD and menus and connects them to the game server over DarkRift. Button
 * handlers and key presses in Update write small tagged messages to the server. Replies come back
 * through message_received, which routes each tag to a handler that rebuilds the matching panel:
 * communicator, friends list, redeem codes, furniture inventory, housing lots or gift limit.
 * Friend and communicator pictures share one preview character and the avatar camera, so those
 * renders run one after another in coroutines. The main instance registers itself in Awake, and
 * only Start subscribes it to scene loads and network messages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using DarkRift;
using DarkRift.Client.Unity;
using FenneFen.Core;
using System;
using FenneFen.Core.Housing;
using FenneFen.Utilities;

namespace FenneFen.Shared {
    public class UIManager : PlayerRepository
    {
        /// <summary>
        /// Scene names copied from DisableUIInScenes in Start; LevelLoaded hides the canvas in any
        /// scene listed here.
        /// </summary>
        List<string> disableUI = new List<string>();
        [Header("Important Var, dont modify")]
        public bool isMain = false;
        [Header("Disable UI or enable housing UI in these scenes")]
        public string[] DisableUIInScenes;
        public string[] HousingScenes;
        /// <summary>
        /// Scene names copied from HousingScenes in Start; LevelLoaded shows HouseVisitor only in
        /// these scenes.
        /// </summary>
        List<string> housing = new List<string>();

        /// <summary>
        /// CanvasGroup on this object, cached in Start; LevelLoaded changes its alpha, interactable
        /// and blocksRaycasts together.
        /// </summary>
        private CanvasGroup canvas;
        public GameObject[] EnableOnSceneLoad;
        public GameObject[] DisableOnSceneLoad;

        [Header("Inventory Vars")]
        public GameObject InvButtonPrefab;
        public GameObject FurnitureButtonPrefab;
        public RawImage[] CurrentlyEquippedIcons;
        public Button InvButton;
        public Button CloseInvButton;
        public GameObject Inv;
        public GameObject furnitureInv;
        public GameObject ShopButtonPrefab;
        public Text[] CreditsText;
        public Text[] NameText;
        public GameObject ItemRecievedPopUp;
        public GameObject ItemRecievedIcon;
        public GameObject GalaxyMap;
        public GameObject LocalMap;
        public GameObject CloseMenu;
        public GameObject settingsMenu;
        public GameObject HouseVisitor;
        public GameObject HouseOwner;
        public GameObject LoadingScreen;
        public RawImage AvatarPic;
        public Camera AvatarCam;
        public RawImage ProfileAvatarPic;
        public GameObject Scrollable;

        /// <summary>
        /// Local player, looked up by the "Player" tag in Update until one is found; the keyboard
        /// shortcuts read its CanMove.
        /// </summary>
        private LocalPlayer character;

        // Messaging
        private DarkRift.Client.Unity.UnityClient Client;

        public GameObject ProfileParent;
        [Header("HUD Vars")]
        public RawImage[] AbilityButton1;
        public RawImage AbilityButton2;
        public Image Ability1Cooldown;
        public GameObject PetActiveUI;
        public Button[] GameButtons;
        public Button GameMenuButton;
        public GameObject StaffControls;
        public GameObject WeaponUnequipButton;

        public static int InstanceID;

        public GameObject ShopButton;
        public GameObject Shop;
        public GameObject RemoveHoloButton;
        public GameObject DismountButton;

        [Header("Player PopUp Vars")]
        public GameObject PlayerPopUp;
        public Text[] PlayerSelectName;
        public Text PlayerSelectSquad;
        public Text PlayerSelectID;
        public RawImage[] PlayerSelectImage;

        [Header("Communicator Vars")]
        public static List<CommunicatorMessage> communicatorMessages = new List<CommunicatorMessage>();
        public GameObject CommNewContent;
        public GameObject CommFriend;
        public GameObject CommFeatured;
        public GameObject CommCredits;
        public GameObject CommunicatorMessageBox;
        public Text CommunicatorMessageCount;
        public Text CommunicatorMessageCount2;
        public Text CommunicatorMessageCount3;
        public Text CommunicatorMessageCount4;
        public GameObject CommunicatorMainScreen;
        /// <summary>
        /// Content transform from the last LoadCommunicator call; Shop and Friend rows are parented
        /// here.
        /// </summary>
        Transform CommunicatorContent;
        /// <summary>
        /// Featured-shop row from the last LoadCommunicator call; LoadShop replies fill its icon
        /// slots.
        /// </summary>
        GameObject CommFeaturedItem;
        /// <summary>
        /// Next featured slot to fill. LoadCommunicator resets it to 0, each LoadShop reply moves
        /// it on by one, and replies stop being used once it reaches 3.
        /// </summary>
        int FeaturedItemsPosition;

        [Header("Send Credits Vars")]
        public Text CreditAmount;
        public GameObject CreditPopUp;
        public Text CreditsGainedText;
        /// <summary>
        /// Static daily gift limit, overwritten by each ResetDailyGiftLimit message.
        /// </summary>
        public static int CreditGiftLimit = 0;

        [Header("Redeem Code Vars")]
        public InputField CodeInput;

        [Header("Admin Code vars")]
        public InputField NewCode;
        public InputField NewCodeItems;
        public InputField NewCodeUses;
        public InputField NewCodeDesc;
        public GameObject CodesList;
        public GameObject CodeListItem;
        /// <summary>
        /// Redeem codes by code text, each mapped to its full ';'-split record; rebuilt from
        /// scratch on every RequestCode reply.
        /// </summary>
        Dictionary<string, string[]> Codes = new Dictionary<string, string[]>();
        public Text CodeDesc;
        public Button DeleteCodeButton;

        [Header("Friends List Vars")]
        public Transform FriendsListContent;
        public GameObject FriendListItem;
        /// <summary>
        /// Friend rows by account id. GenerateFriendsList adds new ids and removes ids the server
        /// no longer lists; RemoveFriend drops one.
        /// </summary>
        private Dictionary<int, GameObject> Friends = new Dictionary<int, GameObject>();
        public Text[] onlineText;
        public Text[] offlineText;
        public GameObject FriendSelect;

        [Header("DM Vars")]
        public Transform DMParent;

        [Header("Leaderboard Vars")]
        public Text[] TopTen;
        public Text YourRank;

        [Header("Housing Menu Vars")]
        public GameObject housingList;
        public GameObject houseSelectPrefab;
        public GameObject housingPreview;
        public BuildEditor buildEditor;

        [Header("Send Credits Vars")]
        public Text creditLimitText;

        private CharacterManager characterManager;
        /// <summary>
        /// True while the current scene is in disableUI; it blocks the Escape settings toggle.
        /// </summary>
        bool uiDisabled;
        private static UIManager instance = null;

        /// <summary>
        /// The getter logs an error but still returns null when no main instance has registered, so
        /// callers get a null result rather than an exception here.
        /// </summary>
        public static UIManager Instance
        {
            get
            {
                if (instance == null)
                {
                    Debug.LogError("Attempted to access UI Manager instance, but it is null. This is not good.");
                }

                return instance;
            }
            private set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Only a component with isMain set registers itself. A second main instance leaves the
        /// first in place and returns, and its Start then sees it is not the registered instance
        /// and stops.
        /// </summary>
        void Awake() {
            if (isMain)
            {
                if (instance)
                {
                    Debug.LogError("VERY BAD!!!!!!!!!!!! Attempted to Awake a second UI manager instance " + gameObject.name);
                    return;
                }
                instance = this;
            }
        }

        /// <summary>
        /// Non-main instances skip the check and run the rest of Start. A second main instance
        /// returns here before subscribing to any event.
        /// </summary>
        void Start() {
            if (isMain && instance != this)
            {
                Debug.LogError("VERY BAD!!!!!!!!!!!! Attempted to Start a second UI manager instance " + gameObject.name);
                return;
            }
            SceneManager.sceneLoaded += LevelLoaded;
            // The outgoing client is the UnityClient on the parent object, while replies are read
            // from AccountsManager.client.
            Client = transform.parent.GetComponent<UnityClient>();
            AccountsManager.client.MessageReceived += message_received;

            // Copying the inspector arrays into lists lets LevelLoaded test scene names with
            // Contains.
            foreach (string n in DisableUIInScenes) {
                disableUI.Add(n);
            }
            foreach (string n in HousingScenes)
            {
                housing.Add(n);
            }

            canvas = GetComponent<CanvasGroup>();
            // Preview character from the start screen; every SetPreviewCharacter call in this
            // class dresses it before a picture is rendered.
            characterManager = AccountsManager.Instance.StartscreenCharacter.GetComponent<CharacterManager>();
        }

        /// <summary>
        /// Every image in AbilityButton1 gets the first texture, so all copies of that button show
        /// the same weapon.
        /// </summary>
        public void SetWeaponButtons(Texture button1, Texture button2)
        {
            foreach (RawImage r in AbilityButton1)
            {
                r.texture = button1;
                r.enabled = true;
            }
            WeaponUnequipButton.GetComponent<Button>().interactable = true;
            AbilityButton2.texture = button2;
            AbilityButton2.enabled = true;
        }

        public void ClearWeaponButtons()
        {
            foreach (RawImage r in AbilityButton1)
            {
                r.enabled = false;
            }
            WeaponUnequipButton.GetComponent<Button>().interactable = false;
            AbilityButton2.enabled = false;
        }

        /// <summary>
        /// Refilling the cooldown image to 1 starts the drain that Update runs each frame.
        /// </summary>
        public void SetCooldown()
        {
            Ability1Cooldown.fillAmount = 1;
        }

        /// <summary>
        /// Runs on every scene load. It resets the cursor, hides the loading screen and shows or
        /// hides the whole canvas depending on the scene name.
        /// </summary>
        private void LevelLoaded(Scene scene, LoadSceneMode mode)
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            LoadingScreen.SetActive(false);
            if (disableUI.Contains(scene.name))
            {
                canvas.interactable = false;
                canvas.alpha = 0;
                canvas.blocksRaycasts = false;
                Debug.Log("disabling UI in " + scene.name);
                uiDisabled = true;
            }
            else
            {
                canvas.interactable = true;
                canvas.alpha = 1;
                canvas.blocksRaycasts = true;
                Debug.Log("enabling UI in " + scene.name);
                uiDisabled = false;
            }

            if (housing.Contains(scene.name))
            {
              HouseVisitor.SetActive(true);
            }
            else
            {
              HouseVisitor.SetActive(false);
            }

            // The disable list runs first, so an object in both lists ends up active.
            foreach (GameObject g in DisableOnSceneLoad) {
                g.SetActive(false);
            }
            foreach (GameObject g in EnableOnSceneLoad)
            {
                g.SetActive(true);
            }
        }

        /// <summary>
        /// Sends the requested scene id as a single int.
        /// </summary>
        public void JoinQue(int sceneID) {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(sceneID);
                using (Message message = Message.Create(Tags.JoinQue, writer))
                    Client.SendMessage(message, SendMode.Reliable);
            }
        }

        /// <summary>
        /// Last explicitly requested furniture category; starts at 0.
        /// </summary>
        int lastFurnitureInv = 0;

        /// <summary>
        /// A category of 30 means "repeat the last request". For example,
        /// RequestFurnitureInventory(5) sends 5 and remembers it, and a later call with no argument
        /// sends 5 again. Before any explicit call the default sends 0.
        /// </summary>
        public void RequestFurnitureInventory(int category = 30) {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                if (category == 30)
                {
                    writer.Write(lastFurnitureInv);
                }
                else {
                    writer.Write(category);
                }
                using (Message message = Message.Create(Tags.FurnitureItemData, writer))
                    Client.SendMessage(message, SendMode.Reliable);

                if (category != 30)
                    lastFurnitureInv = category;
            }
        }

        /// <summary>
        /// Rebuilds the furniture inventory from a FurnitureItemData reply. The first string is a
        /// ';'-separated list of "id,text" entries, so "12,3;40,1" creates two buttons for
        /// furniture ids 12 and 40 showing "3" and "1".
        /// </summary>
        public void PopulateFurnitureInv(DarkRiftReader reader) {
          // Destroy only takes effect at the end of the frame, so the old buttons sit alongside
          // the new ones until then.
          for (int i = 0; i < furnitureInv.transform.childCount; i++)
          {
            Destroy(furnitureInv.transform.GetChild(i).gameObject);
          }
          string[] items = reader.ReadString().Split(';');
          string[] gear = reader.ReadString().Split(',');

                for (int i = 0; i < items.Length; i++) {
                    // Empty entries, such as the one after a trailing ';', are skipped.
                    if (items[i] != "") {
                        // A bad entry, such as an unknown id or a missing second field, is logged
                        // and skipped, and the remaining entries are still built.
                        try {
                            Debug.Log($"{items[i]} - {AssetManager.Furniture.Count}");
                            string[] item = items[i].Split(',');
                            AssetManager.FurniturePacket f = AssetManager.Furniture[int.Parse(item[0])];

                            GameObject b = Instantiate(FurnitureButtonPrefab, Vector3.zero, Quaternion.identity);
                            b.transform.parent = furnitureInv.transform;
                            b.transform.localScale = new Vector3(1, 1, 1);

                            BuildPreview bp = b.GetComponent<BuildPreview>();
                            bp.objectToSpawn = f.prefab;
                            bp.uiManager = this;
                            // The same prefab carries a BuildPreview for placing the object and an
                            // EquipGear tagged with item type 10, and both receive the furniture
                            // id.
                            bp.ItemID = f.ID;

                            EquipGear e = b.GetComponent<EquipGear>();
                            e.ItemID = ushort.Parse(item[0]);
                            e.ItemType = 10;

                            b.transform.GetChild(0).GetComponent<RawImage>().texture = f.ItemIcon;
                            b.GetComponent<ShopAndInvButton>().SetName = f.prefab.name;
                            b.transform.GetChild(4).GetComponent<Text>().text = item[1];
                        }
                        catch (Exception e) {
                            Debug.LogError(e);
                        }
                    }
                }
            
        }

        /// <summary>
        /// The popup is optional, but the gained-amount text is set either way. Totals use "N0"
        /// grouping, so 12345 shows as "12,345" under a comma-grouping culture.
        /// </summary>
        public void CreditsGained(int amount, int total, bool ShowPopUp) {
            if (ShowPopUp)
                CreditPopUp.SetActive(true);
            CreditsGainedText.text = amount.ToString();
            foreach (Text t in CreditsText) {
                t.text = total.ToString("N0");
            }
        }


        /// <summary>
        /// Shows a copy of an inventory button as a short-lived "item received" icon.
        /// </summary>
        public void RecievedItem(int ItemID, int setID = 0) {
            GameObject icon = Instantiate(InvButtonPrefab);
            // Turning off the Button and EventTrigger leaves the popup copy as a picture with no
            // click behaviour.
            icon.GetComponent<Button>().enabled = false;
            icon.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
            icon.transform.parent = ItemRecievedIcon.transform;
            icon.AddComponent<DelayedDisable>();
            icon.GetComponent<DelayedDisable>().DeleteObject = true;
            icon.GetComponent<DelayedDisable>().TimeToDisable = 2.5f;
            // An ItemID of 0 means a whole set, with its icon taken from ShopItems[setID]. Other
            // ids are looked up in the item dictionaries in this order and the first match wins.
            // An id found in none of them keeps the prefab's own texture.
            if (ItemID == 0)
            {
                icon.transform.GetChild(0).GetComponent<RawImage>().texture = AssetManager.ShopItems[setID].SetIcon;
            } else if (AssetManager.ArmorItems.ContainsKey(ItemID)) {
                icon.transform.GetChild(0).GetComponent<RawImage>().texture = AssetManager.ArmorItems[ItemID].ItemIcon;
            }
            else if (AssetManager.WeaponItems.ContainsKey(ItemID))
            {
                icon.transform.GetChild(0).GetComponent<RawImage>().texture = AssetManager.WeaponItems[ItemID].ItemIcon;
            }
            else if (AssetManager.CompanionItems.ContainsKey(ItemID))
            {
                icon.transform.GetChild(0).GetComponent<RawImage>().texture = AssetManager.CompanionItems[ItemID].ItemIcon;
            }
            else if (AssetManager.ActionAndMountItems.ContainsKey(ItemID))
            {
                icon.transform.GetChild(0).GetComponent<RawImage>().texture = AssetManager.ActionAndMountItems[ItemID].ItemIcon;
            }
            else if (AssetManager.MiscItems.ContainsKey(ItemID))
            {
                icon.transform.GetChild(0).GetComponent<RawImage>().texture = AssetManager.MiscItems[ItemID].ItemIcon;
            }
            else if (AssetManager.Furniture.ContainsKey(ItemID))
            {
                icon.transform.GetChild(0).GetComponent<RawImage>().texture = AssetManager.Furniture[ItemID].ItemIcon;
            }
            icon.transform.localScale = new Vector3(1, 1, 1);

            ItemRecievedPopUp.SetActive(true);
        }

        public void SendCredits() {
            // The ID text reads "CT-<id>"; the three-character prefix is skipped before parsing. A
            // non-numeric ID or amount makes int.Parse throw before anything is sent.
            int ID = int.Parse(PlayerSelectID.text.Substring(3));
            int amount = int.Parse(CreditAmount.text);
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(ID);
                writer.Write(amount);
                using (Message message = Message.Create(Tags.SendCredits, writer))
                    Client.SendMessage(message, SendMode.Reliable);
            }
        }

        // Receive of credit gift
        public void RecieveCredits(bool b) {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(b);
                using (Message message = Message.Create(Tags.RecieveCredits, writer))
                    Client.SendMessage(message, SendMode.Reliable);
            }
        }

        /// <summary>
        /// Same "N0" formatting as CreditsGained, but with no popup.
        /// </summary>
        public void SetCredits(int amount) {
            foreach (Text t in CreditsText) {
                t.text = amount.ToString("N0");
            }
        }

        public void SetName(string name)
        {
            foreach (Text t in NameText)
            {
                t.text = name;
            }
        }

        /// <summary>
        /// The player lookup retries each frame until a "Player"-tagged object exists; the empty
        /// catch absorbs the exception thrown when none is found yet.
        /// </summary>
        void Update() {
            if (character == null) {
                try
                {
                    character = GameObject.FindGameObjectWithTag("Player").GetComponent<LocalPlayer>();
                }
                catch { }
            }
          

            // Shortcuts work only while no UI element is selected, so typing "i" or "m" into an
            // input field does not toggle panels.
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null) {
                if (Input.GetKeyDown("i"))
                {
                    // "i" opens the inventory only when it is closed and the player can move; in
                    // every other case it closes it.
                    if (!Inv.activeInHierarchy && character.CanMove)
                    {
                        InvButton.onClick.Invoke();
                    }
                    else
                    {
                        CloseInvButton.onClick.Invoke();
                    }
                }
                if (Input.GetKeyDown("m") && character.CanMove) {
                    LocalMap.SetActive(!LocalMap.activeSelf);
                }
                if (Input.GetKeyDown(KeyCode.Escape) && !uiDisabled)
                {
                    // Escape toggles settings and sets Scrollable to the opposite state, then
                    // resets the settings menu each time.
                    settingsMenu.SetActive(!settingsMenu.activeSelf);
                    Scrollable.SetActive(!settingsMenu.activeSelf);
                    settingsMenu.transform.parent.GetComponent<CWASettings>().ResetMenu();
                }
            }
            
            // Drains about one unit per second, so a cooldown started by SetCooldown empties in
            // roughly one second. Image.fillAmount is clamped to 0..1, so it stops at 0.
            if (Ability1Cooldown.fillAmount != 0)
            {
                Ability1Cooldown.fillAmount -= 1 * Time.deltaTime;
            }

            
            // The three extra counters are refreshed every frame, while CommunicatorMessageCount
            // changes only in LoadCommunicator and ClearCommMessage.
            CommunicatorMessageCount2.text = communicatorMessages.Count.ToString();
            CommunicatorMessageCount3.text = communicatorMessages.Count.ToString();
            CommunicatorMessageCount4.text = communicatorMessages.Count.ToString();
        }

        /// <summary>
        /// Finds "Cust Cam" by name on every call, toggles its first child, then dresses the
        /// preview again from the start-screen character.
        /// </summary>
        public void ToggleCustCam(bool t) {
            GameObject.Find("Cust Cam").transform.GetChild(0).gameObject.SetActive(t);
            PreviewPlayer(AccountsManager.Instance.StartscreenCharacter.GetComponent<CharacterManager>());
        }

        public void Ability1()
        {
            // The weapon's Attack coroutine runs on this component, so it stops if this object is
            // disabled.
            StartCoroutine(character.getWeaponObj().Attack());
        }

        public void ActivateMap() {
            GalaxyMap.SetActive(true);
        }

        /// <summary>
        /// Coroutine that classifies an item and updates its equipped-slot icon. Armor maps to
        /// slots 1-4 by type (Armor 1, Gloves 2, Boots 3, anything else 4), weapons to 5,
        /// companions to 6 and mounts or actions to 7. An id found in none of the first three
        /// dictionaries must be in ActionAndMountItems, or the lookup throws.
        /// </summary>
        public IEnumerator SetCurrentEquipped(int ID, bool enable) {

          ushort gearID;
          Texture icon;
          if (AssetManager.ArmorItems.ContainsKey(ID)) {
              AssetManager.ArmorDictionary item = AssetManager.ArmorItems[ID];
              icon = item.ItemIcon;
              if (item.ArmorType == AssetManager.ArmorDictionary.armorType.Armor) {
                gearID = 1;
              }
              else if (item.ArmorType == AssetManager.ArmorDictionary.armorType.Gloves)
              {
                gearID = 2;
              }
              else if (item.ArmorType == AssetManager.ArmorDictionary.armorType.Boots)
              {
                gearID = 3;
              }
              else
              {
                gearID = 4;
              }
            }
            else if (AssetManager.WeaponItems.ContainsKey(ID))
            {
              AssetManager.WeaponDictionary item = AssetManager.WeaponItems[ID];
              icon = item.ItemIcon;
              gearID = 5;
            }
            else if (AssetManager.CompanionItems.ContainsKey(ID))
            {
              AssetManager.CompanionPacket item = AssetManager.CompanionItems[ID];
              icon = item.ItemIcon;
              gearID = 6;
            }
            else
            {
              AssetManager.ActionAndMountPacket item = AssetManager.ActionAndMountItems[ID];
              icon = item.ItemIcon;
              gearID = 7;
            }

          
            // If gear is not a Companion or Action/Mount, continue.
            if (gearID != 6 && gearID != 7)
            {
                // Enable gear icons on enable, or if removing clothing item,
                // remove if there is already icon or clothing in slot.
                if (enable && CurrentlyEquippedIcons[gearID] != null)
                {
                    CurrentlyEquippedIcons[gearID].enabled = true;
                    CurrentlyEquippedIcons[gearID].texture = icon;
                }
                else
                {
                    CurrentlyEquippedIcons[gearID].enabled = false;
                }

                // Update avatar image:
                AvatarCam.gameObject.SetActive(true);
                yield return new WaitForSeconds(0.05f);
                AvatarCam.gameObject.SetActive(false);
            }
        }

        public void ToggleGameobject(GameObject g) {
            // Reads activeInHierarchy, so an object that is inactive only because a parent is
            // inactive gets activated rather than toggled off.
            g.SetActive(!g.activeInHierarchy);
        }

        /// <summary>
        /// Returns the start positions of non-overlapping matches. For example, ("abab", "ab")
        /// gives [0, 2] and ("aaa", "aa") gives [0] because the search moves past each match. An
        /// empty search string throws instead of looping forever.
        /// </summary>
        public List<int> AllIndexesOf(string str, string value)
        {
            if (String.IsNullOrEmpty(value))
                throw new ArgumentException("the string to find may not be empty", "value");
            List<int> indexes = new List<int>();
            for (int index = 0; ; index += value.Length)
            {
                index = str.IndexOf(value, index);
                if (index == -1)
                    return indexes;
                indexes.Add(index);
            }
        }

        /// <summary>
        /// Rebuilds the communicator list from communicatorMessages, creating one row per message
        /// by type. Shop rows also ask the server for featured items, and message_received fills
        /// those slots as replies arrive.
        /// </summary>
        public void LoadCommunicator(GameObject content) {
            FeaturedItemsPosition = 0;
            CommunicatorContent = content.transform;
            CommunicatorMessageCount.text = communicatorMessages.Count.ToString();
            foreach (Transform child in content.transform) {
                Destroy(child.gameObject);
            }
            foreach (CommunicatorMessage com in communicatorMessages) {
                switch (com.type) {
                    case CommunicatorMessage.Type.PatchNotes:
                        GameObject n = Instantiate(CommNewContent, Vector3.zero, Quaternion.identity);
                        n.transform.SetParent(content.transform);
                        n.transform.localScale = Vector3.one;
                        n.transform.GetChild(2).GetComponent<Text>().text = com.title;
                        // foreach gives each pass its own com and n, so every button clears or
                        // opens its own message.
                        n.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => { LoadCommunicatorMessage(com); });
                        n.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() => { ClearCommMessage(com, n); });
                        break;
                    case CommunicatorMessage.Type.Shop:
                        using (DarkRiftWriter writer = DarkRiftWriter.Create())
                        {
                            // Requests the shop listing; each LoadShop reply fills one of the
                            // three featured slots of CommFeaturedItem.
                            writer.Write(0);
                            using (Message message = Message.Create(Tags.LoadShop, writer))
                                AccountsManager.client.SendMessage(message, SendMode.Reliable);
                        }
                        GameObject s = Instantiate(CommFeatured, Vector3.zero, Quaternion.identity);
                        s.transform.SetParent(CommunicatorContent);
                        s.transform.localScale = Vector3.one;
                        s.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => {
                            ShopButton.GetComponent<Button>().onClick.Invoke();
                        });
                        s.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() => { ClearCommMessage(com, s); });
                        // With more than one Shop message, only the last row built receives the
                        // featured-item replies.
                        CommFeaturedItem = s;
                        break;
                    case CommunicatorMessage.Type.Credits:
                        GameObject c = Instantiate(CommCredits, Vector3.zero, Quaternion.identity);
                        c.transform.SetParent(content.transform);
                        c.transform.localScale = Vector3.one;
                        c.transform.GetChild(2).GetComponent<Text>().text = com.title;
                        c.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => { ClearCommMessage(com, c); });
                        break;

                    case CommunicatorMessage.Type.Friend:
                        // Gear and character arrive as comma lists. Gear needs at least four
                        // entries and character at least five, or the indexing below throws.
                        string[] gList = com.gear.Split(',');
                        string[] cList = com.character.Split(',');

                        for (int i = 0; i < gList.Length; i++) {
                            // Empty gear slots arrive as the text "null" and become "0" so
                            // int.Parse accepts them.
                            if (gList[i] == "null") {
                                gList[i] = "0";
                            }
                        }
                        Debug.Log($"{cList[4]} - {gList[0]} - {gList[1]} - {gList[2]} - {gList[3]}");
                        GameObject f = Instantiate(CommFriend, Vector3.zero, Quaternion.identity);
                        // The pictures share one preview rig and camera, so each waits for the one
                        // before, then dresses the rig as its sender (character fields 0-2 and 4;
                        // index 3 is not used here) and renders.
                        friendPicture = StartCoroutine(FriendPicture(friendPicture, () => SetPreviewCharacter(characterManager, cList[0], cList[1], cList[2], int.Parse(cList[4]), int.Parse(gList[0]), int.Parse(gList[1]), int.Parse(gList[2]), int.Parse(gList[3])), f.transform.GetChild(0).GetChild(0).GetComponent<RawImage>()));
                        f.transform.GetChild(2).GetComponent<Text>().text = com.name;
                        f.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => { RequestFriendReply(com.id, false, com, f); });
                        f.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() => { RequestFriendReply(com.id, true, com, f); });
                        f.transform.SetParent(CommunicatorContent);
                        f.transform.localScale = Vector3.one;
                        break;
                }
            }
        }
        

        /// <summary>
        /// Tail of the picture chain. Each new FriendPicture waits on the one stored here, so
        /// renders never overlap on the shared rig.
        /// </summary>
        Coroutine friendPicture;

        /// <summary>
        /// Waits for the previous picture, then dresses the preview and renders into r. The dress
        /// delegate runs only after the wait, so a later picture cannot change the rig while an
        /// earlier one renders.
        /// </summary>
        IEnumerator FriendPicture(Coroutine before, Action dress, RawImage r) {
            yield return before;
            dress();
            yield return CreateProfilePicture(r);
        }

        /// <summary>
        /// Hides the main list and shows the message box with the message's title and body text.
        /// </summary>
        public void LoadCommunicatorMessage(CommunicatorMessage com) {
            CommunicatorMainScreen.SetActive(false);
            CommunicatorMessageBox.SetActive(true);
            CommunicatorMessageBox.transform.GetChild(1).GetComponent<Text>().text = com.title;
            CommunicatorMessageBox.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = com.content;
        }

        /// <summary>
        /// Handles every server message for this panel. Each tag is checked in its own if rather
        /// than else-if, and tags with no branch here are ignored.
        /// </summary>
        private void message_received(object sender, DarkRift.Client.MessageReceivedEventArgs e) {
            // Replies are ignored after three featured slots are filled or when no communicator
            // Shop row has been built.
            if (e.Tag == Tags.LoadShop && FeaturedItemsPosition < 3 && CommFeaturedItem != null)
            {
                using (DarkRiftReader reader = e.GetMessage().GetReader())
                {
                    // Reply layout: set id, two strings that are skipped, then cost; the set icon
                    // and cost go into the current slot.
                    CommFeaturedItem.transform.GetChild(2).GetChild(FeaturedItemsPosition).GetComponent<RawImage>().texture = AssetManager.ShopItems[reader.ReadInt32()].SetIcon;
                    reader.ReadString();
                    reader.ReadString();
                    Text t = CommFeaturedItem.transform.GetChild(2).GetChild(FeaturedItemsPosition).GetChild(0).GetComponent<Text>();
                    int cost = reader.ReadInt32();
                    t.text = cost.ToString();
                    FeaturedItemsPosition++;
                }
            }
            if (e.Tag == Tags.SendCredits)
            {
                using (DarkRiftReader r = e.GetMessage().GetReader())
                {
                    int amount = r.ReadInt32();
                    string senderName = r.ReadString();
                    CommunicatorMessage m = new CommunicatorMessage();
                    // For example, 500 credits from "Kit" become the title "500 CREDITS FROM
                    // Kit!". The row appears the next time LoadCommunicator runs.
                    m.title = $"{amount} CREDITS FROM {senderName}!";
                    m.type = CommunicatorMessage.Type.Credits;
                    communicatorMessages.Add(m);
                }
            }
            if (e.Tag == Tags.RequestCode)
            {
                using (DarkRiftReader r = e.GetMessage().GetReader())
                {
                    // Rebuilds the admin code list. Each code is a ';' record: [0] code, [1] uses,
                    // [2] items, [3] "1" when unlimited, [4] description.
                    Codes.Clear();
                    int id = r.ReadInt32();
                    string[] codes = r.ReadStrings();

                    foreach (Transform child in CodesList.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    // Destroy is deferred, so the old entries are detached at once and GetChild(0)
                    // below is the first new entry.
                    CodesList.transform.DetachChildren();

                    foreach (string code in codes)
                    {
                        string[] items = code.Split(';');
                        // Dictionary.Add throws if the same code text appears twice in one reply.
                        Codes.Add(items[0], items);
                        // Unlimited codes are kept in Codes but get no list entry.
                        if (items[3] != "1")
                        {
                            GameObject listItem = Instantiate(CodeListItem, Vector3.zero, Quaternion.identity);
                            listItem.transform.SetParent(CodesList.transform);
                            listItem.GetComponent<Text>().text = items[0];
                            listItem.GetComponent<Button>().onClick.AddListener(() => { ShowCodeInfo(items[0]); });
                        }
                    }

                    // Shows the first listed code. If every code is unlimited, or the list is
                    // empty, GetChild(0) throws.
                    ShowCodeInfo(CodesList.transform.GetChild(0).GetComponent<Text>().text);
                }
            }
            if (e.Tag == Tags.RequestFriend)
            {
                using (DarkRiftReader r = e.GetMessage().GetReader())
                {
                    // Reply layout: id, name, gear list, character list. The request shows up as a
                    // Friend row on the next LoadCommunicator.
                    CommunicatorMessage m = new CommunicatorMessage();
                    m.id = r.ReadInt32();
                    m.name = r.ReadString();
                    m.gear = r.ReadString();
                    m.character = r.ReadString();
                    m.type = CommunicatorMessage.Type.Friend;
                    communicatorMessages.Add(m);
                    Debug.Log($"Friend Request from CT-{m.id}");
                }
            }
            if (e.Tag == Tags.ListFriend) {
                using (DarkRiftReader r = e.GetMessage().GetReader())                    
                {
                    // A newer list replaces a build still in progress, so two builds never share
                    // the camera.
                    if (generateFriendsCoRoutine != null)
                    {
                        StopCoroutine(generateFriendsCoRoutine);
                        // A build stopped in a friend's render wait leaves the camera on and aimed at
                        // that friend's texture; it is put back as the end of the wait would.
                        if (friendRenderAvatar != null)
                        {
                            AvatarCam.gameObject.SetActive(false);
                            AvatarCam.targetTexture = friendRenderAvatar;
                            friendRenderAvatar = null;
                        }
                    }
                    string[] friends = r.ReadStrings();
                    // Kept so a later ListFriend reply can stop this build before starting
                    // another.
                    generateFriendsCoRoutine = StartCoroutine(GenerateFriendsList(friends));
                }
            }
            if (e.Tag == Tags.FurnitureItemData)
            {
                using (DarkRiftReader reader = e.GetMessage().GetReader())
                {
                    // Reading the reply is handed over whole to PopulateFurnitureInv.
                    PopulateFurnitureInv(reader);
                }
            }
            if (e.Tag == Tags.ListLots) {
                // Each ListLots reply carries one lot and adds one button.
                GenerateHousingList(sender, e);
            }
            if (e.Tag == Tags.ResetDailyGiftLimit) {
                using (DarkRiftReader reader = e.GetMessage().GetReader())
                {
                    CreditGiftLimit = reader.ReadInt32();
                    // Shows the new limit with "N0" grouping.
                    creditLimitText.text = CreditGiftLimit.ToString("N0");
                }
            }
        }

        private Coroutine generateFriendsCoRoutine = null;
        // The avatar camera's own target while GenerateFriendsList renders a friend; null otherwise.
        private RenderTexture friendRenderAvatar = null;

        /// <summary>
        /// Shows a stored code's details and points the delete button at that code. For example,
        /// "SUMMER;5;12,14;0;Event" shows USES REMAINING 5 and ITEM(S) 12,14, while a [3] of "1"
        /// shows "Unlimited". An unknown code throws KeyNotFoundException.
        /// </summary>
        public void ShowCodeInfo(string code) {
            string[] items = Codes[code];
            string uses = "";
            if (items[3] == "1")
            {
                uses = "Unlimited";
            }
            else {
                uses = items[1];
            }
            Debug.Log(items[4]);
            Debug.Log(items[2]);
            Debug.Log(items[3]);
            CodeDesc.text = "DESC: " + items[4] + " \n\nUSES REMAINING: " + uses + " \n\nITEM(S): " + items[2];
            // Old listeners are removed first, so the button deletes only the code shown now.
            DeleteCodeButton.onClick.RemoveAllListeners();
            DeleteCodeButton.onClick.AddListener(() => {DeleteCode(code); });
        }

        /// <summary>
        /// Strips the three-character prefix from a "CT-&lt;id&gt;" label, so "CT-42" sends 42. The
        /// same tag carries requests and replies: a new request sends false, false, while
        /// RequestFriendReply sends true followed by the accept choice.
        /// </summary>
        public void RequestFriend(Text t) {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(int.Parse(t.text.Remove(0,3)));
                writer.Write(false);
                writer.Write(false);
                using (Message message = Message.Create(Tags.RequestFriend, writer))
                    Client.SendMessage(message, SendMode.Reliable);
            }
        }

        /// <summary>
        /// Clears the lot list and asks the server for lots; the buttons come back one per ListLots
        /// reply through GenerateHousingList.
        /// </summary>
        public void LoadHousingList() {
            foreach (Transform child in housingList.transform)
            {
                Destroy(child.gameObject);
            }
            using (DarkRiftWriter writer = DarkRiftWriter.Create()) {
                writer.Write(0);
                using (Message message = Message.Create(Tags.ListLots, writer))
                    Client.SendMessage(message, SendMode.Reliable);
            }
        }

        public void GenerateHousingList(object sender, DarkRift.Client.MessageReceivedEventArgs e) {
            using (DarkRiftReader reader = e.GetMessage().GetReader())
            {
                // Reply layout: lot id, then lot type. The type serves both as the scene build
                // index and as the AssetManager.Lots key.
                int lotID = reader.ReadInt32();
                int lotType = reader.ReadInt32();
                GameObject h = Instantiate(houseSelectPrefab, Vector3.zero, Quaternion.identity);
                h.transform.parent = housingList.transform;
                h.transform.localScale = Vector3.one;
              
                h.GetComponent<Button>().onClick.AddListener(() => { SetHousingPreview(lotID, lotType);});
                // Label is the scene file name without folder or extension, so
                // "Assets/Scenes/Cabin.unity" shows "Cabin".
                h.transform.GetChild(0).GetComponent<Text>().text = Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(lotType));
                h.transform.GetChild(1).GetComponent<RawImage>().texture = AssetManager.Lots[lotType].Icon;
            }
        }
        /// <summary>
        /// Points the preview's Teleport at the chosen lot instance and its scene, then shows the
        /// preview with the lot icon and scene name.
        /// </summary>
        public void SetHousingPreview(int lotID, int lotType)
        {
            Debug.Log($"{lotID}, {lotType}");
            Teleport t = housingPreview.transform.GetChild(0).GetComponent<Teleport>();
            t.instanceID = lotID;
            t.roomToLoad = Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(lotType));
            housingPreview.transform.GetChild(0).gameObject.SetActive(true);
            housingPreview.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().texture = AssetManager.Lots[lotType].Icon;
            housingPreview.transform.GetChild(0).GetComponent<Text>().text = Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(lotType));
        }

        /// <summary>
        /// Sends the reply, removes the request row and asks for a fresh friends list, so an
        /// accepted friend shows up without reopening the panel.
        /// </summary>
        public void RequestFriendReply(int id, bool accept, CommunicatorMessage message, GameObject g) {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(id);
                writer.Write(true);
                writer.Write(accept);
                using (Message replyMessage = Message.Create(Tags.RequestFriend, writer))
                    Client.SendMessage(replyMessage, SendMode.Reliable);
                ClearCommMessage(message, g);
                RequestFriendsList();
            }
        }

        /// <summary>
        /// Syncs the friend rows with the server list. Each record is ';'-separated: [0] id, [1]
        /// name, [2] gear, [3] character, [5] "true" when online, [6] scene build index. Known ids
        /// only get their status refreshed, new ids get a rendered avatar and a row, and cached ids
        /// missing from the list are destroyed at the end.
        /// </summary>
        private IEnumerator GenerateFriendsList(string[] friends) {
            int online = 0;
            int offline = 0;

            // Starts as every cached id; each id the server lists is taken out, and whatever is
            // left is deleted after the loop.
            List<int> cachedFriendsNotInServerList = new List<int>(Friends.Keys);

            foreach (string s in friends) {
                string[] fields = s.Split(';');
                int id = int.Parse(fields[0]);
                // Remove key from cached list if it's in the server list
                cachedFriendsNotInServerList.Remove(id);
                if (!Friends.ContainsKey(id))
                {
                    // Empty gear slots arrive as "null" and become 0, as in LoadCommunicator.
                    string[] gList = fields[2].Replace("null", "0").Split(',');
                    string[] cList = fields[3].Split(',');
                    SetPreviewCharacter(characterManager, cList[0], cList[1], cList[2], int.Parse(cList[4]), int.Parse(gList[0]), int.Parse(gList[1]), int.Parse(gList[2]), int.Parse(gList[3]));
                    // Each new friend gets its own 600x840 temporary texture, which stays as the
                    // row's picture.
                    RenderTexture avatarTexture = RenderTexture.GetTemporary(600, 840);
                    // The camera's own target is kept in friendRenderAvatar during the wait so a
                    // ListFriend reply that stops this coroutine can restore it.
                    friendRenderAvatar = AvatarCam.targetTexture;
                    AvatarCam.targetTexture = avatarTexture;
                    AvatarCam.gameObject.SetActive(true);
                    yield return new WaitForSeconds(0.05f);
                    AvatarCam.gameObject.SetActive(false);
                    AvatarCam.targetTexture = friendRenderAvatar;
                    friendRenderAvatar = null;

                    GameObject f = Instantiate(FriendListItem, Vector3.zero, Quaternion.identity);
                    f.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = fields[1];
                    f.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "CT-" + fields[0];
                    f.transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<RawImage>().texture = avatarTexture;
                    f.transform.SetParent(FriendsListContent);
                    f.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                    // The full record is stored in a hidden text on the row; PopulateProfile
                    // parses it later.
                    f.transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>().text = s;
                    f.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => { PopulateFriendSelect(f); });
                    // Online rows show the online marker and location. Offline rows show the
                    // offline marker and are hidden, though they stay in Friends and are counted.
                    if (fields[5].ToLower() == "true")
                    {
                        f.transform.GetChild(0).GetChild(4).GetChild(0).gameObject.SetActive(true);
                        f.transform.GetChild(0).GetChild(4).GetChild(2).gameObject.SetActive(false);
                        f.transform.GetChild(0).GetChild(5).gameObject.SetActive(true);
                        online++;
                        // New rows parse the scene index as a float and round down, so "4.0"
                        // becomes build index 4.
                        string scenePath = SceneUtility.GetScenePathByBuildIndex(Mathf.FloorToInt(float.Parse(fields[6])));
                        // Removes the 6-character ".unity" suffix, then the folder, so
                        // "Assets/Scenes/Plaza.unity" becomes "Plaza".
                        f.transform.GetChild(0).GetChild(5).GetComponent<Text>().text = scenePath.Substring(0, scenePath.Length - 6).Substring(scenePath.LastIndexOf('/') + 1);
                    }
                    else
                    {
                        f.transform.GetChild(0).GetChild(4).GetChild(2).gameObject.SetActive(true);
                        f.transform.GetChild(0).GetChild(4).GetChild(0).gameObject.SetActive(false);
                        f.transform.GetChild(0).GetChild(5).gameObject.SetActive(false);
                        f.SetActive(false);
                        offline++;
                    }
                    Friends.Add(ushort.Parse(fields[0]), f);
                }
                else
                {
                    // Rows already built are refreshed without a new render, so a changed outfit
                    // is not redrawn here.
                    GameObject f = Friends[ushort.Parse(fields[0])];
                    if (fields[5].ToLower() == "true")
                    {
                        f.SetActive(true);
                        f.transform.GetChild(0).GetChild(4).GetChild(0).gameObject.SetActive(true);
                        f.transform.GetChild(0).GetChild(4).GetChild(2).gameObject.SetActive(false);
                        f.transform.GetChild(0).GetChild(5).gameObject.SetActive(true);
                        online++;
                        string scenePath = SceneUtility.GetScenePathByBuildIndex(int.Parse(fields[6]));
                        f.transform.GetChild(0).GetChild(5).GetComponent<Text>().text = scenePath.Substring(0, scenePath.Length - 6).Substring(scenePath.LastIndexOf('/') + 1);
                    }
                    else
                    {
                        f.transform.GetChild(0).GetChild(4).GetChild(2).gameObject.SetActive(true);
                        f.transform.GetChild(0).GetChild(4).GetChild(0).gameObject.SetActive(false);
                        f.transform.GetChild(0).GetChild(5).gameObject.SetActive(false);
                        f.SetActive(false);
                        offline++;
                    }
                }
            }
            foreach (Text t in onlineText) {
                t.text = $"ONLINE ({online})";
            }
            foreach (Text t in offlineText) {
                t.text = $"OFFLINE ({offline})";
            }

            // Runs after the loop, so the Friends dictionary is never changed while it is being
            // used in the loop.
            foreach (int id in cachedFriendsNotInServerList) {
                Destroy(Friends[id]);
                Friends.Remove(id);
            }

            // Cleared on normal completion so a later ListFriend reply does not stop a finished
            // coroutine.
            generateFriendsCoRoutine = null;
        }

        /// <summary>
        /// Shows only rows whose online marker (child 4/0) matches the chosen filter and hides the
        /// rest.
        /// </summary>
        public void SortFriendsByStatus(bool online) {
            foreach (Transform t in FriendsListContent) {
                if (online) {
                    t.gameObject.SetActive(t.transform.GetChild(0).GetChild(4).GetChild(0).gameObject.activeSelf);
                }
                else
                {
                    t.gameObject.SetActive(!t.transform.GetChild(0).GetChild(4).GetChild(0).gameObject.activeSelf);
                }
            }
        }

        /// <summary>
        /// Message layout: ushort id, then scene build index, where 0 means offline. Unknown ids
        /// are ignored. Only the markers and location text change; the row's visibility and the
        /// ONLINE/OFFLINE counts stay as they were.
        /// </summary>
        public void UpdateFriendStatus(DarkRiftReader r) {
            ushort id = r.ReadUInt16();
            int sceneID = r.ReadInt32();
            if (Friends.ContainsKey(id))
            {
                GameObject f = Friends[id];
                if (sceneID == 0)
                {
                    f.transform.GetChild(0).GetChild(4).GetChild(2).gameObject.SetActive(true);
                    f.transform.GetChild(0).GetChild(4).GetChild(0).gameObject.SetActive(false);
                    f.transform.GetChild(0).GetChild(5).gameObject.SetActive(false);
                }
                else {
                    f.transform.GetChild(0).GetChild(4).GetChild(2).gameObject.SetActive(false);
                    f.transform.GetChild(0).GetChild(4).GetChild(0).gameObject.SetActive(true);
                    string scenePath = SceneUtility.GetScenePathByBuildIndex(sceneID);
                    f.transform.GetChild(0).GetChild(5).GetComponent<Text>().text = scenePath.Substring(0, scenePath.Length - 6).Substring(scenePath.LastIndexOf('/') + 1);
                    f.transform.GetChild(0).GetChild(5).gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Sends the friend id; the server carries out the teleport.
        /// </summary>
        public void TeleportToFriend(int id) {
            using (DarkRiftWriter writer = DarkRiftWriter.Create()) {
                writer.Write(id);
                using (Message message = Message.Create(Tags.Teleport, writer))
                    Client.SendMessage(message, SendMode.Reliable);
            }
        }

        /// <summary>
        /// Sends the removal, then drops the local row at once without waiting for a reply. An id
        /// with no row makes Friends[id] throw after the message has been sent.
        /// </summary>
        public void RemoveFriend(int id)
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(id);
                using (Message message = Message.Create(Tags.RemoveFriend, writer))
                    Client.SendMessage(message, SendMode.Reliable);
            }
            Destroy(Friends[id]);
            Friends.Remove(id);
            FriendSelect.SetActive(false);
        }

        /// <summary>
        /// Takes a friend row, parses the record GenerateFriendsList stored in its hidden text,
        /// dresses the preview as that friend and opens the profile with name, id and online flag.
        /// </summary>
        public void PopulateProfile(GameObject o) {
            string[] info = o.transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>().text.Split(';');
            string[] gList = info[2].Replace("null", "0").Split(',');
            string[] cList = info[3].Split(',');
            SetPreviewCharacter(characterManager, cList[0], cList[1], cList[2], int.Parse(cList[4]), int.Parse(gList[0]), int.Parse(gList[1]), int.Parse(gList[2]), int.Parse(gList[3]));
            ProfileParent.GetComponent<FenneFen.UI.Profile.ProfileUI>().RedefineProfile(false, o.transform.GetChild(0).GetChild(0).GetComponent<Text>().text, ushort.Parse(o.transform.GetChild(0).GetChild(1).GetComponent<Text>().text.Remove(0, 3)), info[5].ToLower() == "true");
            ProfileParent.SetActive(true); 
        }

        /// <summary>
        /// Moves the action popup to the clicked row's height and rewires its buttons to that row's
        /// id. The remove and DM buttons work for any friend, while teleport is enabled only when
        /// the row's online marker is showing.
        /// </summary>
        public void PopulateFriendSelect(GameObject button) {
            FriendSelect.transform.position = new Vector3(FriendSelect.transform.position.x, button.transform.position.y, FriendSelect.transform.position.z);
            // Old listeners are removed first; otherwise one click would act on every friend
            // selected before.
            FriendSelect.transform.GetChild(5).GetComponent<Button>().onClick.RemoveAllListeners();
            FriendSelect.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
            FriendSelect.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(() => { RemoveFriend(ushort.Parse(button.transform.GetChild(0).GetChild(1).GetComponent<Text>().text.Remove(0, 3))); });
            FriendSelect.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { transform.parent.GetComponent<ChatSetup>().GenerateDMs(ushort.Parse(button.transform.GetChild(0).GetChild(1).GetComponent<Text>().text.Remove(0, 3))); });

            FriendSelect.transform.GetChild(7).GetComponent<Text>().text = button.transform.GetChild(0).GetChild(0).GetComponent<Text>().text;
            FriendSelect.SetActive(true);
            if (button.transform.GetChild(0).GetChild(4).GetChild(0).gameObject.activeSelf)
            {
                FriendSelect.transform.GetChild(1).GetComponent<Button>().onClick.RemoveAllListeners();
                FriendSelect.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => { TeleportToFriend(ushort.Parse(button.transform.GetChild(0).GetChild(1).GetComponent<Text>().text.Remove(0, 3))); });
                FriendSelect.transform.GetChild(1).GetComponent<Button>().interactable = true;
            }
            else
            {
                FriendSelect.transform.GetChild(1).GetComponent<Button>().interactable = false;
            }
        }

        /// <summary>
        /// The reply arrives as ListFriend and is handled in message_received, which restarts
        /// GenerateFriendsList.
        /// </summary>
        public void RequestFriendsList() {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write("plz gimme friends");
                using (Message message = Message.Create(Tags.ListFriend, writer))
                    Client.SendMessage(message, SendMode.Reliable);
            }
        }

        /// <summary>
        /// This overload sends the amount first and then the recipient as a ushort parsed after the
        /// "CT-" prefix, using AccountsManager.client. A non-numeric amount or id throws before
        /// anything is sent.
        /// </summary>
        public void SendCredits(InputField amountField) {
            int Amount = int.Parse(amountField.text);
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(Amount);
                ushort Recipient = ushort.Parse(PlayerSelectID.text.Substring(3, PlayerSelectID.text.Length - 3));
                writer.Write(Recipient);
                using (Message message = Message.Create(Tags.SendCredits, writer))
                    AccountsManager.client.SendMessage(message, SendMode.Reliable);
                Debug.Log($"Sending {amountField.text} credits to {Recipient}");
            }
        }

        /// <summary>
        /// Removes the message from the shared list and destroys its row, so it does not come back
        /// on the next LoadCommunicator.
        /// </summary>
        public void ClearCommMessage(CommunicatorMessage m, GameObject g) {
            communicatorMessages.Remove(m);
            Destroy(g);
            CommunicatorMessageCount.text = communicatorMessages.Count.ToString();
        }

        public void EnableStaffPanel() {
            StaffControls.SetActive(true);
        }

        /// <summary>
        /// Codes are uppercased before sending, so "summer" is sent as "SUMMER".
        /// </summary>
        public void RedeemCode() {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                string code = CodeInput.text.ToUpper();
                writer.Write(code);
                using (Message message = Message.Create(Tags.RedeemCode, writer))
                    Client.SendMessage(message, SendMode.Reliable);
            }
        }

        /// <summary>
        /// The code text is uppercased like RedeemCode's. Items, uses and description are sent as
        /// raw field text, in that order.
        /// </summary>
        public void CreateCode()
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                string code = NewCode.text.ToUpper();
                writer.Write(code);
                writer.Write(NewCodeItems.text);
                writer.Write(NewCodeUses.text);
                writer.Write(NewCodeDesc.text);
                using (Message message = Message.Create(Tags.CreateCode, writer))
                    Client.SendMessage(message, SendMode.Reliable);
            }
        }

        /// <summary>
        /// The reply arrives as RequestCode and rebuilds CodesList and Codes in message_received.
        /// </summary>
        public void ListCodes() {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(AccountsManager.AccountID);
                using (Message message = Message.Create(Tags.RequestCode, writer))
                    Client.SendMessage(message, SendMode.Reliable);
            }
        }

        /// <summary>
        /// Only sends the request; the local list changes after the next ListCodes reply.
        /// </summary>
        public void DeleteCode(string code) {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(code);
                using (Message message = Message.Create(Tags.DeleteCode, writer))
                    Client.SendMessage(message, SendMode.Reliable);
            }
        }

        public void LoadLeaderboard(string Game) {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(AccountsManager.AccountID);
                writer.Write(Game);
                using (Message message = Message.Create(Tags.Leaderboard, writer))
                    Client.SendMessage(message, SendMode.Reliable);
            }
        }

        /// <summary>
        /// Message layout: an int that is skipped, your score, then the ranked entries. Entry 0
        /// becomes "1. &lt;entry&gt;". TopTen rows beyond the number of entries keep their old
        /// text.
        /// </summary>
        public void PopulateLeaderboard(Message message) {
            using (DarkRiftReader r = message.GetReader()) 
            {
                r.ReadInt32();
                string yours = r.ReadString();
                string[] scores = r.ReadStrings();
                YourRank.text = "YOUR SCORE: " + yours;
                // Scores beyond the TopTen rows are not shown.
                for (int i = 0; i < scores.Length && i < TopTen.Length; i++)
                {
                    TopTen[i].text = $"{i + 1}. {scores[i]}";
                }
            }
        }

        public void OpenURL(string url)
        {
            Application.OpenURL(url);
        }

        public void SendBugReport()
        {
            // Opens the system mail client with a prefilled subject through a mailto link.
            Application.OpenURL("mailto:support@game-support.example?subject=Bug Report");
        }

        /// <summary>
        /// Sizes the panel from the mouse position: width is mouse x plus 20 and height is mouse y,
        /// each clamped between 150 and three quarters of the screen. On a 1920x1080 screen the
        /// caps are 1440 and 810, and a mouse at (100, 50) gives 150 by 150. Screen.width / 4 is
        /// integer division, so 1366 gives a cap of 1023.
        /// </summary>
        public void ScaleUI(RectTransform rect) {
            float x = Mathf.Clamp((Input.mousePosition.x + 20), 150, (Screen.width / 4) * 3);
            float y = Mathf.Clamp((Input.mousePosition.y), 150, (Screen.height / 4) * 3);
            rect.sizeDelta = new Vector2(x, y);
        }
    }
}
