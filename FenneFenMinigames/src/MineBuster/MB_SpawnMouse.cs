/*
 * Turns the player's click into the opening blast. It acts on the first left click of an attempt,
 * but only while lives remain and the cursor is inside a fixed world rectangle. It then spawns
 * mouseExplosion at the cursor and records hasClicked and clickTime on the manager, which waits
 * three seconds from that time before checking for the end of the round.
 */
using UnityEngine;

namespace FenneFen.Minigames.MineBuster
{
    public class MB_SpawnMouse : MonoBehaviour
    {
        // These statements delineate the bounds within which the player can click,
        // between left-right and top-down.
        private const float leftXBound = -3.60f;
        private const float rightXBound = 3.7f;
        private const float bottomYBound = -1.90f;
        private const float topYBound = 2.5f;

        // Need to reference this.
        public MB_MineBuster managerScript;

        public GameObject mouseExplosion;
        private GameObject mouseExplosionClone;

        private Camera _camera;


        void Awake()
        {
            _camera = Camera.main;
        }

        // Update is called once per frame
        void Update()
        {
            // hasClicked blocks further clicks until the manager clears it for the next round or
            // retry.
            if (Input.GetMouseButtonDown(0) && !managerScript.hasClicked && 
                managerScript.lives > 0 && IsCursorWithinBounds())
            {
                GetMouseInput();
                managerScript.hasClicked = true;
                managerScript.clickTime = Time.time;
            }
        }

        private bool IsCursorWithinBounds()
        {
            Vector3 mousePosition = Input.mousePosition;
            // Both methods use the same depth, so the bounds test and the spawn point agree.
            mousePosition.z = 6.25f;
            Vector3 objectPos = _camera.ScreenToWorldPoint(mousePosition);
            if (objectPos.x >= leftXBound && objectPos.x <= rightXBound
                && objectPos.y >= bottomYBound && objectPos.y <= topYBound)
                return true;
            return false;
        }

        // spawns the explosion at the located mouse position
        private void GetMouseInput()
        {            
            Vector3 mousePosition = Input.mousePosition;
            mousePosition.z = 6.25f;
            Vector3 objectPos = _camera.ScreenToWorldPoint(mousePosition);
            objectPos.z = 0;
            mouseExplosionClone = Instantiate(
                mouseExplosion, objectPos, Quaternion.identity);
        }
    }
}
