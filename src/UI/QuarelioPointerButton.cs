/*
 * Button wrapper that reads raw pointer events instead of the Button's onClick, to tell a click
 * from a long press. Pointer down schedules OnLongPress by name after durationThreshold seconds,
 * and pointer up or exit cancels it. A click goes through only if no long press fired since the
 * last pointer down and more than blockTime seconds of real time passed since the last accepted
 * click. Both paths check enableAction. Each raises its event with the GameObject, then calls its
 * Action field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quarelio.Linq;

namespace Quarelio.Unity.UI
{
    [RequireComponent(typeof(Button))]
    public class QuarelioPointerButton<T> : QuarelioComponent, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerClickHandler where T : MonoBehaviour
    {
        [SerializeField]
        bool isEnable = true;

        [SerializeField]
        Text lblCaption;

        protected event OnClickDelegate _onCClick;
        event OnClickDelegate _onCLongPress;

        /// <summary>
        /// Seconds a press must last before OnLongPress runs. For example, a press at 3.0 that is
        /// still held at 4.0 fires it.
        /// </summary>
        const float durationThreshold = 1f;
        /// <summary>
        /// Debounce window for clicks, measured with Time.realtimeSinceStartup, which
        /// Time.timeScale does not affect.
        /// </summary>
        const float blockTime = 0.1f;

        float lastClickTime = 0;
        /// <summary>
        /// Set by OnLongPress and cleared only on the next pointer down, so the click that follows
        /// a long press is swallowed.
        /// </summary>
        bool longPressTriggered = false;

        public Action onClick;
        public Action onLongPress;

        private Button _btn;
        public Button UGUIButton
        {
            get
            {
                if (_btn == null) _btn = gameObject.GetComponent<Button>();
                return _btn;
            }
        }

        protected virtual void Awake()
        {
            _btn = gameObject.GetComponent<Button>();
            SetEnable(isEnable);
        }

        protected virtual bool enableAction()
        {
            if (!isEnable)
            {
                return false;
            }
            return true;
        }

        public virtual void SetEnable(bool bEnable)
        {
            isEnable = bEnable;
            UGUIButton.interactable = bEnable;
        }


        public virtual void SetVisible(bool value)
        {
            gameObject.SetActive(value);
        }


        public virtual void SetCaption(string name)
        {
            if (lblCaption != null)
            {
                lblCaption.text = name;
            }
        }

        public virtual void SetCaption(string name, FontStyle style)
        {
            if (lblCaption != null)
            {
                if (name != null) lblCaption.text = name;
                lblCaption.fontStyle = style;
            }
        }


        /// <summary>
        /// Same as QuarelioButton.AddClick: U is added when missing, and RemoveClick adds it too.
        /// </summary>
        public static void AddClick<U>(GameObject go, OnClickDelegate onClickDelegate) where U : QuarelioPointerButton<U>
        {
            var quarelioBtn = go.AddOrGetComponent<U>();
            quarelioBtn._onCClick += onClickDelegate;
        }

        public static void RemoveClick<U>(GameObject go, OnClickDelegate onClickDelegate) where U : QuarelioPointerButton<U>
        {
            var quarelioBtn = go.AddOrGetComponent<U>();
            quarelioBtn._onCClick -= onClickDelegate;
        }

        public static void AddLongPress<U>(GameObject go, OnClickDelegate onLongPressDelegate) where U : QuarelioPointerButton<U>
        {
            var quarelioBtn = go.AddOrGetComponent<U>();
            quarelioBtn._onCLongPress += onLongPressDelegate;
        }

        public static void RemoveLongPress<U>(GameObject go, OnClickDelegate onLongPressDelegate) where U : QuarelioPointerButton<U>
        {
            var quarelioBtn = go.AddOrGetComponent<U>();
            quarelioBtn._onCLongPress -= onLongPressDelegate;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Invoke looks OnLongPress up by its name string, so renaming that method breaks long
            // presses.
            Invoke("OnLongPress", durationThreshold);
            longPressTriggered = false;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            CancelInvoke("OnLongPress");
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            CancelInvoke("OnLongPress");
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // For example, a click accepted at 5.00 blocks one at 5.05, since 5.00 + 0.1 is not
            // less than 5.05, while one at 5.20 passes. The time is recorded before OnButtonClick
            // checks enableAction, so a click on a disabled button still starts the window.
            if (!longPressTriggered && lastClickTime + blockTime < Time.realtimeSinceStartup)
            {
                lastClickTime = Time.realtimeSinceStartup;
                OnButtonClick();
            }

        }


        protected virtual void OnButtonClick()
        {
            if (!enableAction()) return;
            if (_onCClick != null) _onCClick(gameObject);
            if (onClick != null) onClick();
        }

        protected virtual void OnLongPress()
        {
            if (!enableAction()) return;
            // When disabled, the method returns before this line, so the flag stays false and a
            // later click is not swallowed.
            longPressTriggered = true;

            if (_onCLongPress != null) _onCLongPress(gameObject);
            if (onLongPress != null) onLongPress();
        }

    }


}
