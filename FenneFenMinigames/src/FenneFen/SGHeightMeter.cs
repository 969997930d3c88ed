using UnityEngine;
using UnityEngine.UI;

namespace FenneFen
{
    /// <summary>
    /// Description: This class manages the height meter in SG's game session.
    /// </summary>
    public class SGHeightMeter : MonoBehaviour
    {
        /// <summary>
        /// Reference to SG's GameObject in Unity scene.
        /// </summary>
        public GameObject jarjar;

        /// <summary>
        /// Text that displays the total height SG has traveled in-game.
        /// </summary>
        public Text heightText;

        /// <summary>
        /// Vertical position at which the meter is kept.
        /// </summary>
        public int height = 1100;

        void Update()
        {
            // The meter follows SG horizontally but stays at a fixed vertical position, so it
            // stays level as SG climbs.
            this.transform.position = new Vector2(jarjar.transform.position.x, height);
            // Five world units count as one metre, truncated: a y of 1234.7 casts to 1234 and
            // shows "246m".
            heightText.text = ((int)jarjar.transform.position.y / 5).ToString() + "m";
        }
    }
}
