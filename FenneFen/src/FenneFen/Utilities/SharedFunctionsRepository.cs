/*
 * Static and instance helpers for player scripts. They cache a lookup of the object tagged
 * "Player", count a timer down by frame time, and set a layer on a whole object hierarchy.
 */
using UnityEngine;
using FenneFen.Core;

namespace FenneFen.Utilities
{
    public abstract class SharedFunctionsRepository : MonoBehaviour
    {
        /// <summary>
        /// Returns the reference given if it is still alive; Unity's == treats a destroyed object
        /// as null, so a destroyed player is looked up again. When no object has the tag, the
        /// result is null.
        /// </summary>
        public static GameObject PullPlayerCharacter(GameObject playerCharacter)
        {
            if (playerCharacter == null)
            {
                try
                {
                    playerCharacter = GameObject.FindGameObjectWithTag("Player");
                    return playerCharacter;
                }
                catch
                {
                    return GameObject.FindGameObjectWithTag("Player");
                }
            }
            else return playerCharacter;
        }

        public static LocalPlayer PullPlayerCharacter(LocalPlayer playerCharacter)
        {
            if (playerCharacter == null)
            {
                try
                {
                    // Throws if there is no Player object; the catch repeats the same lookup.
                    playerCharacter = GameObject.FindGameObjectWithTag("Player").GetComponent<LocalPlayer>();
                    return playerCharacter;
                }
                catch
                {
                    return GameObject.FindGameObjectWithTag("Player").GetComponent<LocalPlayer>();
                }
            }
            else return playerCharacter;
        }

        /// <summary>
        /// Returns the remaining time after one frame. For example, 0.5 with a 0.02 frame gives
        /// 0.48. A value can drop below zero for one step, as 0.01 gives -0.01, and the next call
        /// then returns 0.
        /// </summary>
        public float Delay(float time)
        {
            if (time > 0)
            {
                time -= Time.deltaTime;
                return time;
            }
            else
            {
                time = 0;
                return time;
            }
        }

        /// <summary>
        /// Applies the layer to the object and to every descendant.
        /// </summary>
        public static void SetObjectLayer(GameObject GO, int _layer)
        {
            GO.layer = _layer;

            foreach (Transform transform in GO.transform)
            {
                transform.gameObject.layer = _layer;
                // GetComponentInChildren also returns the child's own Transform, so this recursion
                // runs for every child.
                if (transform.GetComponentInChildren<Transform>() != null)
                {
                    SetObjectLayer(transform.gameObject, _layer);
                }
            }
        }
    }
}
