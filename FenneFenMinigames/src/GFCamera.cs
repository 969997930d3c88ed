/*
 * Moves the camera each frame from raw keyboard and scroll input: the vertical axis steps along
 * world x, the horizontal axis along world z, and the scroll wheel along height y. Update runs the
 * three axis methods in turn. Each one tests the current position against its bounds and then
 * takes a fixed-speed step scaled by frame time.
 */
using UnityEngine;

namespace FenneFen.Minigames
{
    public class GFCamera : MonoBehaviour
    {
        float speed = 80f;
        float zoomSpeed = 800f;
        int lowerX = 550;
        int upperX = 975;
        int lowerZ = 350;
        int upperZ = 1150;
        int lowerZoom = 50;
        int upperZoom = 350;

        Vector3 motion;
        Vector3 zoom;
        // Update is called once per frame
        void Update()
        {
            UpdateVerticalAxis();
            UpdateHorizontalAxis();
            UpdateZoom();
        }

        void UpdateVerticalAxis()
        {
            float Vaxis = Input.GetAxisRaw("Vertical");
            // The x ceiling drops as the camera rises: at height 100 it keeps moving while x is
            // below 975 - 100 = 875. The bound is tested before the step, so x can pass it by up
            // to one step.
            if (this.transform.position.x < upperX - this.transform.position.y && Vaxis > 0)
            {
                this.transform.position += new Vector3(speed * Time.deltaTime, 0, 0);
            }
            if (this.transform.position.x > lowerX && Vaxis < 0)
            {

                this.transform.position -= new Vector3(speed * Time.deltaTime, 0, 0);
            }
        }

        void UpdateHorizontalAxis()
        {
            float Haxis = Input.GetAxisRaw("Horizontal");
            if (this.transform.position.z < upperZ - this.transform.position.y && Haxis < 0)
            {
                this.transform.position += new Vector3(0, 0, speed * Time.deltaTime);
            }
            if (this.transform.position.z > lowerZ + this.transform.position.y && Haxis > 0)
            {
                this.transform.position -= new Vector3(0, 0, speed * Time.deltaTime);
            }
        }

        void UpdateZoom()
        {
            float scrollAxis = Input.GetAxisRaw("Mouse ScrollWheel");
            if (this.transform.position.y < upperZoom && scrollAxis > 0)
            {
                this.transform.position += new Vector3(0, zoomSpeed * Time.deltaTime, 0);
            }
            if (this.transform.position.y > lowerZoom && scrollAxis < 0)
            {
                this.transform.position -= new Vector3(0, zoomSpeed * Time.deltaTime, 0);
            }
        }
    }
}
