using UnityEngine;
using System;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NORDEREN
{
    /// <summary>
    /// This is an example of how you could create a loading scene, 
    /// displaying a progress bar of the target scene load state.
    /// </summary>

    public class LoadingSceneManager : MonoBehaviour
    {
        public static string LoadingSceneName = "Loading";
        protected static string _sceneToLoad = string.Empty;
        private static UnityAction _OnEnterScene;

        /// <summary>
        /// Static so the value survives the switch to the loading scene, where a fresh instance of
        /// this component reads it in Start.
        /// </summary>
        public static void LoadScene(string sceneToLoad, UnityAction OnComplete = null)
        {
            _sceneToLoad = sceneToLoad;
            // we set some load priorities
            Application.backgroundLoadingPriority = ThreadPriority.High;
            // we load the loading screen
            if (LoadingSceneName != null)
            {
                SceneManager.LoadScene(LoadingSceneName);
            }

            // Stored after the loading scene is requested; that scene only starts on a later
            // frame, so its coroutine still sees this callback.
            _OnEnterScene = OnComplete;
        }

        [Header("Time")]
        public float StartFadeDuration = 0.2f;

        public CanvasGroup LoadingProgressBar;    // the progress bar image
        public float ProgressBarSpeed = 2f;
        public float LoadCompleteDelay = 0.5f;
        
        protected AsyncOperation _asyncOperation;
        protected float _fillTarget = 0f;

        protected float _fadeDuration = 0.5f;
        /// <summary> Loads the target scene and displays a progress bar </summary>
        protected virtual void Start()
        {
            // if our target scene is set
            if (_sceneToLoad != string.Empty)
            {
                // We unload unused assets to free space and avoid potential out of memory crashes
                Resources.UnloadUnusedAssets();
                // We force garbage collection as well for the same reason.
                System.GC.Collect();

                StartCoroutine(LoadAsynchronously());
            }
        }

        /// <summary> Every frame, moves the progress bar fill amount towards its target </summary>
        protected virtual void Update()
        {
            // We smooth the progress bar
            LoadingProgressBar.GetComponent<Image>().fillAmount = MoreMountains.Tools.MMMaths.Approach(
                LoadingProgressBar.GetComponent<Image>().fillAmount, 
                _fillTarget, 
                Time.deltaTime * ProgressBarSpeed
            );
        }

        /// <summary> Loads the level asynchronously and detects when the load is complete. </summary>
        protected virtual IEnumerator LoadAsynchronously()
        {
            LoadingSetup();

            _asyncOperation = SceneManager.LoadSceneAsync(_sceneToLoad);
            _asyncOperation.allowSceneActivation = false;

            // With activation disabled, Unity stops reporting progress at 0.9, so waiting for 1
            // here would never end.
            while (_asyncOperation.progress < 0.9f)
            {
                _fillTarget = _asyncOperation.progress;
                yield return null;
            }
            // The last 10 percent is filled by hand so the bar reaches full before the scene is
            // allowed to activate.
            _fillTarget = 1f;

            // Exact equality ends the wait because Approach settles on the target itself; at speed
            // 2 the bar climbs two full lengths per second.
            while (LoadingProgressBar.GetComponent<Image>().fillAmount != _fillTarget)
            {
                yield return null;
            }

            LoadingComplete();

            yield return new WaitForSeconds(LoadCompleteDelay);
            // Yielding a bool only waits one frame; with activation still off, isDone cannot be
            // true yet.
            yield return _asyncOperation.isDone;
            _asyncOperation.allowSceneActivation = true;

            // Runs right after activation is allowed, before the target scene has replaced this
            // one.
            if (_OnEnterScene != null)
            {
                _OnEnterScene();
            }
        }
        protected virtual void LoadingSetup()
        {
            LoadingProgressBar.GetComponent<Image>().fillAmount = 0;
        }
        protected virtual void LoadingComplete() { }
    }
}
