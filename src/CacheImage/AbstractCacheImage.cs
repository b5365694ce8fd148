/*
 * Loads images by URL and hands each one to a callback as a Unity texture, checking three places
 * in turn: an in-memory dictionary, a file cache on disk, and the web. A fresh download is first
 * written to disk and then read back, so disk-cached images reach the caller through the same path
 * as later cache hits. Disk reads run off the main thread, and texture creation is queued back
 * onto the main thread. Subclasses choose which of these steps their Load uses, and OnChangedScene
 * empties the in-memory dictionary.
 */
using Quarelio.Common.Configuration;
using Quarelio.Unity;
using Quarelio.Unity.Network.Http;
using Quarelio.Unity.Utils;
using Quarelio.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Quarelio.Unity.CacheImage
{
    public abstract class AbstractCacheImage : ICacheImage
    {
        /// <summary>
        /// A URL containing either extension anywhere is stored as JPG, so "img/a.jpg?v=2" matches;
        /// any other URL is stored as PNG.
        /// </summary>
        private static readonly string[] COMPRESS_EXTENSIONS = new string[] { ".jpg", ".bmp" };
        /// <summary>
        /// Holds the first texture created for each URL until OnChangedScene clears it; used only
        /// when a caller passes isCacheInScene.
        /// </summary>
        private Dictionary<string, Texture2D> cacheImageInScene = new Dictionary<string, Texture2D>();
        private const int COMPRESS_RATE = 30;

        public abstract void Load(string url, LoadImageCallback callback, bool isCacheInScene = true);

        /// <summary>
        /// The memory check comes first because it answers synchronously; the disk is tried only
        /// when the hashed cache file exists.
        /// </summary>
        protected void LoadCachedImage(string url, LoadImageCallback callback, bool isCacheInScene = true)
        {
            if (LoadFromCacheRam(url, callback, isCacheInScene)) return;

            if (IsCacheURL(url))
            {
                LoadFromCacheStorage(url, callback, isCacheInScene);
            }
            else
            {
                DownloadImage(url, true, callback, isCacheInScene);
            }
        }

        /// <summary>
        /// With isCacheInScene false this always returns false, so the caller goes on to disk or
        /// network even if the URL is already held.
        /// </summary>
        protected bool LoadFromCacheRam(string url, LoadImageCallback callback, bool isCacheInScene = true, float maxHeight = 0)
        {
            if (isCacheInScene && cacheImageInScene.ContainsKey(url))
            {
                Texture2D cachedTexture = cacheImageInScene[url];
                SetCallback(url, cachedTexture, callback, isCacheInScene);
                return true;
            }
            return false;
        }

        private void LoadFromCacheStorage(string url, LoadImageCallback callback, bool isCacheInScene)
        {
            ModuleHandler.Thread.RunAsync(delegate
            {
                _LoadFromCacheStorage(url, callback, isCacheInScene);
            }, null); 
        }

        /// <summary>
        /// Runs on a worker thread, so the file is read here and the texture is built in a queued
        /// main-thread delegate.
        /// </summary>
        private void _LoadFromCacheStorage(string url, LoadImageCallback callback, bool isCacheInScene)
        {
            byte[] byteArray = File.ReadAllBytes(GetLocalUrl(url));
            if (byteArray.Length > 0)
            {
                ModuleHandler.Thread.QueueOnMainThread(delegate
                {
                    Texture2D texture = CreateTexure(byteArray, true);
                    SetCallback(url, texture, callback, isCacheInScene);
                });
            }
            else
            {
                // An empty cache file leads to a fresh download that is not stored again, so it
                // cannot loop through the disk. The download starts on the main thread.
                ModuleHandler.Thread.QueueOnMainThread(delegate
                {
                    DownloadImage(url, false, callback, isCacheInScene);
                });
            }
        }

        protected void DownloadImage(string url, bool isStorageInCache, LoadImageCallback callback, bool isCacheInScene, float maxHeight = 0)
        {
            ModuleHandler.Web.GetByte(url,
                (HttpResult result, byte[] bytes) =>
                {
                    if (string.IsNullOrEmpty(result.error))
                    {
                        // Created readable (isMakeNoEdit false) because SaveImageToCache must
                        // encode its pixels; the copy later read back from disk is made
                        // non-readable.
                        Texture2D texture = CreateTexure(bytes, false);
                        // WebGL has no file cache, so there the texture is handed on as downloaded.
                        if (isStorageInCache && QuarelioApplication.Setting.Platform != EPlatform.WebGL)
                        {
                            // When the write completes, the image is loaded again from disk, so
                            // the caller receives the disk copy rather than this texture.
                            SaveImageToCache(texture, url, delegate ()
                            {
                                LoadFromCacheStorage(url, callback, isCacheInScene);
                            });
                            // SaveImageToCache has already encoded the pixels into a byte buffer
                            // before starting the write, so the downloaded texture can be
                            // destroyed at once.
                            UnityEngine.Object.DestroyImmediate(texture, true);
                        }
                        else
                        {
                            SetCallback(url, texture, callback, isCacheInScene);
                        }
                    }
                    else if (callback != null)
                    {
                        callback(null, result.error);
                    }
                },
                null,
                null,
                HttpMethod.GET,
                HttpEncoding.Unicode
                , ModuleHandler.Image.IsEnableLog);
        }

        /// <summary>
        /// The 4x4 size is only a starting size, since LoadImage resizes the texture to the decoded
        /// image. Passing true for isMakeNoEdit frees the CPU-side pixel copy, after which the
        /// texture cannot be encoded again.
        /// </summary>
        private Texture2D CreateTexure(byte[] byteArray, bool isMakeNoEdit)
        {
            var loadTexture = new Texture2D(4, 4, TextureFormat.BGRA32, false);
            loadTexture.LoadImage(byteArray);
            loadTexture.Apply(false, isMakeNoEdit);
            return loadTexture;
        }

        /// <summary>
        /// Every delivered texture gets point filtering and clamp wrapping, and the callback always
        /// receives string.Empty as its error.
        /// </summary>
        private void SetCallback(string url, Texture2D loadedTexture, LoadImageCallback callback, bool isCacheInScene)
        {
            if (loadedTexture != null)
            {
                loadedTexture.filterMode = FilterMode.Point;
                loadedTexture.wrapMode = TextureWrapMode.Clamp;
            }
            
            // Prevent duplicate cache entries
            if (isCacheInScene && !cacheImageInScene.ContainsKey(url))
            {
                cacheImageInScene.Add(url, loadedTexture);
            }
            if (callback != null) callback(loadedTexture, string.Empty);
        }

        protected void SaveImageToCache(Texture2D texture, string url, Action callback = null)
        {
            if (string.IsNullOrEmpty(url) || texture == null) return;

            if (QuarelioApplication.Setting.Platform != EPlatform.WebGL)
            {
                byte[] buffer = null;
                // JPG at quality 30 trades detail for size. PNG keeps the pixels exactly.
                if (Array.Find(COMPRESS_EXTENSIONS, p => url.Contains(p)) != null)
                    buffer = texture.EncodeToJPG(COMPRESS_RATE);
                else
                    buffer = texture.EncodeToPNG();

                // The cache folder may not exist yet on first use.
                Directory.CreateDirectory(Path.GetDirectoryName(GetLocalUrl(url)));
                Utilities.WriteByteToFileAync(GetLocalUrl(url), buffer, (status) => { if (callback != null) callback(); }, false);
            }
        }

        public virtual bool IsCacheURL(string url)
        {
            if (QuarelioApplication.Setting.Platform != EPlatform.WebGL)
                return File.Exists(GetLocalUrl(url));
            return false;
        }

        /// <summary>
        /// Maps a URL to CachePath/esimage/&lt;lowercase MD5 of the URL&gt;.esc, so the same URL
        /// always maps to the same file.
        /// </summary>
        private string GetLocalUrl(string url)
        {
            return Path.Combine(QuarelioInjection.Configuration.CachePath,
                "esimage", StringUtil.CreateMD5(url).ToLower() + ".esc");
        }

        /// <summary>
        /// Each entry is set to null and removed, the dictionary is cleared, and a garbage
        /// collection is forced and waited on, all in that order.
        /// </summary>
        public virtual void OnChangedScene()
        {
            if (cacheImageInScene.Count > 0)
            {
                List<string> list = new List<string>(cacheImageInScene.Keys);
                foreach (string key in list)
                {
                    cacheImageInScene[key] = null;
                    cacheImageInScene.Remove(key);
                }
                cacheImageInScene.Clear();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }
    }
}
