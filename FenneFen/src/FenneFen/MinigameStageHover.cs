/*
 * Extends EventTrigger so pointer enter, exit and click still run the base trigger entries; exit
 * and click then call undoScale, while enter adds nothing to the base behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

namespace FenneFen
{
    public class MinigameStageHover : EventTrigger
    {
        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
        }


        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            undoScale();
        }


        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            undoScale();
        }

        private void undoScale()
        {

        }
    }
}
