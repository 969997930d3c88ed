using FenneFen.Shared;
using DarkRift;
using DarkRift.Client;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FenneFen.Utilities;
namespace FenneFen.Core
{
    /// <summary>
    /// Class Shop: responsible for the in-game store functionalities, receives and sends data according to player interactions.
    /// Handles information regarding the items, their prices, availability and quantity to buy.
    /// </summary>
    public class Shop : InventoryRepository
    {
        // GameObject elements declaration
        public Text PreviewText;
        public Text PreviewPrice;


        public Text ConfirmationTotal;

        public Transform PreviewItems;
        public GameObject ConfirmationScreen;
        public GameObject MenuList;
        public GameObject ShopButton;
        public GameObject ItemButton;
        public GameObject PreviewPopUp;
        public GameObject ConfirmationScreenContents;
        public GameObject ConfirmationScreenObject;
        public int DefaultMenu;

        public Dropdown SortDropdown;
        public Scrollbar MainScrollbar;
        private float progress = 1;

        public UIManager UIM;
        public AccountsManager AM;
        public Button BuyNowButton;


        private List<string> inventory = new List<string>();         // Player inventory

        private Dictionary<int, int> itemsToBuy = new Dictionary<int, int>();   // Maps item IDs to the quantity to buy

        // Member variables
        private int SetToBuy;// Indicates the set items to buy.
        private int LastMenu; // Integer var to keep track of the last category item for save and restore menu status.

        private bool IsMale = true; // Condition to check if the player is male or female.

        public RawImage PreviewImage;
        public Texture defaultPreviewImage;

        // Init method
        void Awake()
        {
            // Event Handler for messages received from the server.
            AccountsManager.client.MessageReceived += message_received;
        }

        void OnEnable()
        {
            progress = 1f;
            // Each enable starts from DefaultMenu, which OnDisable resets to 0.
            LastMenu = DefaultMenu;
            RequestInventory();
            //Check player gender to preview character outfits accordingly.
            if (!GameObject.FindGameObjectWithTag("Player").transform.GetChild(0).gameObject.activeSelf)
            {
                IsMale = false;
            }
            UIM.PreviewPlayer(AccountsManager.Instance.StartscreenCharacter.GetComponent<CharacterManager>());

        }

        void OnDisable()
        {
            DefaultMenu = 0;
            // Resetting the dropdown to 0 means no sort on the next open.
            SortDropdown.value = 0;
        }

        // Display checkout screen containing set items, their names and prices.
        public void ShowConfirmationScreen(string items, int set, string[] names, string[] Prices)
        {

            itemsToBuy.Clear();


            //Destroy the already existing item buttons.
            foreach (Transform child in ConfirmationScreenContents.transform)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
            // Get set id
            SetToBuy = set;

            // Separate the string of items with set by ',' to get the item
            string[] separatedItems = items.Split(',');
            int totalPrice = 0;
            for (int i = 0; i < separatedItems.Length; i++)
            {
                // Items already owned are skipped, so only unowned items enter itemsToBuy and the
                // total. names[i] and Prices[i] must line up with separatedItems[i] and be at
                // least as long.
                if (!inventory.Contains(separatedItems[i]))
                {
                    // Dictionary.Add throws on a repeated ID in the same item string; Clear above
                    // keeps IDs from a previous checkout from colliding.
                    itemsToBuy.Add(int.Parse(separatedItems[i]), 1);
                    int ID = int.Parse(separatedItems[i]);
                    string Name = names[i];
                    string Price = Prices[i];
                    totalPrice += int.Parse(Price); // Sum all prices to get the total price

                    Texture icon;

                    // Get Item type                        
                    if (AssetManager.ActionAndMountItems.ContainsKey(ID))
                    {
                        icon = AssetManager.ActionAndMountItems[ID].ItemIcon;                        
                    }
                    else if (AssetManager.CompanionItems.ContainsKey(ID))
                    {
                        icon = AssetManager.CompanionItems[ID].ItemIcon;
                    }
                    else if (AssetManager.WeaponItems.ContainsKey(ID))
                    {
                        icon = AssetManager.WeaponItems[ID].ItemIcon;
                    }
                    else if (AssetManager.MiscItems.ContainsKey(ID))
                    {
                        icon = AssetManager.MiscItems[ID].ItemIcon;
                    }
                    else if (AssetManager.Furniture.ContainsKey(ID))
                    {
                        icon = AssetManager.Furniture[ID].ItemIcon;
                    }
                    else if (AssetManager.ArmorItems.ContainsKey(ID))
                    {
                        icon = AssetManager.ArmorItems[ID].ItemIcon;
                    }
                    else
                    {
                        // Items not found in any category table fall back to the set icon;
                        // ShopItems must contain set or this throws.
                        icon = AssetManager.ShopItems[set].SetIcon;

                    }
                    // Instantiate the prefab and add it to the content window
                    GameObject button = Instantiate(ConfirmationScreenObject, Vector3.zero, Quaternion.identity);
                    button.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().texture = icon;
                    button.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = Name;// Name
                    button.transform.GetChild(2).GetComponent<Text>().text = Price; // Price
                    // LimitToOne sets keep quantity buttons disabled and grey out the quantity
                    // text, so each item stays at 1.
                    if (!AssetManager.ShopItems[set].LimitToOne)
                    {
                        button.transform.GetChild(4).GetComponent<Button>().interactable = true; // update item quantity button
                        button.transform.GetChild(5).GetComponent<Button>().interactable = true; // update item quantity button
                                                                                                 // Update Item quantity events
                        button.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() => UpdateItemQuantity(ID, -1, button.transform.GetChild(2).GetComponent<Text>(), int.Parse(Price), button.transform.GetChild(3).GetComponent<Text>()));
                        button.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(() => UpdateItemQuantity(ID, 1, button.transform.GetChild(2).GetComponent<Text>(), int.Parse(Price), button.transform.GetChild(3).GetComponent<Text>()));
                    }
                    else
                    {
                        button.transform.GetChild(3).GetComponent<Text>().color = Color.grey;
                    }

                    // Only the display changes to "FREE".
                    if (Price == "0")
                    {
                        button.transform.GetChild(2).GetComponent<Text>().text = "FREE";
                    }


                    button.transform.SetParent(ConfirmationScreenContents.transform);
                    button.transform.localScale = Vector3.one;

                }
            }
            // "N0" adds group separators: 12500 shows as "12,500".
            ConfirmationTotal.text = totalPrice.ToString("N0");
            ConfirmationScreen.SetActive(true);

        }

        /// <summary>
        /// This Coroutine generates the item button with its respective icon.
        /// Inventory items are not interactable.
        /// </summary>
        /// <param name="ID">Object ID</param>
        /// <param name="n">Item name</param>
        /// <param name="p">Item price</param>
        /// <param name="SetID">Set ID.</param>
        /// <param name="RealID">Item ID. </param>
        public IEnumerator GenerateItemButtons(int ID, string n, string p, int SetID, string RealID)
        {
            // Waiting until end of frame lets buttons destroyed by ClearItemButtons in the same
            // frame go before new ones are added.
            yield return new WaitForEndOfFrame();
            GameObject PreviewButtonInstance = Instantiate(ItemButton, Vector3.zero, Quaternion.identity);
            ShopAndInvButton script = PreviewButtonInstance.GetComponent<ShopAndInvButton>();// Attach the corresponding button script to the button instance.
            // Owned items are shown but not clickable.
            if (inventory.Contains(ID.ToString()))
            {
                PreviewButtonInstance.GetComponent<Button>().interactable = false;
            }
            PreviewButtonInstance.transform.SetParent(PreviewItems);
            PreviewButtonInstance.transform.localScale = Vector3.one;
            // Initialization of script variables.
            script.MouseOverObject = PreviewPopUp;
            script.MouseOverName = PreviewPopUp.transform.GetChild(0).GetChild(1).GetComponent<TextMeshProUGUI>();
            script.MouseOverPrice = PreviewPopUp.transform.GetChild(0).GetChild(3).GetComponent<Text>();
            script.MouseOverImage = PreviewPopUp.transform.GetChild(0).GetChild(0).GetComponent<RawImage>();
            script.price = p;
            script.SetName = n;
            script.SetID = SetID;
            script.names = new[] { n };
            script.prices = new[] { p };
            script.shop = this;
            script.Items = RealID;

            // Search for corresponding item icon depending on the item type.
            if (AssetManager.ActionAndMountItems.ContainsKey(ID))
            {
                PreviewButtonInstance.transform.GetChild(0).GetComponent<RawImage>().texture = AssetManager.ActionAndMountItems[ID].ItemIcon;
            }
            else if (AssetManager.CompanionItems.ContainsKey(ID))
            {
                PreviewButtonInstance.transform.GetChild(0).GetComponent<RawImage>().texture = AssetManager.CompanionItems[ID].ItemIcon;
            }
            else if (AssetManager.WeaponItems.ContainsKey(ID))
            {
                PreviewButtonInstance.transform.GetChild(0).GetComponent<RawImage>().texture = AssetManager.WeaponItems[ID].ItemIcon;                
            }
            else if (AssetManager.MiscItems.ContainsKey(ID))
            {
                PreviewButtonInstance.transform.GetChild(0).GetComponent<RawImage>().texture = AssetManager.MiscItems[ID].ItemIcon;
                
            }
            else if (AssetManager.Furniture.ContainsKey(ID))
            {
                PreviewButtonInstance.transform.GetChild(0).GetComponent<RawImage>().texture = AssetManager.Furniture[ID].ItemIcon;
            }
            else if (AssetManager.ArmorItems.ContainsKey(ID))
            {
                PreviewButtonInstance.transform.GetChild(0).GetComponent<RawImage>().texture = AssetManager.ArmorItems[ID].ItemIcon;
                
            }
            else
            {
                // If no icon is found the item button is destroyed.
                UnityEngine.Object.Destroy(PreviewButtonInstance);
            }

        }

        // Clears the set preview.
        public void ClearItemButtons()
        {
            foreach (Transform child in PreviewItems)
            {
                Debug.Log("Destroying " + child.name);
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        // Toggle between female and male components to preview outfits on the respective character.
        public void togglecharacter(bool visible)
        {
            // Shows or hides the active gender's model. When showing it, the other model is hidden
            // so only one is visible.
            if (IsMale)
            {
                AM.StartscreenCharacter.transform.GetChild(0).GetChild(0).gameObject.SetActive(visible);
                if (visible) AM.StartscreenCharacter.transform.GetChild(0).GetChild(1).gameObject.SetActive(!visible);
            }
            else
            {
                AM.StartscreenCharacter.transform.GetChild(0).GetChild(1).gameObject.SetActive(visible);
                if (visible) AM.StartscreenCharacter.transform.GetChild(0).GetChild(0).gameObject.SetActive(!visible);
            }
        }

        // Handles received messages from the server.
        private void message_received(object sender, MessageReceivedEventArgs e)
        {
            // This message contains the shop items according to category
            if (e.Tag == Tags.LoadShop)
            {
                using (DarkRiftReader reader = e.GetMessage().GetReader())
                {
                    // C# evaluates arguments left to right, so fields must arrive in this order:
                    // set ID, name, items, current price, total price, names, prices.
                    AddButton(reader.ReadInt32(), reader.ReadString(), reader.ReadString(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadString(), reader.ReadString());

                }
            }
            // This message contains the player inventory data.
            if (e.Tag == Tags.RequestInv)
            {
                using (DarkRiftReader reader = e.GetMessage().GetReader())
                {
                    // The reply holds the whole inventory, so the list is rebuilt from it. An empty
                    // or trailing entry from Split is skipped, and duplicates are ignored so the list
                    // holds each ID once.
                    string[] inv = reader.ReadString().Split(',');

                    inventory.Clear();
                    foreach (string id in inv) // Append objects to the arraylist
                    {
                        if (string.IsNullOrEmpty(id) || inventory.Contains(id)) continue;
                        inventory.Add(id);
                    }
                    // Refresh the category items page.
                    ChangeMenu(LastMenu);
                }
            }

        }

        // Adds a button to the category page containing items shop and item set information.
        public void AddButton(int SetID, string Name, string items, int currentPrice, int TotalPrice, string names, string prices)
        {
            // Sets unknown to the local ShopItems table get no button.
            if (AssetManager.ShopItems.ContainsKey(SetID))
            {
                // Keep track of user inventory
                // Compare item sets with player inventory to enable button interaction
                double count = 0;

                // Check if inventory contains the items
                string[] itemsInSet = items.Split(',');
                // Owned share: with 2 of 4 items owned the fill bar shows 0.5. An empty items
                // string splits to one empty entry, so the denominator is never zero.
                foreach (string s in itemsInSet)
                {
                    if (inventory.Contains(s))
                    {
                        count++;
                    }

                }

                // This buttons represent the items sold in the category page.
                GameObject instance = Instantiate(ShopButton, Vector3.zero, Quaternion.identity);
                ShopAndInvButton script = instance.GetComponent<ShopAndInvButton>();
                // Initialization of script variables.
                script.SetID = SetID;
                script.previewTexture = AssetManager.ShopItems[SetID].ItemPreview;
                if (script.previewTexture == null)
                {
                    script.previewTexture = defaultPreviewImage;
                }
                script.SetName = Name;
                script.price = currentPrice.ToString();
                script.Items = items;
                script.SetIDList(items);
                script.shop = this;
                script.names = names.Split(',');
                script.prices = prices.Split(',');
                instance.transform.SetParent(MenuList.transform, false);
                instance.transform.localScale = Vector3.one;
                instance.GetComponent<Button>().onClick.AddListener(() => ShowPreview(items));
                instance.transform.GetChild(0).GetComponent<Text>().text = Name;
                instance.transform.GetChild(1).GetComponent<RawImage>().texture = AssetManager.ShopItems[SetID].SetIcon;

                instance.transform.GetChild(3).GetChild(0).GetComponent<Image>().fillAmount = (float)count / itemsInSet.Length;

                // The name holds the set ID because ShowPreview parses the selected object's name
                // back to an int.
                instance.name = SetID.ToString();
                instance.GetComponent<ShopAndInvButton>().SeasonalTag.SetActive(AssetManager.ShopItems[SetID].Seasonal);

                // Sale texts. Show prices depending on discount info.
                if (currentPrice < TotalPrice)
                {
                    instance.transform.GetChild(4).GetComponent<Text>().text = TotalPrice.ToString();
                    instance.transform.GetChild(5).gameObject.SetActive(true);
                    instance.transform.GetChild(5).GetChild(0).GetComponent<Text>().text = currentPrice.ToString();
                }
                else // No discount
                {
                    instance.transform.GetChild(4).GetComponent<Text>().text = TotalPrice.ToString();
                }

                // A zero total overrides both branches above with "FREE".
                if (TotalPrice == 0)
                {
                    instance.transform.GetChild(4).GetComponent<Text>().text = "FREE";
                }
                // Preview the contents of the set by default.
                if (MenuList.transform.GetChild(0).gameObject == instance) instance.GetComponent<ShopAndInvButton>().ShowPreview();
                // Restores the scroll position saved before a purchase; 1 is the value used on
                // enable and on menu change.
                MainScrollbar.value = progress;
                // Buttons arrive one per message, so the list is sorted again after each one.
                Sort(SortDropdown);

            }
        }

        // Sends a packet to the server to request the purchase of an item.
        public void RequestPurchase()
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                string SetItems = "";
                foreach (var item in itemsToBuy)
                {
                    // Format is "id:qty," per entry with a trailing comma, e.g. "12:1,15:3,".
                    SetItems = SetItems + item.Key + ":" + item.Value + ",";
                }
                writer.Write(SetItems);
                writer.Write(SetToBuy);
                // LastMenu is sent along with the purchase.
                writer.Write(LastMenu);
                using (Message message = Message.Create(Tags.RequestItemPurchase, writer))
                {
                    AccountsManager.client.SendMessage(message, SendMode.Reliable);
                }
            }
            // After purchase refresh the inventory.
            ConfirmationScreen.SetActive(false);
            // Keeps the scroll position so AddButton can restore it when the refreshed category
            // loads.
            progress = MainScrollbar.value;
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                // Writes the client's bool conversion as the request payload.
                writer.Write((bool)AccountsManager.client);
                using (Message msg = Message.Create(Tags.RequestInv, writer))
                {
                    AccountsManager.client.SendMessage(msg, SendMode.Reliable);
                }
            }
        }

        /// <summary>
        /// Updates the item quantity based on the calling button.
        /// The quantity to be sent to the server gets updated, setting a maximum of 100 items per item.
        /// </summary>
        /// <param name="itemID">Item ID</param>
        /// <param name="amt">ingrement or decrement by</param>
        /// <param name="pricetext">price text per item from the items list on the left.</param>
        /// <param name="price">price  per item</param>
        /// <param name="amtText">amount text representing quantity</param>
        public void UpdateItemQuantity(int itemID, int amt, Text pricetext, int price, Text amtText)
        {
            // Capped at 100 only for increases; a decrease always goes through, so the quantity
            // can fall to 0 and the row is removed below. Throws KeyNotFoundException if the item
            // was already removed from itemsToBuy, for example after CancelTransaction.
            if (itemsToBuy[itemID] < 100 || amt < 0)
            {

                itemsToBuy[itemID] += amt;
                // The row price shows quantity times unit price: 3 units at 50 reads "150"; a
                // free row keeps "FREE".
                if (price > 0) pricetext.text = (itemsToBuy[itemID] * price).ToString();
                if (amt < 0)
                {
                    // The total was written with "N0" group separators (e.g. 1,250), so it is
                    // parsed with AllowThousands; after this update it is written back without
                    // separators (1250 - 50 = "1200"). Parsing assumes a culture whose group
                    // separator matches the one "N0" produced.
                    ConfirmationTotal.text = (int.Parse(ConfirmationTotal.text, System.Globalization.NumberStyles.AllowThousands) - price).ToString();

                }
                else
                {
                    ConfirmationTotal.text = (int.Parse(ConfirmationTotal.text, System.Globalization.NumberStyles.AllowThousands) + price).ToString();
                }

                amtText.text = itemsToBuy[itemID].ToString();
            }
            // Remove items and object from the list when the quantity goes from 0 and below.
            if (itemsToBuy[itemID] <= 0)
            {
                itemsToBuy.Remove(itemID);
                Destroy(pricetext.transform.parent.gameObject);
            }

        }

        // Setter for the current select item IDs.
        public void SetItems(string s)
        {
            foreach (string item in s.Split(','))
            {
                // Add throws if an ID is already queued; callers are expected to clear itemsToBuy
                // first.
                itemsToBuy.Add(int.Parse(item), 1);
            }
        }

        // Setter for the current selected  item set ID
        public void SetSet(int i)
        {
            SetToBuy = i;
        }

        // Saves the current menu to restore after purchasing or deletion of items.
        public void SetMenu(int i)
        {
            LastMenu = i;
            progress = 1;
        }

        // Displays the checkout screen.
        public void ConfirmPurchase(string items)
        {
            foreach (string item in items.Split(','))
            {
                // Like SetItems, this throws on IDs already in itemsToBuy.
                itemsToBuy.Add(int.Parse(item), 1);
            }
            ConfirmationScreen.SetActive(true);
        }

        // Clears the checkout list for the next purchase.
        public void CancelTransaction()
        {
            itemsToBuy.Clear();
            ConfirmationScreen.SetActive(false);
        }

        // Stores the set ID of the clicked shop button.
        public void ShowPreview(string ID)
        {
            // The argument is unused; the set ID comes from the name of the currently selected UI
            // object, which AddButton set to the set ID.
            SetToBuy = int.Parse(EventSystem.current.currentSelectedGameObject.name);
        }

        // Destroys categories and requests category items to be loaded from the server.
        public void ChangeMenu(int list)
        {
            // Destroy happens at the end of the frame, so old buttons still exist while the
            // request goes out.
            foreach (Transform child in MenuList.transform)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(list);
                using (Message message = Message.Create(Tags.LoadShop, writer))
                {
                    AccountsManager.client.SendMessage(message, SendMode.Reliable);
                    Debug.Log("Requesting Shop Items for category " + list);
                    // Set inside the send block, so the menu reloaded after an inventory reply is
                    // the last one requested.
                    LastMenu = list;
                }
            }
        }

        // Sorting method triggered by dropdown.
        public void Sort(Dropdown d)
        {

            switch (d.value)
            {
                case 1:
                    SortByNameAscending(MenuList.transform);
                    break;
                case 2:
                    SortByNameDescending(MenuList.transform);
                    break;
                case 3:
                    SortByPriceAscending(MenuList.transform);
                    break;
                case 4:
                    SortByPriceDescending(MenuList.transform);
                    break;
                default:
                    break;
            }


        }

        // Sort items based on price ascending.
        public void SortByPriceAscending(Transform menuTransform)
        {
            ShopAndInvButton[] buttons = menuTransform.GetComponentsInChildren<ShopAndInvButton>();

            // Prices are parsed from each button's price string; a non-numeric price throws during
            // the sort.
            System.Array.Sort(buttons, (x, y) => int.Parse(x.price).CompareTo(int.Parse(y.price)));

            int i = 0;
            foreach (ShopAndInvButton item in buttons)
            {
                // Sibling index follows the sorted order, and that sets the on-screen order under
                // MenuList.
                item.transform.SetSiblingIndex(i);
                i++;
            }
        }

        // Sort items based on price descending.
        public void SortByPriceDescending(Transform t)
        {
            ShopAndInvButton[] buttons = t.GetComponentsInChildren<ShopAndInvButton>();

            System.Array.Sort(buttons, (x, y) => int.Parse(y.price).CompareTo(int.Parse(x.price)));

            int i = 0;
            foreach (ShopAndInvButton item in buttons)
            {
                item.transform.SetSiblingIndex(i);
                i++;
            }
        }
    }
}
