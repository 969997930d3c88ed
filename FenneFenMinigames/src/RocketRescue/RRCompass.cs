/*
 * Turns this object about the z axis each frame to aim at levelEnd, adding a fixed 90 degrees to
 * the direction's atan2 angle.
 */
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRCompass : MonoBehaviour
    {
        public Transform levelEnd;

        int offset = 90;

        // Update is called once per frame
        void Update()
        {
            Vector3 distance = levelEnd.position - transform.position;
            
            float angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg + offset;

            transform.eulerAngles = Vector3.forward * angle;
        }
    }
}
