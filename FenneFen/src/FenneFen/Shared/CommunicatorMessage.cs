/*
 * Plain data holder for one communicator message: title and body text, a kind chosen from the
 * nested Type enum, and id, name, gear and character values.
 */
using System.Security.Cryptography;
using FenneFen.Core;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace FenneFen.Shared
{
    public class CommunicatorMessage
    {
        public string title;
        public string content;
        public Type type;
        public int id;
        public string name;
        public string gear;
        public string character;
        public enum Type
        {
            Text,
            Friend,
            Shop, 
            PatchNotes,
            Credits
        }
    }
}
