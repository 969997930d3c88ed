/*
 * Maps each voice-over type to its FCVoiceOver child and plays requested lines behind one shared
 * five-second cooldown, dropping requests that come within five seconds of the last line played.
 */
using UnityEngine;

namespace FenneFen.Minigames.FleetCommander.VoiceOvers
{
    public class FCVoiceOverController : MonoBehaviour
    {
        public static FCVoiceOverController instance { get; private set; }

        private FCVoiceOver[] voiceOvers = new FCVoiceOver[(int)EnumFCVoiceOver.SIZE];

        private float voCoolDown;

        private void Start()
        {
            instance = this;

            // setup vo map
            FCVoiceOver[] voManagers = GetComponentsInChildren<FCVoiceOver>();
            foreach (var vo in voManagers)
            {
                // The type's value is the array index; a later child with the same type replaces
                // an earlier one, and a type with no child stays null.
                voiceOvers[(int)vo.type] = vo;
            }
        }

        private void Update()
        {
            voCoolDown -= Time.deltaTime;
        }

        private void OnDestroy()
        {
            instance = null;
        }

        private void playVO(EnumFCVoiceOver voiceOver)
        {
            if (voCoolDown > 0)
            {
                return;
            }
            voiceOvers[(int)voiceOver].playSound();
            voCoolDown = 5f;
        }

        public static void PlayVoiceOver(EnumFCVoiceOver voiceOver)
        {
            instance.playVO(voiceOver);
        }
    }
}
