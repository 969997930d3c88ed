/*
 * Each frame, after Update, pushes the multiply and additive colours into the shared material's
 * `_Color` and `_AdditiveColor` properties.
 */
using UnityEngine;

namespace FenneFen.Scripts.SWF
{
    public class SWFAnimateAdditive : MonoBehaviour
    {
        /// <summary>
        /// White with full alpha leaves colours unchanged under multiplication.
        /// </summary>
        public Color multColor = new Color(1f, 1f, 1f, 1f);
        /// <summary>
        /// Black RGB adds nothing, so the default leaves the colour unchanged.
        /// </summary>
        public Color additiveColor = new Color(0f, 0f, 0f, 1f);
        public Material material;

        /// <summary>
        /// LateUpdate runs after every Update, so colours changed during Update are applied in the
        /// same frame.
        /// </summary>
        private void LateUpdate()
        {
            material.SetColor("_Color", multColor);
            material.SetColor("_AdditiveColor", additiveColor);
        }
    }
}
