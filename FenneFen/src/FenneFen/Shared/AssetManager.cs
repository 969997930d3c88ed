/*
 * Turns arrays of item definitions filled in the inspector into static lookups keyed by id, so
 * other code can resolve weapons, armor, companions, misc items, furniture, actions and mounts,
 * housing lots and shop sets without holding a reference to this component. Each nested
 * serializable class describes one entry: a key plus the icons, meshes, materials, colours or
 * prefabs that go with it. SpeciesDictionary groups the character-creation options for one species
 * and gender. Start copies each item array into its dictionary, shares the species array through a
 * static field, and then queues two messages onto UIManager.communicatorMessages. Readers of the
 * static fields see them filled only after some AssetManager has run Start.
 */
using FenneFen.Misc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Shared
{
    /// <summary>
    /// Start also runs in the editor, so these lookups fill outside play mode too.
    /// </summary>
    [ExecuteInEditMode]
    public class AssetManager : MonoBehaviour
    {
        /// <summary>
        /// These static lookups are shared by every AssetManager and outlive scene loads. Start
        /// adds to them and never clears them.
        /// </summary>
        public static Dictionary<int, WeaponDictionary> WeaponItems = new Dictionary<int, WeaponDictionary>();
        public static Dictionary<int, ArmorDictionary> ArmorItems = new Dictionary<int, ArmorDictionary>();
        public static Dictionary<int, CompanionPacket> CompanionItems = new Dictionary<int, CompanionPacket>();
        public static Dictionary<int, MiscPacket> MiscItems = new Dictionary<int, MiscPacket>();
        public static Dictionary<int, ActionAndMountPacket> ActionAndMountItems = new Dictionary<int, ActionAndMountPacket>();
        public static Dictionary<int, ShopPacket> ShopItems = new Dictionary<int, ShopPacket>();
        public static Dictionary<int, FurniturePacket> Furniture = new Dictionary<int, FurniturePacket>();
        public static Dictionary<int, HousingPacket> Lots = new Dictionary<int, HousingPacket>();

        /// <summary>
        /// Unity stores enum fields by their integer value. Reordering any enum in these classes
        /// changes the values already assigned in the inspector.
        /// </summary>
        [System.Serializable]
        public class WeaponDictionary
        {
            /// <summary>
            /// HideInInspector only hides the field from the inspector, and Unity still serializes
            /// it.
            /// </summary>
            [HideInInspector]
            public string fontName;
            public int ID;
            public Mesh Weapon;
            public Material WeaponMaterial;
            /// <summary>
            /// Nothing here checks the value against the tooltip's 1 to 10, and a field left unset
            /// holds 0.
            /// </summary>
            [Tooltip("1:standard lightsaber, 2:doubleblade lightsaber, 3:reverse lightsaber, 4:blaster, 5:rifle, 6:polearm, 7:pistol, 8:heavy shoulder, 9:heavy hip, 10:bow")]
            public int WeaponType;
            public bool lefthand;
            public Texture ItemIcon;
            public Texture AbilityIcon;
            public GameObject Projectile;
            public GameObject BladeEffect;
            public Color CoreColor;
            public Color Glow;
            /// <summary>
            /// The initializer gives 1 rather than 0 to instances built with new.
            /// </summary>
            public float GlowIntensity = 1f;
        }

        [System.Serializable]
        public class ArmorDictionary
        {
            [HideInInspector]
            public string fontName;
            public int ID;
            public Mesh MaleArmorPiece;
            public Mesh FemaleArmorPiece;
            public Material ArmorMaterial;
            public Material FemaleArmorMaterial;
            public armorType ArmorType;
            public Texture ItemIcon;
            public ClothingLength clothingLength;
            /// <summary>
            /// The headers only group these flags in the inspector. Each flag is an independent
            /// bool, and nothing here ties a flag to ArmorType.
            /// </summary>
            [Header("Adjust Body (Armor)")]
            public bool Torso;
            public bool Biceps;
            public bool Collar;
            public bool Pelvis;
            public bool Thighs;
            public bool Neck;
            public bool Forearms;
            public bool Shins;
            [Header("Adjust Body (Gloves)")]
            public bool Hands;
            [Header("Adjust Body (Boots)")]
            public bool Feet;
            [Header("Adjust Head (Helmets)")]
            public bool Head;
            public bool Hair;
            public bool FacialHair;
            public bool TopNeck;

            public enum ClothingLength
            {
                Long,
                Medium,
                Short
            }

            public enum armorType
            {
                Helmet,
                Armor,
                Gloves,
                Boots
            }
        }

        [System.Serializable]
        public class CompanionPacket
        {
            [HideInInspector]
            public string fontName;
            public int ID;
            public GameObject CompanionFile;
            public Texture ItemIcon;
        }

        [System.Serializable]
        public class MiscPacket
        {
            [HideInInspector]
            public string fontName;
            public int ID;

            /// <summary>
            /// PreviewID is a second number kept beside ID. Start keys the misc lookup on ID alone,
            /// so PreviewID values may repeat across entries.
            /// </summary>
            public int PreviewID;
            public Texture ItemIcon;
            
        }

        [System.Serializable]
        public class FurniturePacket
        {
            [HideInInspector]
            public string fontName;
            public int ID;
            public int PreviewID;
            public Texture ItemIcon;
            public GameObject prefab;
        }

        [System.Serializable]
        public class ActionAndMountPacket
        {
            [HideInInspector]
            public string fontName;
            public int ID;
            public GameObject ActionFile;
            public Texture ItemIcon;
        }

        [System.Serializable]
        public class HousingPacket
        {
            [HideInInspector]
            public string fontName;
            /// <summary>
            /// Housing lots are keyed by SceneID, not by an item ID.
            /// </summary>
            public int SceneID;
            public Texture Icon;
        }

        [System.Serializable]
        public class ShopPacket
        {
            [HideInInspector]
            public string fontName;
            /// <summary>
            /// Shop entries are keyed by SetID.
            /// </summary>
            public int SetID;
            public Texture SetIcon;
            public Texture ItemPreview;
            public bool Seasonal;
            public bool LimitToOne = true;
        }

        /// <summary>
        /// These arrays are the input to Start. The entries are class instances, so each dictionary
        /// holds the same objects as the arrays. Editing a field of an existing entry therefore
        /// shows up in the lookup at once, while an added entry reaches it only when Start runs
        /// again.
        /// </summary>
        public WeaponDictionary[] Weapons;
        public ArmorDictionary[] Armors;
        public CompanionPacket[] Companions;
        public MiscPacket[] Misc;
        /// <summary>
        /// This array feeds the static Furniture lookup, and the two names differ only by letter
        /// case.
        /// </summary>
        public FurniturePacket[] furniture;
        public ActionAndMountPacket[] ActionsAndMounts;
        public HousingPacket[] Houses;
        public ShopPacket[] ShopIcons;
        public SpeciesDictionary[] Species;
        /// <summary>
        /// This stays null until some AssetManager runs Start. Unlike the dictionaries, it is
        /// replaced rather than merged, so with several managers the one whose Start runs last
        /// decides its contents. No species and gender pair is checked for duplicates.
        /// </summary>
        public static SpeciesDictionary[] SpeciesItems;

        /// <summary>
        /// Entries have no key field, and this code stores them only as an array in inspector
        /// order, so nothing prevents two entries for the same species and gender.
        /// </summary>
        [Serializable]
        public class SpeciesDictionary
        {
            public Species species;
            public Gender gender;

            public Material EyeMaterial;
            public Mesh Head;
            public Material[] HeadMaterials;
            public Texture2D EyeTexture;
            /// <summary>
            /// BodyMesh entries are expected in the order given in this tooltip.
            /// </summary>
            [Tooltip("Biceps, Collar, Feet, Forearms, Hands, Neck, Pelvis, Shins, Thighs, Torso")]
            public Mesh[] BodyMesh;
            public Material[] BodyMaterials;

            public enum Gender
            {
                Male,
                Female
            }

            public enum Species
            {
                Clone,
                Human,
                Pantoran,
                Torgruta,
                Trandoshan,
                Twilek,
                Zabrak
            }

            /// <summary>
            /// Each options array pairs a ButtonIcon with what picking that button applies: a skin
            /// index, an eye or hair colour, a hair or facial hair mesh with its material or
            /// materials, or an overlay material.
            /// </summary>
            public SkinSelectionVariables[] SkinSelectionVars;
            public EyeSelectionVariables[] EyeSelectionVars;
            public HairSelectionVariables[] HairSelectionVars;
            public FacialHairSelectionVariables[] FacialHairSelectionVars;
            public HairColorSelectionVariables[] HairColorSelectionVars;
            public OverlaySelectionVariables[] OverlaySelectionVars;

            [System.Serializable]
            public class SkinSelectionVariables
            {
                public Texture2D ButtonIcon;
                public int SkinIndex;
            }

            [System.Serializable]
            public class EyeSelectionVariables
            {
                public Texture2D ButtonIcon;
                public Color color;
            }

            [System.Serializable]
            public class HairSelectionVariables
            {
                public Texture2D ButtonIcon;
                public Mesh HairMesh;
                public Material[] MairMaterials;
                public int Index;
            }

            [System.Serializable]
            public class HairColorSelectionVariables
            {
                public Texture2D ButtonIcon;
                public Color color;
            }

            [System.Serializable]
            public class FacialHairSelectionVariables
            {
                public Texture2D ButtonIcon;
                public Mesh HairMesh;
                public Material MairMaterial;
                public int Index;
            }

            [System.Serializable]
            public class OverlaySelectionVariables
            {
                public Texture2D ButtonIcon;
                public Material OverlayMaterial;
                public int Index;
            }

        }

        /// <summary>
        /// Its text is read once, when Start runs, and becomes the content of both queued messages.
        /// Later edits to the Text do not change messages that are already queued.
        /// </summary>
        public Text PatchNotesContent;

        /// <summary>
        /// With more than one AssetManager, whichever Start runs first claims each shared id, and
        /// Unity does not promise an order between the Start calls of different objects.
        /// </summary>
        private void Start()
        {
            // For a duplicate id, the first entry stays and later ones are only logged. When Start
            // runs a second time on the static lookups, every id is reported as a duplicate and
            // the earlier entries are kept. If any of these arrays is null, foreach throws. That
            // stops the remaining catalogues and the messages from loading.
            foreach (WeaponDictionary wp in Weapons)
            {
                // For example, Weapons with IDs 5, 7 and 5 leaves two entries in the lookup. The
                // second 5 is skipped with a warning, so WeaponItems resolves 5 to the first array
                // element.
                if (WeaponItems.ContainsKey(wp.ID)) Debug.LogWarning("Duplicate Weapon Key with ID " + wp.ID);
                else WeaponItems.Add(wp.ID, wp);
            }

            // Lots keys on SceneID, so two houses in the same scene collide.
            foreach (HousingPacket lot in Houses)
            {
                if (Lots.ContainsKey(lot.SceneID)) Debug.LogWarning("Duplicate Lot Key with ID " + lot.SceneID);
                else Lots.Add(lot.SceneID, lot);
            }

            foreach (ArmorDictionary armor in Armors)
            {
                // Armor, companion, misc, furniture and action ids each have their own dictionary,
                // so the same number may appear once in every catalogue without a clash.
                if (ArmorItems.ContainsKey(armor.ID)) Debug.LogWarning("Duplicate Armor Key with ID " + armor.ID);
                else ArmorItems.Add(armor.ID, armor);
            }

            foreach (CompanionPacket companion in Companions)
            {
                if (CompanionItems.ContainsKey(companion.ID)) Debug.LogWarning("Duplicate Companion Key with ID " + companion.ID);
                else CompanionItems.Add(companion.ID, companion);
            }

            foreach (MiscPacket misc in Misc)
            {
                if (MiscItems.ContainsKey(misc.ID)) Debug.LogWarning("Duplicate Misc Key with ID " + misc.ID);
                else MiscItems.Add(misc.ID, misc);
            }

            foreach (FurniturePacket piece in furniture)
            {
                if (Furniture.ContainsKey(piece.ID)) Debug.LogWarning("Duplicate Misc Key with ID " + piece.ID);
                else Furniture.Add(piece.ID, piece);
            }

            foreach (ActionAndMountPacket actionOrMount in ActionsAndMounts)
            {
                if (ActionAndMountItems.ContainsKey(actionOrMount.ID)) Debug.LogWarning("Duplicate Action Key with ID " + actionOrMount.ID);
                else ActionAndMountItems.Add(actionOrMount.ID, actionOrMount);
            }

            foreach(ShopPacket shopIcon in ShopIcons)
            {
                // Shop sets are keyed on SetID, so two icons with SetID 3 leave only the earlier
                // one reachable through ShopItems.
                if (ShopItems.ContainsKey(shopIcon.SetID)) Debug.LogWarning("Duplicate Shop Key with ID " + shopIcon.SetID);
                else ShopItems.Add(shopIcon.SetID, shopIcon);
            }

            // This shares the serialized array itself rather than copying it. Changes made through
            // either field show up in both.
            SpeciesItems = Species;

            // These messages come last, after every lookup is filled. PatchNotesContent must be
            // assigned, or this throws.
            var patchNotes = new CommunicatorMessage();
            patchNotes.type = CommunicatorMessage.Type.PatchNotes;
            patchNotes.title = "Patch Notes";
            patchNotes.content = PatchNotesContent.text;

            var featuredItems = new CommunicatorMessage();
            featuredItems.type = CommunicatorMessage.Type.Shop;
            featuredItems.title = "Featured Items";
            featuredItems.content = PatchNotesContent.text;

            // Each Start appends both messages again, so repeated runs queue duplicates.
            UIManager.communicatorMessages.Add(patchNotes);
            // The patch notes message is added before the featured items message, so the two are
            // queued in that order.
            UIManager.communicatorMessages.Add(featuredItems);
        }
    }
}
