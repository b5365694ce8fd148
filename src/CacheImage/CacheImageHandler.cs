/*
 * Forwards calls to one image cache chosen once at construction: a download-only loader on WebGL,
 * and the memory, disk and network loader everywhere else.
 */
using Quarelio.Unity;
using Quarelio.Unity.CacheImage;
using UnityEngine;
namespace Quarelio.Unity.CacheImage
{
    public sealed class CacheImageHandler
    {
        ICacheImage cache;
        /// <summary>
        /// Public flag for logging; the base class passes ModuleHandler.Image.IsEnableLog to its
        /// downloads.
        /// </summary>
        public bool IsEnableLog = false;

        public CacheImageHandler()
        {
            if (QuarelioApplication.Setting.Platform == EPlatform.WebGL)
                cache = new CacheImageWebplayer();
            else
                cache = new CacheImageDevice();
        }

        public void Load(string url, LoadImageCallback callback, bool isCacheInScene = true)
        {
            cache.Load(url, callback, isCacheInScene);
        }

        public bool IsCacheURL(string url)
        {
            return cache.IsCacheURL(url);
        }

        public void OnChangedScene()
        {
            cache.OnChangedScene();
        }
    }
}
