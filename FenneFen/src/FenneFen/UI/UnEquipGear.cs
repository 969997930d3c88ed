/*
 * Button handler that asks the player's CharacterServerMovement to unequip whatever sits in the
 * slot set by ItemType.
 */
using UnityEngine;
using FenneFen.Core;

namespace FenneFen.UI
{
    public class UnEquipGear : MonoBehaviour
    {
        [Tooltip("Armor = 1, Gloves = 2, Boots = 3, Helmet = 4, Weapon = 5, Companions = 6, Mounts/Holoprojectors = 7")]
        public ushort ItemType = 1;

        public void UnEquip()
        {
            // Expects an object tagged "Player" carrying CharacterServerMovement.
            GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterServerMovement>().RequestUnEquipItem(ItemType);
        }
    }
}
