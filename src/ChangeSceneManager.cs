using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Events;

namespace NORDEREN
{
    /// <summary>
    /// Tracks the current level, map and scene name and drives scene loads.
    /// </summary>
    public class ChangeSceneManager : SingletonClass<ChangeSceneManager>
    {
        public int currentLevelID { get; protected set; }
        private string currentSceneName;
        public int currentMapID;

        protected UnityEngine.Events.UnityAction _enterSceneCallBack;
        protected bool _levelLoading;

        public void ReEnterLevel()
        {
            EnterScene(currentLevelID);
        }

        public void EnterLogo()
        {
            SceneManager.LoadScene("Logo");
        }

        /// <summary>
        /// Closes all UI and clears the UI manager before switching.
        /// </summary>
        public void EnterScene(int id, UnityAction OnComplete = null)
        {
            if (UIManager._instance != null)
            {
                UIManager._instance.closeAll();

                UIManager._instance = null;
            }

            LevelData levelData = ConfigManager.Instance.getLevelData(id);
            if (levelData != null)
            {
                // Only one numbered-level load may be pending, with or without a callback; a second
                // request is logged and dropped, and level, map and scene name stay as they are.
                if (_levelLoading)
                {
                    Debug.LogError("there is a scene be loading");
                    return;
                }
                currentLevelID = id;
                currentMapID = ConfigManager.Instance.getMapByLevel(currentLevelID);
                currentSceneName = levelData.levelName;

                _levelLoading = true;
                _enterSceneCallBack = OnComplete;
                LoadingSceneManager.LoadScene(currentSceneName, EnterSceneCallBack);
            }
            else
            {
                Debug.LogError("cannot find the level congfig: " + id);
                // With no level config the callback still runs so callers are not left waiting.
                if (OnComplete != null)
                {
                    OnComplete();
                }
            }
        }

        /// <summary>
        /// The pending load and the stored callback are cleared before it runs, so the callback may
        /// enter the next level.
        /// </summary>
        private void EnterSceneCallBack()
        {
            UnityAction callBack = _enterSceneCallBack;
            _enterSceneCallBack = null;
            _levelLoading = false;
            if (callBack != null)
            {
                callBack();
            }
            if (PreLevelManager.Instance != null)
            {
                PreLevelManager.Instance.LoadPreAnimal(currentLevelID);
            }
        }

        /// <summary>
        /// Loads by name and does not change currentLevelID; it takes the place of a pending
        /// numbered-level load, whose callback then never runs, so the guard is cleared.
        /// </summary>
        public void EnterScene(string name, UnityAction OnComplete = null)
        {
            if (UIManager._instance != null)
            {
                UIManager._instance.closeAll();

                UIManager._instance = null;
            }

            currentSceneName = name;
            _levelLoading = false;
            LoadingSceneManager.LoadScene(name, OnComplete);
        }

        public void OnEnterMainCity()
        {
            UIManager uiManager = UIManager.Instance();
            uiManager.open("MainUI", null);
        }

        /// <summary>
        /// Compares against the last requested scene name, not the loaded one.
        /// </summary>
        public bool InMainCityScene()
        {
            return currentSceneName == "MainCity";
        }
    }
}
