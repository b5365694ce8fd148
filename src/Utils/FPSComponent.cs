/*
 * Measures frame rate over fixed real-time windows in a coroutine and draws the result as an
 * immediate-mode label. Every frame it also reapplies the vsync, target frame rate and
 * queued-frame settings from its serialized fields.
 */
using UnityEngine;
using System.Collections;
using Quarelio.UniRx;

namespace Quarelio.Unity.Utils
{
    public class FPSComponent : QuarelioComponent
    {
        public enum VSyncMode { DontSync = 0, EveryVBlank = 1, EverySecondVBlank = 2 };
        [SerializeField]private float frequency = 0.5f;

        [SerializeField]
        private Vector2 position = new Vector2(10.0f, 10.0f);

        [SerializeField]private VSyncMode mode = VSyncMode.DontSync;
        [SerializeField]private int targetFrameRate = -1;
        [SerializeField]private int maxQueuedFrames = -1;
        string fps;
        void Start()
        {
            MainThreadDispatcher.StartCoroutine(FPS());
        }

        IEnumerator FPS()
        {
            // Ends once the component is destroyed.
            while (this != null)
            {
                // Frame count and real time are sampled at the start of each window. For example,
                // 30 frames over 0.5 seconds gives 60 after rounding to the nearest integer.
                int lastFrameCount = Time.frameCount;
                float lastTime = Time.realtimeSinceStartup;
                yield return new WaitForSeconds(frequency);
                float timeSpan = Time.realtimeSinceStartup - lastTime;
                int frameCount = Time.frameCount - lastFrameCount;
                fps = string.Format("FPS: {0}", Mathf.RoundToInt(frameCount / timeSpan));
            }
        }

        void OnGUI()
        {
            GUIStyle style = new GUIStyle();
            Rect rect = new Rect(position.x, position.y, Screen.width, Screen.height);
            style.alignment = TextAnchor.UpperLeft;
            // Integer arithmetic makes the font one twentieth of screen height, so a height of
            // 1080 gives 54.
            style.fontSize = Screen.height * 4 / 80;
            style.normal.textColor = Color.white;
            GUI.Label(rect, fps, style);
        }

        void Update()
        {
            // These are assigned every frame, so inspector edits apply at once and override values
            // set elsewhere.
            QualitySettings.vSyncCount = (int)mode;
            Application.targetFrameRate = targetFrameRate;
            QualitySettings.maxQueuedFrames = maxQueuedFrames;
        }
    }

}
