/*
 * Spins the object a little every frame about its own x, y and z axes.
 */
using UnityEngine;

namespace FenneFen.Misc
{
    public class Rotate : MonoBehaviour
    {
        public int x = 5;
        public int y = 3;
        public int z = 5;

        // Update is called once per frame
        public void Update()
        {

            if (Input.GetMouseButton(1))
            {
                // Speeds are degrees per second about local axes; at 50 frames per second, x = 5
                // turns 0.1 degrees per frame.
                transform.Rotate(Vector3.right, x * Time.deltaTime);
                transform.Rotate(Vector3.up, y * Time.deltaTime);
                transform.Rotate(Vector3.forward, z * Time.deltaTime);
            }
            else
            {
                transform.Rotate(Vector3.right, x * Time.deltaTime);
                transform.Rotate(Vector3.up, y * Time.deltaTime);
                transform.Rotate(Vector3.forward, z * Time.deltaTime);
            }
        } 
    }
}
