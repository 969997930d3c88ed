using UnityEngine;

namespace FenneFen.Shared
{
    /// <summary>
    /// Settings-menu switch; end and quit screens clear Activity so the menu stays shut behind them.
    /// </summary>
    public class OpenMenu : MonoBehaviour
    {
        public static bool Activity = true;
    }
}
