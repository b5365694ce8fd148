/*
 * Device loader that takes the full memory, then disk, then network path from the base class.
 */
using UnityEngine;
namespace Quarelio.Unity.CacheImage
{
    public class CacheImageDevice : AbstractCacheImage, ICacheImage
    {
        public override void Load(string url, LoadImageCallback callback, bool isCacheInScene = true)
        {
            LoadCachedImage(url, callback, isCacheInScene);
        }
    }
}
