using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.FleetCommander
{
    /// <summary>
    /// Tints the powerup pickup animation; the animation event passes a six-digit RRGGBB hex
    /// string.
    /// </summary>
    public class FCPowerupPickupColor : MonoBehaviour
    {
        public Material additiveMaterial;
        public Image icon;

        public void onAnimationStart(string rgbHex = "000000")
        {
            // A string that is not hex makes Parse throw; "FF8000" gives r=1, g≈0.502, b=0.
            var rgb = int.Parse(rgbHex, System.Globalization.NumberStyles.HexNumber);

            // NOTE: the color is parsed by hand from the hex string, alpha is always 1
            var r = ((rgb & 0xFF0000) >> 16) / 255f;
            var g = ((rgb & 0x00FF00) >> 8) / 255f;
            var b = (rgb & 0x0000FF) / 255f;
            var color = new Color(r, g, b, 1f);

            Debug.Log(string.Format("powerup pick animation start: {0}", color));

            icon.SetNativeSize(); // needed since in canvas we Size to Parent
            // This sets the color on the shared material asset, so every user of that material
            // changes.
            additiveMaterial.SetColor("_AdditiveColor", color);
        }
    }
}
