using UnityEngine;

namespace FenneFen.Shared
{
    /// <summary>
    /// Settings menu, the parent of UIManager.settingsMenu. ResetMenu brings the menu back to its
    /// first page; the free camera (FPSCamera) leaves through DespawnFreeCam.
    /// </summary>
    public class CWASettings : MonoBehaviour
    {
        [Tooltip("Pages of the settings menu; ResetMenu shows only the first")]
        public GameObject[] Pages;
        [Tooltip("Shown again when the free camera is left, e.g. the HUD and Scrollable")]
        public GameObject[] ShowAfterFreeCam;

        public void ResetMenu()
        {
            for (int i = 0; i < Pages.Length; i++)
            {
                Pages[i].SetActive(i == 0);
            }
        }

        public void DespawnFreeCam(GameObject freeCam)
        {
            Destroy(freeCam);
            foreach (GameObject g in ShowAfterFreeCam)
            {
                g.SetActive(true);
            }
        }
    }
}
