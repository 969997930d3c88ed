/*
 * Shows a loading screen and then switches to the scene stored in the `sceneLoad` player
 * preference. After the delay, the start coroutine clears the characters held by the PlayerManager
 * on the object tagged "Network", then starts an async scene load. The stored value is used as a
 * build index when it parses as an integer, and as a scene name otherwise. OnGUI fills the
 * progress bar from that load once it exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using FenneFen.Core;
using UnityEngine.UI;
using FenneFen;

namespace FenneFen.UI
{
    public class LoadingScreens : MonoBehaviour
    {
        private AsyncOperation async;

        public float Delay = 3f;
        public Image ProgressBar;

        private void Start()
        {

            // Start the loading process when the scene starts
            StartCoroutine(StartLoading());
        }

        private void Update()
        {
        }

        private void OnGUI()
        {
            if (async != null && ProgressBar != null)
            {
                Load();
                // The bar starts at 0.1, so it is never shown empty; for example, an async
                // progress of 0.5 gives a fill of 0.6.
                ProgressBar.fillAmount = 0.1f + async.progress;
            }
        }

        IEnumerator StartLoading()
        {
            // Wait for a few seconds
            yield return new WaitForSeconds(Delay);

            // Expects an object tagged "Network" with a PlayerManager on it.
            GameObject NetCode = GameObject.FindGameObjectWithTag("Network");

            PlayerManager playerManager = NetCode.GetComponent<PlayerManager>();

            playerManager.ClearCharacters();

            // For example, "3" loads build index 3, while "Lobby" is passed on as a scene name.
            if (int.TryParse(PlayerPrefs.GetString("sceneLoad"), out int SceneIndex))
            {
                async = SceneManager.LoadSceneAsync(SceneIndex);
            }
            else
            {
                async = SceneManager.LoadSceneAsync(PlayerPrefs.GetString("sceneLoad"));
            }
        }

        IEnumerator Load()
        {
            yield return async;
        }
    }
}
