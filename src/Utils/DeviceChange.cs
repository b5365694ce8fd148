/*
 * Polls screen resolution and device orientation, and raises an event when either differs from the
 * last recorded value. The polling coroutine is started on the main thread dispatcher rather than
 * on this object. It records a baseline after the first frame ends, then checks every
 * timeCheckDelay seconds until OnDestroy clears isAlive. Regaining application focus forces an
 * extra check between polls.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Quarelio.Unity.Utils
{
    // Singleton base event catcher class
    public class DeviceChange : Singleton<DeviceChange>
    {
        public float timeCheckDelay = 1f;

        private Vector2 resolution;
        private DeviceOrientation orientation;
        bool isAlive = true;

        public event Action<Vector2> OnResolutionChange;
        public event Action<DeviceOrientation> OnOrientationChange;

        protected override void Init()
        {
            Quarelio.UniRx.MainThreadDispatcher.StartCoroutine(CheckForChange());
        }

        // "Simple event system" helper
        IEnumerator CheckForChange()
        {
            // The baseline is taken only after the first frame ends. Until then resolution stays
            // at zero, which OnApplicationFocus uses to skip checks before polling has begun.
            yield return new WaitForEndOfFrame();
            resolution = new Vector2(Screen.width, Screen.height);
            orientation = Input.deviceOrientation;
            while (isAlive)
            {
                PerformCheck();
                // The delay is read on each iteration, so a change to timeCheckDelay takes effect
                // on the next wait.
                yield return new WaitForSeconds(timeCheckDelay);
            }
        }

        private void PerformCheck()
        {
            // Check for resolution change
            if (resolution.x != Screen.width || resolution.y != Screen.height)
            {                
                resolution = new Vector2(Screen.width, Screen.height);
                if (OnResolutionChange != null)
                    OnResolutionChange(resolution);
            }

            // Check for orientation change, but ignore changes to/from FaceUP and FaceDown
            switch (Input.deviceOrientation)
            {
                // Flat and unknown readings leave the stored orientation unchanged. So turning
                // from portrait to face-up and back to portrait raises no event.
                case DeviceOrientation.FaceDown:
                case DeviceOrientation.FaceUp:
                case DeviceOrientation.Unknown:
                    break;
                default:
                    if (orientation != Input.deviceOrientation)
                    {
                        orientation = Input.deviceOrientation;
                        if (OnOrientationChange != null)
                            OnOrientationChange(orientation);
                    }
                    break;
            }
        }

        /// <summary>
        /// Checks at once on regaining focus instead of waiting for the next poll, once the
        /// baseline has been taken.
        /// </summary>
        void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus && resolution != Vector2.zero)
            {
                PerformCheck();
            }
        }
        private void OnDestroy()
        {
            isAlive = false;
        }
    }
}
