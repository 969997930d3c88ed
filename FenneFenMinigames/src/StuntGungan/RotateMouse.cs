/*
 * Rotates this object about z by the mouse's angle from the screen's bottom-left corner, clamped
 * to 0-90 degrees; a mouse at (100, 100) gives 45.
 */
using UnityEngine;

namespace FenneFen.Minigames.StuntGungan
{
    public class RotateMouse : MonoBehaviour
    {
        void Update()
        {
            Vector3 mousePos = Input.mousePosition;
            float degs = Mathf.Atan2(mousePos.y, mousePos.x) * 180 / Mathf.PI;
            degs = Mathf.Clamp(degs, 0, 90);
            transform.rotation = Quaternion.AngleAxis(degs, Vector3.forward);
        }
    }
}
