/*
 * Fills a 480 by 560 box with 16 and 32 stars made from two prefabs. Each star gets a random pale
 * tint, half scale and a random spot inside the box. STStarboxStar then scrolls and wraps each
 * star using the same box constants.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.StarTyper
{
    public class STStarbox : MonoBehaviour
    {
        /// <summary>
        /// These box sizes are shared with STStarboxStar, which wraps stars within them.
        /// </summary>
        public const int starboxW = 480;
        public const int starboxH = 560;

        private const int numType2 = 16;
        private const int numType3 = 32;

        private List<GameObject> stars = new List<GameObject>();

        public GameObject star2;
        public GameObject star3;

        private void Start()
        {
            for (int i = 0; i < numType2; i++)
            {
                createStar(star2);
            }
            for (int i = 0; i < numType3; i++)
            {
                createStar(star3);
            }
        }

        private void createStar(GameObject prefab)
        {
            GameObject starObject = Instantiate(prefab, transform);
            stars.Add(starObject);
            STStarboxStar star = starObject.GetComponent<STStarboxStar>();
            //randomize colors
            UnityEngine.UI.Image img = starObject.GetComponent<UnityEngine.UI.Image>();
            Color color = img.color;
            // Integer Random.Range leaves out its maximum, so each channel is 190 to 249 out of
            // 255, about 0.75 to 0.98, which gives near-white tints.
            color.r = Random.Range(190, 250) / 255f;
            color.g = Random.Range(190, 250) / 255f;
            color.b = Random.Range(190, 250) / 255f;
            img.color = color;
            //set sizes
            Vector3 scale = starObject.transform.localScale;
            scale.x = scale.y = 0.5f;
            starObject.transform.localScale = scale;
            //randomize positions
            Vector3 pos = default(Vector3);
            // x runs from 1 to starboxW - width - 1. y is negated because the box extends downward
            // from its top edge at 0.
            pos.x = Random.Range(1, starboxW - star.width);
            pos.y = -Random.Range(0, starboxH - star.height);
            starObject.transform.localPosition = pos;
        }
    }

}
