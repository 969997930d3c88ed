/*
 * Relays an animation-triggered call to onAnimationComplete into every listener of
 * onAnimationCompleteEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace FenneFen.Minigames.FleetCommander
{
    public class FCAnimationCompleteDelegate: MonoBehaviour
    {
        public UnityEvent onAnimationCompleteEvent;

        public void onAnimationComplete()
        {
            onAnimationCompleteEvent.Invoke();
        }

    }
}
