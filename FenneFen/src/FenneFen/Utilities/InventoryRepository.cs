/*
 * Base for inventory and shop screens. Its helpers reorder the buttons under a transform by
 * display name and send inventory requests to the server through the account's DarkRift client.
 */
using System;
using FenneFen.Shared;
using DarkRift;
using UnityEngine;

namespace FenneFen.Utilities
{
    public abstract class InventoryRepository : MonoBehaviour
    {
        public void SortByNameAscending(Transform transform)
        {
            // Only active ShopAndInvButton components are collected, including one on the
            // transform itself and any in deeper descendants.
            var children = transform.GetComponentsInChildren<ShopAndInvButton>();

            // A culture-sensitive string compare. A null SetName throws here.
            Array.Sort(children, (ShopAndInvButton x, ShopAndInvButton y) => { return x.SetName.CompareTo(y.SetName); });

            var i = 0;
            foreach (var child in children)
            {
                // Writing indices 0, 1, 2… in sorted order lays direct children out in that order;
                // each index applies within that button's own parent.
                child.transform.SetSiblingIndex(i);
                i++;
            }
        }

        public void SortByNameDescending(Transform transform)
        {
            var children = transform.GetComponentsInChildren<ShopAndInvButton>();

            // The operands are swapped, so names run from Z to A.
            Array.Sort(children, (ShopAndInvButton x, ShopAndInvButton y) => { return y.SetName.CompareTo(x.SetName); });

            var i = 0;
            foreach (var child in children)
            {
                child.transform.SetSiblingIndex(i);
                i++;
            }
        }

        public void RequestInventory()
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(AccountsManager.client);

                using (Message message = Message.Create(Tags.RequestInv, writer))
                {
                    AccountsManager.client.SendMessage(message, SendMode.Reliable);
                }
            }
        }

        /// <summary>
        /// The type string, such as "Weapon", is the message body sent under the OpenInv tag.
        /// </summary>
        public void RequestInventoryByType(string type)
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(type);

                using (Message message = Message.Create(Tags.OpenInv, writer))
                {
                    AccountsManager.client.SendMessage(message, SendMode.Reliable);
                }
            }
        }
    }
}
