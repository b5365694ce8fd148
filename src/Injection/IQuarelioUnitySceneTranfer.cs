/*
 * Scene-load hooks written as IEnumerator coroutines for the start and the finish of a load, each
 * given the source scene name, the target scene name and the load mode.
 */
using System.Collections;

namespace Quarelio.Unity.Injection {
	public interface IQuarelioUnitySceneTranfer : Quarelio.Common.Injection.IInjection {
		IEnumerator OnLoadSceneStart(string fromScene, string toScene, UnityEngine.SceneManagement.LoadSceneMode mode);
		IEnumerator OnLoadSceneFinish(string fromScene, string toScene, UnityEngine.SceneManagement.LoadSceneMode mode);
	}
}
