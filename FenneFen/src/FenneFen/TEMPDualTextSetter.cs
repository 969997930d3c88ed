/*
 * Writes one string into every Text under this object, activating each one, and shows or hides the
 * whole object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen
{
    public class TEMPDualTextSetter : MonoBehaviour
    {
        /// <summary>
        /// Stays empty until Awake fills it, so setText before Awake changes nothing.
        /// </summary>
        private Text[] texts = new Text[0];

        private void Awake()
        {
            // Passing true also finds inactive children, so hidden copies get updated too.
            this.texts = GetComponentsInChildren<Text>(true);
        }

        public void showAndSetText(string text)
        {
            gameObject.SetActive(true);
            setText(text);
        }
        public void setText(string text)
        {
            foreach (Text uiText in texts)
            {
                uiText.gameObject.SetActive(true);
                uiText.text = text;
            }
        }
        public void hide()
        {
            gameObject.SetActive(false);
        }
    }
}
