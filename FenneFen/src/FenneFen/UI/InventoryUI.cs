/*
 * Builds the inventory screen's item buttons for one equipment category at a time. LoadInv asks
 * the server for items of one type, picks the set of menus that type is shown in, and clears them.
 * GenerateInvButton then adds a button to each of those menus, tagged with an item ID and a
 * numeric type. It finds the icon and type by looking the ID up in the AssetManager dictionaries,
 * and falls back to the current companion's attachments. The dropdown last passed to Sort is kept,
 * so buttons added while the inventory is open are re-sorted the same way. ClearInvMenues resets
 * that dropdown to unsorted once the inventory is hidden.
 */
using System;
using FenneFen.Core;
using FenneFen.Shared;
using FenneFen.Utilities;
using DarkRift;
using DarkRift.Client;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.UI
{
    public class InventoryUI : InventoryRepository
    {
        public GameObject inventoryButtonPrefab, inventoryPopUpPrefab;

        public GameObject[] weaponMenus,
        armorMenus,
        bootsMenus,
        glovesMenus,
        helmetMenus,
        mountsMenus,
        companionMenus,
        actionMenus,
        attachmentMenus;

        public RawImage[] currentlyEquippedIcons;

        public Button inventoryButton,
        closeInventoryButton;

        public GameObject inventory;

        /// <summary>
        /// The menus of the category last chosen in LoadInv; null until the first call, and every
        /// new button is added to each menu in it.
        /// </summary>
        GameObject[] inventoryMenus;

        /// <summary>
        /// Filled lazily by LoadInv from the object tagged "Player".
        /// </summary>
        LocalPlayer character;

        /// <summary>
        /// Null until Sort is first called; it then stays set so later calls re-apply the chosen
        /// order.
        /// </summary>
        Dropdown sort;
        [SerializeField] private GameObject network;

        private CharacterManager characterManager;

        /// <summary>
        /// Reads the start-screen character's manager once, so SetupInventoryPreview can dress it
        /// from the account's saved appearance.
        /// </summary>
        private void Start()
        {
            characterManager = AccountsManager.Instance.StartscreenCharacter.GetComponent<CharacterManager>();
        }

        public void SetupInventoryPreview()
        {
            UIManager.Instance.PreviewPlayer(characterManager);
        }

        // This function is just to link the buttons to it
        public void LoadInv(string type)
        {
            // Looks up the player only when no live reference is held yet.
            character = SharedFunctionsRepository.PullPlayerCharacter(character);
            // The request is sent before the menus are switched and cleared.
            RequestInventoryByType(type);
            if (type == "Weapon")
            {
                inventoryMenus = weaponMenus;
            }

            else if (type == "Armor")
            {
                inventoryMenus = armorMenus;
            }

            else if (type == "Gloves")
            {
                inventoryMenus = glovesMenus;
            }

            else if (type == "Boots")
            {
                inventoryMenus = bootsMenus;
            }

            else if (type == "Helmet")
            {
                inventoryMenus = helmetMenus;
            }

            else if (type == "Companion")
            {
                inventoryMenus = companionMenus;
            }

            else if (type == "Mount")
            {
                inventoryMenus = mountsMenus;
            }

            else if (type == "Action" || type == "Emote" || type == "Mind Trick" || type == "Holoprojector")
            {
                // Four different type strings share one set of menus.
                inventoryMenus = actionMenus;
            }

            else if (type == "Attachment")
            {
                inventoryMenus = attachmentMenus;
            }

            // An unrecognised type string keeps the previous category's menus, and those are what
            // get cleared.
            ClearInvMenues();

            // When the first attachment's ID is 0, a button is made for it using its prefab's
            // name. If 0 is not a key in any item dictionary, GenerateInvButton matches it in the
            // attachment loop and swaps in that attachment's DroidID.
            if (type == "Attachment")
            {
                // Assumes the player has at least one companion child with a CompanionFollow
                // component.
                CompanionFollow companion = character.Companions.transform.GetChild(0).GetComponent<CompanionFollow>();
                if (companion.Attachments[0].AttachmentID == 0)
                {
                    GenerateInvButton(0, companion.Attachments[0].prefab.name);
                }
            }
        }

        public void ClearInvMenues()
        {
            //This function removes all the buttons from the inventory menues
            if (inventoryMenus == null) return;
            foreach (GameObject menu in inventoryMenus)
            {
                // Destroy is deferred to the end of the frame, so childCount stays the same while
                // this loop walks the indices.
                for (int i = 0; i < menu.transform.childCount; i++)
                {
                    Destroy(menu.transform.GetChild(i).gameObject);
                }
            }
            // Once the inventory is hidden, the dropdown goes back to option 0, which Sort treats
            // as "leave the order unchanged".
            if (!inventory.activeSelf && sort != null)
            {
                sort.value = 0;
            }
        }

        /// <summary>
        /// Type codes: 1 armor, 2 gloves, 3 boots, 4 any other armor type, 5 weapon, 6 companion
        /// (also used for attachments), 7 action with an action file, 8 action or mount without
        /// one. Any exception inside the try, such as a missing companion, is logged and swallowed.
        /// Buttons already created stay in place.
        /// </summary>
        public void GenerateInvButton(int ID, string name)
        {
            // Determine the item type

            // Item type, 0 if the item is invalid
            ushort itemType;

            Texture texture;

            bool isAttachment = false;

            try
            {
                if (AssetManager.ArmorItems.ContainsKey(ID))
                {
                    AssetManager.ArmorDictionary stats = AssetManager.ArmorItems[ID];
                    texture = stats.ItemIcon;
                    if (stats.ArmorType == AssetManager.ArmorDictionary.armorType.Armor)
                    {
                        itemType = 1;
                    }
                    else if (stats.ArmorType == AssetManager.ArmorDictionary.armorType.Gloves)
                    {
                        itemType = 2;
                    }
                    else if (stats.ArmorType == AssetManager.ArmorDictionary.armorType.Boots)
                    {
                        itemType = 3;
                    }
                    else
                    {
                        itemType = 4;
                    }
                }
                else if (AssetManager.WeaponItems.ContainsKey(ID))
                {
                    texture = AssetManager.WeaponItems[ID].ItemIcon;
                    itemType = 5;
                }
                else if (AssetManager.CompanionItems.ContainsKey(ID))
                {
                    texture = AssetManager.CompanionItems[ID].ItemIcon;
                    itemType = 6;
                    // Side effect: listing a companion item writes its ID into the first
                    // companion's DroidID.
                    if (character.Companions.transform.childCount > 0) character.Companions.transform.GetChild(0).GetComponent<CompanionFollow>().DroidID = ID;
                }
                else if (AssetManager.ActionAndMountItems.ContainsKey(ID))
                {
                    AssetManager.ActionAndMountPacket stats = AssetManager.ActionAndMountItems[ID];
                    texture = stats.ItemIcon;
                    // A null ActionFile marks the entry as a mount or other non-action item (8);
                    // otherwise it is an action (7).
                    if (stats.ActionFile == null)
                    {
                        itemType = 8;
                    }
                    else
                    {
                        itemType = 7;
                    }
                }
                else
                {
                    itemType = 0;
                    // A placeholder texture, replaced only if an attachment matches.
                    texture = new Texture2D(1, 1);

                    foreach (CompanionFollow.attachments attachment in character.Companions.transform.GetChild(0).GetComponent<CompanionFollow>().Attachments)
                    {
                        if (attachment.AttachmentID == ID)
                        {
                            ID = attachment.DroidID; // Change the attachment ID
                            itemType = 6; // Change its type to Companion
                            texture = attachment.AttachmentIcon;
                            isAttachment = true;
                            break;
                        }
                    }
                    if (itemType == 0)
                    {
                        // An ID found nowhere produces no button; this return also skips the
                        // re-sort at the end.
                        return;
                    }
                }

                //Instantiates the item box for each inventory menu
                foreach (GameObject menu in inventoryMenus)
                {
                    GameObject newitem = Instantiate(inventoryButtonPrefab, menu.transform);
                    newitem.transform.localScale = new Vector3(1f, 1f, 1f);
                    EquipGear buttonValues = newitem.GetComponent<EquipGear>();
                    // ItemID is a ushort, so only the low 16 bits of ID are kept here.
                    buttonValues.ItemID = (ushort)ID;
                    buttonValues.ItemType = itemType;
                    newitem.transform.GetChild(0).GetComponent<RawImage>().texture = texture;
                    newitem.GetComponent<ShopAndInvButton>().SetName = name;

                    if (isAttachment)
                    {
                        // Clicking an attachment button hides the object two levels above the
                        // button, which closes the menu it sits in.
                        newitem.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            newitem.transform.parent.parent.gameObject.SetActive(false);
                        });
                    }
                }
            }
            catch
            {
                Debug.Log("Key Not Found for item " + ID.ToString());
            }

            // Re-applies the chosen order so a new button lands in its sorted place rather than at
            // the end.
            if (inventory.activeSelf && sort != null) Sort(sort);
        }

        /// <summary>
        /// Dropdown value 1 sorts by name A to Z and 2 sorts Z to A in every current menu; any
        /// other value leaves the order alone. The dropdown is stored even then, so
        /// GenerateInvButton can call this again later.
        /// </summary>
        public void Sort(Dropdown dropdown)
        {
            sort = dropdown;

            if (dropdown.value == 1)
            {
                // The UI is in ascending order

                foreach (GameObject menu in inventoryMenus)
                {
                    SortByNameAscending(menu.transform);
                }
            }

            if (dropdown.value == 2)
            {
                //The UI is in descending order

                foreach (GameObject menu in inventoryMenus)
                {
                    SortByNameDescending(menu.transform);
                }
            }
        }
    }
}
