/*
 * Checks the dialog queue and the Escape back chain through the shared DialogService and
 * BackHandler. Only one dialog shows at a time; the others wait in a queue ordered by priority,
 * and invoking the open dialog's OnDestroy closes it and shows the next one. Press simulates
 * releasing Escape and ticks one frame, during which the handler runs at most one action: the
 * current dialog's OnBack, the newest active Backable, or an exit confirmation. Each test closes
 * leftover dialogs and destroys its objects, because every test shares the same service and
 * handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Game;
using Quarelio.Unity;
using Quarelio.Unity.Dialog;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests
{
    public class DialogBackTests
    {
        /// <summary>
        /// The shared dialog service, so an open or queued dialog carries over into later tests.
        /// </summary>
        private static DialogService Service
        {
            get { return ModuleHandler.Dialog; }
        }

        private static void Press()
        {
            Input.PressKeyUp(KeyCode.Escape);
            EngineLoop.Tick();
        }

        // The player closes every window still open.
        private static void CloseAll()
        {
            while (Service.CurrentDialog != null) Service.CurrentDialog.OnDestroy();
        }

        /// <summary>
        /// Unity's Object.Destroy takes effect at the end of the frame, so a tick follows to make
        /// the objects really gone.
        /// </summary>
        private static void Destroy(params GameObject[] objects)
        {
            foreach (var go in objects) UnityEngine.Object.Destroy(go);
            EngineLoop.Tick();
        }

        [Fact]
        public void ShowDialog_OneAtATime_ClosingShowsNext()
        {
            // In this setup dialogs print their title, message and buttons to the console, so
            // standard output is captured and put back in finally.
            var output = Console.Out;
            var printed = new StringWriter();
            bool firstClosed = false;
            try
            {
                Console.SetOut(printed);
                var first = new DialogMessage("Hello", "First") { OnDestroy = () => firstClosed = true };
                var second = new DialogConfirm("Sure?", "Second", null);
                // The second dialog arrives while the first is open, so it waits in the queue
                // (IsInQueue) and is not shown.
                Service.ShowDialog(first);
                Service.ShowDialog(second);
                Assert.Same(first, Service.CurrentDialog);
                Assert.Same(first, GameProject.LastShown);
                Assert.Contains("Hello | First [Close]", printed.ToString());
                Assert.True(second.IsInQueue);

                // OnDestroy is a delegate set by the caller. Once the dialog has been shown,
                // invoking it both runs the caller's action and shows the next queued dialog.
                first.OnDestroy();
                Assert.True(firstClosed);
                Assert.Same(second, Service.CurrentDialog);
                Assert.False(second.IsInQueue);
                Assert.Contains("Sure? | Second [Yes] [No]", printed.ToString());
            }
            finally
            {
                Console.SetOut(output);
                CloseAll();
            }
            Assert.Null(Service.CurrentDialog);
        }

        [Fact]
        public void Queue_HighestPriorityFirst_TiesInOrder()
        {
            var shown = new List<string>();
            try
            {
                // "a" shows at once because nothing is open. The rest are queued highest priority
                // first, and equal priorities keep their arrival order, giving c(5), d(5), e(1),
                // b(0).
                foreach (var (name, priority) in new[] { ("a", 0), ("b", 0), ("c", 5), ("d", 5), ("e", 1) })
                    Service.ShowDialog(new DialogMessage(name, "") { Priority = priority });
                for (int i = 0; i < 5; i++)
                {
                    shown.Add(GameProject.LastShown.Title);
                    Service.CurrentDialog.OnDestroy();
                }
            }
            finally
            {
                CloseAll();
            }
            Assert.Equal(new[] { "a", "c", "d", "e", "b" }, shown);
        }

        [Fact]
        public void Dialogs_ButtonNamesAndValidity()
        {
            // Confirm button names accept a bool or a string that reads as one. A value such as 1
            // throws FormatException. A message dialog's single button is "Close".
            var confirm = new DialogConfirm("t", "c", null);
            Assert.Equal("Yes", confirm.ButtonName(true));
            Assert.Equal("No", confirm.ButtonName("False"));
            Assert.Throws<FormatException>(() => confirm.ButtonName(1));
            Assert.Equal("Close", new DialogMessage("m").ButtonName(0));

            // The input dialog is valid only once the text reaches MinLength: with 3, "ab" fails
            // and "abc" passes.
            var input = new DialogInput("t", "Name", "x") { MinLength = 3 };
            Assert.Equal("Done", input.ButtonName(0));
            input.Input.Value = "ab";
            Assert.False(input.IsValid());
            input.Input.Value = "abc";
            Assert.True(input.IsValid());
        }

        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public void Escape_WithNothingElse_AsksToExit(bool answer, int quits)
        {
            // With no Backable registered, Escape opens a confirmation titled "Confirm". Yes
            // raises Application.quitRequested by one, and No leaves it unchanged.
            Assert.Null(BackHandler.Instance.GetCurrentBackable);
            int before = Application.quitRequested;
            try
            {
                Press();
                var dialog = Assert.IsType<DialogConfirm>(Service.CurrentDialog);
                Assert.Same(dialog, GameProject.LastShown);
                Assert.Equal("Confirm", dialog.Title);
                dialog.ButtonClick(answer);
                dialog.OnDestroy();
            }
            finally
            {
                CloseAll();
            }
            Assert.Equal(before + quits, Application.quitRequested);
        }

        [Fact]
        public void Escape_RunsNewestBackableOnce()
        {
            // The newest Backable runs first. After running it is not run again, so the second
            // press reaches the older one.
            var runs = new List<string>();
            var a = new GameObject("a");
            var b = new GameObject("b");
            try
            {
                Backable.Subscribe(a, () => runs.Add("a"));
                Backable.Subscribe(b, () => runs.Add("b"));
                Press();
                Assert.Equal(new[] { "b" }, runs);
                Press();
                Assert.Equal(new[] { "b", "a" }, runs);
            }
            finally
            {
                Destroy(a, b);
            }
        }

        [Fact]
        public void Backable_UnsubscribeAndInactiveObject()
        {
            var runs = new List<string>();
            var a = new GameObject("a");
            var b = new GameObject("b");
            var c = new GameObject("c");
            try
            {
                Backable.Subscribe(a, () => runs.Add("a"));
                Backable.Subscribe(b, () => runs.Add("b"));
                // Unsubscribe(b, true) removes b's Backable component, which is gone after a tick.
                // A Backable subscribed while its object is inactive is not current, so a is
                // current.
                Backable.Unsubscribe(b, true);
                c.SetActive(false);
                Backable.Subscribe(c, () => runs.Add("c"));
                Assert.Same(a.GetComponent<Backable>(), BackHandler.Instance.GetCurrentBackable);
                // Activating c makes it the newest, so the two presses run c and then a.
                c.SetActive(true);
                Press();
                Press();
                EngineLoop.Tick();
                Assert.Null(b.GetComponent<Backable>());
                Assert.Equal(new[] { "c", "a" }, runs);
                // After a plain Unsubscribe, turning the object off and on again doesn't register
                // it again, so nothing is current.
                Backable.Subscribe(a, () => runs.Add("a"));
                Backable.Unsubscribe(a);
                a.SetActive(false);
                a.SetActive(true);
                Assert.Null(BackHandler.Instance.GetCurrentBackable);
            }
            finally
            {
                Destroy(a, b, c);
            }
        }

        [Fact]
        public void Backable_InspectorAutoType_EventRunsBeforeCallback()
        {
            var runs = new List<string>();
            var go = new GameObject("inspector");
            try
            {
                // The object stays inactive until the fields are set, so they are in place before
                // it activates. The OnBackPress event then runs before the callback passed to
                // Subscribe.
                go.SetActive(false);
                var backable = go.AddComponent<Backable>();
                var onBackPress = new UnityEvent();
                onBackPress.AddListener(() => runs.Add("event"));
                // What the inspector would have saved: type Auto and an OnBackPress listener.
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                typeof(Backable).GetField("type", flags).SetValue(backable, Backable.BackableType.Auto);
                typeof(Backable).GetField("OnBackPress", flags).SetValue(backable, onBackPress);
                Backable.Subscribe(go, () => runs.Add("code"), false);
                go.SetActive(true);
                Press();
                Assert.Equal(new[] { "event", "code" }, runs);
            }
            finally
            {
                Destroy(go);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Escape_SkipsDestroyedOrFailingListener(bool throws)
        {
            var runs = new List<string>();
            var a = new GameObject("a");
            var b = new GameObject("b");
            try
            {
                Backable.Subscribe(a, () => runs.Add("a"));
                // Not auto: destroying it does not unsubscribe it.
                var backable = Backable.Subscribe(b, () =>
                {
                    runs.Add("b");
                    if (throws) throw new InvalidOperationException();
                }, false);
                // A non-auto Backable is registered by calling StartListening explicitly.
                backable.StartListening();
                // A destroyed listener is skipped and the press goes on to a, which leaves nothing
                // current. A throwing callback ends the press after b, so a doesn't run and stays
                // current.
                if (!throws) Destroy(b);
                Press();
                // A failing callback ends the press; a destroyed listener passes it on.
                Assert.Equal(throws ? new[] { "b" } : new[] { "a" }, runs);
                Assert.Same(throws ? a.GetComponent<Backable>() : null, BackHandler.Instance.GetCurrentBackable);
            }
            finally
            {
                Destroy(a, b);
            }
        }

        [Fact]
        public void Escape_CurrentDialogOnBackComesFirst()
        {
            var runs = new List<string>();
            var go = new GameObject("back");
            try
            {
                Backable.Subscribe(go, () => runs.Add("backable"));
                // A dialog without OnBack doesn't take the press, and the Backable runs instead.
                // Once OnBack is set, the dialog answers the key ahead of the newly subscribed
                // Backable.
                Service.ShowDialog(new DialogMessage("no back", ""));
                Press();
                Assert.Equal(new[] { "backable" }, runs);
                Backable.Subscribe(go, () => runs.Add("backable"));
                Service.CurrentDialog.OnBack = () => runs.Add("dialog");
                Press();
                Assert.Equal(new[] { "backable", "dialog" }, runs);
            }
            finally
            {
                CloseAll();
                Destroy(go);
            }
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void Escape_IgnoredWhenBlockedOrKeyboardOpen(bool block, bool keyboard)
        {
            bool ran = false;
            var go = new GameObject("ignored");
            try
            {
                // Blocking or a visible on-screen keyboard stops a press from doing anything: no
                // callback runs and no exit dialog opens.
                BackHandler.Instance.BlockBackBehavior(block);
                TouchScreenKeyboard.visible = keyboard;
                Backable.Subscribe(go, () => ran = true);
                Press();
                Assert.False(ran);
                Assert.Null(Service.CurrentDialog);
            }
            finally
            {
                BackHandler.Instance.BlockBackBehavior(false);
                TouchScreenKeyboard.visible = false;
                Destroy(go);
            }
        }

        [Fact]
        public void Ios_RegistersNothing()
        {
            var main = BackHandler.Instance;
            var go = new GameObject("ios");
            var platform = Application.platform;
            bool ran = false;
            try
            {
                // The shared handler is blocked, so only the iOS one below could answer the key.
                main.BlockBackBehavior(true);
                Application.platform = RuntimePlatform.IPhonePlayer;
                // On iOS, a new BackHandler registers nothing: AddListener leaves it without a
                // current Backable, and a press neither runs the callback nor opens the exit
                // dialog.
                var handler = go.AddComponent<BackHandler>();
                Backable.Subscribe(go, () => ran = true);
                handler.AddListener(go.GetComponent<Backable>());
                Assert.Null(main.GetCurrentBackable);
                Assert.Null(handler.GetCurrentBackable);
                Press();
                Assert.False(ran);
                Assert.Null(Service.CurrentDialog);
            }
            finally
            {
                Application.platform = platform;
                main.BlockBackBehavior(false);
                CloseAll();
                Destroy(go);
            }
        }
    }
}
