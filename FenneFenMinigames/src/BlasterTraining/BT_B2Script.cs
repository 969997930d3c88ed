using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.BlasterTraining
{
    public class BT_B2Script : MonoBehaviour
    {
        public Sprite fullHealthSprite;
        public Sprite[] animationSprites;
        public Sprite halfHealthSprite;
        private Image image;

        // Start is called before the first frame update
        void Start()
        {
            image = this.gameObject.GetComponent<Image>();
        }

        public void ChangeSprites()
        {
            // Once the sprite is on element 2, later calls change nothing.
            if (image.sprite != animationSprites[2])
            {
                // One sprite per frame, so the whole animation shows; the array needs at least
                // three entries or the check above throws.
                StartCoroutine(PlaySprites());
            }
        }

        IEnumerator PlaySprites()
        {
            for (int i = 0; i < animationSprites.Length; i++)
            {
                image.sprite = animationSprites[i];
                yield return null;
            }
        }

        public void ResetSprite()
        {
            image.sprite = fullHealthSprite;
        }
    }
}
