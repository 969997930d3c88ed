using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    /// <summary>
    /// Has no state, and Start and Update have empty bodies.
    /// </summary>
    public class RRSpeederSpawner : MonoBehaviour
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
