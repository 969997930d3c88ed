/*
 * Turns the attached HighlightEffect on while the renderer is visible and closer than 4000 units
 * to the main camera, and off when it is farther away. While the object is off-screen, the
 * highlight keeps its last state.
 */
using HighlightPlus;
using UnityEngine;

namespace FenneFen.Minigames.Starfighter
{
    public class LimitHighlightDistance : MonoBehaviour
    {
        public GameObject player;
        private HighlightEffect highlights;

        // Start is called before the first frame update
        void Start()
        {
            highlights = gameObject.GetComponent<HighlightEffect>();
        }

        // Update is called once per frame
        void Update()
        {

            if (GetComponent<Renderer>().isVisible)
            {
                if (Vector3.Distance(transform.position, Camera.main.transform.position) < 4000)
                {
                    if (!highlights.enabled)
                        highlights.enabled = true;
                }
                else
                {
                    // At exactly 4000 units neither branch changes the highlight.
                    if (Vector3.Distance(transform.position, Camera.main.transform.position) > 4000 && highlights.enabled)
                        highlights.enabled = false;
                }
            }

        }
    }

}
