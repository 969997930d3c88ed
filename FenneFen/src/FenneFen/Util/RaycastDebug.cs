/*
 * Logs, every frame, each UI element under the mouse on each canvas. Canvases and the event system
 * are found once in Start. Update then raycasts through each canvas's GraphicRaycaster and logs
 * the hit's depth, sorting layer and order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FenneFen.Util {
    public class RaycastDebug : MonoBehaviour
    {
        private EventSystem es;
        private readonly List<RaycastResult> results = new List<RaycastResult>();

        private Canvas[] canvases;

        private void Start()
        {
            // Only canvases present at Start are checked; canvases created later are ignored.
            canvases = FindObjectsOfType<Canvas>();
            foreach (var system in FindObjectsOfType<EventSystem>())
            {
                // If several event systems are active, the last one found is used.
                if (system.gameObject.activeSelf)
                {
                    es = system;
                }
            }
        }

        private void Update()
        {
            foreach (var canvas in canvases)
            {
                if (canvas.TryGetComponent(out GraphicRaycaster gr))
                {
                    PointerEventData p = new PointerEventData(es);
                    p.position = Input.mousePosition;
                    // The shared list is cleared for each canvas, so each log line belongs to the
                    // canvas in its message.
                    results.Clear();
                    gr.Raycast(p, results);
                    foreach (RaycastResult r in results)
                    {
                        Debug.Log($"Canvas {canvas.gameObject.name} hit {r.gameObject.name}" +
                            $" with depth {r.depth} sorting layer {r.sortingLayer} and order {r.sortingOrder}");
                    }
                }

            }
        }
    }
}
