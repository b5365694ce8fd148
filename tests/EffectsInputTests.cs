/*
 * Drives effect coroutines, Quarelio buttons, the swipe manager, touch-object picking and
 * EffectAlpha through a simulated engine loop, and checks what each one visibly does. Tests build
 * their own GameObjects, feed fake pointer, mouse or touch input, and advance frames with
 * EngineLoop.Tick or EngineLoop.RunUntil. Global state is saved before a test changes it and
 * restored in a finally block: the platform, the mouse position and touch support. Singletons
 * reached through Instance are destroyed afterwards, and so are the handlers subscribed to them.
 */
using System.Collections.Generic;
using System.Threading;
using Quarelio.Unity.Effects;
using Quarelio.Unity.UI;
using Quarelio.Unity.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Quarelio.Unity.Effects.EffectAction;

namespace Tests
{
    public class EffectsInputTests
    {
        /// <summary>
        /// Empty component whose only job is to give the test object a MonoBehaviour on which
        /// EffectAction coroutines can be started.
        /// </summary>
        public class Host : MonoBehaviour { }

        /// <summary>
        /// The touch test expects OnClick to run once for each hit on this object's collider and
        /// reads the result back through Clicks.
        /// </summary>
        public class Target : MonoBehaviour { public int Clicks; void OnClick() { Clicks++; } }

        /// <summary>
        /// Exposes the protected GetValue so the alpha test can call it directly with a chosen
        /// vector.
        /// </summary>
        public class AlphaProbe : EffectAlpha { public float Get(Vector3 v) { return GetValue(v); } }

        /// <summary>
        /// Sets the protected lblCaption field so the caption test can point SetCaption at a Text
        /// it can inspect.
        /// </summary>
        public class TestButton : QuarelioButton<TestButton> { public void SetLabel(Text t) { lblCaption = t; } }

        /// <summary>
        /// Closed generic type, so the pointer-button helpers have a concrete component to add.
        /// </summary>
        public class TestPointerButton : QuarelioPointerButton<TestPointerButton> { }

        static PointerEventData Pointer()
        {
            // A fresh left-button event is built for each call, so no handler sees state left over
            // from an earlier event.
            return new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        }

        // As Unity's event system does: every IPointerClickHandler on the object gets the click.
        static void Click(GameObject go)
        {
            // GetComponent returns null when a component is missing, so this helper only works on
            // objects that AddClick or AddLongPress has fitted with both components.
            go.GetComponent<Button>().OnPointerClick(Pointer());
            go.GetComponent<TestPointerButton>().OnPointerClick(Pointer());
        }

        /// <summary>
        /// Reads back whatever the effect type animates: scale, Euler rotation, image alpha packed
        /// into x, or local position for Move, Shake and any other type.
        /// </summary>
        static Vector3 Read(GameObject go, EffectType type)
        {
            switch (type)
            {
                case EffectType.Scale: return go.transform.localScale;
                case EffectType.Rotate: return go.transform.localEulerAngles;
                case EffectType.Alpha: return new Vector3(go.GetComponent<Image>().color.a, 0, 0);
                default: return go.transform.localPosition;
            }
        }

        /// <summary>
        /// Each row gives from, to and the expected end value. Shake ends back at its from value
        /// (1,1,0), not at to. The Alpha row's to is (0,0.25,0), and the first non-zero component
        /// is 0.25, so alpha runs from 1 to 0.25.
        /// </summary>
        [Theory]
        [InlineData(EffectType.Move, 0f, 0f, 0f, 4f, 2f, 0f, 4f, 2f, 0f)]
        [InlineData(EffectType.Scale, 1f, 1f, 1f, 2f, 3f, 1f, 2f, 3f, 1f)]
        [InlineData(EffectType.Rotate, 0f, 0f, 10f, 0f, 0f, 90f, 0f, 0f, 90f)]
        [InlineData(EffectType.Shake, 1f, 1f, 0f, 0.5f, 0.5f, 0f, 1f, 1f, 0f)]
        [InlineData(EffectType.Alpha, 1f, 0f, 0f, 0f, 0.25f, 0f, 0.25f, 0f, 0f)]
        public void EffectRunsOverFramesToItsTargetAndReportsDone(EffectType type, float fx, float fy, float fz,
            float tx, float ty, float tz, float ex, float ey, float ez)
        {
            // The Image gives the Alpha case a color to fade, and Host supplies the coroutine
            // runner.
            var go = new GameObject("fx", typeof(Image), typeof(Host));
            try
            {
                bool done = false;
                // The effect takes 0.5 s after a 0.1 s delay, and the callback sets done when the
                // coroutine reaches its end.
                var action = new EffectAction { @object = go, type = type, from = new Vector3(fx, fy, fz), to = new Vector3(tx, ty, tz),
                    time = 0.5f, delay = 0.1f, callback = () => done = true };
                go.GetComponent<Host>().StartCoroutine(action.DoAction());
                // After these twenty ticks the value must differ from both start and end by more
                // than 1e-3, and done must still be false, which shows the change is spread over
                // frames.
                for (int i = 0; i < 20; i++) EngineLoop.Tick();
                Vector3 start = new Vector3(fx, fy, fz), end = new Vector3(ex, ey, ez);
                Vector3 mid = Read(go, type);
                Assert.False(done);
                Assert.True(Vector3.Distance(mid, start) > 1e-3f && Vector3.Distance(mid, end) > 1e-3f, mid.ToString());
                // The test then ticks until the callback fires, with 60 as RunUntil's bound, and
                // the final value must be within 1e-3 of the expected end.
                Assert.True(EngineLoop.RunUntil(() => done, 60));
                Assert.True(Vector3.Distance(Read(go, type), end) < 1e-3f, Read(go, type).ToString());
            }
            finally
            {
                Object.DestroyImmediate(go);
            }
        }

        /// <summary>
        /// Going from -45 to 90 on z the short way passes through 0 instead of wrapping through
        /// 180. localEulerAngles reports values from 0 to 360, so a reading above 180 is shifted
        /// down by 360 before the range check. For example, the start value of 315 is checked as
        /// -45.
        /// </summary>
        [Fact]
        public void RotateEffectTurnsEachAxisTheShortWay()
        {
            var go = new GameObject("rot", typeof(Host));
            try
            {
                bool done = false;
                var action = new EffectAction { @object = go, type = EffectType.Rotate, from = new Vector3(0, 0, -45), to = new Vector3(0, 0, 90),
                    time = 1f, callback = () => done = true };
                go.GetComponent<Host>().StartCoroutine(action.DoAction());
                Assert.True(EngineLoop.RunUntil(() =>
                {
                    float z = go.transform.localEulerAngles.z;
                    // This assertion runs inside the RunUntil condition on every frame, so a
                    // single frame outside [-45, 90] fails the test.
                    Assert.InRange(z > 180 ? z - 360 : z, -45.01f, 90.01f);
                    return done;
                }, 90));
                // The last argument is a precision in decimal places, so z must equal 90 to three
                // places.
                Assert.Equal(90f, go.transform.localEulerAngles.z, 3);
            }
            finally
            {
                Object.DestroyImmediate(go);
            }
        }

        [Fact]
        public void ButtonListenersGetItsObjectAndDisabledButtonIgnoresClicks()
        {
            var go = new GameObject("btn");
            try
            {
                var got = new List<object>();
                OnClickDelegate listener = o => got.Add(o);
                // AddClick is expected to add a TestButton and a Button to the bare object,
                // because the next line and the click after it fetch them. The asserted order
                // shows that the registered listener, which receives the GameObject, runs before
                // the onClick delegate.
                QuarelioButton<TestButton>.AddClick<TestButton>(go, listener);
                var btn = go.GetComponent<TestButton>();
                btn.onClick = () => got.Add("onClick");
                go.GetComponent<Button>().OnPointerClick(Pointer());
                Assert.Equal(new object[] { go, "onClick" }, got);

                // While the button is disabled, neither a pointer click nor a direct OnButtonClick
                // adds anything, so the count stays at 2.
                btn.SetEnable(false);
                go.GetComponent<Button>().OnPointerClick(Pointer());
                btn.OnButtonClick();
                Assert.Equal(2, got.Count);

                btn.SetEnable(true);
                // Once the listener is removed, only onClick fires on the re-enabled button.
                QuarelioButton<TestButton>.RemoveClick<TestButton>(go, listener);
                btn.OnButtonClick();
                Assert.Equal(new object[] { go, "onClick", "onClick" }, got);

                var label = go.AddComponent<Text>();
                btn.SetLabel(label);
                btn.SetCaption("Play");
                // A null caption keeps the text as "Play" but still applies the bold style, as the
                // two asserts require.
                btn.SetCaption(null, FontStyle.Bold);
                Assert.Equal("Play", label.text);
                Assert.Equal(FontStyle.Bold, label.fontStyle);
            }
            finally
            {
                Object.DestroyImmediate(go);
            }
        }

        [Fact]
        public void HeldPointerButtonFiresLongPressAfterOneSecondAndDropsTheReleaseClick()
        {
            var go = new GameObject("pbtn");
            try
            {
                var got = new List<object>();
                QuarelioPointerButton<TestPointerButton>.AddLongPress<TestPointerButton>(go, o => got.Add(o));
                var btn = go.GetComponent<TestPointerButton>();
                btn.onClick = () => got.Add("click");
                btn.onLongPress = () => got.Add("long");
                btn.OnPointerDown(Pointer());
                // The test name puts the long-press threshold at one second: 50 ticks must fall
                // short of it, and 62 ticks in total must pass it.
                for (int i = 0; i < 50; i++) EngineLoop.Tick();
                Assert.Empty(got);
                for (int i = 0; i < 12; i++) EngineLoop.Tick();
                // As with clicks, the listener that receives the object runs before the
                // onLongPress delegate.
                Assert.Equal(new object[] { go, "long" }, got);
                btn.OnPointerUp(Pointer());
                // The click that follows the release of a long press is dropped, so the count
                // stays at 2.
                Click(go);
                Assert.Equal(2, got.Count);

                // A short press after it clicks again; its long press is cancelled on release.
                btn.OnPointerDown(Pointer());
                EngineLoop.Tick();
                btn.OnPointerUp(Pointer());
                // Sleeping past 0.1 s takes the click out of the pointer button's drop window,
                // which the next test checks on its own.
                Thread.Sleep(110);
                Click(go);
                // Seventy more ticks pass the threshold again without a "long" entry, which shows
                // that releasing the pointer cancelled the pending long press.
                for (int i = 0; i < 70; i++) EngineLoop.Tick();
                Assert.Equal(new object[] { go, "long", "click" }, got);
            }
            finally
            {
                Object.DestroyImmediate(go);
            }
        }

        [Fact]
        public void PointerButtonDropsClicksWithinATenthOfASecond()
        {
            var go = new GameObject("pbtn");
            try
            {
                int clicks = 0;
                QuarelioPointerButton<TestPointerButton>.AddClick<TestPointerButton>(go, o => clicks++);
                // The first sleep clears the window that starts when AddClick runs. Two
                // back-to-back clicks then count once, and a click after another 110 ms counts
                // again.
                Thread.Sleep(110);
                Click(go);
                Click(go);
                Assert.Equal(1, clicks);
                Thread.Sleep(110);
                Click(go);
                Assert.Equal(2, clicks);
            }
            finally
            {
                Object.DestroyImmediate(go);
            }
        }

        /// <summary>
        /// The rows pin classification at edge cases. At (-49,-100) the vertical part wins and
        /// gives Down. A 30,40 drag gives None. A short 5,0 drag still gives Right.
        /// </summary>
        [Theory]
        [InlineData(0f, 300f, SwipeManager.Swipe.Up)]
        [InlineData(0f, -300f, SwipeManager.Swipe.Down)]
        [InlineData(-300f, 0f, SwipeManager.Swipe.Left)]
        [InlineData(300f, 0f, SwipeManager.Swipe.Right)]
        [InlineData(-49f, -100f, SwipeManager.Swipe.Down)]
        [InlineData(30f, 40f, SwipeManager.Swipe.None)]
        [InlineData(5f, 0f, SwipeManager.Swipe.Right)]
        public void MouseDragInTheEditorRaisesThatSwipe(float dx, float dy, SwipeManager.Swipe expected)
        {
            var platform = Application.platform;
            var mouse = Input.mousePosition;
            var swipes = SwipeManager.Instance;
            try
            {
                // The editor platform is the case under test, in which a mouse press and release
                // are expected to form a swipe. The old platform and mouse position are restored
                // in finally.
                Application.platform = RuntimePlatform.WindowsEditor;
                var got = new List<string>();
                swipes.onSwipeEvent += (s, a, b) => got.Add(s + " " + a + " " + b);
                Input.mousePosition = new Vector3(500, 500, 0);
                Input.SetMouseButton(0, true);
                // One frame with the button down at (500,500) and one with it up at the moved
                // position. The event reports the direction, the start and the end as Vector2
                // values.
                EngineLoop.Tick();
                Input.mousePosition = new Vector3(500 + dx, 500 + dy, 0);
                Input.SetMouseButton(0, false);
                EngineLoop.Tick();
                if (expected == SwipeManager.Swipe.None)
                    Assert.Empty(got);
                else
                    Assert.Equal(new[] { expected + " " + new Vector2(500, 500) + " " + new Vector2(500 + dx, 500 + dy) }, got);
                // LastSwipeDirection holds the result even when no event fired, as in the None
                // row.
                Assert.Equal(expected, swipes.LastSwipeDirection);
            }
            finally
            {
                Application.platform = platform;
                Input.mousePosition = mouse;
                // Destroying the singleton's object also removes the handler subscribed above.
                Object.DestroyImmediate(swipes.gameObject);
            }
        }

        /// <summary>
        /// A 199-unit vertical drag gives None and a 200-unit drag gives Up, so the minimum length
        /// is inclusive at 200.
        /// </summary>
        [Theory]
        [InlineData(0f, 199f, SwipeManager.Swipe.None)]
        [InlineData(0f, 200f, SwipeManager.Swipe.Up)]
        public void TouchDragOnAPhoneShorterThanMinLengthRaisesNone(float dx, float dy, SwipeManager.Swipe expected)
        {
            var platform = Application.platform;
            var swipes = SwipeManager.Instance;
            try
            {
                Application.platform = RuntimePlatform.Android;
                var got = new List<SwipeManager.Swipe>();
                swipes.onSwipeEvent += (s, a, b) => got.Add(s);
                Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(100, 100) });
                EngineLoop.Tick();
                Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = new Vector2(100 + dx, 100 + dy) });
                EngineLoop.Tick();
                Assert.Equal(expected, swipes.LastSwipeDirection);
                Assert.Equal(expected == SwipeManager.Swipe.None ? new SwipeManager.Swipe[0] : new[] { expected }, got);
                // One further frame with no new touch resets LastSwipeDirection to None.
                EngineLoop.Tick();
                Assert.Equal(SwipeManager.Swipe.None, swipes.LastSwipeDirection);
            }
            finally
            {
                Application.platform = platform;
                Object.DestroyImmediate(swipes.gameObject);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClickOrTouchOnABoxColliderCallsItsOnClickAndOnTouchObject(bool touch)
        {
            var mouse = Input.mousePosition;
            var touchSupported = Input.touchSupported;
            var cam = new GameObject("cam", typeof(Camera)) { tag = "MainCamera" };
            var box = new GameObject("box", typeof(BoxCollider), typeof(Target));
            var touches = TouchObject.Instance;
            try
            {
                // The camera sits at z = -10 and looks along +z by default, so screen centre aims
                // at x = 0 and misses the unit box that spans x = 0.5 to 1.5.
                cam.transform.position = new Vector3(0, 0, -10);
                box.transform.position = new Vector3(1, 0, 0);
                GameObject got = null;
                touches.OnTouchObject += o => got = o;
                Input.touchSupported = touch;
                // With Unity's default 60° vertical field of view, the view at distance 10 is
                // about 11.5 units high. A tenth of the screen height is then about 1.15 units, so
                // hit aims inside the box.
                Vector2 miss = new Vector2(Screen.width / 2f, Screen.height / 2f), hit = miss + new Vector2(Screen.height / 10f, 0);
                foreach (var p in new[] { miss, hit })
                {
                    Input.mousePosition = p;
                    if (touch) Input.SetTouches(new Touch { phase = TouchPhase.Began, position = p });
                    else Input.SetMouseButton(0, true);
                    EngineLoop.Tick();
                    // Clicks stays at 0 after the miss and becomes 1 after the hit, so only a ray
                    // that strikes the collider calls OnClick.
                    Assert.Equal(p == hit ? 1 : 0, box.GetComponent<Target>().Clicks);
                }
                Assert.True(got == box && touches.LastTouch == box);
                // In touch mode the touch ends; in mouse mode the button stays down. In both cases
                // the next frame must not call OnClick again.
                if (touch) Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = hit });
                EngineLoop.Tick();
                Assert.Equal(1, box.GetComponent<Target>().Clicks);
            }
            finally
            {
                Input.mousePosition = mouse;
                Input.touchSupported = touchSupported;
                Object.DestroyImmediate(touches.gameObject);
                Object.DestroyImmediate(box);
                Object.DestroyImmediate(cam);
            }
        }

        [Theory]
        [InlineData(0f, 0.5f, 1f, 0.5f)]
        [InlineData(0.3f, 0.5f, 1f, 0.3f)]
        [InlineData(-0.2f, 0f, 0.7f, -0.2f)]
        [InlineData(0f, 0f, 0.7f, 0.7f)]
        [InlineData(0f, 0f, 0f, 0f)]
        public void EffectAlphaTakesTheFirstNonZeroComponent(float x, float y, float z, float expected)
        {
            var go = new GameObject("alpha");
            Assert.Equal(expected, go.AddComponent<AlphaProbe>().Get(new Vector3(x, y, z)));
            Object.DestroyImmediate(go);
        }
    }
}
