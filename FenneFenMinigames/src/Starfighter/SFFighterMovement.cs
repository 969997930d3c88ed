using UnityEngine;

namespace FenneFen.Minigames.Starfighter
{
    //  This script is in charge of the movement of the starfighter assigned to the player 
    public class SFFighterMovement : MonoBehaviour
    {
        public float ZOffset = 30.0f;
        public float moveSpeed = 0.1f;

        // FixedUpdate is called at a fixed timestep
        void FixedUpdate()
        {
            // The parent must have a Camera. The fighter only moves while that camera is enabled.
            if (transform.parent.GetComponent<Camera>().enabled)
            {
                Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
                screenPos.z = ZOffset;
                float y = Screen.height * 0.5f;
                float x = Screen.width * 0.5f;
                //this prevents the starfighter to be under the start text when the back is pressed while the game is on the start texts state
                float posY = Mathf.Clamp((Input.mousePosition.y - y) * 0.55f + y, -y * 0.45f + y, y * 0.6f + y);
                float posX = (Input.mousePosition.x - x) * 0.55f + x;
                // Each fixed step covers moveSpeed of the remaining gap, 10% by default, which
                // smooths the motion.
                posX = Mathf.Lerp(screenPos.x, posX, moveSpeed);
                posY = Mathf.Lerp(screenPos.y, posY, moveSpeed);

                Vector3 posToGo = new Vector3(posX, posY, ZOffset);  //position where the starfighter should go

                transform.position = Camera.main.ScreenToWorldPoint(posToGo);

                // Pitch comes from the vertical pixel gap and roll from 1.5 times the horizontal
                // gap, both in degrees.
                Vector3 TargetRotation = new Vector3((screenPos.y - posY), 0, (screenPos.x - posX) * 1.5f);  //the starfighter rotates on X and Z axis
                transform.localEulerAngles = TargetRotation;
            }

        }
    }
}
