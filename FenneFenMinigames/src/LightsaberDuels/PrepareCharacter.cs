/*
 * Turns two comma-separated strings, one for appearance and one for equipped item ids, into a
 * dressed duel character. It sets species, hair, facial hair, eye colour and name through the
 * character's CharacterManager, then equips each gear slot. The weapon slot always receives a
 * weapon: the stored id if its material is a lightsaber, otherwise weapon 2.
 */
using System.Linq;
using UnityEngine;
using FenneFen.Core;
using FenneFen.Shared;
using DarkRift;

namespace FenneFen.Minigames.LightsaberDuels
{
    class PrepareCharacter : MonoBehaviour
    {
        /// <summary>
        /// Parses the saved appearance and gear strings and dresses the character; returns the
        /// dressed character's animator (playerAnimator for player 1, enemyAnimator otherwise).
        /// </summary>
        public static Animator SetupCharacter(GameObject character, string appearance, string playerName, string equipped, int playerNumber, Animator playerAnimator, Animator enemyAnimator)
        {

            CharacterManager characterManager = character.GetComponent<CharacterManager>();
            // appearance must hold at least four comma-separated fields in the order species, hair,
            // facial hair, eye colour; fewer throws an index error.
            var info = appearance.Split(',').ToList();
            var species = info[0];
            var hair = info[1];
            var facialHair = info[2];
            Color eye;
            // The parse result is not checked, so a bad colour string still passes eye on to
            // SetEyeColor.
            ColorUtility.TryParseHtmlString(info[3], out eye);
            characterManager.SetSpecies(species);
            characterManager.SetHair(hair);
            characterManager.SetFacialHair(facialHair);
            characterManager.SetName(playerName, 0);
            characterManager.SetEyeColor(eye);
            // equipped needs at least six fields. Field 0 is always parsed as an item id, fields 1
            // to 5 may be the literal "null" to skip that slot, and field 4 is the weapon.
            var items = equipped.Split(',').ToList();
            characterManager.EquipItem(int.Parse(items[0]), playerNumber == 1, false);
            if (items[1] != "null")
            {
                characterManager.EquipItem(int.Parse(items[1]), playerNumber == 1, false);
            }
            if (items[2] != "null")
            {
                characterManager.EquipItem(int.Parse(items[2]), playerNumber == 1, false);
            }
            if (items[3] != "null")
            {
                characterManager.EquipItem(int.Parse(items[3]), playerNumber == 1, false);
            }
            if (items[4] != "null")
            {
                // The stored weapon is used only when its material name contains "lightsaber" in
                // any case; otherwise weapon 2 is equipped, the same as for an empty weapon slot.
                if (AssetManager.WeaponItems[int.Parse(items[4])].WeaponMaterial.name.ToLower().Contains("lightsaber"))
                {
                    characterManager.WeaponScript.GetComponent<Weapons>().EquipWeapon(int.Parse(items[4]), 0f);
                }
                else
                {
                    characterManager.WeaponScript.GetComponent<Weapons>().EquipWeapon(2, 0f);
                }
            }
            else
            {
                characterManager.WeaponScript.GetComponent<Weapons>().EquipWeapon(2, 0f);
            }
            if (items[5] != "null")
            {
                characterManager.EquipItem(int.Parse(items[5]), playerNumber == 1, false);
            }

            // Whichever gear object is active supplies the Animator. Only the argument for this
            // player number is replaced; the other passes through unchanged.
            if (characterManager.MaleGear.gameObject.activeSelf)
            {
                if (playerNumber == 1)
                {
                    playerAnimator = characterManager.MaleGear.GetComponent<Animator>();
                }
                else
                {
                    enemyAnimator = characterManager.MaleGear.GetComponent<Animator>();
                }
            }
            else
            {
                if (playerNumber == 1)
                {
                    playerAnimator = characterManager.FemaleGear.GetComponent<Animator>();
                }
                else
                {
                    enemyAnimator = characterManager.FemaleGear.GetComponent<Animator>();
                }
            }

            return playerNumber == 1 ? playerAnimator : enemyAnimator;
        }
    }
}
