/*
 * Fades a TextMeshPro label out while moving it upward and growing it, then deactivates its
 * object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace FenneFen
{
    public class PopupText : MonoBehaviour
    {
        private TextMeshProUGUI text;
        private Outline outline;

        public float movementSpeed;
        public float subtractedAlpha;
        public float fadeSpeedInSeconds;
        public float addedScale;

        // Start is called before the first frame update
        void Start()
        {
            text = GetComponent<TextMeshProUGUI>();
            StartCoroutine(FadeText());
        }

        IEnumerator FadeText()
        {
            // Each step removes subtractedAlpha, moves by movementSpeed, grows by addedScale, then
            // waits fadeSpeedInSeconds; from alpha 1 at 0.1 per step that makes 10 steps. A
            // subtractedAlpha of zero or less never ends the loop.
            while (text.color.a > 0.0f)
            {
                text.color -= new Color(0, 0, 0, subtractedAlpha);
                text.transform.position += new Vector3(0, movementSpeed);
                transform.localScale += new Vector3(addedScale, addedScale, 0);

                yield return new WaitForSeconds(fadeSpeedInSeconds);
            }
            gameObject.SetActive(false);
        }
    }
}
