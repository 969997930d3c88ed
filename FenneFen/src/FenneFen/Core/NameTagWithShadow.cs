/*
 * Drives a world-space name tag that has a text shadow. Start moves both texts onto the "Hide With
 * F3" layer. Update turns the object toward the main camera when faceCamera is set. The setters
 * write text to both labels but color only to the main one.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Core
{
    public class NameTagWithShadow : MonoBehaviour
    {
        private Camera cam;
        public TextMeshPro nameTag;
        public TextMeshPro dropShadow;
        public RectTransform uiToRotate;
        public bool faceCamera;

        // Puts the name tag and its shadow on the layer that is hidden with F3.
        private void Start()
        {
            nameTag.gameObject.layer = LayerMask.NameToLayer("Hide With F3");
            dropShadow.gameObject.layer = LayerMask.NameToLayer("Hide With F3");
        }

        /// <summary>
        /// Keeps the name tag facing the main camera.
        /// </summary>
        private void Update()
        {
            // The camera is looked up again whenever it is lost or disabled; if no object is
            // tagged "MainCamera", the frame is skipped.
            if (cam == null || !cam.isActiveAndEnabled)
            {
                if (GameObject.FindGameObjectWithTag("MainCamera"))
                {
                    cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
                }
                else
                {
                    return;
                }
            }
            if (faceCamera)
            {
                // The object's forward axis points at the camera.
                Quaternion rot = Quaternion.LookRotation(cam.transform.position - transform.position);
                transform.rotation = rot;
                Vector3 eulerRot = rot.eulerAngles;
                // The UI copies pitch and yaw but drops roll, so the text stays level.
                uiToRotate.rotation = Quaternion.Euler(eulerRot.x, eulerRot.y, 0);
            }
        }

        public void setColorAndText(Color c, string text)
        {
            setColor(c);
            setText(text);
        }

        public void setText(string text)
        {
            nameTag.text = text;
            dropShadow.text = text;
        }

        public void setColor(Color color)
        {
            // The shadow keeps its own color.
            nameTag.color = color;
        }
    }
}
