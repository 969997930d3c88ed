using UnityEngine;
using UnityEngine.UI;

namespace FenneFen
{
    /// <summary>
    /// Description: This class manages the flashing and clicking events of a button object.
    /// </summary>
    [RequireComponent(typeof(FlashButtonEventTrigger), typeof(Image))]
    public class FlashButton : MonoBehaviour
    {
        /// <summary>
        /// Sprite for logo when object is not hovered/pressed.
        /// </summary>
        [Header("Images")] public Sprite UpImage;

        /// <summary>
        /// Sprite for logo when object is hovered.
        /// </summary>
        public Sprite OverImage;

        /// <summary>
        /// Sprite for logo when object is pressed.
        /// </summary>
        public Sprite DownImage;

        /// <summary>
        /// The rectangle that represents the physical size of object.
        /// </summary>
        [Header("Translations")] public RectTransform ObjectToTranslate;

        /// <summary>
        /// Text object that moves with logo.
        /// </summary>
        public Graphic GraphicOnObject;

        /// <summary>
        /// Offset of Text object when object is not pressed/hovered.
        /// </summary>
        public Vector3 UpDelta;

        /// <summary>
        /// Offset of Text object when object is hovered.
        /// </summary>
        public Vector3 OverDelta;

        /// <summary>
        /// Offset of Text object when object is pressed/clicked.
        /// </summary>
        public Vector3 DownDelta;

        /// <summary>
        /// Offset of Text object when object is disabled (interactable = false).
        /// </summary>
        public Vector3 DisabledDelta;

        private FlashButtonEventTrigger trigger;
        private Image img;
        private Vector3 originalLocalPos;

        /// <summary>
        /// Registering here replaces any earlier callback on the trigger, so only one FlashButton
        /// can listen to a given trigger.
        /// </summary>
        public void Start()
        {
            trigger = GetComponent<FlashButtonEventTrigger>();
            trigger.callback = onButtonState;

            img = GetComponent<Image>();
            // The starting local position is the base every state offset is added to, so offsets
            // never accumulate across frames.
            originalLocalPos = ObjectToTranslate.localPosition;
        }

        /// <summary>
        /// Called every frame by the trigger, so each call fully resets sprite, position and alpha
        /// from the given state.
        /// </summary>
        public void onButtonState(FlashButtonEventTrigger.EnumButtonState state)
        {
            // Alpha starts at 1 for every state and only Disabled lowers it, so leaving Disabled
            // restores full opacity.
            Color imageColour = img.color;
            imageColour.a = 1;

            Color textcolour = GraphicOnObject.color;
            textcolour.a = 1;

            switch (state)
            {
                case FlashButtonEventTrigger.EnumButtonState.Normal:

                    img.sprite = UpImage;
                    ObjectToTranslate.localPosition = originalLocalPos + UpDelta;
                    break;
                case FlashButtonEventTrigger.EnumButtonState.Hovered:

                    img.sprite = OverImage;
                    ObjectToTranslate.localPosition = originalLocalPos + OverDelta;
                    break;
                case FlashButtonEventTrigger.EnumButtonState.Pressed:

                    img.sprite = DownImage;
                    ObjectToTranslate.localPosition = originalLocalPos + DownDelta;
                    break;
                case FlashButtonEventTrigger.EnumButtonState.Disabled:

                    // A disabled button reuses the normal sprite and shows its disabled look only
                    // through half alpha and its own offset.
                    img.sprite = UpImage;
                    imageColour.a = 0.5f;
                    textcolour.a = 0.5f;
                    ObjectToTranslate.localPosition = originalLocalPos + DisabledDelta;
                    break;
            }

            // Colours are written after the switch so the alpha chosen above applies to both the
            // image and the graphic.
            img.color = imageColour;
            GraphicOnObject.color = textcolour;
        }
    }
}
