/*
 * Removes the whole object when its one-shot animation reports that it has finished.
 */
using UnityEngine;

namespace FenneFen.Minigames.StarTyper
{
    public class STOneShotAnimation : MonoBehaviour
    {        
        //<!-- Call by animation end -->
        public void onAnimationComplete()
        {
            Destroy(this.gameObject);
        }        
    }
}
