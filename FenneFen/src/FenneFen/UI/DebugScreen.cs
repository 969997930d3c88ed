/*
 * Debug overlay: F3 toggles a panel showing FPS, the Player-tagged object's position and rotation,
 * and a tidied scene name, and F1 moves the canvas between display indices 0 and 7. The scene name
 * is set on enable and again on every scene load, through the sceneLoaded subscription made in
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace FenneFen.UI {

    public class DebugScreen : MonoBehaviour
    {
        public GameObject Character;
        public GameObject Content;
        public Text FPS;
        public Text LocationX;
        public Text LocationY;
        public Text LocationZ;
        public Text RotationX;
        public Text RotationY;
        public Text RotationZ;
        public Text SceneName;
        public Canvas canvas;

        float time;

        // Start is called before the first frame update
        void Start()
        {
            time = Time.fixedTime;
            SceneManager.sceneLoaded += LevelWasLoaded;
        }

        // Update is called once per frame
        void Update()
        {
            if (Character == null) {
                Character = GameObject.FindGameObjectWithTag("Player");
                
            }

            if (Content.activeSelf) {
                // FPS refreshes at most every 0.5 s of Time.fixedTime, from the last frame's
                // unscaled delta truncated to a whole number.
                if (Time.fixedTime - time >= 0.5) {
                    time = Time.fixedTime;
                    float fps = (int)(1f / Time.unscaledDeltaTime);
                    FPS.text = fps.ToString("F1");
                }
                LocationX.text = "X: " + Character.transform.position.x.ToString("F2");
                LocationY.text = "Y: " + Character.transform.position.y.ToString("F2");
                LocationZ.text = "Z: " + Character.transform.position.z.ToString("F2");

                // These are the quaternion's x, y and z components, not Euler angles.
                RotationX.text = "X: " + Character.transform.rotation.x.ToString("F2");
                RotationY.text = "Y: " + Character.transform.rotation.y.ToString("F2");
                RotationZ.text = "Z: " + Character.transform.rotation.z.ToString("F2");
            }



            if ((Input.GetKeyDown(KeyCode.F3))) {
                Content.SetActive(!Content.activeSelf);
            }


            if ((Input.GetKeyDown(KeyCode.F1))) {
                if (canvas.targetDisplay == 0) {
                    // Index 7 takes the canvas off the first display, hiding it there.
                    canvas.targetDisplay = 7;
                } else {
                    canvas.targetDisplay = 0;
                }
            }
        }


        void OnEnable() {
            var sceneName = SceneManager.GetActiveScene().name.ToUpper();
            // Order matters: COMPLETED is removed before COMPLETE, or a stray D would remain.
            // "Town_2.0" becomes "TOWN_2.0", then "TOWN_", then "TOWN ".
            SceneName.text = sceneName.Replace("IN PROGRESS", "").Replace("COMPLETED", "").Replace("2.0", "").Replace("3.0", "").Replace("COMPLETE", "").Replace("_", " ");
        }

        void LevelWasLoaded(Scene s, LoadSceneMode m) {
            var sceneName = SceneManager.GetActiveScene().name.ToUpper();
            SceneName.text = sceneName.Replace("IN PROGRESS", "").Replace("COMPLETED", "").Replace("2.0", "").Replace("3.0", "").Replace("COMPLETE", "").Replace("_", " ");
        }
    }
}
