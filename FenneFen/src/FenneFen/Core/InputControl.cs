using UnityEngine;

namespace FenneFen.Core
{
    /// <summary>
    /// Tells whether the player last used the keyboard and mouse or a controller: a joystick
    /// button makes it Controller, any other key or a mouse move makes it KeyboardMouse.
    /// </summary>
    public class InputControl : MonoBehaviour
    {
        public enum InputType
        {
            KeyboardMouse,
            Controller
        }

        public static InputControl Instance;

        private InputType lastInput = InputType.KeyboardMouse;

        private void Awake()
        {
            Instance = this;
        }

        private void Update()
        {
            for (int i = 0; i < 20; i++)
            {
                if (Input.GetKeyDown("joystick button " + i))
                {
                    lastInput = InputType.Controller;
                    return;
                }
            }

            if (Input.anyKeyDown || Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
            {
                lastInput = InputType.KeyboardMouse;
            }
        }

        public InputType GetInputType()
        {
            return lastInput;
        }
    }
}
