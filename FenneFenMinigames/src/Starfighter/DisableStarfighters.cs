/*
 * On each enable, hides the listed fighters and then shows the defaults, so an object that is in
 * both lists ends up active.
 */
using UnityEngine;

namespace FenneFen.Minigames.Starfighter
{
    public class DisableStarfighters : MonoBehaviour
    {
        public GameObject[] StarfightersToDisable;
        public GameObject[] DefaultStarfighters;

        void OnEnable()
        {
            foreach (GameObject obj in StarfightersToDisable)
            {
                obj.SetActive(false);
            }
            foreach (GameObject obj in DefaultStarfighters)
            {
                obj.SetActive(true);
            }
        }
    }

}
