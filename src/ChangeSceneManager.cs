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
                // Level, map and scene name are updated even when the load below is refused.
                currentLevelID = id;
                currentMapID = ConfigManager.Instance.getMapByLevel(currentLevelID);
                currentSceneName = levelData.levelName;

                // Only one numbered-level load may be pending; a second request is logged and
                // dropped.
                if (_enterSceneCallBack != null)
                {
                    Debug.LogError("there is a scene be loading");
                    return;
                }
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
        /// The stored callback is cleared after running, which allows the next load.
        /// </summary>
        private void EnterSceneCallBack()
        {
            if (_enterSceneCallBack != null)
            {
                _enterSceneCallBack();
                _enterSceneCallBack = null;
            }
            if (PreLevelManager.Instance != null)
            {
                PreLevelManager.Instance.LoadPreAnimal(currentLevelID);
            }
        }

        /// <summary>
        /// Loads by name and does not change currentLevelID or the pending-load guard.
        /// </summary>
        public void EnterScene(string name, UnityAction OnComplete = null)
        {
            if (UIManager._instance != null)
            {
                UIManager._instance.closeAll();

                UIManager._instance = null;
            }

            currentSceneName = name;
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
