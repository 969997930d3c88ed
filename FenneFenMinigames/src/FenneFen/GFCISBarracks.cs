using DarkRift;


using UnityEngine;

namespace FenneFen{
    /// <summary>
    /// Description: Placeholder behaviour attached to the CIS barracks objects.
    /// </summary>
    public class GFCISBarracks : MonoBehaviour
    {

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
