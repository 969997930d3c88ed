/*
 * Shared base for profile UI components: cyclic selection over a GameObject array in which the
 * active entry is the current choice, plus a static flag saying whether the profile on show
 * belongs to the local player. Because the flag is static, one call to UpdateProfileOwner affects
 * every instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.UI.Profile
{
    public abstract class ProfileRepository : MonoBehaviour
    {
        private static bool isOwnProfile;

        /// <summary>
        /// Activates the entry after the first active one, wrapping from the last to index 0, and
        /// deactivates the entry just before it. Example with three entries and index 1 active: 2
        /// is activated and 1 is turned off. With none active, index 0 is activated and the last
        /// entry is turned off. An empty array throws.
        /// </summary>
        public int NextSelection(GameObject[] arrayOfObjects)
        {
            bool hit = false;

            int nextIndex = 0;

            for (int i = 0; i < arrayOfObjects.Length; i++)
            {
                if(hit)
                {
                    nextIndex = i;
                    break;
                }

                if(arrayOfObjects[i].activeSelf)
                {
                    hit = true;
                }
            }
            int previousIndex = nextIndex == 0 ? arrayOfObjects.Length - 1 : nextIndex - 1;
            arrayOfObjects[previousIndex].SetActive(false);
            arrayOfObjects[nextIndex].SetActive(true);

            return nextIndex;
        }

        /// <summary>
        /// Activates the entry before the first active one, wrapping from index 0 to the last.
        /// Example with three entries and index 2 active: the loop stops with lastIndex 1, so 2 is
        /// turned off and 1 is turned on. With index 0 active, lastIndex stays 2 and (2+1)%3 turns
        /// off 0. An empty array throws.
        /// </summary>
        public int PreviousSelection(GameObject[] arrayOfObjects)
        {
            int lastIndex = arrayOfObjects.Length - 1;

            for (int i = 0; i < arrayOfObjects.Length; i++)
            {
                if (arrayOfObjects[i].activeSelf)
                {
                    break;
                }

                lastIndex = i;
            }
            arrayOfObjects[(lastIndex + 1) % arrayOfObjects.Length].SetActive(false);
            arrayOfObjects[lastIndex].SetActive(true);

            return lastIndex;
        }

        public static void UpdateProfileOwner(bool owner)
        {
            isOwnProfile = owner;
        }

        public bool PlayerOwnedProfile()
        {
            return isOwnProfile;
        }
    }
}
