/*
 * Swaps a button between its normal and hover images, taken from children named Image and
 * HoverImage, on pointer enter and exit. It also forwards clicks and hover changes to callbacks
 * another component registers. forceActive keeps the hover image showing after the pointer leaves,
 * until disableForcedActive restores the normal image if the pointer is not over the button. Once
 * setOnlyActiveOnTurn has been called, clicks are dropped unless FCManager is in the Local phase.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FenneFen.Minigames.FleetCommander
{
    public class FCButtonHover : EventTrigger
    {
        public delegate void ClickDelegate();

        private RectTransform normal;
        private RectTransform hover;
        private bool forced = false;
        /// <summary>
        /// Tracked apart from forced so that releasing the forced state while the pointer is still
        /// over the button keeps the hover image.
        /// </summary>
        private bool hovered = false;
        private ClickDelegate click = null;
        private Action<bool> onHoverStateChange = null;
        private bool activeOnlyOnTurn = false;

        /// <summary>
        /// The children are looked up here, so the pointer handlers and forceActive depend on Start
        /// having run.
        /// </summary>
        public void Start()
        {
            normal = transform.Find("Image") as RectTransform;
            hover = transform.Find("HoverImage") as RectTransform;
        }

        /// <summary>
        /// Only clicks are gated by the phase; hovering still swaps the images in every phase.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            if (activeOnlyOnTurn && FCManager.Instance.currentPhase != EnumFCGamePhase.Local)
            {
                return;
            }

            base.OnPointerClick(eventData);

            click?.Invoke();
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);

            hovered = true;
            onHoverStateChange?.Invoke(true);

            hover.gameObject.SetActive(true);
            normal.gameObject.SetActive(false);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);

            hovered = false;
            onHoverStateChange?.Invoke(false);

            if (forced)
            {
                return;
            }

            hover.gameObject.SetActive(false);
            normal.gameObject.SetActive(true);
        }

        public void forceActive()
        {
            forced = true;

            hover.gameObject.SetActive(true);
            normal.gameObject.SetActive(false);
        }

        public void disableForcedActive()
        {
            forced = false;

            if (!hovered)
            {
                hover.gameObject.SetActive(false);
                normal.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Holds a single callback; a second registration replaces the first.
        /// </summary>
        public void registerClick(ClickDelegate click)
        {
            this.click = click;
        }

        public void registerOnHoverStateChanged(Action<bool> onHoverStateChange)
        {
            this.onHoverStateChange = onHoverStateChange;
        }

        public void setOnlyActiveOnTurn()
        {
            activeOnlyOnTurn = true;
        }
    }
}
