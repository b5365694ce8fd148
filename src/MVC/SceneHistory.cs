/*
 * Records a loaded scene's name and load mode; ToString prints, for example, [History]Menu,Single.
 */
using UnityEngine.SceneManagement;

namespace Quarelio.Unity.MVC
{
		public struct SceneHistory 
		{
				public LoadSceneMode mode;
				public string sceneName;

				public SceneHistory(string scenePath, LoadSceneMode mode) : this()
				{
						this.mode = mode;
						this.sceneName = scenePath;
				}

				public override string ToString()
				{
						return string.Format("[History]{0},{1}", sceneName, mode);
				}
		}


}
