using FenneFen.Core;
using UnityEngine;

namespace FenneFen.Shared
{
    /// <summary>
    /// Character creation on the start screen. Its buttons pick the look of the start-screen
    /// character by index into AssetManager.SpeciesItems and that species' selection lists;
    /// CreateCharacter sends the look, the typed name and StartingGear to the server.
    /// </summary>
    public class StartScreen : MonoBehaviour
    {
        [Tooltip("Gear the new character starts with, in the spawn format armor,boots,gloves,helmet,weapon,slot 6; \"null\" marks an empty slot")]
        public string StartingGear = "0,null,null,null,null,null";

        private int species;
        private int skin;
        private int hair;
        private int facialHair = -1;
        private int hairColor;
        private int eyeColor;
        private int overlay;

        /// <summary>
        /// A new species starts again from its first options and no facial hair.
        /// </summary>
        public void SetSpecies(int index)
        {
            species = index;
            skin = hair = hairColor = eyeColor = overlay = 0;
            facialHair = -1;
            Apply();
        }

        public void SetSkin(int index)
        {
            skin = index;
            Apply();
        }

        public void SetHair(int index)
        {
            hair = index;
            Apply();
        }

        /// <summary>
        /// -1 means no facial hair.
        /// </summary>
        public void SetFacialHair(int index)
        {
            facialHair = index;
            Apply();
        }

        /// <summary>
        /// Hair and facial hair share the colour.
        /// </summary>
        public void SetHairColor(int index)
        {
            hairColor = index;
            Apply();
        }

        public void SetEyeColor(int index)
        {
            eyeColor = index;
            Apply();
        }

        public void SetOverlay(int index)
        {
            overlay = index;
            Apply();
        }

        public void CreateCharacter()
        {
            Apply();
            AccountsManager.Instance.CreateCharacter(AccountsManager.Instance.StartscreenCharacter.GetComponent<CharacterManager>(), this);
        }

        /// <summary>
        /// Puts the chosen look on the start-screen character in the formats its setters read,
        /// e.g. species "2[1]", hair "0[#A0522DFF]", facial hair "null".
        /// </summary>
        private void Apply()
        {
            CharacterManager character = AccountsManager.Instance.StartscreenCharacter.GetComponent<CharacterManager>();
            AssetManager.SpeciesDictionary s = AssetManager.SpeciesItems[species];
            // Species whose hair is skin (Twilek, Trandoshan) may list no hair colours.
            string colour = s.HairColorSelectionVars.Length > 0 ? "#" + ColorUtility.ToHtmlStringRGBA(s.HairColorSelectionVars[hairColor].color) : "#000000FF";

            character.SetSpecies(species + "[" + s.SkinSelectionVars[skin].SkinIndex + "]");
            character.SetHair(hair + "[" + colour + "]");
            character.SetFacialHair(facialHair < 0 ? "null" : facialHair + "[" + colour + "]");
            // Eyes before the overlay, which keeps the head's first two material slots.
            character.SetEyeColor(s.EyeSelectionVars[eyeColor].color);
            character.SetOverlay(overlay);
        }
    }
}
