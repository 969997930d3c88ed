/*
 * Opens a fixed feedback form in the system browser when Hyperlink is called.
 */
using UnityEngine;

namespace FenneFen
{
    public class Hyperlinks : MonoBehaviour
    {
        public void Hyperlink()
        {
                Application.OpenURL("https://forms.example/feedback");
        }
    }
}
