/*
 * Internal image loader whose callback gets a texture or an error; isCacheInScene defaults to
 * true.
 */
using UnityEngine;

namespace Quarelio.Unity.CacheImage {
    public delegate void LoadImageCallback (Texture2D texture, string error);

	internal interface ICacheImage {
		void Load (string url, LoadImageCallback callback, bool isCacheInScene = true);
		bool IsCacheURL (string url);

		void OnChangedScene ();
	}
}
