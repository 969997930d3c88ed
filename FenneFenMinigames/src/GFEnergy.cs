/*
 * Shows the shared GFStats energy total in a UI text; AddEnergy applies a signed change, refreshes
 * the text and returns the new total.
 */
using UnityEngine;
using UnityEngine.UI;


namespace FenneFen.Minigames
{
    public class GFEnergy : MonoBehaviour
    {
        public Text energyText;
        // Start is called before the first frame update
        void Start()
        {
            energyText.text = GFStats.energy.ToString();
        }

        public int AddEnergy(int addedEnergy)
        {
            GFStats.energy += addedEnergy;
            energyText.text = GFStats.energy.ToString();
            return GFStats.energy;
        }
    }
}
