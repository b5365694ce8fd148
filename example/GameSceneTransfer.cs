using System;
using System.Collections;
using System.Collections.Generic;
using Quarelio.Unity.Injection;
using UnityEngine.SceneManagement;

namespace Game
{
    /// <summary>
    /// The game's scene hooks: the library runs them around each scene load.
    /// </summary>
    public class GameSceneTransfer : IQuarelioUnitySceneTranfer
    {
        /// <summary>Each hook call as "Start from>to" or "Finish from>to".</summary>
        public static readonly List<string> Calls = new List<string>();

        public IEnumerator OnLoadSceneStart(string fromScene, string toScene, LoadSceneMode mode)
        {
            Record("Start", fromScene, toScene, mode);
            yield break;
        }

        public IEnumerator OnLoadSceneFinish(string fromScene, string toScene, LoadSceneMode mode)
        {
            Record("Finish", fromScene, toScene, mode);
            yield break;
        }

        private static void Record(string hook, string fromScene, string toScene, LoadSceneMode mode)
        {
            Calls.Add(hook + " " + fromScene + ">" + toScene);
            Console.WriteLine("Game: scene " + hook + " " + fromScene + " > " + toScene + " (" + mode + ")");
        }
    }
}
