/*
 * Loads the game's scenes. It lives on the kept Service object, so it outlasts each load and raises
 * OnPostSceneLoaded once the new scene has been built.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ObriTro
{
    public class SceneService : CSingleton
    {
        /// <summary>
        /// The name the visual novel scene is registered under.
        /// </summary>
        public const string VNSceneName = "vn";

        public static event BELRENEXAction OnPostSceneLoaded;

        /// <summary>
        /// Loads the visual novel scene. With closePopups the open popups are closed first, since
        /// they belong to the scene being left.
        /// </summary>
        public void VNSceneScreen(bool closePopups)
        {
            if (closePopups)
            {
                Service.Get<PopupService>().CloseAllPopups();
            }
            LoadScene(VNSceneName);
        }

        private void LoadScene(string sceneName)
        {
            GameStatus.LoadingScene = true;
            SceneManager.LoadScene(sceneName);
            StartCoroutine(RaisePostSceneLoaded(sceneName));
        }

        /// <summary>
        /// Waits a frame, as the engine finishes a load at the end of the frame it was asked in.
        /// </summary>
        private IEnumerator RaisePostSceneLoaded(string sceneName)
        {
            yield return null;
            GameStatus.LoadingScene = false;
            OnPostSceneLoaded.InvokeEvent(sceneName);
        }
    }
}
