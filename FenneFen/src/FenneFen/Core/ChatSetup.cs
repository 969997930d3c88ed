using FenneFen.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Core
{
    /// <summary>
    /// Sits on the Network object and opens direct-message panels under UIManager.DMParent, one per
    /// player. PlayerManager enables it once the local player has spawned; until then no panel
    /// opens.
    /// </summary>
    public class ChatSetup : MonoBehaviour
    {
        public GameObject DMPrefab;

        /// <summary>
        /// Opens the panel for an account id, made on first use and named "DM CT-id", and brings
        /// it to the front.
        /// </summary>
        public void GenerateDMs(int id)
        {
            if (!enabled)
            {
                return;
            }

            Transform parent = UIManager.Instance.DMParent;
            Transform panel = parent.Find("DM CT-" + id);
            if (panel == null)
            {
                panel = Instantiate(DMPrefab, parent).transform;
                panel.name = "DM CT-" + id;
                panel.GetComponentInChildren<Text>().text = "CT-" + id;
            }
            panel.gameObject.SetActive(true);
            panel.SetAsLastSibling();
        }
    }
}
