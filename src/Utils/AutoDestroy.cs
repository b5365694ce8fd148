/*
 * Destroys its own GameObject after a configurable delay. The destroy starts when a chosen
 * lifecycle callback fires, or when Trigger, TriggerTme or DestroyMeNow is called directly. The
 * phase and the delay can be set in the inspector or at runtime through SetData. Manual means no
 * callback starts it.
 */
using UnityEngine;

namespace Quarelio.Unity.Utils
{
    public class AutoDestroy : QuarelioComponent
    {
        public enum Phase
        {
            Manual,
            OnAwake,
            OnStart,
            OnEnable,
            OnDisable,
        }

        [SerializeField]  private Phase phase = Phase.Manual;
        [SerializeField]  private float delayTime;
        
        /// <summary>
        /// This only affects lifecycle callbacks that have not run yet. Setting OnAwake after Awake
        /// has fired triggers nothing.
        /// </summary>
        public void SetData(Phase phase, float time)
        {
            this.phase = phase;
            this.delayTime = time;
        }

        void Awake()
        {
            if (this.phase == Phase.OnAwake)
                Trigger();
        }

        void OnEnable()
        {
            if (this.phase == Phase.OnEnable)
                Trigger();
        }

        void OnDisable()
        {
            if (this.phase == Phase.OnDisable)
                Trigger();
        }

        void Start()
        {
            if (this.phase == Phase.OnStart)
                Trigger();
        }

        public void Trigger()
        {
            TriggerTme(delayTime);
        }

        /// <summary>
        /// The engine's timed destroy, which also runs while the object is inactive.
        /// </summary>
        public void TriggerTme(float time)
        {
            Destroy(gameObject, time);
        }

        public void DestroyMeNow()
        {
            GameObject.Destroy(gameObject);
        }
    }

}
