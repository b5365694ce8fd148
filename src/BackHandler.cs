using System.Collections.Generic;
using System.Linq;
using Quarelio.UniRx;
using UnityEngine;

namespace Quarelio.Unity
{
    /// <summary>
    /// Handles the hardware back key, trying targets in a fixed order: dialog, destroy list, newest
    /// Backable, then the exit confirmation.
    /// </summary>
    public class BackHandler : Singleton<BackHandler>
    {
        public bool EnableExitApplication = true;

        public string TxtExitApplicationTitle = "Confirm";

        public string TxtExitApplicationContent =
            "Are you sure you want to exit the application?";

        private readonly List<Backable> queueBack = new List<Backable>();
        private bool isBlockBackBehavior = false;
        private readonly List<GameObject> destroyObjLst = new List<GameObject>();

        private void Awake()
        {
            // Return nothing on iOS because the system will show the alert accept user exit app.
            if (QuarelioApplication.Setting.Platform == EPlatform.iOS)
                return;
            
            // Back-key polling runs in LateUpdate and stops when this object is destroyed.
            Observable.EveryLateUpdate()
                .TakeUntilDestroy(this)
                .Subscribe(tick => { OnUpdate(); });
        }

        public void AddListener(Backable backable)
        {
            // Return nothing on iOS because the system will show the alert accept user exit app.
            if (QuarelioApplication.Setting.Platform == EPlatform.iOS)
                return;

            if (!queueBack.Contains(backable))
                queueBack.Add(backable);
        }

        public void RemoveListener(Backable backable)
        {
            // Return nothing on iOS because the system will show the alert accept user exit app.
            if (QuarelioApplication.Setting.Platform == EPlatform.iOS)
                return;

            if (queueBack.Contains(backable))
                queueBack.Remove(backable);
        }

        public Backable GetCurrentBackable
        {
            get
            {
                if (queueBack.Count > 0)
                    return queueBack[queueBack.Count - 1];
                return null;
            }
        }

        public void BlockBackBehavior(bool isBlock)
        {
            isBlockBackBehavior = isBlock;
        }
        
        void OnUpdate()
        {
            // On Android the back key arrives as KeyCode.Escape.
            if (Input.GetKeyUp(KeyCode.Escape))
                ProcessBackButton();
        }

        public void ProcessBackButton()
        {
            // Back is ignored while blocked or while the on-screen keyboard is visible, so the
            // keyboard can handle it.
            if (isBlockBackBehavior || TouchScreenKeyboard.visible)
                return;

            // Dialog
            if (ModuleHandler.Dialog.CurrentDialog != null && ModuleHandler.Dialog.CurrentDialog.OnBack != null)
            {
                ModuleHandler.Dialog.CurrentDialog.OnBack();
            }
            // Destroy Obj
            else if (destroyObjLst.Count > 0)
            {
                var last = destroyObjLst.Count - 1;
                Destroy(destroyObjLst[last]);
                destroyObjLst.RemoveAt(last);
            }
            // Backable
            else if (queueBack.Count > 0)
            {
                var backable = GetCurrentBackable;
                // The listener is removed before it runs, so one press is handled once; it must
                // register again to receive the next press.
                queueBack.Remove(backable);
                try
                {
                    // A listener destroyed without unsubscribing throws here, and the catch moves
                    // on to the next one.
                    if (backable.gameObject != null)
                    {
                        backable.Execute();
                    }
                }
                catch (System.Exception e)
                {
                    // A destroyed listener passes the press on; each retry has already removed
                    // one listener, so the recursion ends once the stack is empty. An error from a
                    // callback is logged and ends the press.
                    if (backable == null) ProcessBackButton();
                    else Debug.LogException(e);
                }
            }
            // Back to exit app.
            else if (EnableExitApplication)
            {
                ModuleHandler.Dialog.ShowConfirmDialog(
                    TxtExitApplicationTitle,
                    TxtExitApplicationContent,
                    select =>
                    {
                        // Only a result equal to true quits; null or any other value leaves the
                        // app running.
                        if (select != null && select.Equals(true))
                        {
                            Application.Quit();
                        }
                    }
                );
            }
        }
    }
}
