/*
 * Turns on the child music object that matches the difficulty FCManager chose, falling back to the
 * easy track for any other value.
 */
using UnityEngine;

namespace FenneFen.Minigames.FleetCommander
{
    public class FCMusicSelector : MonoBehaviour
    {
        private void Start()
        {
            // Instance is read in Start, so the manager's Start, which sets both Instance and
            // difficulty, must run before this one.
            switch (FCManager.Instance.difficulty)
            {
                case EnumFCDifficulty.Easy:
                    gameObject.transform.Find("Music_EASY").gameObject.SetActive(true);
                    break;
                case EnumFCDifficulty.Medium:
                    gameObject.transform.Find("Music_MEDIUM").gameObject.SetActive(true);
                    break;
                case EnumFCDifficulty.Hard:
                    gameObject.transform.Find("Music_HARD").gameObject.SetActive(true);
                    break;
                default:
                    //fallback to easy
                    gameObject.transform.Find("Music_EASY").gameObject.SetActive(true);
                    break;
            }
        }
    }
}
