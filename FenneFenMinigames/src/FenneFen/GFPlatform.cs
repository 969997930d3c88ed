using DarkRift;


using UnityEngine;

namespace FenneFen
{
    /// <summary>
    /// Description: This class manages properties of the Platform, most notably for assigning the enemyHQ and network variables in Unity's inspector.
    /// </summary>
    public class GFPlatform : MonoBehaviour
    {

        /// <summary>
        /// Reference to GameObject of the enemy HQ.
        /// </summary>
        public GameObject enemyHQ;

        /// <summary>
        /// Reference to GameObject of the platform's network.
        /// </summary>
        public GameObject network;
    }
}
