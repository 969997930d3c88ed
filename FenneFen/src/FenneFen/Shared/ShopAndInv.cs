/*
 * ShopAndInvButton drives one shop or inventory tile. Hover calls show and hide a tooltip popup,
 * ShowPreview dresses the start-screen character in the set's items and asks the Shop to build
 * per-item buttons, and buy actions open the Shop's confirmation screen. SetIDList must run before
 * ShowPreview on any set whose Items lacks "LOT", and names and prices are read in step with the
 * parsed ids. ItemResources is a serializable record of an item's icon, name and numeric type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenneFen.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace FenneFen.Shared
{
    public class ShopAndInvButton: MonoBehaviour
    {
        public int SetID;
        public string SetName;
        public string Items;
        public string[] names;
        public string[] prices;
        /// <summary>
        /// Filled only by SetIDList; ShowPreview indexes names and prices with the same index, so
        /// those arrays need at least as many entries.
        /// </summary>
        private string[] itemIDs;
        public string price;
        public Shop shop;
        public GameObject MouseOverObject;
        public TMPro.TextMeshProUGUI MouseOverName;
        public Text MouseOverPrice;
        public RawImage MouseOverImage;
        public Texture previewTexture;
        /// <summary>
        /// Flips on every ShowPreview call, so previews alternate between a scheduled rerun and
        /// wiring the buy button.
        /// </summary>
        private bool looped;
        public bool IsInv;
        
        public GameObject SeasonalTag;

        #region Unity Methods

        private void OnDestroy()
        {
            
        }
        
        private void Start()
        {
            // In inventory mode the popup starts hidden under this tile and stays there until
            // ShowPopUp moves it.
            if (MouseOverObject != null && IsInv)
            {
                MouseOverObject.SetActive(false);
                MouseOverObject.transform.SetParent(transform);
                MouseOverObject.transform.SetAsLastSibling();
            }
        }
        #endregion

        public void ShowConfirmation()
        {
            shop.ShowConfirmationScreen(Items, SetID, names ,prices);
        }
        
        public void ShowPopUp() {
            if (MouseOverObject != null && SetName != "UI3") {
                if (MouseOverName != null)  MouseOverName.text = SetName;
                // Copies the texture from the RawImage on this tile's first child, so that child
                // must carry one.
                if (MouseOverImage != null) MouseOverImage.texture = transform.GetChild(0).GetComponent<RawImage>().texture;
                if (MouseOverPrice != null) {
                    MouseOverPrice.text = price;
                    // Compared as text, so only the exact string "0" becomes "FREE".
                    if (price == "0")
                    {
                        MouseOverPrice.text = "FREE";
                    }
                }
                MouseOverObject.SetActive(true);
                if (IsInv)
                {
                    // Moved under the object tagged "UI" and made its last sibling so it draws
                    // over other tiles; HidePopUp moves it back under this tile.
                    MouseOverObject.transform.SetParent(GameObject.FindGameObjectWithTag("UI").transform);
                    MouseOverObject.transform.SetAsLastSibling();
                }
            }
        }
        
        public void HidePopUp() {
            if (MouseOverObject != null) {
                MouseOverObject.SetActive(false);
                if (IsInv)
                {
                    MouseOverObject.transform.SetParent(transform);
                    MouseOverObject.transform.SetAsLastSibling();
                } 
            }
        }
        public void ShowPreview()
        {
            // Stays "0" when Items contains "LOT", so the buy button then sends "0" instead of the
            // item list.
            string itemsToBuy = "0";
            shop.ClearItemButtons();
            shop.PreviewText.text = SetName;
            shop.PreviewPrice.text = price;
            shop.PreviewImage.texture = previewTexture;
            if (price == "0")
            {
                shop.PreviewPrice.text = "FREE";
            }
            // A full fill (exactly 1) on the image at child 3, then child 0, hides the buy button;
            // any other amount shows it.
            if (transform.GetChild(3).GetChild(0).GetComponent<Image>().fillAmount == 1) shop.BuyNowButton.gameObject.SetActive(false);
            else shop.BuyNowButton.gameObject.SetActive(true);
            var SC = AccountsManager.Instance.StartscreenCharacter.GetComponent<CharacterManager>();
            SC.UnEquipItem(289, false);
            SC.UnEquipItem(334, false);
            if (!Items.Contains("LOT"))
            {
                itemsToBuy = Items;
                // int.Parse throws on any entry that is not a number. Each id is tested against
                // weapons, then actions and mounts, then companions, then misc items, and anything
                // else is treated as worn gear.
                for (int i = 0; i < itemIDs.Length; i++)
                {
                    string itemIdText = itemIDs[i];

                    int itemId = int.Parse(itemIdText);
                    if (AssetManager.WeaponItems.ContainsKey(itemId))
                    {
                        // Each branch first destroys everything under MountsAndActions, so only
                        // the current item's preview remains.
                        foreach (Transform child in SC.MountsAndActions.transform)
                        {
                            Destroy(child.gameObject);
                        }
                        SC.gameObject.transform.GetChild(0).GetChild(6).GetComponent<Weapons>().EquipWeapon(itemId, 0f);
                        SC.gameObject.transform.GetChild(0).GetChild(6).gameObject.SetActive(true);
                        shop.togglecharacter(false);
                        SC.gameObject.transform.GetChild(1).gameObject.SetActive(false);

                    }
                    else if (AssetManager.ActionAndMountItems.ContainsKey(itemId))
                    {
                        foreach (Transform child in SC.MountsAndActions.transform)
                        {
                            Destroy(child.gameObject);
                        }
						SC.gameObject.transform.GetChild(0).GetChild(6).gameObject.SetActive(false);
                        SC.EquipItem(itemId, true, true);
                        // An action item that has an ActionFile hides the character; one without
                        // it keeps the character visible.
                        if (AssetManager.ActionAndMountItems[itemId].ActionFile != null) shop.togglecharacter(false);
                        else shop.togglecharacter(true);
                        SC.gameObject.transform.GetChild(1).gameObject.SetActive(false);
                    }
                    else if (AssetManager.CompanionItems.ContainsKey(itemId))
                    {
                        foreach (Transform child in SC.MountsAndActions.transform)
                        {
                            Destroy(child.gameObject);
                        }
                        SC.gameObject.transform.GetChild(0).GetChild(6).gameObject.SetActive(false);
                        SC.EquipItem(itemId, true, true);
                        shop.togglecharacter(false);
                        SC.gameObject.transform.GetChild(1).gameObject.SetActive(true);
                    }
                    else if(AssetManager.MiscItems.ContainsKey(itemId))
                    {
                        foreach (Transform child in SC.MountsAndActions.transform)
                        {
                            Destroy(child.gameObject);
                        }
                        SC.gameObject.transform.GetChild(0).GetChild(6).gameObject.SetActive(false);
                        // Misc items are previewed through their PreviewID, not their own id.
                        SC.EquipItem(AssetManager.MiscItems[itemId].PreviewID, true, true);
                        shop.togglecharacter(false);
                        SC.gameObject.transform.GetChild(1).gameObject.SetActive(true);
                    }
                    else
                    {
                        foreach (Transform child in SC.MountsAndActions.transform)
                        {
                            Destroy(child.gameObject);
                        }
                        SC.EquipItem(itemId, true, true);
                        shop.togglecharacter(true);
                        SC.gameObject.transform.GetChild(0).GetChild(6).gameObject.SetActive(false);
                        SC.gameObject.transform.GetChild(1).gameObject.SetActive(false);
                        // Only the worn-gear branch rescales every root bone to 100 on each axis.
                        foreach (GameObject bone in SC.rootBones)
                        {
                            bone.transform.localScale = new Vector3(100, 100, 100);
                        }
                    }
					var itemName = names[i];
					var itemPrice = prices[i];
                    Debug.Log(itemIdText + " " + itemName);
                    // One coroutine per item runs on this component, so destroying or disabling
                    // this tile stops the button generation.
                    StartCoroutine(shop.GenerateItemButtons(itemId, itemName, itemPrice, SetID, itemIDs[i]));
                }
            }
            
            // Example: the first click finds looped false, sets it true and schedules reload; 0.2
            // s later ShowPreview reruns the whole preview, finds looped true, resets it and
            // rebinds the buy button. RemoveAllListeners ensures only that latest handler stays.
            if (looped)
            {
                looped = false;
                shop.BuyNowButton.onClick.RemoveAllListeners();
                // The lambda captures itemsToBuy and the current names and prices arrays as they
                // are at binding time.
                shop.BuyNowButton.onClick.AddListener(() => { shop.ShowConfirmationScreen(itemsToBuy, SetID, names, prices); });
            }
            else
            {
                looped = true;
                StartCoroutine(reload());
            }
        }

        private IEnumerator reload()
        {
            // WaitForSeconds counts scaled time, so a time scale of 0 holds the rerun back.
            yield return new WaitForSeconds(0.2f);
            ShowPreview();
        }
        
        public void SetIDList(string IDs)
        {
            // "12,34" gives {"12","34"}; empty entries are kept, so "5,,7" yields three ids and
            // the empty one fails int.Parse in ShowPreview.
            itemIDs = IDs.Split(',');
        }
    }
    
    
    /// <summary>
    /// Serializable lets Unity show and save instances as fields on other components.
    /// </summary>
    [System.Serializable]
    public class ItemResources
    {
        public Texture2D ItemIcon;
        
        public string ItemName;
        
        [Tooltip("Armor = 1, Boots = 2, Gloves = 3, Helmet = 4, Weapon = 5, Companions = 6, Mounts/Holoprojectors = 7")]
        public int ItemType;
    }
}
