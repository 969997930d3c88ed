/*
 * Slides this object horizontally across its parent Text in a repeating sweep. OnEnable reads the
 * parent's alignment once and starts a coroutine that moves it by speed each fixed step. Update
 * keeps the sweep width equal to the text's preferred width plus 60. Past the far edge for that
 * alignment, the object jumps back to the start edge and pauses for loopDelay seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace FenneFen.Minigames.Shared
{
    public class Shimmer : MonoBehaviour
    {
        public float speed = 5f;
        public float loopDelay = 1f;
        
        private float width;
        /// <summary>
        /// Read only in OnEnable, so a later alignment change keeps the old sweep range.
        /// </summary>
        private TextAnchor alignment;
        
        private void OnEnable()
        {
            width = transform.parent.GetComponent<Text>().preferredWidth + 60;
            alignment = transform.parent.GetComponent<Text>().alignment;

            StartCoroutine(EnumShimmer());
        }

        private void Update()
        {
            // Re-read every frame so the range follows text whose content changes while enabled.
            width = transform.parent.GetComponent<Text>().preferredWidth + 60;
        }

        IEnumerator EnumShimmer()
        {
            while (true)
            {
                float newX = transform.localPosition.x + speed;
                // Left alignment sweeps from -40 to width, right from -width to 40, and center
                // from -width/2 to width/2.
                switch (alignment)
                {
                    case TextAnchor.LowerLeft:
                    case TextAnchor.MiddleLeft:
                    case TextAnchor.UpperLeft:
                        if (newX > width)
                        {
                            newX = -40;
                            transform.localPosition = new Vector3(newX, 0, 0);
                            yield return new WaitForSeconds(loopDelay);
                        }
                        break;
                    case TextAnchor.LowerRight:
                    case TextAnchor.MiddleRight:
                    case TextAnchor.UpperRight:
                        if (newX > 40)
                        {
                            newX = -width;
                            transform.localPosition = new Vector3(newX, 0, 0);
                            yield return new WaitForSeconds(loopDelay);
                        }
                        break;
                    case TextAnchor.LowerCenter:
                    case TextAnchor.MiddleCenter:
                    case TextAnchor.UpperCenter:
                        if (newX > width/2)
                        {
                            newX = -width / 2;
                            transform.localPosition = new Vector3(newX, 0, 0);
                            yield return new WaitForSeconds(loopDelay);
                        }
                        break;
                }
                // y and z are forced to 0 each step, and speed is applied per fixed step with no
                // time scaling.
                transform.localPosition = new Vector3(newX, 0, 0);
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
