/*
 * Follows the player every frame at z = -10 and keeps the camera's height at or above
 * bottomBounds.
 */
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRCamera : MonoBehaviour
    {
        public GameObject playerObject;
        public float bottomBounds;

        // Update is called once per frame
        void Update()
        {
            if(playerObject.transform.position.y >= bottomBounds)
            {
                     
                gameObject.transform.position = new Vector3(playerObject.transform.position.x, playerObject.transform.position.y, -10);
            }
            else
            {
                // Below the bound only x follows, so a player at y -5 with a bound of 0 leaves the
                // camera at y 0.
                gameObject.transform.position = new Vector3(playerObject.transform.position.x, bottomBounds, -10);
            }
            

        }
    }
}
