/*
 * Keeps an object at the world position and rotation it had at Start, undoing each frame any
 * movement from parents or scripts.
 */
using UnityEngine;

namespace FenneFen.Shared.UI
{
    public class AnchorInPlace : MonoBehaviour
    {
        private Vector3 anchorPosition;
        private Quaternion anchorRotation;

        // Start is called before the first frame update
        void Start()
        {
            anchorPosition = transform.position;
            anchorRotation = transform.rotation;
        }

        /// <summary>
        /// LateUpdate runs after every Update, so moves made there are reverted before rendering.
        /// </summary>
        void LateUpdate()
        {
            transform.SetPositionAndRotation(anchorPosition, anchorRotation);
        }
    }
}
