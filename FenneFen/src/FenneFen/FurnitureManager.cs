/*
 * Holds a furniture item's ids, state and colliders, and eases the item toward NewPosition every
 * frame.
 */
using UnityEngine;

namespace FenneFen
{
    public class FurnitureManager : MonoBehaviour
    {
        public int itemId;
        public int instanceId;
        public int itemState;

        public Collider[] collider;

        public Vector3 NewPosition;

        // Update is called once per frame
        void Update()
        {
            if (NewPosition != null)
            {
                if (NewPosition != Vector3.zero)
                {
                    // Closes Time.deltaTime * 10 of the gap each frame, about a sixth at 60 fps; a
                    // zero vector means no target.
                    transform.position = Vector3.Lerp(transform.position, NewPosition, Time.deltaTime * 10);
                }
            }
        }
    }
}
