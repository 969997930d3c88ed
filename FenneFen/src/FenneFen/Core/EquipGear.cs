using DarkRift;
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Core
{
    /// <summary>
    /// Inventory item button: a click asks the server to equip the item, the reverse of
    /// UnEquipGear. The server answers with Tags.EquipItem, which PlayerManager applies.
    /// </summary>
    public class EquipGear : MonoBehaviour
    {
        public ushort ItemID;
        /// <summary>
        /// Must match the type numbers UnEquipGear sends for the same slot.
        /// </summary>
        [Tooltip("Armor = 1, Gloves = 2, Boots = 3, Helmet = 4, Weapon = 5, Companions = 6, Actions = 7, Mounts = 8, Furniture = 10")]
        public ushort ItemType;

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(Equip);
        }

        public void Equip()
        {
            // Furniture (type 10) is not worn; its button's BuildPreview places it instead.
            if (ItemType == 10)
            {
                return;
            }

            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(ItemID);
                writer.Write(ItemType);
                using (Message message = Message.Create(Tags.EquipItem, writer))
                    AccountsManager.client.SendMessage(message, SendMode.Reliable);
            }
        }
    }
}
