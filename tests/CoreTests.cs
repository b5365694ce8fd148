/*
 * Checks the core runtime pieces with xUnit facts driven by a simulated engine loop: application
 * startup settings, the Singleton base, the coroutine runner and its wait expressions, and
 * reflection-based member access on AssetModel rows. The tests share process-wide objects such as
 * QuarelioApplication.Instance and ModuleHandler.Coroutine. Flags set on the runner in one test
 * therefore stay set for later ones unless they are reset. EngineLoop.Tick advances one frame, and
 * the tests assert that EngineLoop.RunUntil returns true once its condition holds within the given
 * limit.
 */
using System.Collections;
using System.Collections.Generic;
using Quarelio.Common.Configuration;
using Quarelio.Unity;
using Quarelio.Unity.Injection;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CoreTests
    {
        /// <summary>
        /// Probe logs Unity's Awake message and the base class's Init override into Calls, so a
        /// test can check that both run, in that order, on each new instance.
        /// </summary>
        public class Probe : Singleton<Probe>
        {
            public readonly List<string> Calls = new List<string>();
            void Awake() { Calls.Add("Awake"); }
            protected override void Init() { Calls.Add("Init"); }
        }

        public class PlainView : MonoBehaviour { }

        /// <summary>
        /// Row mixes a static field, a public field, an auto-property, a bool, an enum and a
        /// private field, so that member listing and value conversion can be checked for each kind.
        /// </summary>
        public class Row : AssetModel<Row>
        {
            public static string AssetName = "CoreRows";
            public int Count;
            public float Ratio { get; set; }
            public bool Flag;
            public RuntimePlatform Kind;
            private string secret = "s";
        }

        [Fact]
        public void AppStartBuildsSettingFromSelectedDistributorAndCallsTheGame()
        {
            // Reading Instance starts the application. The assertions then check that the HTTP and
            // socket domains and ports in Setting were copied from AppSetting's Selection, that
            // the platform reads as Editor, that UnityConfigInjection was installed and that game
            // services report initialized.
            var app = QuarelioApplication.Instance;
            var selection = AppSetting.Instance.Selection;
            Assert.Equal(selection.urlWeb, QuarelioApplication.Setting.ServerModeHttp.Domain);
            Assert.Equal(selection.portWeb, QuarelioApplication.Setting.ServerModeHttp.Port);
            Assert.Equal(selection.urlSocket, QuarelioApplication.Setting.ServerModeSocket.Domain);
            Assert.Equal(selection.portSocket, QuarelioApplication.Setting.ServerModeSocket.Port);
            Assert.Equal(EPlatform.Editor, QuarelioApplication.Setting.Platform);
            Assert.IsType<UnityConfigInjection>(QuarelioInjection.Configuration);
            Assert.True(Game.GameServices.IsServiceInit);
            Assert.Same(app, QuarelioApplication.Instance);
        }

        [Fact]
        public void SingletonIsMadeOnceKeptAndReplacedWhenDestroyed()
        {
            var first = Probe.Instance;
            Assert.Same(first, Probe.Instance);
            Assert.Equal("Probe", first.gameObject.name);
            Assert.Equal(new[] { "Awake", "Init" }, first.Calls);
            // Singleton objects end up in the DontDestroyOnLoad scene, so loading a new scene
            // doesn't remove them.
            Assert.Equal("DontDestroyOnLoad", first.gameObject.scene.name);

            // Once the object is destroyed, Instance builds a new object instead of returning the
            // dead one, and Awake then Init run again on it.
            Object.DestroyImmediate(first.gameObject);
            var second = Probe.Instance;
            Assert.NotSame(first, second);
            Assert.Equal(new[] { "Awake", "Init" }, second.Calls);
            Object.DestroyImmediate(second.gameObject);

            // Singleton<T> also works for a plain MonoBehaviour that doesn't derive from it, and
            // gives back the same object on every read.
            var view = Singleton<PlainView>.Instance;
            Assert.Same(view, Singleton<PlainView>.Instance);
            Object.DestroyImmediate(view.gameObject);
        }

        /// <summary>
        /// Each step index is recorded before the routine yields, so steps.Count shows how many
        /// times the runner has advanced it. The yielded argument lets a test hand the runner a
        /// wait instruction at every step.
        /// </summary>
        private static IEnumerator Count(List<int> steps, int n, object yielded = null)
        {
            for (int i = 0; i < n; i++)
            {
                steps.Add(i);
                yield return yielded;
            }
        }

        [Fact]
        public void EsCoroutineHoldsOnPauseAndEndsOnBreak()
        {
            var runner = ModuleHandler.Coroutine;
            var steps = new List<int>();
            runner.StartIE(Count(steps, 100));
            EngineLoop.Tick();
            int before = steps.Count;
            // While IsPause is true, two ticks add no steps; after unpausing, exactly one step
            // runs on the next tick.
            runner.IsPause = true;
            EngineLoop.Tick();
            EngineLoop.Tick();
            Assert.Equal(before, steps.Count);
            runner.IsPause = false;
            EngineLoop.Tick();
            Assert.Equal(before + 1, steps.Count);
            // Setting IsBreak ends the running routine for good: two more ticks add nothing.
            runner.IsBreak = true;
            EngineLoop.Tick();
            int broke = steps.Count;
            EngineLoop.Tick();
            EngineLoop.Tick();
            Assert.Equal(broke, steps.Count);

            var broken = new List<int>();
            // A routine that yields EsWaitBreak runs only its first step. IsBreak reads false once
            // this new routine has been started.
            runner.StartIE(Count(broken, 100, new EsWaitBreak()));
            Assert.False(runner.IsBreak);
            EngineLoop.Tick();
            EngineLoop.Tick();
            Assert.Single(broken);

            var log = new List<string>();
            // Routine wraps a nested enumerator so the outer routine can yield it. "done" is
            // logged only after the inner two steps have finished.
            runner.StartIE(Wait(runner.Routine(Count(new List<int>(), 2)), log));
            Assert.True(EngineLoop.RunUntil(() => log.Count == 1, 10));
        }

        /// <summary>
        /// Yields the given wait object, then logs "done", so the length of the log counts the
        /// waits that have finished.
        /// </summary>
        private static IEnumerator Wait(IEnumerator wait, List<string> log)
        {
            yield return wait;
            log.Add("done");
        }

        [Fact]
        public void EsWaitExpressionsWaitUntilTheirConditionHolds()
        {
            var log = new List<string>();
            bool flag = false;
            var runner = ModuleHandler.Coroutine;
            runner.StartIE(Wait(new EsWaitUntil(() => flag), log));
            runner.StartIE(Wait(new EsWaitWhile(() => !flag), log));
            runner.StartIE(Wait(new EsWaitSeconds(0.2f), log));
            runner.StartIE(Wait(new EsWaitSecondsRealtime(0.2f), log));
            EngineLoop.Tick();
            EngineLoop.Tick();
            // Neither condition wait finishes while flag is false, and the 0.2 s waits have not
            // finished after two ticks.
            Assert.Empty(log);
            flag = true;
            EngineLoop.Tick();
            EngineLoop.Tick();
            // Both condition waits finish within two ticks of flag turning true. The two 0.2 s
            // waits finish later, and more than 0.1 s of real time passes before they do.
            Assert.Equal(2, log.Count);
            float start = Time.realtimeSinceStartup;
            Assert.True(EngineLoop.RunUntil(() => log.Count == 4, 2000));
            Assert.True(Time.realtimeSinceStartup - start > 0.1f);
        }

        [Fact]
        public void AbstractDataLeavesOutLibraryMembersAndConvertsValues()
        {
            var row = new Row();
            // GetProperties leaves out the library's RowId, and GetFields lists the instance field
            // Count but not the static AssetName.
            Assert.DoesNotContain(row.GetProperties(), p => p.Name == "RowId");
            Assert.Contains(row.GetFields(), f => f.Name == "Count");
            Assert.DoesNotContain(row.GetFields(), f => f.Name == "AssetName");

            // SetMemberValue converts each value to the member's type: long 7 to int, double 0.5
            // to float, "1" to true and "android" to RuntimePlatform.Android. An unknown name is
            // ignored without throwing, and private fields can be set.
            row.SetMemberValue("Count", 7L);
            row.SetMemberValue("Ratio", 0.5d);
            row.SetMemberValue("Flag", "1");
            row.SetMemberValue("Kind", "android");
            row.SetMemberValue("Missing", 1);
            row.SetMemberValue("secret", "t");
            Assert.Equal(7, row.Count);
            Assert.Equal(0.5f, row.Ratio);
            Assert.True(row.Flag);
            Assert.Equal(RuntimePlatform.Android, row.Kind);
            Assert.Equal("t", row.GetMemberValue("secret"));
            // GetMemberValue still reads the static AssetName even though GetFields leaves it out,
            // and returns null for an unknown name.
            Assert.Equal("CoreRows", row.GetMemberValue("AssetName"));
            Assert.Null(row.GetMemberValue("Missing"));
        }
    }
}
