/*
 * Writes the application version into the attached Text at start and logs it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Shared.UI
{
    /// <summary>
    /// Ensures GetComponent&lt;Text&gt;() in Start finds a Text.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class DisplayVersion : MonoBehaviour
    {
        void Start()
        {
            GetComponent<Text>().text = "VERSION: " + Application.version;

            Debug.Log("CWAE " + "VERSION: " + Application.version);
        }
    }
}
