/*
 * Tests the MVC layer's view manager, controller caching and scene loading, all through static
 * entry points that share state across tests: the EsSceneManager singleton, the engine's build
 * scene list and the GameSceneTransfer.Calls log. Views come from GetOrCreateView, are placed in a
 * container under the canvas, and are sorted by renderOrder. Hide either destroys a view on a
 * later tick or keeps it for reuse. EngineLoop.Tick advances frames so that deferred destruction,
 * animation timing and asynchronous loads can finish. Each test undoes what it created, through
 * Cleanup or the Scenes helper, so later tests start from the same state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Game;
using Quarelio.Unity;
using Quarelio.Unity.MVC;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class MvcSceneTests
    {
        /// <summary>
        /// The three render orders 1, 5 and 9 are set in the constructors, so creation order and
        /// sibling order can be compared in the sort test.
        /// </summary>
        public class LowView : BaseView { LowView() { renderOrder = 1; } }
        public class MidView : BaseView { MidView() { renderOrder = 5; } }
        public class HighView : BaseView { HighView() { renderOrder = 9; } }
        /// <summary>
        /// Turning off destroy-on-hide keeps a hidden instance alive, and GetOrCreateView hands
        /// that same instance back.
        /// </summary>
        public class KeptView : BaseView { protected override bool IsDestroyOnHide => false; }

        public class Model : IDataModel { }
        /// <summary>
        /// With the cache attribute, Instance returns one shared controller; OwnCtl has no
        /// attribute and gets a new controller on each read.
        /// </summary>
        [CacheController] public class SharedCtl : Controller<SharedCtl, Model> { }
        public class OwnCtl : Controller<OwnCtl, Model> { }
        /// <summary>
        /// The inits counter records OnControlerInit calls, so the tests can tell whether a view
        /// built its own controller or adopted the cached one.
        /// </summary>
        public class SharedView : View<SharedCtl, Model> { public int inits; protected override void OnControlerInit() { inits++; } }
        public class OwnView : View<OwnCtl, Model> { public int inits; protected override void OnControlerInit() { inits++; } }

        /// <summary>
        /// GetOrCreateView needs a Canvas in the scene to parent its view container to.
        /// </summary>
        static GameObject MakeCanvas() => new GameObject("Canvas", typeof(Canvas));

        // Hidden views leave the manager's list; then the canvas (with the container) goes.
        static void Cleanup(GameObject canvas, params BaseView[] views)
        {
            // Unity's bool conversion skips views already destroyed, so a view the test has
            // already disposed of is not hidden twice.
            foreach (var v in views) if (v) v.Hide();
            Object.DestroyImmediate(canvas);
        }

        /// <summary>
        /// The clip field is private, so it is set through reflection; a wrong field name makes
        /// GetField return null, and the SetValue call then throws NullReferenceException.
        /// </summary>
        static void SetClip(BaseView view, string field, float length) =>
            typeof(BaseView).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, new AnimationClip { length = length });

        [Fact]
        public void ViewsAreMadeInTheCanvasContainerShownAndHidden()
        {
            var canvas = MakeCanvas();
            HighView high = null;
            LowView low = null;
            try
            {
                // High is created first, yet low ends at sibling index 0, because views are sorted
                // by renderOrder (1 before 9).
                high = EsSceneManager.GetOrCreateView<HighView>();
                low = EsSceneManager.GetOrCreateView<LowView>();
                var container = EsSceneManager.Instance.ViewContainer;
                Assert.Equal("ViewsContainer", container.name);
                Assert.Same(canvas.transform, container.parent);
                Assert.Same(container, high.transform.parent);
                Assert.Equal(0, low.transform.GetSiblingIndex());
                Assert.Equal(1, high.transform.GetSiblingIndex());
                // A newly created view starts inactive and disabled until Show is called.
                Assert.False(low.gameObject.activeSelf || low.enabled);

                Assert.Same(low, low.Show());
                Assert.True(low.gameObject.activeInHierarchy && low.enabled);
                bool hidden = false;
                // SetOnHide returns the view so Hide can be chained; with no hide clip, the
                // callback runs before Hide returns.
                low.SetOnHide(() => hidden = true).Hide();
                Assert.True(hidden);
                // Destruction waits for the next tick, and `low == null` relies on Unity's
                // equality for destroyed objects.
                EngineLoop.Tick();
                Assert.True(low == null);
                // High was never hidden, so the manager returns the existing instance instead of
                // making a new one.
                Assert.Same(high, EsSceneManager.GetOrCreateView<HighView>());
            }
            finally { Cleanup(canvas, high, low); }
        }

        [Fact]
        public void ShowPlaysItsClipAndTheHideClipHoldsRemovalUntilItEnds()
        {
            var canvas = MakeCanvas();
            var view = EsSceneManager.GetOrCreateView<LowView>();
            try
            {
                // The show clip is 0.25 s and the hide clip 0.5 s; Show plays them under the names
                // "show" and "hide".
                SetClip(view, "animOn", 0.25f);
                SetClip(view, "animOff", 0.5f);
                view.Show();
                var anim = view.GetComponent<Animation>();
                Assert.True(anim.IsPlaying("show"));

                float start = Time.time;
                bool hidden = false, aliveInCallback = false;
                view.SetOnHide(() => { hidden = true; aliveInCallback = view.IsAlive; }).Hide();
                Assert.True(anim.IsPlaying("hide"));
                // After 0.25 s of the 0.5 s hide clip, the callback has not run and the view is
                // still alive.
                EngineLoop.Tick(0.25f);
                Assert.False(hidden);
                Assert.True(view.IsAlive);
                // The test runs up to 100 ticks; the callback fires only once the clip has run its
                // full 0.5 s, while the view is still alive, and the view is destroyed afterwards.
                Assert.True(EngineLoop.RunUntil(() => hidden, 100));
                Assert.True(Time.time >= start + 0.5f);
                Assert.True(aliveInCallback);
                Assert.True(view == null);
            }
            finally { Cleanup(canvas, view); }
        }

        [Fact]
        public void HiddenViewIsReusedOnlyWhenNotDestroyOnHide()
        {
            var canvas = MakeCanvas();
            KeptView kept = null;
            LowView low = null, next = null;
            try
            {
                kept = EsSceneManager.GetOrCreateView<KeptView>();
                kept.Show().Hide();
                low = EsSceneManager.GetOrCreateView<LowView>();
                low.Show().Hide();
                EngineLoop.Tick();

                Assert.True(kept.IsAlive);
                Assert.False(kept.gameObject.activeSelf);
                Assert.Same(kept, EsSceneManager.GetOrCreateView<KeptView>());
                Assert.True(low == null);
                // The stale reference still answers IsAlive, reporting false once the view is
                // gone.
                Assert.False(low.IsAlive);
                next = EsSceneManager.GetOrCreateView<LowView>();
                Assert.NotSame(low, next);
            }
            finally { Cleanup(canvas, kept, next); }
        }

        /// <summary>
        /// Each data row gives a different creation order; every one must end with sibling order 1,
        /// 5, 9.
        /// </summary>
        [Theory]
        [InlineData(9, 1, 5)]
        [InlineData(1, 9, 5)]
        [InlineData(5, 1, 9)]
        public void SortKeepsSiblingsInRenderOrder(int a, int b, int c)
        {
            var canvas = MakeCanvas();
            var views = new List<BaseView>();
            try
            {
                // Destroyed with its scene, never hidden: it still stands in the manager's list.
                Object.DestroyImmediate(EsSceneManager.GetOrCreateView<HighView>().gameObject);
                // For (9, 1, 5), HighView is made first, LowView is then placed before it, and
                // MidView goes between them.
                foreach (int order in new[] { a, b, c })
                    views.Add(order == 1 ? EsSceneManager.GetOrCreateView<LowView>()
                        : order == 5 ? (BaseView)EsSceneManager.GetOrCreateView<MidView>() : EsSceneManager.GetOrCreateView<HighView>());
                // Sorting the views by sibling index and reading their renderOrder gives the
                // expected sequence.
                Assert.Equal(new[] { 1, 5, 9 }, views.OrderBy(v => v.transform.GetSiblingIndex()).Select(v => v.renderOrder));
            }
            finally { Cleanup(canvas, views.ToArray()); }
        }

        [Fact]
        public void WithoutACanvasTheErrorIsLogged()
        {
            var app = QuarelioApplication.Instance;
            // This test needs a scene with no canvas, so it checks that none is left from another
            // test.
            Assert.Null(Object.FindObjectOfType<Canvas>());
            var old = Console.Error;
            var err = new StringWriter();
            LowView view = null;
            // Error output is sent to a StringWriter so the logged message can be read; the
            // finally block restores it.
            Console.SetError(err);
            try
            {
                // Any exception is swallowed here, because the test only checks that the error was
                // logged.
                Record.Exception(() => view = EsSceneManager.GetOrCreateView<LowView>());
            }
            finally
            {
                Console.SetError(old);
                // If a view was made anyway, it is hidden and removed on the tick so it doesn't
                // leak into later tests.
                if (view) view.Hide();
                EngineLoop.Tick();
            }
            Assert.Contains("Please create a Canvas UI.", err.ToString());
        }

        [Fact]
        public void CachedControllerIsOneInstanceForInstanceAndViewsUntilUnregistered()
        {
            var go = new GameObject("views");
            try
            {
                var ctl = SharedCtl.Instance;
                Assert.Same(ctl, SharedCtl.Instance);
                var view = go.AddComponent<SharedView>();
                Assert.Same(ctl, view.Controller);
                // A view that takes the cached controller doesn't run OnControlerInit, and it
                // shares that controller's Model.
                Assert.Equal(0, view.inits);
                Assert.Same(ctl.Model, view.Model);

                // Unregistering removes the cached controller; the next Instance read builds a new
                // one and caches that.
                EsSceneManager.Instance.UnregisterController(ctl);
                Assert.False(EsSceneManager.Instance.IsRegistered<SharedCtl>());
                var again = SharedCtl.Instance;
                Assert.NotSame(ctl, again);
                Assert.Same(again, SharedCtl.Instance);
                // The controller is unregistered again so later tests start without a cached
                // SharedCtl.
                EsSceneManager.Instance.UnregisterController(again);
            }
            finally { Object.DestroyImmediate(go); }
        }

        [Fact]
        public void UncachedControllerIsNewEachTimeAndEachViewBuildsItsOwn()
        {
            var go = new GameObject("views");
            try
            {
                // Each Instance read of an uncached controller creates a new object.
                Assert.NotSame(OwnCtl.Instance, OwnCtl.Instance);
                var view = go.AddComponent<OwnView>();
                var ctl = view.Controller;
                // The view keeps the controller it built, and that build runs OnControlerInit
                // exactly once.
                Assert.Same(ctl, view.Controller);
                Assert.Equal(1, view.inits);
                Assert.Same(ctl.Model, view.Model);
                Assert.NotSame(ctl, go.AddComponent<OwnView>().Controller);
                Assert.False(EsSceneManager.Instance.IsRegistered<OwnCtl>());
            }
            finally { Object.DestroyImmediate(go); }
        }

        // Adds scenes A, B, C to the build; puts back the build list and the active scene.
        sealed class Scenes : IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor, capturing the build list and active
            /// scene that Dispose restores.
            /// </summary>
            readonly List<string> saved = SceneManager.BuildScenes;
            readonly string active = SceneManager.GetActiveScene().name;
            public readonly int First;

            public Scenes()
            {
                // A sits at index First, B at First + 1 and C at First + 2.
                First = saved.Count;
                // A copy is extended, so the saved list stays unchanged for Dispose.
                SceneManager.BuildScenes = new List<string>(saved) { "Scenes/A.unity", "Scenes/B.unity", "Scenes/C.unity" };
                // Calls records "Start from>to" and "Finish from>to" entries, cleared so each test
                // counts from empty.
                GameSceneTransfer.Calls.Clear();
            }

            public void Dispose()
            {
                // The original scene is loaded back, and the tick lets that asynchronous load
                // finish before the build list is reset.
                if (SceneManager.GetActiveScene().name != active)
                {
                    SceneManager.LoadSceneAsync(active);
                    EngineLoop.Tick();
                }
                SceneManager.BuildScenes = saved;
                GameSceneTransfer.Calls.Clear();
            }
        }

        /// <summary>
        /// Starts a load whose callback captures the scene name, ticks up to 10 frames, and fails
        /// the test if the callback never ran.
        /// </summary>
        static string Load(Action<Action<Scene>> start)
        {
            string name = null;
            start(s => name = s.name);
            Assert.True(EngineLoop.RunUntil(() => name != null, 10));
            return name;
        }

        [Fact]
        public void LoadSceneByIndexAndByNameRunsTheGameHooksThenCallsBack()
        {
            using (var s = new Scenes())
            {
                string from = SceneManager.GetActiveScene().name;
                Scene loaded = default(Scene);
                // Going by the tests below, passing false keeps the scene being left out of the
                // history, so LoadScenePrev can't go back to the starting scene.
                EsSceneManager.LoadScene(s.First, LoadSceneMode.Single, sc => loaded = sc, false);
                // The Start hook is logged at once, before the asynchronous load completes.
                Assert.Equal(new[] { "Start " + from + ">A" }, GameSceneTransfer.Calls);
                Assert.True(EngineLoop.RunUntil(() => loaded.IsValid(), 10));
                Assert.Equal(s.First, loaded.buildIndex);
                Assert.Equal(loaded, SceneManager.GetActiveScene());

                EsSceneManager.LoadScene("B", LoadSceneMode.Single, sc => loaded = sc, false);
                Assert.True(EngineLoop.RunUntil(() => loaded.name == "B", 10));
                Assert.Equal("Scenes/B.unity", loaded.path);
                // Finish for the first load is logged only after it completes, followed by the
                // pair for A to B.
                Assert.Equal(new[] { "Start " + from + ">A", "Finish " + from + ">A", "Start A>B", "Finish A>B" }, GameSceneTransfer.Calls);
            }
        }

        [Fact]
        public void PrevSceneGoesBackThroughHistoryThenAnswersFalse()
        {
            using (var s = new Scenes())
            {
                Load(cb => EsSceneManager.LoadScene("A", LoadSceneMode.Single, cb, false));
                Load(cb => EsSceneManager.LoadScene("B", LoadSceneMode.Single, cb));
                Load(cb => EsSceneManager.LoadScene(s.First + 2, LoadSceneMode.Single, cb));
                // History holds A and then B, so the first Prev goes from C to B.
                Assert.Equal("B", Load(cb => Assert.True(EsSceneManager.LoadScenePrev(cb))));
                Assert.Equal("A", Load(cb => Assert.True(EsSceneManager.LoadScenePrev(cb))));
                // Once A is reached, the history is empty and Prev answers false.
                Assert.False(EsSceneManager.LoadScenePrev());
                // Skip(6) passes over the three forward loads, which log one Start and one Finish
                // each (3 × 2 = 6).
                Assert.Equal(new[] { "Start C>B", "Finish C>B", "Start B>A", "Finish B>A" }, GameSceneTransfer.Calls.Skip(6));
            }
        }

        [Fact]
        public void LoadThatTheEngineRefusesLeavesTheHistoryAsItWas()
        {
            using (new Scenes())
            {
                Load(cb => EsSceneManager.LoadScene("A", LoadSceneMode.Single, cb, false));
                bool called = false;
                // "Dungeon" is not in the build list; the engine refuses it, but the callback
                // still runs.
                EsSceneManager.LoadScene("Dungeon", LoadSceneMode.Single, sc => called = true);
                Assert.True(EngineLoop.RunUntil(() => called, 10));
                // The refused load added nothing, and A was loaded with false, so there is no
                // history.
                Assert.False(EsSceneManager.LoadScenePrev());
                Load(cb => EsSceneManager.LoadScene("B", LoadSceneMode.Single, cb));
                // A refused load made while in B does not push B, so Prev still goes back to A.
                EsSceneManager.LoadScene("Dungeon");
                EngineLoop.Tick();
                Assert.Equal("A", Load(cb => Assert.True(EsSceneManager.LoadScenePrev(cb))));
            }
        }
    }
}
