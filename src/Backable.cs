/*
 * Lets a game object answer the back key by registering with the BackHandler singleton, and
 * Execute runs both the inspector event and the code callback. With auto mode on, registration
 * follows the object's active state: OnEnable adds it and OnDisable removes it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Quarelio.Linq;

namespace Quarelio.Unity
{
    public class Backable : QuarelioComponent
    {
        public enum BackableType
        {
            None,
            Manual,
            Auto
        }

        [SerializeField] private BackableType type = BackableType.None;
        [SerializeField] private UnityEvent OnBackPress;
        private Action onBack;
        private bool isAuto;

        /// <summary>
        /// With isAuto false nothing is registered here, and the caller must call StartListening
        /// and StopListening itself. Calling this again on the same object replaces the stored
        /// callback.
        /// </summary>
        public static Backable Subscribe(GameObject obj, Action callBack, bool isAuto = true)
        {
            var backable = obj.AddOrGetComponent<Backable>();
            backable.onBack = callBack;
            backable.isAuto = isAuto;
            if (isAuto && backable.gameObject.activeInHierarchy)
                backable.StartListening();
            return backable;
        }

        public static Backable Unsubscribe(GameObject obj, bool isRemoveComponent = false)
        {
            var backable = obj.GetComponent<Backable>();
            if (backable != null)
            {
                // isAuto is cleared first so that a later OnEnable does not register the object
                // again.
                backable.isAuto = false;
                backable.StopListening();
                if (isRemoveComponent)
                    Destroy(backable);
            }

            return backable;
        }

        #region Unity Lifecyle Function

        private void Awake()
        {
            if (type == BackableType.Auto)
            {
                isAuto = true;
                StartListening();
            }
        }

        #endregion

        #region Public Callback

        public void Execute()
        {
            if (OnBackPress != null) OnBackPress.Invoke();
            if (onBack != null) onBack();
        }

        #endregion

        #region Private Function

        private void OnEnable()
        {
            if (isAuto)
                StartListening();
        }

        private void OnDisable()
        {
            if (isAuto)
                StopListening();
        }

        public void StartListening()
        {
            BackHandler.Instance.AddListener(this);
        }

        public void StopListening()
        {
            BackHandler.Instance.RemoveListener(this);
        }

        #endregion
    }
}
