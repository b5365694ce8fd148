/*
 * Static helpers for the Unity layer: hierarchy traversal and cleanup, angle clamping, background
 * file writes, a UI hit test for touches, and RectTransform anchor presets. The file writers run
 * on a worker through ModuleHandler.Thread. When not on WebGL they write the data, then apply the
 * iOS no-backup flag unless a backup is requested, and report the result back on the main thread.
 * The anchor presets return the same RectTransform so calls can be chained.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Quarelio.Unity.Core;

namespace Quarelio.Unity.Utils
{
    public static class Utilities
    {
        public static void DestroyAllChilren(Transform parent)
        {
            // The destroy must be immediate so that childCount drops at once. With a deferred
            // destroy the first child would stay in place and the loop would never end.
            while (parent.childCount > 0)
            {
                UnityEngine.Object.DestroyImmediate(parent.GetChild(0).gameObject);
            }
        }

        /// <summary>
        /// Searches depth-first and includes the parent itself. The parent's own component wins;
        /// otherwise each child subtree is searched fully, in order, before the next sibling.
        /// Inactive objects are searched too, since GetComponent does not skip them.
        /// </summary>
        public static T GetComponentInChildren<T>(Transform parent) where T : Component
        {
            var component = parent.GetComponent<T>();

            if (component == null)
            {
                for (var i = 0; i < parent.childCount; i++)
                {
                    var childTransform = parent.transform.GetChild(i);
                    component = GetComponentInChildren<T>(childTransform);
                    if (component != null)
                        break;
                }
            }

            return component;
        }

        /// <summary>
        /// Builds a slash-separated path from the root by recursing to the parent first. For
        /// example, a root named Canvas with a child Panel gives Canvas/Panel, and a null input
        /// returns null.
        /// </summary>
        public static string GetHierarchyPath(GameObject current)
        {
            if (current == null || current.transform == null)
                return null;

            if (current.transform.parent == null)
                return current.name;

            return GetHierarchyPath(current.transform.parent.gameObject) + "/" + current.name;
        }

        public static float ClampAngle(float angle, float min, float max)
        {
            const int fullTurn = 360;
            // The angle is shifted by one turn at most before clamping. So -400 becomes -40, but
            // -800 becomes -440, and values from -360 to 360 pass unchanged.
            if (angle < -fullTurn)
                angle += fullTurn;
            if (angle > fullTurn)
                angle -= fullTurn;
            return Mathf.Clamp(angle, min, max);
        }

        public static void WriteByteToFileAync(string filePath, byte[] bytes, Action<bool> callback, bool isNeedBackup = false)
        {
            ModuleHandler.Thread.RunAsync(() =>
            {
                try
                {
                    // On WebGL nothing is written, yet the callback still reports true.
                    if (QuarelioApplication.Setting.Platform != EPlatform.WebGL)
                    {
                        System.IO.File.WriteAllBytes(filePath, bytes);
                        if (!isNeedBackup) SetNoBackupFlag(filePath);
                    }
                    ModuleHandler.Thread.QueueOnMainThread(() => callback?.Invoke(true));
                }
                catch (Exception e)
                {
                    // Failure is logged and reported on the main thread too, so the callback runs
                    // there rather than on the worker.
                    ModuleHandler.Thread.QueueOnMainThread(() =>
                    {
                        Log.Warning(e.ToString());
                        callback?.Invoke(false);
                    });
                }
            });
        }

        public static void WriteTextToFileAsync(string filePath, string content, Action<bool> callback, bool isNeedBackup = false)
        {
            ModuleHandler.Thread.RunAsync(() =>
            {
                try
                {
                    if (QuarelioApplication.Setting.Platform != EPlatform.WebGL)
                    {
                        System.IO.File.WriteAllText(filePath, content);
                        if (!isNeedBackup) SetNoBackupFlag(filePath);
                    }
                    ModuleHandler.Thread.QueueOnMainThread(() => callback?.Invoke(true));
                }
                catch
                {
                    // Unlike the byte writer, a failure here is reported as false without logging
                    // the exception.
                    ModuleHandler.Thread.QueueOnMainThread(() => callback?.Invoke(false));
                }
            });
        }

        public static void SetNoBackupFlag(string filePath)
        {
            // Only iOS has a backup flag to set; on other platforms this does nothing.
            if (QuarelioApplication.Setting.Platform == EPlatform.iOS)
                UnityEngine.iOS.Device.SetNoBackupFlag(filePath);
        }

        public static bool IsPointerOverUIObject(this Touch t)
        {
            // Raycasts the touch position against every GraphicRaycaster in the scene. Any UI
            // graphic under the touch, on any canvas, counts as a hit.
            PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
            eventDataCurrentPosition.position = new Vector2(t.position.x, t.position.y);
            List<RaycastResult> results = new List<RaycastResult>();
            GraphicRaycaster[] grcs = UnityEngine.Object.FindObjectsOfType<GraphicRaycaster>();
            foreach (GraphicRaycaster grc in grcs)
                grc.Raycast(eventDataCurrentPosition, results);

            return results.Count > 0;
        }

        public static RectTransform SetAnchorStretch(this RectTransform rect)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            // A centered pivot with zero offsets and zero size makes the rect fill its parent
            // exactly.
            rect.pivot = Vector2.one / 2;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            rect.sizeDelta = Vector2.zero;
            return rect;
        }

        public static RectTransform SetAnchorCenter(this RectTransform rect, Vector2 size)
        {
            rect.anchorMin = Vector2.one / 2;
            rect.anchorMax = Vector2.one / 2;
            rect.pivot = Vector2.one / 2;
            // Offsets of minus and plus half the size around a centered anchor give the requested
            // size. A size of 200 by 100 spans -100 to 100 and -50 to 50.
            rect.offsetMin = -size / 2;
            rect.offsetMax = size / 2;
            rect.sizeDelta = size;
            return rect;
        }

        public static RectTransform SetAnchorTopLeft(this RectTransform rect)
        {
            // Sets only the anchors and pivot, all to the same corner point. The presets below
            // follow this pattern with other corners and edge midpoints.
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0, 1);
            return rect;
        }

        public static RectTransform SetAnchorTopCenter(this RectTransform rect)
        {
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0.5f, 1);
            return rect;
        }


        public static RectTransform SetAnchorTopRight(this RectTransform rect)
        {
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(1, 1);
            return rect;
        }

        public static RectTransform SetAnchorMiddleLeft(this RectTransform rect)
        {
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0, 0.5f);
            return rect;
        }

        public static RectTransform SetAnchorMiddleRight(this RectTransform rect)
        {
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(1, 0.5f);
            return rect;
        }


        public static RectTransform SetAnchorBottomLeft(this RectTransform rect)
        {
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0, 0);
            return rect;
        }

        public static RectTransform SetAnchorBottomCenter(this RectTransform rect)
        {
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0.5f, 0);
            return rect;
        }


        public static RectTransform SetAnchorBottomRight(this RectTransform rect)
        {
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(1, 0);
            return rect;
        }
    }
}
