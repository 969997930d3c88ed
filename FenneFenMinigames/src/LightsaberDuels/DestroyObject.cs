using UnityEngine;

namespace FenneFen.Minigames.LightsaberDuels
{
    public class DestroyObject : MonoBehaviour
    {
        /// <summary>
        /// this is the list of all the effects that need to be destoryed when called
        /// </summary>
        [SerializeField]
        private Object[] objectsToDestory = new Object[1];

        /// <summary>
        /// call to destory everything in the inputted array
        /// </summary>
        public void DestroyObjects()
        {
            // Null entries and items already destroyed are passed straight to Destroy.
            foreach(Object go in objectsToDestory)
            {
                Destroy(go);
            }
        }
    }
}
