/*
 * Gives other components or events one parameterless method that plays the assigned AudioSource.
 */
using UnityEngine;

namespace FenneFen.Minigames.FleetCommander
{
    public class FCAudioTrigger : MonoBehaviour
    {
        public AudioSource source;

        public void playClip()
        {
            source.Play();
        }
    }
}
