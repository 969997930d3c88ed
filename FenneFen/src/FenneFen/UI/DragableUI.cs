/*
 * Lets a UI element be dragged with the pointer while keeping all four corners on screen, and
 * hides the object tagged Scrollable for the length of the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace FenneFen.UI {
	public class DragableUI : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
	{
        private Vector2 lastMousePosition;
        /// <summary>
        /// Cached because FindGameObjectWithTag finds only active objects, and this one is inactive
        /// during a drag.
        /// </summary>
        GameObject Scrollable;

        public void OnBeginDrag(PointerEventData eventData) {
            Debug.Log("Begin Drag");
            lastMousePosition = eventData.position;
            if(Scrollable == null) {
                Scrollable = GameObject.FindGameObjectWithTag("Scrollable");
            }
            Scrollable.SetActive(false);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 currentMousePosition = eventData.position;
            Vector2 diff = currentMousePosition - lastMousePosition;
            RectTransform rect = GetComponent<RectTransform>();

            // Moves by the pointer delta since the previous drag event.
            Vector3 newPosition = rect.position + new Vector3(diff.x, diff.y, transform.position.z);
            Vector3 oldPosition = rect.position;

            rect.position = newPosition;
            // A step that would push any corner off screen is undone whole, so the element stops
            // short of the edge instead of being clamped to it.
            if(!IsRectTransformInsideScreen(rect))
            {
                rect.position = oldPosition;
            }
            lastMousePosition = currentMousePosition;
        }
        public void OnEndDrag(PointerEventData eventData) {
            Debug.Log("End Drag");
            Scrollable.SetActive(true);
        }
        private bool IsRectTransformInsideScreen(RectTransform rectTransform)
        {
            bool isInside = false;
            Vector3[] corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            int visibleCorners = 0;
            // World corners are compared with pixel bounds, which match on a screen-space overlay
            // canvas.
            Rect rect = new Rect(0, 0, Screen.width, Screen.height);
            foreach (Vector3 corner in corners)
            {
                if (rect.Contains(corner))
                {
                    visibleCorners++;
                }
            }
            if (visibleCorners == 4)
            {
                isInside = true;
            }
            return isInside;
        }
    }
}
