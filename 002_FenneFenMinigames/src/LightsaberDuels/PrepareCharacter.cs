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
        public static Animator SetupCharacter(GameObject p, string player, string playerName, string equipped, int playerNumber, Animator playerAnimator, Animator enemyAnimator)
        {

            CharacterManager CharacterCon1 = p.GetComponent<CharacterManager>();
            string[] dataList = { player, playerName, equipped };
            // player must hold at least four comma-separated fields in the order species, hair,
            // facial hair, eye colour; fewer throws an index error.
            var info = dataList[0].Split(',').ToList();
            var spcs = info[0];
            var hair = info[1];
            var fc = info[2];
            Color eye;
            // If the colour string does not parse, eye keeps the value TryParseHtmlString gives on
            // failure and the method carries on.
            ColorUtility.TryParseHtmlString(info[3], out eye);
            CharacterCon1.SetSpecies(spcs);
            CharacterCon1.SetHair(hair);
            CharacterCon1.SetFacialHair(fc);
            CharacterCon1.SetName(dataList[1], 0);
            CharacterCon1.SetEyeColor(eye);
            // equipped needs at least six comma-separated fields; every field but the first may be
            // the literal text "null" to mean an empty slot.
            var items = dataList[2].Split(',').ToList();
            // The first gear field has no "null" check, so it must always hold a number.
            CharacterCon1.EquipItem(int.Parse(items[0]), playerNumber == 1, false);
            if (items[1] != "null")
            {
                CharacterCon1.EquipItem(int.Parse(items[1]), playerNumber == 1, false);
            }
            if (items[2] != "null")
            {
                CharacterCon1.EquipItem(int.Parse(items[2]), playerNumber == 1, false);
            }
            if (items[3] != "null")
            {
                CharacterCon1.EquipItem(int.Parse(items[3]), playerNumber == 1, false);
            }
            if (items[4] != "null")
            {
                // Only items whose weapon material name contains "lightsaber" are equipped as the
                // weapon; anything else, or an empty slot, falls back to weapon id 2.
                if (AssetManager.WeaponItems[int.Parse(items[4])].WeaponMaterial.name.ToLower().Contains("lightsaber"))
                {
                    CharacterCon1.WeaponScript.GetComponent<Weapons>().EquipWeapon(int.Parse(items[4]), 0f);
                }
                else
                {
                    CharacterCon1.WeaponScript.GetComponent<Weapons>().EquipWeapon(2, 0f);
                }
            }
            else
            {
                CharacterCon1.WeaponScript.GetComponent<Weapons>().EquipWeapon(2, 0f);
            }
            if (items[5] != "null")
            {
                CharacterCon1.EquipItem(int.Parse(items[5]), playerNumber == 1, false);
            }

            // The animator is taken from whichever gear rig is active after the species has been
            // set.
            if (CharacterCon1.MaleGear.gameObject.activeSelf)
            {
                if (playerNumber == 1)
                {
                    playerAnimator = CharacterCon1.MaleGear.GetComponent<Animator>();
                }
                else
                {
                    enemyAnimator = CharacterCon1.MaleGear.GetComponent<Animator>();
                }
            }
            else
            {
                if (playerNumber == 1)
                {
                    playerAnimator = CharacterCon1.FemaleGear.GetComponent<Animator>();
                }
                else
                {
                    enemyAnimator = CharacterCon1.FemaleGear.GetComponent<Animator>();
                }
            }

            return playerNumber == 1 ? playerAnimator : enemyAnimator;
        }
    }
}
