using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenneFen.Core
{
    /// <summary>
    /// Sends the player to another room. The room goes on in the "sceneLoad" pref (read by
    /// LoadingScreens), the spawn point in the "door" pref (read by LoadSceneData and, as the
    /// difficulty, by the minigames) and the instance in the Network object's LoadSceneData.
    /// </summary>
    public class Teleport : MonoBehaviour
    {
        /// <summary>
        /// Set by LoadScene and cleared by PlayerSpawner once the next scene has loaded.
        /// </summary>
        public static bool Loading;

        [Tooltip("Scene name, or build index as text")]
        public string roomToLoad;
        [Tooltip("Spawn point in the new room; 100 means the location the server keeps")]
        public int positionNumber;
        public int instanceID;
        public bool UseLoadingScreen = true;
        [Tooltip("Scene holding LoadingScreens, which then loads roomToLoad")]
        public string LoadingScene = "Loading";

        public void LoadScene()
        {
            Loading = true;
            PlayerPrefs.SetString("sceneLoad", roomToLoad);
            PlayerPrefs.SetInt("door", positionNumber);
            GameObject network = GameObject.Find("Network");
            network.GetComponent<LoadSceneData>().instance = instanceID;

            if (UseLoadingScreen)
            {
                SceneManager.LoadScene(LoadingScene);
                return;
            }
            // The loading scene clears the last room's players; a direct load clears them here.
            network.GetComponent<PlayerManager>().ClearCharacters();
            if (int.TryParse(roomToLoad, out int index))
            {
                SceneManager.LoadScene(index);
            }
            else
            {
                SceneManager.LoadScene(roomToLoad);
            }
        }
    }
}
