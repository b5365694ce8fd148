/*
 * WebGL loader that always downloads and never writes to disk, though results can still be cached
 * in memory.
 */
using UnityEngine;
namespace Quarelio.Unity.CacheImage
{
    public class CacheImageWebplayer : AbstractCacheImage, ICacheImage
    {
        public override void Load(string url, LoadImageCallback callback, bool isCacheInScene = true)
        {
            DownloadImage(url, false, callback, isCacheInScene);
        }
    }
}
