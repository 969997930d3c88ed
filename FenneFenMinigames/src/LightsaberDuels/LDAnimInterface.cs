/*
 * Each time the animator enters the state this behaviour is attached to, it calls LDMaster's
 * static PlayerReady.
 */
using UnityEngine;

namespace FenneFen.Minigames.LightsaberDuels
{
    public class LDAnimInterface : StateMachineBehaviour
    {

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            LDMaster.PlayerReady();
        }
    }
}
