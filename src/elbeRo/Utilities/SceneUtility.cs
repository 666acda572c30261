using elbeRo.General;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace elbeRo.Utilities
{
    /// <summary>
    /// SceneUtility class used to load custom scenes.
    /// </summary>
    public static class SceneUtility
    {
        /// <summary>
        /// Is fired when level loading has started
        /// </summary>
        public static event Action<string> OnStartLoadLevel;

        /// <summary>
        /// Is fired when level loading has finished
        /// </summary>
        public static event Action<string> OnFinishedLoadLevel;

        /// <summary>
        /// The current level load operation.
        /// </summary>
        public static AsyncOperation LoadOperation { get; private set; }

        /// <summary>
        /// Gets the current loading progress.
        /// </summary>
        /// <value>The loading progress.</value>
        public static float LoadingProgress
        {
            get { return LoadOperation != null ? LoadOperation.progress : 0.0f; }
        }

        /// <summary>
        /// Gets whether or not there is currently a level loading progress
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is currently progress; otherwise, <c>false</c>.
        /// </value>
        public static bool IsCurrentlyLoading { get; private set; }

		/// <summary>
		/// Loads the level with given sceneName.
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		/// <param name="onCompleted">On Completed.</param>
		public static void LoadScene(string sceneName, Action<string> onCompleted = null, int emptyScene = 1, bool additive = false)
        {
            // Only one load may run; a second request is dropped without calling its onCompleted.
            if (IsCurrentlyLoading)
            {
                Debug.LogWarning("Tried to load two scenes simultaneously. Second loading skipped.");
                return;
            }

            IsCurrentlyLoading = true;

            // Cleared so LoadingProgress reports 0 until the new async operation exists on the
            // next coroutine step.
            LoadOperation = null;

            elbeRo.General.Coroutine.Create(LoadSceneAsync(sceneName, onCompleted, emptyScene, additive));
        }

        /// <summary>
        /// Loads the level async.
        /// </summary>
        /// <param name="sceneName">Scene name.</param>
        /// <param name="onCompleted">On completed.</param>
        private static IEnumerator LoadSceneAsync(string sceneName, Action<string> onCompleted = null, int emptyScene = -1, bool additive = false)
        {
            if (OnStartLoadLevel != null)
                OnStartLoadLevel(sceneName);

            // Pool preparation must run before the load so pooled objects are handled before the
            // scene changes.
            elbeRo.Pooling.GameObjectPool.PreSceneLoad();

            if (additive)
                LoadOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            else
                LoadOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);


            // Resumes after the scene has finished loading and activated.
            yield return LoadOperation;

            if (OnFinishedLoadLevel != null)
                OnFinishedLoadLevel(sceneName);

            // Issued after the new scene is in place so assets only the old scene used can be
            // released; the call is not awaited.
            Resources.UnloadUnusedAssets();

            // Reset before onCompleted, so the callback may start another load.
            IsCurrentlyLoading = false;
            LoadOperation = null;

            if (onCompleted != null)
            {
                onCompleted(sceneName);
            }
        }
    }
}
