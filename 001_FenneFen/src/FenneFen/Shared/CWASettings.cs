using UnityEngine;
using UnityStandardAssets.Shared;

namespace FenneFen.Shared
{
    /// <summary>
    /// Settings menu, the parent of UIManager.settingsMenu. ResetMenu brings the menu back to its
    /// first page; the free camera (FPSCamera) is spawned from here and despawns itself through
    /// DespawnFreeCam.
    /// </summary>
    public class CWASettings : MonoBehaviour
    {
        [Tooltip("Pages of the settings menu; ResetMenu shows only the first")]
        public GameObject[] Pages;
        public GameObject FreeCamPrefab;
        [Tooltip("Switched off while the free camera is out, e.g. the HUD and Scrollable (which also stops the player)")]
        public GameObject[] HideWhileFreeCam;

        public void ResetMenu()
        {
            for (int i = 0; i < Pages.Length; i++)
            {
                Pages[i].SetActive(i == 0);
            }
        }

        /// <summary>
        /// Settings button: puts the free camera where the main camera is.
        /// </summary>
        public void SpawnFreeCam()
        {
            Transform view = Camera.main.transform;
            GameObject freeCam = Instantiate(FreeCamPrefab, view.position, view.rotation);
            freeCam.GetComponent<FPSCamera>().settings = this;
            foreach (GameObject g in HideWhileFreeCam)
            {
                g.SetActive(false);
            }
        }

        public void DespawnFreeCam(GameObject freeCam)
        {
            Destroy(freeCam);
            foreach (GameObject g in HideWhileFreeCam)
            {
                g.SetActive(true);
            }
        }
    }
}
