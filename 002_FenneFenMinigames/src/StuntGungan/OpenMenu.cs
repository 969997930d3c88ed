using UnityEngine;

namespace FenneFen.Shared
{
    /// <summary>
    /// Opens and closes the settings menu with Escape while Activity allows it; end and quit
    /// screens clear Activity so the menu stays shut behind them.
    /// </summary>
    public class OpenMenu : MonoBehaviour
    {
        public static bool Activity = true;
        public GameObject menu;

        // Activity is static, so a reloaded scene turns it back on.
        void Awake()
        {
            Activity = true;
        }

        void Update()
        {
            if (Activity && Input.GetKeyDown(KeyCode.Escape))
            {
                menu.SetActive(!menu.activeSelf);
            }
        }
    }
}
