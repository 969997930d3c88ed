using UnityEngine;

namespace FenneFen.Minigames
{
    /// <summary>
    /// Only holds the energy reference for other objects. It has no per-frame behaviour.
    /// </summary>
    public class GFManager : MonoBehaviour
    {
        public GFEnergy energyManager;
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
