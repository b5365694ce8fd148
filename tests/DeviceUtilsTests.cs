/*
 * Checks device and utility components against a simulated Unity layer whose state the tests set
 * directly: Screen.width, Input.deviceOrientation, Application.platform, Resources.Assets,
 * recorded AndroidJavaObject calls and the last GUI label. Time moves through EngineLoop.Tick,
 * mostly in 0.1 s steps through Ticks, so delays such as 0.5 s come out as a count of ticks. Tests
 * that change shared engine statics restore them in finally blocks, because later tests read the
 * same values. Helpers at the end build hierarchies, advance time and create a DeviceInfoService
 * under a swapped platform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using Quarelio.Unity;
using Quarelio.Unity.API;
using Quarelio.Unity.DeviceInfo;
using Quarelio.Unity.Patterns;
using Quarelio.Unity.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class DeviceUtilsTests
    {
        /// <summary>
        /// Supplies the resource path "DeviceUtils/Blank" and the instance name, scale and local
        /// position that FactoryPrefab reads from the attribute on Thing.
        /// </summary>
        public class PlacedAttribute : FactoryPrefabAttribute
        {
            public PlacedAttribute() : base("DeviceUtils/Blank")
            {
                Name = "Thing";
                IsNeedUpdate = true;
                Scale = new Vector3(2, 2, 2);
                Position = new Vector3(1, 2, 3);
            }
        }

        /// <summary>
        /// Thing records its name, its parent's name and its local position inside InitObject,
        /// which shows whether placement happened before init. GetParent returns the static Parent
        /// that the test sets.
        /// </summary>
        [Placed]
        public class Thing : FactoryPrefab<Thing>
        {
            public static Transform Parent;
            public string SeenAtInit;
            protected override Transform GetParent() { return Parent; }
            protected override void InitObject() { SeenAtInit = name + "@" + transform.parent.name + "@" + transform.localPosition; }
        }

        /// <summary>
        /// Two empty BaseAPI types let the test check that instances are cached per type.
        /// </summary>
        public class ApiA : BaseAPI { }

        public class ApiB : BaseAPI { }

        [Fact]
        public void DeviceInfoReadsThisMachineTheIOSNameOrTheAndroidApi()
        {
            var info = ModuleHandler.DeviceInfo;
            // The expected MAC is this machine's first non-empty physical address, or "" if there
            // is none. On the editor platform the IMEI is built from the machine name.
            var mac = NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault(m => m != "");
            Assert.Equal(new[] { mac ?? "", Environment.MachineName, "Editor_" + Environment.MachineName + "_ImeiNumber" }, new[] { info.AddressMac, info.DeviceName, info.ImeiNumber });
            // WithPlatform swaps Application.platform only while the service is being built. On
            // iOS the MAC and IMEI come back empty while DeviceName is still the machine name.
            info = WithPlatform(RuntimePlatform.IPhonePlayer);
            Assert.Equal(new[] { "", Environment.MachineName, "" }, new[] { info.AddressMac, info.DeviceName, info.ImeiNumber });
            // The calls are counted from after construction, so reading DeviceName is what
            // triggers them: currentActivity on UnityPlayer, then getInstance on the plugin class
            // with that activity as its single argument, then getPhoneName. In this setup the
            // result is null.
            info = WithPlatform(RuntimePlatform.Android);
            int from = AndroidJavaObject.Calls.Count;
            Assert.Null(info.DeviceName);
            var calls = AndroidJavaObject.Calls.Skip(from).ToList();
            Assert.Equal(new[] { "currentActivity", "getInstance", "getPhoneName" }, calls.Select(c => c.Method));
            Assert.Equal(new[] { "com.unity3d.player.UnityPlayer", "sample.packageName.className", "sample.packageName.className.getInstance" }, calls.Select(c => c.ClassName));
            Assert.IsType<AndroidJavaObject>(Assert.Single(calls[1].Args));
        }

        [Fact]
        public void DeviceChangeRaisesOneEventPerChangeAndNoneAtStart()
        {
            int w = Screen.width;
            var o = Input.deviceOrientation;
            var dc = DeviceChange.Instance;
            try
            {
                var sizes = new List<Vector2>();
                var turns = new List<DeviceOrientation>();
                // The check delay is lowered to 0.1 s so that each 0.1 s tick checks again. Five
                // quiet ticks raise nothing, so the values at start are not reported as changes.
                dc.timeCheckDelay = 0.1f;
                dc.OnResolutionChange += sizes.Add;
                dc.OnOrientationChange += turns.Add;
                Ticks(5);
                Assert.Empty(sizes);
                // The width change raises exactly one resolution event carrying the new size.
                // Moving to FaceUp raises no orientation event, while LandscapeLeft raises one and
                // no further resolution event.
                Screen.width = 800;
                Input.deviceOrientation = DeviceOrientation.FaceUp;
                Ticks(10);
                Assert.Equal(new[] { new Vector2(800, Screen.height) }, sizes);
                Assert.Empty(turns);
                Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
                Ticks(10);
                Assert.Equal(new[] { DeviceOrientation.LandscapeLeft }, turns);
                Assert.Single(sizes);
            }
            finally
            {
                Screen.width = w;
                Input.deviceOrientation = o;
                Object.DestroyImmediate(dc.gameObject);
            }
        }

        [Fact]
        public void FpsComponentShowsRateFromFramesAndAppliesFrameSettings()
        {
            // The frame settings are saved because the component overwrites them. Afterwards
            // vSyncCount is 0, and maxQueuedFrames and targetFrameRate are both -1, even though
            // targetFrameRate was set to 30 just before.
            int vsync = QualitySettings.vSyncCount, queued = QualitySettings.maxQueuedFrames, rate = Application.targetFrameRate;
            Application.targetFrameRate = 30;
            var go = new GameObject("fps", typeof(FPSComponent));
            try
            {
                // Eight 0.1 s ticks, each followed by a 10 ms real sleep, give the component
                // frames to count. The label must be "FPS: " followed by an integer from 1 to 100,
                // and the font size is Screen.height*4/80, so a height of 1080 gives 54.
                for (int i = 0; i < 8; i++) { EngineLoop.Tick(0.1f); Thread.Sleep(10); }
                Assert.StartsWith("FPS: ", GUI.LastLabel);
                Assert.InRange(int.Parse(GUI.LastLabel.Substring(5)), 1, 100);
                Assert.Equal(Screen.height * 4 / 80, GUI.LastLabelStyle.fontSize);
                Assert.Equal(new[] { 0, -1, -1 }, new[] { QualitySettings.vSyncCount, QualitySettings.maxQueuedFrames, Application.targetFrameRate });
            }
            finally
            {
                QualitySettings.vSyncCount = vsync;
                QualitySettings.maxQueuedFrames = queued;
                Application.targetFrameRate = rate;
                Object.DestroyImmediate(go);
            }
        }

        [Theory]
        [InlineData(AutoDestroy.Phase.OnAwake)]
        [InlineData(AutoDestroy.Phase.OnEnable)]
        [InlineData(AutoDestroy.Phase.OnStart)]
        [InlineData(AutoDestroy.Phase.OnDisable)]
        [InlineData(AutoDestroy.Phase.Manual)]
        public void AutoDestroyDestroysAfterItsDelay(AutoDestroy.Phase phase)
        {
            // The object is built inactive so that SetData runs before the OnAwake and OnEnable
            // phases can fire. Every phase gets 0.5 s. Manual is given 9 s, and TriggerTme(0.5f)
            // then sets the real delay. The OnDisable phase needs the object turned off to start
            // the count. Four ticks (0.4 s) leave the object in place, and eight (0.8 s) remove
            // it.
            var go = new GameObject("auto");
            go.SetActive(false);
            var ad = go.AddComponent<AutoDestroy>();
            ad.SetData(phase, phase == AutoDestroy.Phase.Manual ? 9f : 0.5f);
            go.SetActive(true);
            if (phase == AutoDestroy.Phase.OnDisable) go.SetActive(false);
            if (phase == AutoDestroy.Phase.Manual) ad.TriggerTme(0.5f);
            Ticks(4);
            // Unity's overloaded == makes a destroyed object compare equal to null.
            Assert.True(go != null);
            Ticks(4);
            Assert.True(go == null);
        }

        [Fact]
        public void DontDestroyOnLoadMovesTheObjectOutOfTheScene()
        {
            var go = new GameObject("kept", typeof(DontDestroyOnLoad));
            Assert.Equal("DontDestroyOnLoad", go.scene.name);
            Object.DestroyImmediate(go);
        }

        [Fact]
        public void FactoryPrefabMakesANamedParentedPlacedInstance()
        {
            var blank = new GameObject("Blank");
            var parent = new GameObject("Parent");
            // Registering Blank under the attribute's path makes it the prefab. The instance is
            // named, parented and placed before InitObject runs, and it takes the attribute's
            // scale. With Parent set to null, GetInstance returns null.
            Resources.Assets["DeviceUtils/Blank"] = blank;
            Thing.Parent = parent.transform;
            try
            {
                var thing = Thing.GetInstance();
                Assert.Equal("Thing@Parent@" + new Vector3(1, 2, 3), thing.SeenAtInit);
                Assert.Equal(new Vector3(2, 2, 2), thing.transform.localScale);
                Thing.Parent = null;
                Assert.Null(Thing.GetInstance());
            }
            finally
            {
                Resources.Assets.Remove("DeviceUtils/Blank");
                Object.DestroyImmediate(blank);
                Object.DestroyImmediate(parent);
            }
        }

        [Fact]
        public void RestfulKeepsOneInstancePerType()
        {
            var a = ModuleHandler.RESTful<ApiA>();
            Assert.Same(a, ModuleHandler.RESTful<ApiA>());
            Assert.NotSame(a, ModuleHandler.RESTful<ApiB>());
        }

        [Fact]
        public void ThreadRunsWorkOffAndBackOnTheMainThread()
        {
            var log = new List<string>();
            int main = Environment.CurrentManagedThreadId;
            bool hold = true;
            var th = ModuleHandler.Thread;
            // The first job notes the worker's thread id and queues a callback, so "async True
            // True" means the job ran off the main thread and the callback ran on it. The second
            // RunAsync is held back while its condition returns true. A 0.25 s delayed action and
            // the two-step coroutine bring the log to five entries.
            th.RunAsync(() => { int t = Environment.CurrentManagedThreadId; th.QueueOnMainThread(() => log.Add("async " + (t != main) + " " + (Environment.CurrentManagedThreadId == main))); });
            th.RunAsync(() => th.QueueOnMainThread(() => log.Add("waited")), () => hold);
            th.QueueOnMainThread(() => log.Add("delayed"), 0.25f);
            th.RunCoroutine(Steps(log));
            // The third argument of RunUntil sets the length of each tick.
            Assert.True(EngineLoop.RunUntil(() => log.Contains("async True True"), 3000, 0.01f));
            Assert.DoesNotContain("waited", log);
            hold = false;
            Assert.True(EngineLoop.RunUntil(() => log.Count == 5, 3000, 0.1f));
            Assert.True(log.IndexOf("step 2") > log.IndexOf("step 1") && log.IndexOf("delayed") > 0);
        }

        [Fact]
        public void LoomRunsQueuedThenDueDelayedActionsInOrder()
        {
            var log = new List<string>();
            var th = ModuleHandler.Thread;
            // With 0.1 s ticks, the first tick runs the immediate queue first (the throwing action
            // does not stop D, which comes after it) and then C, whose negative delay is already
            // due. E, queued inside D, runs on the next tick together with B, which is due at 0.15
            // s. A, due at 0.35 s, runs on the fourth tick.
            th.QueueOnMainThread(() => log.Add("A"), 0.35f);
            th.QueueOnMainThread(() => log.Add("B"), 0.15f);
            th.QueueOnMainThread(() => log.Add("C"), -1f);
            th.QueueOnMainThread(() => throw new InvalidOperationException("queued"));
            th.QueueOnMainThread(() => { log.Add("D"); th.QueueOnMainThread(() => log.Add("E")); });
            var seen = new List<string>();
            for (int i = 0; i < 4; i++) { EngineLoop.Tick(0.1f); seen.Add(string.Concat(log)); }
            Assert.Equal(new[] { "DC", "DCEB", "DCEB", "DCEBA" }, seen);
        }

        [Fact]
        public void UtilitiesWalkAndClearTheHierarchy()
        {
            var root = new GameObject("Root");
            var a = Child("A", root);
            var b = Child("B", a);
            var c = Child("C", root);
            // GetHierarchyPath joins names from the root down with '/', returns just the name for
            // a root object, and returns null for null.
            Assert.Equal("Root/A/B", Utilities.GetHierarchyPath(b));
            Assert.Equal("Root", Utilities.GetHierarchyPath(root));
            Assert.Null(Utilities.GetHierarchyPath(null));
            // Both B and C carry a Canvas. B's is returned, so the search goes into A's subtree
            // before it reaches the later sibling C.
            c.AddComponent<Canvas>();
            Assert.Same(b.AddComponent<Canvas>(), Utilities.GetComponentInChildren<Canvas>(root.transform));
            // DestroyAllChilren removes the children at once: childCount is 0 and they compare
            // equal to null without a tick.
            Utilities.DestroyAllChilren(root.transform);
            Assert.Equal(0, root.transform.childCount);
            Assert.True(b == null && c == null);
            Object.DestroyImmediate(root);
        }

        [Fact]
        public void IsPointerOverUIObjectHitsACanvasGraphic()
        {
            // A 100×100 image centred at (50,50) covers 0 to 100 on both axes, so a touch at
            // (60,90) hits it and one at (160,90) misses.
            var canvas = new GameObject("UI", typeof(GraphicRaycaster));
            var image = Child("Img", canvas);
            image.AddComponent<Image>();
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            image.transform.position = new Vector3(50, 50, 0);
            Assert.True(new Touch { position = new Vector2(60, 90) }.IsPointerOverUIObject());
            Assert.False(new Touch { position = new Vector2(160, 90) }.IsPointerOverUIObject());
            Object.DestroyImmediate(canvas);
        }

        [Fact]
        public void AnchorHelpersSetTheirCornerOrEdge()
        {
            var go = new GameObject("rect", typeof(RectTransform));
            var rt = go.GetComponent<RectTransform>();
            var names = new[] { "TopLeft", "TopCenter", "TopRight", "MiddleLeft", "MiddleRight", "BottomLeft", "BottomCenter", "BottomRight" };
            // at holds an (x,y) pair for each name in order, for example TopLeft (0,1), TopCenter
            // (0.5,1) and BottomRight (1,0). Each helper, called through reflection, returns the
            // same RectTransform and sets anchorMin, anchorMax and pivot all to that point.
            var at = new[] { 0, 1, .5f, 1, 1, 1, 0, .5f, 1, .5f, 0, 0, .5f, 0, 1, 0 };
            for (int i = 0; i < names.Length; i++)
            {
                Assert.Same(rt, typeof(Utilities).GetMethod("SetAnchor" + names[i]).Invoke(null, new object[] { rt }));
                var v = new Vector2(at[2 * i], at[2 * i + 1]);
                Assert.Equal(new[] { v, v, v }, new[] { rt.anchorMin, rt.anchorMax, rt.pivot });
            }
            Object.DestroyImmediate(go);
        }

        [Theory]
        [InlineData(RuntimePlatform.IPhonePlayer, false, true)]
        [InlineData(RuntimePlatform.IPhonePlayer, true, false)]
        [InlineData(RuntimePlatform.Android, false, false)]
        public void WrittenFileGetsNoBackupFlagOnIOSOnly(RuntimePlatform platform, bool needBackup, bool flagged)
        {
            // The write runs asynchronously and reports success through the callback. The path is
            // marked no-backup only on iOS when needBackup is false, and never on Android.
            // NoBackupPaths is read under a lock on itself.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
            var p = Application.platform;
            Application.platform = platform;
            bool? ok = null;
            Utilities.WriteByteToFileAync(path, new byte[] { 7 }, r => ok = r, needBackup);
            EngineLoop.RunUntil(() => ok != null, 2000);
            Application.platform = p;
            File.Delete(path);
            Assert.True(ok);
            lock (UnityEngine.iOS.Device.NoBackupPaths) Assert.Equal(flagged, UnityEngine.iOS.Device.NoBackupPaths.Contains(path));
        }

        [Theory]
        [InlineData(-800f, -1000f, 1000f, -440f)]
        [InlineData(720f, -1000f, 1000f, 360f)]
        [InlineData(100f, 0f, 90f, 90f)]
        public void ClampAngleRemovesOneTurnThenClamps(float angle, float min, float max, float expected)
        {
            // One turn is removed and the result is then clamped: -800+360 = -440, which lies
            // within the range; 720-360 = 360; 100 is left as it is and then clamped to 90.
            Assert.Equal(expected, Utilities.ClampAngle(angle, min, max));
        }

        [Fact]
        public void ColorUtilTruncatesToHexAndParsesBack()
        {
            // Each channel is multiplied by 255 and truncated, and alpha is dropped: 0.999 gives
            // 254.7, so FE, and 0.5 gives 127.5, so 7F.
            Assert.Equal("#FE7F00", ColorUtil.ColorToHex(new Color(0.999f, 0.5f, 0f, 0.2f)));
            var c = ColorUtil.HexToColor("#FF8000");
            // Parsing 80 gives 128/255 and alpha always comes back as 1. The leading '#' is
            // optional and lowercase digits are accepted.
            Assert.Equal(new[] { 1f, 128 / 255f, 0f, 1f }, new[] { c.r, c.g, c.b, c.a });
            Assert.Equal(c, ColorUtil.HexToColor("ff8000"));
        }

        [Theory]
        [InlineData("#FFF", typeof(Exception))]
        [InlineData("#GG0000", typeof(FormatException))]
        public void HexToColorRejectsBadCodes(string hex, Type error)
        {
            // The exception type must match exactly: a three-digit code throws a plain Exception,
            // and non-hex digits throw FormatException.
            Assert.Equal(error, Record.Exception(() => ColorUtil.HexToColor(hex)).GetType());
        }

        /// <summary>
        /// Logs two steps one frame apart, so a runner that advances one step per frame keeps step
        /// 2 after step 1.
        /// </summary>
        private static IEnumerator Steps(List<string> log)
        {
            log.Add("step 1");
            yield return null;
            log.Add("step 2");
        }

        private static GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go;
        }

        private static void Ticks(int n)
        {
            for (int i = 0; i < n; i++) EngineLoop.Tick(0.1f);
        }

        /// <summary>
        /// The platform is put back in finally, so it is restored even if the constructor throws.
        /// </summary>
        private static DeviceInfoService WithPlatform(RuntimePlatform platform)
        {
            var p = Application.platform;
            Application.platform = platform;
            try { return new DeviceInfoService(); }
            finally { Application.platform = p; }
        }
    }
}
