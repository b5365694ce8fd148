using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Quarelio.Unity.Injection;
using UnityEngine.SceneManagement;

namespace Quarelio.Unity.MVC
{
    /// <summary>
    /// Loads scenes through the game's start and finish hooks and keeps the history of the scenes
    /// left, so PrevScene can go back.
    /// </summary>
    public class SceneTransfer
    {
        private readonly List<SceneHistory> history = new List<SceneHistory>();
        private readonly IQuarelioUnitySceneTranfer sceneTranfer;

        public SceneTransfer()
        {
            sceneTranfer = ServiceProvider.CreateInjection<IQuarelioUnitySceneTranfer>("Assembly-CSharp");
        }

        public void LoadScene(int index, LoadSceneMode mode, Action<Scene> callback, bool addHistory)
        {
            LoadScene(Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(index)), mode, callback, addHistory);
        }

        public void LoadScene(string sceneName, LoadSceneMode mode, Action<Scene> callback, bool addHistory)
        {
            var current = SceneManager.GetActiveScene().name;
            EsSceneManager.Instance.StartCoroutine(DoLoadScene(current, sceneName, mode, callback, addHistory));
        }

        /// <summary>
        /// Loads the last recorded scene without recording again; false when nothing is recorded.
        /// </summary>
        public bool PrevScene(Action<Scene> callback)
        {
            if (history.Count == 0)
                return false;
            var last = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            LoadScene(last.sceneName, last.mode, callback, false);
            return true;
        }

        private IEnumerator DoLoadScene(string fromScene, string toScene, LoadSceneMode mode, Action<Scene> callback, bool addHistory)
        {
            if (sceneTranfer != null)
                yield return sceneTranfer.OnLoadSceneStart(fromScene, toScene, mode);
            var operation = SceneManager.LoadSceneAsync(toScene, mode);
            // Only a load that the engine started is recorded, and nothing when no scene is open yet.
            if (operation != null && addHistory && !string.IsNullOrEmpty(fromScene))
                history.Add(new SceneHistory(fromScene, mode));
            yield return operation;
            if (sceneTranfer != null)
                yield return sceneTranfer.OnLoadSceneFinish(fromScene, toScene, mode);
            if (callback != null)
                callback(SceneManager.GetSceneByName(toScene));
        }
    }
}
