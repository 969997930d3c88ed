using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FenneFen
{
    /// <summary>
    /// Description: This class manages the different types of button clicking/interactions for flashing effects.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class FlashButtonEventTrigger : EventTrigger
    {
        /// <summary>
        /// Enum variable representing different types of states.
        /// </summary>
        public enum EnumButtonState { Normal, Hovered, Pressed, Disabled }

        /// <summary>
        /// Pointer state is only recorded here; the visual state is derived from these flags each
        /// frame in LateUpdate.
        /// </summary>
        private bool hovered;
        private bool pressed;

        /// <summary>
        /// Receives the current state of the button.
        /// </summary>
        public Action<EnumButtonState> callback;

        private Button btn;

        void Start()
        {
            // The button reference is only set here, so LateUpdate depends on Start having run
            // first.
            btn = GetComponent<Button>();
        }

        /// <summary>
        /// Description: Method called when pointer enters area of a button object.
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            hovered = true;
        }

        /// <summary>
        /// Description: Method called when pointer exits area of a button object.
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            hovered = false;
        }

        /// <summary>
        /// Description: Method called when pointer clicks down on a button object.
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            pressed = true;
        }

        /// <summary>
        /// Description: Method called when pointer clicks up on a button object.
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            pressed = false;
        }

        //report the current state every frame
        void LateUpdate()
        {
            // Disabled takes priority over press and hover, so a non-interactable button never
            // shows those looks.
            if (!btn.enabled || !btn.interactable)
            {
                // The callback is invoked without a null check, so a listener must be registered
                // before the first LateUpdate.
                callback(EnumButtonState.Disabled);
                return;
            }

            // Pressed outranks hovered, so holding the pointer down keeps the pressed look even
            // after the pointer leaves.
            if (pressed)
            {
                callback(EnumButtonState.Pressed);
                return;
            }

            if (hovered)
            {
                callback(EnumButtonState.Hovered);
            }
            else
            {
                callback(EnumButtonState.Normal);
            }
        }
    }
}
