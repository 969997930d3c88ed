/*
 * Controls how one character model looks and what it wears: species, skin, hair, facial hair, eye
 * color, overlays, the nametag and the chat bubble, and it equips armor, companions, mounts and
 * emotes by item id. The appearance setters take short strings of the form "index[value]", such as
 * "3[1]", and store the resulting strings in public fields. SetSpecies has to run first, because
 * it fills the Species field and the Head object that the hair, eye and overlay setters read.
 * EquipItem and UnEquipItem look the id up in the AssetManager dictionaries, switch body parts and
 * bone scales to match, and record the slot on a NetworkPlayer child or in AccountsManager. Each
 * frame, Update moves the nametag to sit above the visible model.
 */
using System;
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.UI;
using static FenneFen.Shared.AssetManager;
using Random = UnityEngine.Random;

namespace FenneFen.Core
{
    /// <summary>
    /// Sits on the character's root object. Child 0 of this object is expected to hold the male
    /// gear at child 0 and the female gear at child 1, and each of those has the Animator that the
    /// "Emote" calls use.
    /// </summary>
    public class CharacterManager : MonoBehaviour
    {
        /// <summary>
        /// SetHair gives MaleHair and FemaleHair the same mesh. For Twilek and Trandoshan, their
        /// material comes from the skin index in SetSpecies and not from a hair color.
        /// </summary>
        public GameObject MaleHair;
        public GameObject FemaleHair;
        /// <summary>
        /// Shown only while FacialHairColor holds a real choice and not the "null" marker.
        /// </summary>
        public GameObject FacialHair;
        public Color[] EyeColors;
        public NameTagWithShadow Nametag;
        public TextMesh Squadtag;
        public Material EyeBase;
        /// <summary>
        /// Bone sets that clothing length works through. A scale of 1 leaves them as they are, and
        /// a scale of 0.01 shrinks whatever geometry is bound to them almost to a point.
        /// </summary>
        public GameObject[] LongPantsBones;
        public GameObject[] ShortPantsBones;
        public GameObject[] LongSleevesBones;
        public GameObject[] ShortSleevesBones;
        /// <summary>
        /// Height of the nametag above the tracked bone, multiplied by the root's x scale in
        /// Update.
        /// </summary>
        public float NametagOffset = 3;
        public GameObject[] HairParents;
        /// <summary>
        /// Stored as "index[color]", rebuilt by SetHair from its input. FacialHairColor uses the
        /// same form, or the string "null" when there is no beard.
        /// </summary>
        public string HairColor;
        public string FacialHairColor;
        /// <summary>
        /// Holds the whole string passed to SetSpecies, such as "3[1]", not only the skin part.
        /// </summary>
        public string SkinColor;
        public Color EyeColor;
        /// <summary>
        /// Last index passed to SetOverlay. It is stored even when no overlay was applied.
        /// </summary>
        public int overlay;
        public AssetManager.SpeciesDictionary Species;
        /// <summary>
        /// Head object of the active gender, chosen by SetSpecies. SetEyeColor and the non-Twilek
        /// branch of SetOverlay write their materials onto it.
        /// </summary>
        GameObject Head;
        public UnityEngine.UI.InputField Name;
        int skinindex;

        /// <summary>
        /// Gear children are indexed by the armor type's hash code in the equip methods. Update
        /// reads child 17 of the female gear and child 18 of the male gear. SetSpecies fills both
        /// from the child-0 paths if they are unassigned.
        /// </summary>
        public Transform MaleGear;
        public Transform FemaleGear;
        /// <summary>
        /// Object carrying the Weapons component. Mounts and actions get it as both their
        /// right-hand and their left-hand weapon holder.
        /// </summary>
        public GameObject WeaponScript;
        /// <summary>
        /// Containers for the current companion and the current mount or action. Equipping into
        /// either one first destroys everything already in it.
        /// </summary>
        public GameObject Companions;
        public GameObject MountsAndActions;
        public GameObject ChatBubble;

        /// <summary>
        /// These eight arrays are read in parallel. The Armor branches loop to Torso.Length and
        /// index every array with the same i, so each one needs at least that many entries.
        /// </summary>
        public GameObject[] Torso;
        public GameObject[] Biceps;
        public GameObject[] Collar;
        public GameObject[] Pelvis;
        public GameObject[] Thighs;
        public GameObject[] Neck;
        public GameObject[] Forearms;
        public GameObject[] Hands;
        public GameObject[] Shins;
        public GameObject[] Feet;

        /// <summary>
        /// Index 0 belongs to the male body and index 1 to the female body, as SetSpecies uses
        /// them.
        /// </summary>
        public GameObject[] Heads;
        public GameObject[] TopNecks;
        /// <summary>
        /// Entry i of each array gets BodyMesh[i] of the chosen species.
        /// </summary>
        public GameObject[] MaleBody;
        public GameObject[] FemaleBody;
        public GameObject [] rootBones;

        void Update()
        {
            // Only objects whose name contains "player", in any case, move their nametag.
            if (transform.name.ToLower().Contains("player"))
            {
                try
                {
                    // && binds tighter than ||, so this reads as (female gear set and its child 17
                    // scaled to zero) or (male gear set and its child 18 scaled to zero). In that
                    // case the tag follows a bone inside the first mount or action instead of the
                    // body.
                    if (FemaleGear != null && FemaleGear.GetChild(17).localScale == Vector3.zero || MaleGear != null && MaleGear.GetChild(18).localScale == Vector3.zero)
                    {
                        // Worked example: with NametagOffset 3 and a root x scale of 1.5, the tag
                        // sits 4.5 units above the bone. This needs MountsAndActions to have a
                        // child with that nesting.
                        Nametag.transform.position = MountsAndActions.transform.GetChild(0).GetChild(1).GetChild(0).transform.position + new Vector3(0, NametagOffset * transform.localScale.x, 0);
                    }
                    else if (FemaleGear != null && FemaleGear.gameObject.activeSelf)
                    {
                        // The female head bone is used while the female gear is active. Otherwise
                        // the male gear's child 18 is used.
                        Nametag.transform.position = FemaleGear.GetChild(17).GetChild(0).transform.position + new Vector3(0, NametagOffset * transform.localScale.x, 0);
                    }
                    else if (MaleGear != null)
                    {
                        Nametag.transform.position = MaleGear.GetChild(18).GetChild(0).transform.position + new Vector3(0, NametagOffset * transform.localScale.x, 0);
                    }
                }
                catch (NullReferenceException e)
                {
                    Debug.LogError("Null reference exception in funny update of character manager." + e);
                }
            }
        }

        public void ShowChatBubble(string text)
        {
            // Turning the bubble off and on again re-runs the enable handlers of its components,
            // even when it was already showing.
            ChatBubble.SetActive(false);
            ChatBubble.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = text;
            ChatBubble.SetActive(true);
            // Both the panel and its text are rebuilt right away, so their sizes fit the new text
            // in this frame rather than at the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(ChatBubble.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(ChatBubble.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>());
        }

        /// <summary>
        /// Ids are checked against the armor, companion and action/mount dictionaries in that
        /// order, and an id found in none of them does nothing. "local" drives the UI refresh.
        /// "preview" skips saving to AccountsManager and the UI refresh, and it resizes mounts.
        /// </summary>
        public void EquipItem(int item, bool local, bool preview = false)
        {

            if (ArmorItems.ContainsKey(item))
            {
                var itemToEquip = ArmorItems[item];
                // The armor type's hash code is used as the child index, so the gear children must
                // be ordered to match. Both bodies are dressed whichever one is active.
                SkinnedMeshRenderer maleArmorRenderer = MaleGear.GetChild(itemToEquip.ArmorType.GetHashCode()).GetComponent<SkinnedMeshRenderer>();
                SkinnedMeshRenderer femaleArmorRenderer = FemaleGear.GetChild(itemToEquip.ArmorType.GetHashCode()).GetComponent<SkinnedMeshRenderer>();


                maleArmorRenderer.enabled = true;
                femaleArmorRenderer.enabled = true;
                maleArmorRenderer.sharedMesh = itemToEquip.MaleArmorPiece;
                maleArmorRenderer.material = itemToEquip.ArmorMaterial;
                femaleArmorRenderer.sharedMesh = itemToEquip.FemaleArmorPiece;

                // When an item has no female-specific material, the female renderer falls back to
                // the shared ArmorMaterial.
                if (itemToEquip.FemaleArmorMaterial != null)
                {
                    femaleArmorRenderer.material = itemToEquip.FemaleArmorMaterial;
                }
                else
                {
                    femaleArmorRenderer.material = itemToEquip.ArmorMaterial;
                }

                if (itemToEquip.ArmorType == ArmorDictionary.armorType.Helmet)
                {
                    FemaleHair.SetActive(itemToEquip.Hair);
                    MaleHair.SetActive((itemToEquip.Hair));
                    // A beard shows only if the helmet allows it and one was chosen ("null" is the
                    // marker SetFacialHair writes for none).
                    FacialHair.SetActive(itemToEquip.FacialHair && FacialHairColor != "null");

                    foreach (GameObject head in Heads)
                    {
                        head.SetActive(itemToEquip.Head);
                    }

                    foreach (GameObject topNeck in TopNecks)
                    {
                        topNeck.SetActive(itemToEquip.TopNeck);
                    }
                    // A NetworkPlayer on child 0 marks a networked copy, which gets the slot.
                    // Otherwise the slot goes to the account, except in preview.
                    if (transform.GetChild(0).GetComponent<NetworkPlayer>())
                    {
                        transform.GetChild(0).GetComponent<NetworkPlayer>().PlayerHelmet = item;
                    }
                    else if (!preview)
                    {
                        AccountsManager.PlayerHelmet = item;
                    }
                }

                if (itemToEquip.ArmorType == ArmorDictionary.armorType.Gloves)
                {
                    for (int i = 0; i < Hands.Length; i++)
                    {
                        Hands[i].SetActive(itemToEquip.Hands);
                    }

                    // Long keeps both sleeve sets at scale 1. Medium shrinks only the long set to
                    // 0.01. Short, or any other value, shrinks both sets.
                    if (itemToEquip.clothingLength == ArmorDictionary.ClothingLength.Long)
                    {
                        foreach (GameObject longsleevesBone in LongSleevesBones)
                        {
                            longsleevesBone.transform.localScale = Vector3.one;
                        }

                        foreach (GameObject shortSleevesBone in ShortSleevesBones)
                        {
                            shortSleevesBone.transform.localScale = Vector3.one;
                        }
                    }
                    else if (itemToEquip.clothingLength == ArmorDictionary.ClothingLength.Medium)
                    {
                        foreach (GameObject longsleevesBone in LongSleevesBones)
                        {
                            longsleevesBone.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                        }

                        foreach (GameObject shortSleevesBone in ShortSleevesBones)
                        {
                            shortSleevesBone.transform.localScale = Vector3.one;
                        }
                    }
                    else
                    {
                        foreach (GameObject longsleevesBone in LongSleevesBones)
                        {
                            longsleevesBone.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                        }

                        foreach (GameObject shortSleevesBone in ShortSleevesBones)
                        {
                            shortSleevesBone.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                        }
                    }
                    
                    if (transform.GetChild(0).GetComponent<NetworkPlayer>())
                    {
                        transform.GetChild(0).GetComponent<NetworkPlayer>().PlayerGloves = item;
                    }
                    else if (!preview)
                    {
                        AccountsManager.PlayerGloves = item;
                    }
                }

                if (itemToEquip.ArmorType == ArmorDictionary.armorType.Boots)
                {
                    for (int i = 0; i < Feet.Length; i++)
                    {
                        Feet[i].SetActive(itemToEquip.Feet);
                    }

                    // Same rule as the gloves, applied to the pants bones: Long keeps both sets,
                    // Medium shrinks the long set, and any other value shrinks both.
                    if (itemToEquip.clothingLength == ArmorDictionary.ClothingLength.Long)
                    {
                        foreach (GameObject longPantsBone in LongPantsBones)
                        {
                            longPantsBone.transform.localScale = Vector3.one;
                        }

                        foreach (GameObject shortPantsBone in ShortPantsBones)
                        {
                            shortPantsBone.transform.localScale = Vector3.one;
                        }
                    }
                    else if (itemToEquip.clothingLength == ArmorDictionary.ClothingLength.Medium)
                    {
                        foreach (GameObject longPantsBone in LongPantsBones)
                        {
                            longPantsBone.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                        }

                        foreach (GameObject shortPantsBone in ShortPantsBones)
                        {
                            shortPantsBone.transform.localScale = Vector3.one;
                        }
                    }
                    else
                    {
                        foreach (GameObject longPantsBone in LongPantsBones)
                        {
                            longPantsBone.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                        }

                        foreach (GameObject shortPantsBone in ShortPantsBones)
                        {
                            shortPantsBone.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                        }
                    }

                    if (transform.GetChild(0).GetComponent<NetworkPlayer>())
                    {
                        transform.GetChild(0).GetComponent<NetworkPlayer>().PlayerBoots = item;
                    }
                    else if (!preview)
                    {
                        AccountsManager.PlayerBoots = item;
                    }
                }

                if (itemToEquip.ArmorType == ArmorDictionary.armorType.Armor)
                {
                    // Each flag on the item decides whether that body part shows under the armor.
                    for (int i = 0; i < Torso.Length; i++)
                    {
                        Torso[i].SetActive(itemToEquip.Torso);
                        Pelvis[i].SetActive(itemToEquip.Pelvis);
                        Biceps[i].SetActive(itemToEquip.Biceps);
                        Thighs[i].SetActive(itemToEquip.Thighs);
                        Collar[i].SetActive(itemToEquip.Collar);
                        Neck[i].SetActive(itemToEquip.Neck);
                        Forearms[i].SetActive(itemToEquip.Forearms);
                        Shins[i].SetActive(itemToEquip.Shins);
                    }

                    if (transform.GetChild(0).GetComponent<NetworkPlayer>())
                    {
                        transform.GetChild(0).GetComponent<NetworkPlayer>().PlayerArmor = item;
                    }
                    else if (!preview)
                    {
                        AccountsManager.PlayerArmor = item;
                    }
                }

                // Only a real local equip updates the equipped-item UI and redraws the
                // start-screen character.
                if (local && !preview)
                {
                    StartCoroutine(UIManager.Instance.SetCurrentEquipped(item, true));
                    UIManager.Instance.PreviewPlayer(AccountsManager.Instance.StartscreenCharacter.GetComponent<CharacterManager>());
                }

                // Preview copies reset "Emote" to 0 on both animators, so a running emote stops
                // after an equip.
                if (transform.name.Contains("Preview"))
                {
                    transform.GetChild(0).GetChild(0).GetComponent<Animator>().SetInteger("Emote", 0);
                    transform.GetChild(0).GetChild(1).GetComponent<Animator>().SetInteger("Emote", 0);
                }
            }
            else if (CompanionItems.ContainsKey(item))
            {
                CompanionPacket itemToEquip = CompanionItems[item];

                // Destroy takes effect only at the end of the frame, so childCount stays the same
                // during the loop and every child gets visited.
                for (int i = 0; i < Companions.transform.childCount; i++)
                {
                    Destroy(Companions.transform.GetChild(i).gameObject);
                }

                // The scale is captured before parenting because assigning transform.parent keeps
                // the world transform. Writing the captured value back gives the prefab's own
                // scale relative to the container.
                GameObject spawnedCompanion = Instantiate(itemToEquip.CompanionFile, Vector3.zero, Quaternion.identity);
                Vector3 companionScale = spawnedCompanion.transform.localScale; 
                
                spawnedCompanion.transform.parent = Companions.transform;
                spawnedCompanion.transform.localScale = companionScale;
                spawnedCompanion.transform.localPosition = Vector3.zero;
                spawnedCompanion.transform.localRotation = Quaternion.identity;
                
                // Only an object named with "Local" fills and shows the pet tile with the prefab's
                // name and icon.
                if (transform.name.Contains("Local"))
                {
                    GameObject activeTile = UIManager.Instance.PetActiveUI;
                    
                    activeTile.transform.GetChild(3).GetComponent<Text>().text = itemToEquip.CompanionFile.name;
                    activeTile.transform.GetChild(4).GetComponent<RawImage>().texture = itemToEquip.ItemIcon;
                    activeTile.SetActive(true);
                }
                
                if (transform.name.Contains("Preview"))
                {
                    transform.GetChild(0).GetChild(0).GetComponent<Animator>().SetInteger("Emote", 0);
                    transform.GetChild(0).GetChild(1).GetComponent<Animator>().SetInteger("Emote", 0);
                }
            }
            else if (ActionAndMountItems.ContainsKey(item))
            {
                ActionAndMountPacket itemToEquip = ActionAndMountItems[item];
                // Any TempItemManager runs ResetCharacter on the character before its object is
                // destroyed.
                for (int i = 0; i < MountsAndActions.transform.childCount; i++)
                {
                    if (MountsAndActions.transform.GetChild(i).GetComponent<TempItemManager>())
                    {
                        MountsAndActions.transform.GetChild(i).GetComponent<TempItemManager>().ResetCharacter();
                    }

                    Destroy(MountsAndActions.transform.GetChild(i).gameObject);
                }

                // Entries with an ActionFile are spawned as objects. Entries without one are
                // played as emotes.
                if (itemToEquip.ActionFile != null)
                {
                    GameObject mount = Instantiate(itemToEquip.ActionFile, Vector3.zero, Quaternion.identity);
                    // Scale and rotation are both captured and restored, for the same parenting
                    // reason as the companion.
                    Vector3 mountScale = mount.transform.localScale;
                    Quaternion mountRotation = mount.transform.localRotation;
                    mount.transform.parent = MountsAndActions.transform;
                    mount.transform.localScale = mountScale;
                    mount.transform.localRotation = mountRotation;
                    mount.transform.localPosition = Vector3.zero;

                    if (mount.GetComponent<TempItemManager>())
                    {
                        // All references are set and the script is enabled before SetUp runs.
                        // Character is the parent of MaleGear.
                        var script = mount.GetComponent<TempItemManager>();
                        script.MaleGear = MaleGear;
                        script.FemaleGear = FemaleGear;
                        script.RightHandWeapons = WeaponScript;
                        script.LeftHandWeapons = WeaponScript;
                        script.Character = MaleGear.transform.parent.gameObject;
                        script.enabled = true;

                        script.SetUp();
                    }

                    // Instantiated objects carry a "(Clone)" suffix on the prefab name, which
                    // Contains still matches. If a name matched both words, the starfighter size
                    // would be the one left.
                    if (preview && mount.name.ToLower().Contains("mount"))
                    {
                        mount.transform.localScale = new Vector3(50, 50, 50);
                    }
                    
                    if (preview && mount.name.ToLower().Contains("starfighter"))
                    {
                        mount.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                        mount.transform.localPosition = new Vector3(0, 0, 0.3f);
                    }

                    if (transform.name.Contains("Preview"))
                    {
                        transform.GetChild(0).GetChild(0).GetComponent<Animator>().SetInteger("Emote", 0);
                        transform.GetChild(0).GetChild(1).GetComponent<Animator>().SetInteger("Emote", 0);
                    }
                }
                else
                {
                    // The item id itself becomes the "Emote" value. For example, id 42 sets Emote
                    // to 42 on both animators.
                    transform.GetChild(0).GetChild(0).GetComponent<Animator>().SetInteger("Emote", item);
                    transform.GetChild(0).GetChild(1).GetComponent<Animator>().SetInteger("Emote", item);
                }
            }
        }

        /// <summary>
        /// Does the reverse of EquipItem for armor, mounts or actions, companions and weapons. With
        /// "local" set, it also updates the UI, mirrors the change on the start-screen character,
        /// and clears any saved account slot holding this id.
        /// </summary>
        public void UnEquipItem(int item, bool local)
        {
            if (ArmorItems.ContainsKey(item))
            {
                ArmorDictionary itemToUnEquip = ArmorItems[item];
                // Same hash-code child index as EquipItem. Only the renderers are disabled, so the
                // mesh and material stay assigned.
                SkinnedMeshRenderer maleArmorRenderer = MaleGear.GetChild(itemToUnEquip.ArmorType.GetHashCode()).GetComponent<SkinnedMeshRenderer>();
                SkinnedMeshRenderer femaleArmorRenderer = FemaleGear.GetChild(itemToUnEquip.ArmorType.GetHashCode()).GetComponent<SkinnedMeshRenderer>();

                femaleArmorRenderer.enabled = false;
                maleArmorRenderer.enabled = false;

                if (local)
                {
                    StartCoroutine(UIManager.Instance.SetCurrentEquipped(item, false));
                }

                // Taking off gloves brings back the hands and the full sleeve bones. The sleeve
                // resets run once for each hand and give the same result every time.
                if (itemToUnEquip.ArmorType == ArmorDictionary.armorType.Gloves)
                {
                    for (int i = 0; i < Hands.Length; i++)
                    {
                        Hands[i].SetActive(true);
                        foreach (GameObject longsleevesBone in LongSleevesBones)
                        {
                            longsleevesBone.transform.localScale = Vector3.one;
                        }

                        foreach (GameObject shortSleevesBone in ShortSleevesBones)
                        {
                            shortSleevesBone.transform.localScale = Vector3.one;
                        }
                    }
                }
                if (itemToUnEquip.ArmorType == ArmorDictionary.armorType.Helmet)
                {
                    MaleHair.SetActive(true);
                    FemaleHair.SetActive(true);
                    // The beard comes back only if one was chosen, going by the "null" marker.
                    FacialHair.SetActive(FacialHairColor != "null");

                    foreach (GameObject head in Heads)
                    {
                        head.SetActive(true);
                    }

                    foreach (GameObject topNeck in TopNecks)
                    {
                        topNeck.SetActive(true);
                    }
                }

                // Taking off boots shows the feet again and sets both pants bone sets back to full
                // scale.
                if (itemToUnEquip.ArmorType == ArmorDictionary.armorType.Boots)
                {
                    for (int i = 0; i < Feet.Length; i++)
                    {
                        Feet[i].SetActive(true);
                    }

                    foreach (GameObject longPantsBone in LongPantsBones)
                    {
                        longPantsBone.transform.localScale = Vector3.one;
                    }

                    foreach (GameObject shortPantsBone in ShortPantsBones)
                    {
                        shortPantsBone.transform.localScale = Vector3.one;
                    }
                }

                // Removing body armor turns every tracked body part back on, using the same
                // parallel indexing as EquipItem.
                if (itemToUnEquip.ArmorType == ArmorDictionary.armorType.Armor)
                {
                    for (int i = 0; i < Torso.Length; i++)
                    {
                        Torso[i].SetActive(true);
                        Pelvis[i].SetActive(true);
                        Biceps[i].SetActive(true);
                        Thighs[i].SetActive(true);
                        Collar[i].SetActive(true);
                        Neck[i].SetActive(true);
                        Forearms[i].SetActive(true);
                        Shins[i].SetActive(true);
                    }
                }

                if (local)
                {
                    // The mirrored call passes local = false, so it neither recurses nor updates
                    // the UI a second time.
                    AccountsManager.Instance.StartscreenCharacter.GetComponent<CharacterManager>().UnEquipItem(item, false);
                    // The emptied slot is forgotten, so the preview below does not put it back on.
                    if (AccountsManager.PlayerHelmet == item) AccountsManager.PlayerHelmet = 0;
                    if (AccountsManager.PlayerGloves == item) AccountsManager.PlayerGloves = 0;
                    if (AccountsManager.PlayerBoots == item) AccountsManager.PlayerBoots = 0;
                    if (AccountsManager.PlayerArmor == item) AccountsManager.PlayerArmor = 0;
                    UIManager.Instance.PreviewPlayer(AccountsManager.Instance.StartscreenCharacter.GetComponent<CharacterManager>());
                }
            }
            else if (ActionAndMountItems.ContainsKey(item))
            {
                // For each destroyed child, a LocalPlayer on child 0 sends both animators back to
                // "idle".
                for (int i = 0; i < MountsAndActions.transform.childCount; i++)
                {
                    if (MountsAndActions.transform.GetChild(i).GetComponent<TempItemManager>())
                    {
                        MountsAndActions.transform.GetChild(i).GetComponent<TempItemManager>().ResetCharacter();
                    }

                    Destroy(MountsAndActions.transform.GetChild(i).gameObject);

                    if (transform.GetChild(0).TryGetComponent(out LocalPlayer localPlayer))
                    {
                        localPlayer.MaleAnimator.Play("idle");
                        localPlayer.FemaleAnimator.Play("idle");
                    }
                }
            }
            else if (CompanionItems.ContainsKey(item))
            {
                // Destroy is deferred here as well, so the loop reaches every companion.
                for (int i = 0; i < Companions.transform.childCount; i++)
                {
                    Destroy(Companions.transform.GetChild(i).gameObject);
                }
            }
            else if (WeaponItems.ContainsKey(item))
            {
                // Weapon ids are handed to the Weapons component, which has no counterpart in
                // EquipItem.
                WeaponScript.GetComponent<Weapons>().UnequipWeapon();
            }
        }

        /// <summary>
        /// Input is "species[skin]". For example, "3[1]" splits on '[' into "3" and "1]", and the
        /// trim leaves skin index 1. With no '[' the data[1] access throws, and a non-numeric part
        /// makes int.Parse throw.
        /// </summary>
        public void SetSpecies(string Species)
        {
            string[] data = Species.Split('[');
            data[1] = data[1].TrimEnd(']');

            // Unassigned gear fields are filled from the child-0 layout the class expects.
            if (MaleGear == null || FemaleGear == null)
            {
                MaleGear = transform.GetChild(0).GetChild(0);
                FemaleGear = transform.GetChild(0).GetChild(1);
            }

            // The number before the bracket is the key into SpeciesItems.
            var newSpecies = SpeciesItems[int.Parse(data[0])];
            
            // The gender decides which gear becomes active and which of the Heads, TopNecks and
            // body arrays are changed.
            if (newSpecies.gender == AssetManager.SpeciesDictionary.Gender.Male)
            {
                MaleGear.gameObject.SetActive(true);
                FemaleGear.gameObject.SetActive(false);
                // The head gets a single material here, so any eye, teeth or overlay slots are
                // gone until SetEyeColor or SetOverlay adds them.
                Heads[0].GetComponent<SkinnedMeshRenderer>().sharedMesh = newSpecies.Head;
                Heads[0].GetComponent<SkinnedMeshRenderer>().materials = new[] { newSpecies.HeadMaterials[int.Parse(data[1])] };
                Head = Heads[0];
            
                // BodyMesh needs at least as many entries as MaleBody. Every part gets the same
                // skin material.
                for (int i = 0; i < MaleBody.Length; i++)
                {
                    MaleBody[i].GetComponent<SkinnedMeshRenderer>().sharedMesh = newSpecies.BodyMesh[i];
                    MaleBody[i].GetComponent<SkinnedMeshRenderer>().materials = new[] { newSpecies.BodyMaterials[int.Parse(data[1])] };
                
                }
            
                // For these two species, the hair material is tied to the skin index and not to a
                // color.
                if (newSpecies.species == SpeciesDictionary.Species.Twilek || newSpecies.species == SpeciesDictionary.Species.Trandoshan)
                {
                    MaleHair.GetComponent<Renderer>().material = newSpecies.HairSelectionVars[0].MairMaterials[int.Parse(data[1])];
                }
                
                TopNecks[0].GetComponent<SkinnedMeshRenderer>().material = newSpecies.HeadMaterials[int.Parse(data[1])];
            }
            else
            {
                MaleGear.gameObject.SetActive(false);
                FemaleGear.gameObject.SetActive(true);
                Heads[1].GetComponent<SkinnedMeshRenderer>().sharedMesh = newSpecies.Head;
                Heads[1].GetComponent<SkinnedMeshRenderer>().materials = new[] { newSpecies.HeadMaterials[int.Parse(data[1])] };
                Head = Heads[1];

                // Same steps for the female body: BodyMesh needs at least as many entries as
                // FemaleBody, and every part gets the same skin material.
                for (int i = 0; i < FemaleBody.Length; i++)
                {
                    FemaleBody[i].GetComponent<SkinnedMeshRenderer>().sharedMesh = newSpecies.BodyMesh[i];
                    FemaleBody[i].GetComponent<SkinnedMeshRenderer>().materials = new[] { newSpecies.BodyMaterials[int.Parse(data[1])] };
                }

                if (newSpecies.species == SpeciesDictionary.Species.Twilek || newSpecies.species == SpeciesDictionary.Species.Trandoshan)
                {
                    FemaleHair.GetComponent<Renderer>().materials = new[] { newSpecies.HairSelectionVars[0].MairMaterials[int.Parse(data[1])] };
                }

                TopNecks[1].GetComponent<SkinnedMeshRenderer>().material = newSpecies.HeadMaterials[int.Parse(data[1])];
            }
            // The parameter named Species hides the field, so "this." is needed to set the field.
            this.Species = newSpecies;

            // Here Species means the string parameter, so SkinColor gets the whole input, such as
            // "3[1]".
            SkinColor = Species;
            skinindex = int.Parse(data[1]);
        }
        
        /// <summary>
        /// Input is "hair[color]". For example, "2[#FF0000]" picks hair option 2 of the current
        /// species and tints it with that color. The Species field must already be set.
        /// </summary>
        public void SetHair(string hair)
        {
            string[] data = hair.Split('[');
            data[1] = data[1].TrimEnd(']');

            // For Twilek and Trandoshan only the mesh changes. The bracketed part is stored but
            // not applied, and the skin-based material from SetSpecies stays.
            if (Species.species == SpeciesDictionary.Species.Twilek || Species.species == SpeciesDictionary.Species.Trandoshan)
            {
                MaleHair.GetComponent<SkinnedMeshRenderer>().sharedMesh = Species.HairSelectionVars[int.Parse(data[0])].HairMesh;
                FemaleHair.GetComponent<SkinnedMeshRenderer>().sharedMesh = Species.HairSelectionVars[int.Parse(data[0])].HairMesh;
                MaleHair.SetActive(true);
                FemaleHair.SetActive(true);
                HairColor = data[0] + "[" + data[1] + "]";
            }
            else
            {
                // The result of the parse is ignored, and the color is used either way.
                ColorUtility.TryParseHtmlString(data[1], out Color color);

                MaleHair.SetActive(true);
                MaleHair.GetComponent<SkinnedMeshRenderer>().sharedMesh = Species.HairSelectionVars[int.Parse(data[0])].HairMesh;
                // The renderer first gets the hair option's material array, and then its first
                // material is tinted.
                MaleHair.GetComponent<Renderer>().materials = Species.HairSelectionVars[int.Parse(data[0])].MairMaterials;
                MaleHair.GetComponent<Renderer>().materials[0].color = color;

                FemaleHair.SetActive(true);
                FemaleHair.GetComponent<SkinnedMeshRenderer>().sharedMesh = Species.HairSelectionVars[int.Parse(data[0])].HairMesh;
                FemaleHair.GetComponent<Renderer>().materials = Species.HairSelectionVars[int.Parse(data[0])].MairMaterials;
                FemaleHair.GetComponent<Renderer>().materials[0].color = color;
                // Written back in the same "index[color]" form as the input.
                HairColor = data[0] + "[" + data[1] + "]";
            }
        }

        /// <summary>
        /// Null or "null" hides the beard and stores the "null" marker. Otherwise the input is read
        /// as "index[color]", in the same way as SetHair.
        /// </summary>
        public void SetFacialHair(string hair)
        {
            if (hair != null && hair != "null")
            {
                // For a species with no facial hair options nothing changes, and FacialHairColor
                // keeps its earlier value.
                if (Species.FacialHairSelectionVars.Length != 0)
                {
                    FacialHair.SetActive(true);
                    string[] data = hair.Split('[');
                    data[1] = data[1].TrimEnd(']');
                    ColorUtility.TryParseHtmlString(data[1], out Color color);

                    FacialHair.SetActive(true);
                    FacialHair.GetComponent<SkinnedMeshRenderer>().sharedMesh = Species.FacialHairSelectionVars[int.Parse(data[0])].HairMesh;
                    // The beard uses a single material, which is then tinted with the parsed
                    // color.
                    FacialHair.GetComponent<Renderer>().material = Species.FacialHairSelectionVars[int.Parse(data[0])].MairMaterial;
                    FacialHair.GetComponent<Renderer>().material.color = color;
                    FacialHairColor = data[0] + "[" + data[1] + "]";
                }
            }
            else
            {
                FacialHair.SetActive(false);
                FacialHairColor = "null";
            }
        }

        /// <summary>
        /// Level 0 sets the plain name. Levels 1 to 5 add a colored title on a second line. Any
        /// other level leaves the nametag as it was.
        /// </summary>
        public void SetName(string name, int adminlevel)
        {

            switch (adminlevel)
            {
                // A switch matches by value, so a default placed first still runs only for levels
                // not listed below.
                default:
                    {
                        break;
                    }
                case 0:
                    {
                        Nametag.setText(name);
                        break;
                    }
                case 1:
                    {
                        // The title goes onto a new line of the tag through the "\n".
                        ColorUtility.TryParseHtmlString("#CF0402", out Color color);
                        Nametag.setColorAndText(color, name + "\nEnforcer");
                        break;
                    }
                case 2:
                    {
                        ColorUtility.TryParseHtmlString("#7F11C7", out Color color);
                        Nametag.setColorAndText(color, name + "\nEmissary");
                        break;
                    }
                case 3:
                    {
                        ColorUtility.TryParseHtmlString("#007600", out Color color);
                        Nametag.setColorAndText(color, name + "\nCounselor");
                        break;
                    }
                case 4:
                    {
                        ColorUtility.TryParseHtmlString("#0036FF", out Color color);
                        Nametag.setColorAndText(color, name + "\nArchitect");
                        break;
                    }
                case 5:
                    {
                        ColorUtility.TryParseHtmlString("#575757", out Color color);
                        Nametag.setColorAndText(color, name + "\nChancellor");
                        break;
                    }
            }
        }

        /// <summary>
        /// Builds a fresh eye material from EyeBase with the species' eye texture, and puts it in
        /// material slot 1 of Head. Head must have been set by SetSpecies.
        /// </summary>
        public void SetEyeColor(Color color)
        {
            // A head with one or two materials ends up with two: its first material plus the new
            // eye. This is the case right after SetSpecies.
            if (Head.GetComponent<Renderer>().materials.Length <= 2)
            {
                var skin = Head.GetComponent<Renderer>().material;
                var eye = new Material(EyeBase);
                eye.SetTexture("_MainTex", Species.EyeTexture);
                // EyeBase's shader has to expose "_MainTex" and "_Color" for these calls to affect
                // it.
                eye.SetColor("_Color", color);
                var outfit = new[]
                {
                    skin,
                    eye
                };

                Head.GetComponent<Renderer>().materials = outfit;
                EyeColor = color;
            }
            else
            {  
                // With three or more materials, slots 0 and 2 are kept and slot 1 is replaced.
                // Anything past slot 2 is dropped, so four materials become three.
                var skin = Head.GetComponent<Renderer>().materials[0];
                var eye = new Material(EyeBase);
                
                var teeth = Head.GetComponent<Renderer>().materials[2];
                
                eye.SetTexture("_MainTex", Species.EyeTexture);
                eye.SetColor("_Color", color);
                var outfit = new[]
                {
                    skin,
                    eye,
                    teeth
                };

                Head.GetComponent<Renderer>().materials = outfit;
                EyeColor = color;
            }
        }

        /// <summary>
        /// Puts the chosen overlay material on the hair renderer for Twilek and on the head for
        /// every other species.
        /// </summary>
        public void SetOverlay(int overlay)
        {
            if (Species.OverlaySelectionVars.Length >= overlay)
            {
                try
                {
                    // For Twilek, the overlay becomes the second slot of the gender's hair
                    // renderer, after its first material. Any other slots are dropped.
                    if (Species.species == SpeciesDictionary.Species.Twilek && Species.gender == SpeciesDictionary.Gender.Female)
                    {
                        Material skin = FemaleHair.GetComponent<Renderer>().materials[0];
                        Material overlaymat = new Material(Species.OverlaySelectionVars[overlay].OverlayMaterial);
                        Material[] outfit = new[]
                        {
                            skin,
                            overlaymat
                        };
                        FemaleHair.GetComponent<Renderer>().materials = outfit;
                    }
                    else if (Species.species == SpeciesDictionary.Species.Twilek && Species.gender == SpeciesDictionary.Gender.Male)
                    {
                        Material skin = MaleHair.GetComponent<Renderer>().materials[0];
                        Material overlaymat = new Material(Species.OverlaySelectionVars[overlay].OverlayMaterial);
                        Material[] outfit = new[]
                        {
                            skin,
                            overlaymat
                        };
                        MaleHair.GetComponent<Renderer>().materials = outfit;
                    }
                    else
                    {
                        // The first two head slots (skin and eye) are kept, and the overlay takes
                        // the third slot. This replaces teeth or an earlier overlay. A head
                        // without its eye slot yet (right after SetSpecies) gets it first.
                        if (Head.GetComponent<Renderer>().materials.Length < 2) SetEyeColor(EyeColor);
                        Material skin = Head.GetComponent<Renderer>().materials[0];
                        Material eye = Head.GetComponent<Renderer>().materials[1];
                        // Each call makes a new material instance from the overlay's material.
                        Material overlaymat = new Material(Species.OverlaySelectionVars[overlay].OverlayMaterial);
                        Material[] outfit = new[]
                        {

                            skin,
                            eye,
                            overlaymat
                        };
                        Head.GetComponent<Renderer>().materials = outfit;
                    }
                }
                catch
                {
                }
            }
            // The index is stored even when the guard skipped the work or the attempt failed.
            this.overlay = overlay;
        }
    }
}
