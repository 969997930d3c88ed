/*
 * A free-flying camera controller that reads input on every physics tick. Each tick it rotates
 * from the mouse axes, moves along its own local axes, and turns key presses into changes to the
 * camera: far clip, field of view, depth-of-field focus, visible layers, the HUD, screenshots and
 * despawn. It then writes the current values to the HUD texts. OnEnable caches the Camera, Start
 * captures speed into baseSpeed, and FixedUpdate rebuilds speed from baseSpeed every tick.
 * OnDisable shows all layers again, and OnDestroy gives the cursor back.
 */
using FenneFen.Core;
using UnityEngine;
using UnityEngine.PostProcessing;
using FenneFen.Shared;
using UnityEngine.UI;

namespace UnityStandardAssets.Shared
{
    public class FPSCamera : MonoBehaviour
    {
        // CONFIG
        /// <summary>
        /// default axes
        /// </summary>
        public RotationAxes axes = RotationAxes.MouseXAndY;
        /// <summary>
        /// Only the MouseX-only mode reads this; the other modes scale mouse input by speed
        /// instead.
        /// </summary>
        private float sensitivityX = 15F;
        private float sensitivityY = 15F;
        public float minimumX = -360F;
        public float maximumX = 360F;
        /// <summary>
        /// Pitch limits in degrees; rotationY is clamped into this range each tick, so with the
        /// defaults the view stays within 60 degrees above or below level.
        /// </summary>
        public float minimumY = -60F;
        public float maximumY = 60F;
        /// <summary>
        /// the speed(if you want change speed while in game write it = speed)
        /// </summary>
        public float speed = 15f;
        /// <summary>
        /// Accumulated pitch, kept here rather than read back from localEulerAngles, whose x value
        /// wraps into 0–360 and would not clamp against a negative minimum.
        /// </summary>
        float rotationY = 0F;
        /// <summary>
        /// Translation speed in units per second; the scroll wheel changes it and it is clamped to
        /// 0..100 each tick.
        /// </summary>
        public float MoveSpeed = 60f;
        private GameObject target;
        private Camera cam;

        // CAMERA UI
        public Text SpeedInfo;
        public Text RenderInfo;
        public Text FolderInfo;
        public Text DOFInfo;
        public Text FOVInfo;

        /// <summary>
        /// Receives DespawnFreeCam with this object when Escape is pressed.
        /// </summary>
        public CWASettings settings;
        public enum RotationAxes
        {
            MouseXAndY, MouseX, MouseY
        }

        void FixedUpdate()
        {
            // keep the cursor hidden
            if (Cursor.visible)
            {
                Cursor.visible = false;
            }

            // make the freecam speed faster if its a controller
            if (InputControl.Instance.GetInputType() == InputControl.InputType.Controller)
            {
                // speed is rebuilt from baseSpeed every tick, so only baseSpeed (captured from
                // speed in Start) sets the base. Controller input gets eight times it, e.g. 15
                // becomes 120.
                speed = baseSpeed * 8;
            }
            else
            {
                // else use default speed (baseSpeed is the default speed)
                speed = baseSpeed;
            }


            // freecam movement
            if (axes == RotationAxes.MouseXAndY)
            {
                // Mouse input adds to pitch; for example, an axis value of 0.1 at speed 15 adds
                // 1.5 degrees before the clamp.
                rotationY += Input.GetAxis("Mouse Y") * speed;
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                transform.Rotate(0, Input.GetAxis("Mouse X") * speed, 0);

                // This overwrites the rotation that Rotate just applied: it keeps the new yaw,
                // sets pitch from the clamped rotationY, and zeroes roll. Pitch is negated because
                // a positive x rotation in Unity tilts the view down.
                transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
            }
            else if (axes == RotationAxes.MouseX)
            {
                transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
            }
            else
            {
                // Pitch-only mode: yaw is left untouched.
                rotationY += Input.GetAxis("Mouse Y") * speed;
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
            }

            // key controls
            if (Input.GetKey(KeyCode.Alpha3) || Input.GetKey(KeyCode.KeypadPlus))
            {
                // Increase render distance
                cam.farClipPlane = cam.farClipPlane + 50;
            }

            // GetKey is true on every tick the key is held, so holding the key changes the far
            // clip by 50 per tick.
            if (Input.GetKey(KeyCode.Alpha4) || Input.GetKey(KeyCode.KeypadMinus))
            {
                // Decrease render distance
                cam.farClipPlane = cam.farClipPlane - 50;
            }

            // GetKeyDown fires once per press, so each press flips the HUD child's active state
            // once.
            if (Input.GetKeyDown(KeyCode.X))
            {
                // Toggle UI HUD
                transform.GetChild(0).gameObject.SetActive(!transform.GetChild(0).gameObject.activeSelf);
            }

            // GetMouseButton stays true while the button is held, so a held click calls
            // CaptureScreenshot on each tick.
            if (Input.GetMouseButton(0))
            {
                // Screenshot
                GetComponent<ScreenShot>().CaptureScreenshot();
            }

            // XOR flips only the bit for this layer (layer 9 would be bit value 512), so a second
            // press restores the previous visibility.
            if (Input.GetKeyDown(KeyCode.C))
            {
                // Toggle Gear
                cam.cullingMask ^= 1 << LayerMask.NameToLayer("Gear");
            }

            if (Input.GetKeyDown(KeyCode.Z))
            {
                // Toggle F3
                cam.cullingMask ^= 1 << LayerMask.NameToLayer("Hide With F3");
            }

            if (Input.GetKeyDown(KeyCode.V))
            {
                // Toggle Enemy
                cam.cullingMask ^= 1 << LayerMask.NameToLayer("Enemy");
            }

            if (Input.GetKeyDown(KeyCode.B))
            {
                // Toggle Depth of Field
                cam.GetComponent<PostProcessingBehaviour>().profile.depthOfField.enabled = !cam.GetComponent<PostProcessingBehaviour>().profile.depthOfField.enabled;
            }

            if (Input.GetKey(KeyCode.Alpha1) || Input.GetKey(KeyCode.Keypad1))
            {
                // Decrease Depth of Field Focus
                DepthOfFieldModel.Settings dofSettings = cam.GetComponent<PostProcessingBehaviour>().profile.depthOfField.settings;
                // The settings are copied out, edited, and assigned back on the next line. Editing
                // the struct copy alone would not reach the profile.
                dofSettings.focusDistance = dofSettings.focusDistance - 0.1f;
                cam.GetComponent<PostProcessingBehaviour>().profile.depthOfField.settings = dofSettings;
            }

            if (Input.GetKey(KeyCode.Alpha2) || Input.GetKey(KeyCode.Keypad2))
            {
                // Increase Depth of Field Focus
                DepthOfFieldModel.Settings dofSettings = cam.GetComponent<PostProcessingBehaviour>().profile.depthOfField.settings;
                dofSettings.focusDistance = dofSettings.focusDistance + 0.1f;
                cam.GetComponent<PostProcessingBehaviour>().profile.depthOfField.settings = dofSettings;
            }

            // Changes the field of view by one degree per tick while the key is held.
            if (Input.GetKey(KeyCode.Alpha5) || Input.GetKey(KeyCode.Keypad5))
            {
                // Decrease FOV
                cam.fieldOfView = cam.fieldOfView - 1;
            }

            if (Input.GetKey(KeyCode.Alpha6) || Input.GetKey(KeyCode.Keypad6))
            {
                // Increase FOV
                cam.fieldOfView = cam.fieldOfView + 1;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Despawn
                settings.DespawnFreeCam(this.gameObject);
            }

            // Moves in local space at units per second. For example, MoveSpeed 60, a 0.02 s tick
            // and a full axis move the camera 1.2 units per tick.
            transform.Translate(Vector3.forward * MoveSpeed * Time.deltaTime * Input.GetAxis("Vertical"), transform);
            transform.Translate(Vector3.right * MoveSpeed * Time.deltaTime * Input.GetAxis("Horizontal"), transform);
            transform.Translate(Vector3.up * MoveSpeed * Time.deltaTime * Input.GetAxis("Flight"), transform);
            // Scrolling up lowers the speed; a wheel value of 0.1 subtracts 1.
            MoveSpeed -= Input.GetAxis("Mouse ScrollWheel") * 10;
            MoveSpeed = Mathf.Clamp(MoveSpeed, 0, 100);

            // Update HUD
            SpeedInfo.text = "MOVE SPEED: " + MoveSpeed;
            // The HUD shows raw values each tick, so it reflects key and scroll changes made
            // earlier in the same tick.
            RenderInfo.text = "RENDER DIST: " + cam.farClipPlane;
            DOFInfo.text = "DEPTH OF FIELD: " + cam.GetComponent<PostProcessingBehaviour>().profile.depthOfField.settings.focusDistance;
            FOVInfo.text = "FIELD OF VIEW: " + cam.fieldOfView;
        }

        /// <summary>
        /// Set once in Start; FixedUpdate derives speed from it.
        /// </summary>
        float baseSpeed;
        void Start()
        {
            // freezing the mouse at the middle of the screen
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            FolderInfo.text = "SCREENSHOT FOLDER: " + Application.dataPath + "/screenshots";
            // Captured after inspector values have been applied. Later writes to speed are
            // overwritten on the next tick.
            baseSpeed = speed;
        }

        void OnEnable()
        {
            // OnEnable runs before Start and before any FixedUpdate, so cam is set before the
            // first tick uses it.
            cam = GetComponent<Camera>();
        }

        void OnDisable()
        {
            // A mask of -1 sets every bit, so any layers hidden with C, Z or V become visible
            // again.
            cam.cullingMask = -1;
        }

        void OnDestroy()
        {
            // Unlocks and shows the cursor that Start locked and FixedUpdate kept hidden.
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }
}
