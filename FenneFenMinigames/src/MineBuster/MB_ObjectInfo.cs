/*
 * Blast-state flag that MB_Mine sets and the manager's round-end check reads.
 */
using UnityEngine;

namespace FenneFen.Minigames.MineBuster
{
    public class MB_ObjectInfo : MonoBehaviour
    {
        public bool isExplosionActive;
    }

}
