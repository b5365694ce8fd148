/*
 * Exercises the ad, analytics and social handlers against StandInAdNetwork, StandInAnalytics and
 * StandInSocialNetwork, driving frames with EngineLoop so the network's one-frame-late init and
 * loads can finish. Several tests share one ad network, one analytics object and one social
 * network that Ready registers on the process-wide ModuleHandler; Ready also waits until all four
 * served formats are loaded, and some tests call it again at the end so the next test starts with
 * every format available. Tests that need a clean state build their own AdsHandler,
 * AnalyticHandler or SocialHandler, and shared settings a test changes are put back in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Quarelio.Services;
using Quarelio.Unity;
using Quarelio.Unity.Advertising;
using Quarelio.Unity.Analytic;
using Quarelio.Unity.Social;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AdsSocialTests
    {
        // ModuleHandler.Ads/Analytic/Social are process-wide: these are registered there once.
        static readonly StandInAdNetwork Net = new StandInAdNetwork();
        static readonly StandInAnalytics Analytics = new StandInAnalytics();
        /// <summary>
        /// The four formats StandInAdNetwork serves when built with no arguments; Ready waits for
        /// all of them.
        /// </summary>
        static readonly AdsFormat[] Served = { AdsFormat.Banner, AdsFormat.Interstitial, AdsFormat.RewardVideo, AdsFormat.MRec };
        /// <summary>
        /// The type under which Ready registers the social network on ModuleHandler.Social; the
        /// login test only counts events for it.
        /// </summary>
        const SocialType Sign = SocialType.Other_9;
        /// <summary>
        /// Static, like the fields above, so it survives the new class instance xUnit makes for
        /// each test and registration happens only on the first Ready.
        /// </summary>
        static bool registered;

        /// <summary>
        /// Serves only Banner, so ShowBanner can pick it by type; the waiting-banner test registers
        /// it itself, so its init has not run yet when the banner is asked for, and GetAdsAvailable
        /// uses it as a type that handler never registered.
        /// </summary>
        sealed class LateNetwork : StandInAdNetwork
        {
            public LateNetwork() : base(AdsFormat.Banner) { }
        }

        /// <summary>
        /// Field names match the keys of the JSON text StandInSocialNetwork.RequestAPI builds, so
        /// reading that text fills api and token.
        /// </summary>
        public class Profile : IDataModel
        {
            public string api;
            public string token;
        }

        /// <summary>
        /// The wait runs on every call, with a limit of 100 passed to RunUntil, and fails the test
        /// if any served format is still unavailable on Net by then.
        /// </summary>
        static void Ready()
        {
            if (!registered)
            {
                registered = true;
                ModuleHandler.Analytic.Register(Analytics);
                ModuleHandler.Ads.Register(Net);
                ModuleHandler.Social.Register(Sign, new StandInSocialNetwork(Sign));
            }
            Assert.True(EngineLoop.RunUntil(() => Served.All(f => Net.IsAdsAvaiable(f)), 100));
        }

        [Fact]
        public void OnSdkInitialized_FiresAfterRegister()
        {
            // A private handler, so the init event cannot have fired before the subscription
            // below.
            var ads = new AdsHandler();
            var net = new StandInAdNetwork(AdsFormat.Banner);
            AdsAbstract inited = null;
            bool result = false;
            ads.OnSdkInitialized += (a, r) => { inited = a; result = r; };
            ads.Register(net);
            // StandInAdNetwork.Init answers through ActionWaitTime(0), so the event comes on a
            // later tick.
            Assert.True(EngineLoop.RunUntil(() => inited != null, 10));
            Assert.Same(net, inited);
            Assert.True(result && net.IsNetworkInited.Value);
            EngineLoop.Tick();
        }

        [Fact]
        public void ShowBanner_Waiting_WaitsForInitAndLoadThenShows()
        {
            Ready();
            var late = new LateNetwork();
            ModuleHandler.Ads.Register(late);
            var request = late.GetAdRequest(AdsFormat.Banner);
            bool? loaded = null;
            // Expected to return true while the banner request is still uninitialized and unshown:
            // the show waits for init one frame later and the load a frame after that, then calls
            // back with true.
            Assert.True(ModuleHandler.Ads.ShowBanner(true, ok => loaded = ok, type: typeof(LateNetwork)));
            Assert.False(request.IsInitialized.Value);
            Assert.Equal(0, request.WatchAdsCount);
            Assert.True(EngineLoop.RunUntil(() => request.WatchAdsCount == 1, 10));
            Assert.True(loaded);
            Assert.True(request.IsShowing.Value);
            // Hiding without waiting, then flipping IsAvaiable off and on, checks that the earlier
            // waiting show does not run a second time: the count stays 1 and the banner stays
            // hidden.
            ModuleHandler.Ads.ShowBanner(false, type: typeof(LateNetwork), isWaitUtilAvaiable: false);
            request.IsAvaiable.Value = false;
            request.IsAvaiable.Value = true;
            Assert.Equal(1, request.WatchAdsCount);
            Assert.False(request.IsShowing.Value);
        }

        [Fact]
        public void ShowBanner_NotWaiting_ShowsAndHidesAtOnce()
        {
            Ready();
            var request = ModuleHandler.Ads.GetAdRequest(Net, AdsFormat.Banner);
            // Read first because Net's banner count carries over from earlier tests on the shared
            // handler; StandInAdNetwork.ShowBanner raises the displayed event inside the call, so
            // the count grows at once.
            int shown = request.WatchAdsCount;
            Assert.True(ModuleHandler.Ads.ShowBanner(true, isWaitUtilAvaiable: false));
            Assert.Equal(shown + 1, request.WatchAdsCount);
            Assert.True(ModuleHandler.Ads.ShowBanner(false, isWaitUtilAvaiable: false));
            Assert.False(request.IsShowing.Value);
            Ready();
        }

        [Fact]
        public void ShowVideoReward_PaysTheAmount_AndAnalyticsGetsEachEvent()
        {
            Ready();
            // EnableTrackEvent is a shared static; it is switched on only for this test and
            // restored in finally.
            bool track = AppSetting.EnableTrackEvent;
            AppSetting.EnableTrackEvent = true;
            try
            {
                // Cleared so only lines from this show are counted.
                Analytics.Events.Clear();
                float reward = 0;
                bool dismissed = false;
                Assert.True(ModuleHandler.Ads.ShowVideoReward(r => reward = r, onDismissed: () => dismissed = true));
                // The network raises displayed, reward and hidden inside the show call; Ready then
                // waits for the reload, so its Loaded line is present.
                Ready();
                Assert.Equal(StandInAdNetwork.RewardAmount, reward);
                Assert.True(dismissed);
                // Lines read "action format network adUnitId param", so the space-padded format
                // name picks the RewardVideo lines and the first word is the action; the expected
                // order has Request before Dismiss and Loaded last.
                var actions = Analytics.Events.Where(e => e.Contains(" RewardVideo ")).Select(e => e.Split(' ')[0]);
                Assert.Equal(new[] { "Displayed", "RewardReceived", "Request", "Dismiss", "Loaded" }, actions);
            }
            finally
            {
                AppSetting.EnableTrackEvent = track;
            }
        }

        [Theory]
        [InlineData(AdsFormat.Interstitial)]
        [InlineData(AdsFormat.MRec)]
        public void ShowInterstitialAndCustom_ShowAvailableAdThenReload(AdsFormat format)
        {
            Ready();
            Assert.True(ModuleHandler.Ads.IsAdsAvaiable(format));
            // No network registered on ModuleHandler in these tests serves OfferWall.
            Assert.False(ModuleHandler.Ads.IsAdsAvaiable(AdsFormat.OfferWall));
            bool dismissed = false;
            bool shown = format == AdsFormat.Interstitial
                ? ModuleHandler.Ads.ShowInterstitial(onDismissed: () => dismissed = true)
                : ModuleHandler.Ads.ShowCustomAds(format, onDismissed: () => dismissed = true);
            // dismissed can be checked at once because StandInAdNetwork raises the hidden event
            // inside the show call.
            Assert.True(shown && dismissed);
            // Showing removes the format from the network's loaded set, so it stays unavailable
            // until the reload that Ready waits for.
            Assert.False(Net.IsAdsAvaiable(format));
            Ready();
        }

        [Fact]
        public void TimeWaitBetweenAds_HoldsTheNextAdBack()
        {
            Ready();
            var request = ModuleHandler.Ads.GetAdRequest(Net, AdsFormat.Interstitial);
            Assert.Same(Net.GetAdRequest(AdsFormat.Interstitial), request);
            // The request is the one Net itself holds, so the wait is set back to 0 in finally for
            // later tests.
            request.TimeWaitBetweenAds = 1;
            try
            {
                Assert.True(ModuleHandler.Ads.ShowInterstitial());
                var clock = Stopwatch.StartNew();
                EngineLoop.Tick();
                EngineLoop.Tick();
                // A second show right after the first is refused, and availability is expected
                // back only after at least 900 ms of wall time, measured with Stopwatch rather
                // than frames.
                Assert.False(ModuleHandler.Ads.ShowInterstitial());
                Assert.True(EngineLoop.RunUntil(() => Net.IsAdsAvaiable(AdsFormat.Interstitial), 5000));
                Assert.True(clock.ElapsedMilliseconds >= 900);
            }
            finally
            {
                request.TimeWaitBetweenAds = 0;
            }
        }

        [Fact]
        public void FailedLoad_RetriesAfterGrowingDelay_ResetByLoad()
        {
            // Its own handler and network keep the seven failed loads, each reporting error code
            // 1, away from the shared state.
            var net = new StandInAdNetwork(AdsFormat.Interstitial) { FailNextLoads = 7 };
            new AdsHandler().Register(net);
            EngineLoop.Tick();
            var request = net.GetAdRequest(AdsFormat.Interstitial);
            var changes = new List<float>();
            int last = 0;
            // Records Time.time each time RetryAttempt changes and reports whether exactly count
            // changes have been seen; 8 is the seven rises plus the drop back to 0.
            Func<int, bool> changed = count =>
            {
                if (request.RetryAttempt != last)
                {
                    last = request.RetryAttempt;
                    changes.Add(Time.time);
                }
                return changes.Count == count;
            };
            // Attempts 1..7 fail, then the load succeeds and RetryAttempt is back at 0.
            Assert.True(EngineLoop.RunUntil(() => changed(8), 2000, 0.25f));
            // One more failure then a success adds changes 9 and 10.
            net.FailNextLoads = 1;
            request.Request();
            Assert.True(EngineLoop.RunUntil(() => changed(10), 100, 0.25f));
            Assert.Equal(0, request.RetryAttempt);
            // Whole seconds between consecutive changes; the first seven, 2, 4, 8, 16, 32, 32, 32,
            // double from 2 and stop at 32, the seventh being the wait before the load that
            // succeeds, and the last 2 shows the delay starting over after that success.
            var gaps = changes.Zip(changes.Skip(1), (a, b) => (int)(b - a)).ToList();
            // Its length depends on when Request is called above, not on the retry delay.
            gaps.RemoveAt(7); // from the load to the next failure
            Assert.Equal(new[] { 2, 4, 8, 16, 32, 32, 32, 2 }, gaps);
        }

        [Fact]
        public void GetAdsAvailable_FallsBackToFirstAvailable()
        {
            // AdsDefault is registered first and has nothing available, so asking for it by type
            // falls back to net; false as third argument turns that fallback off.
            var ads = new AdsHandler();
            var net = new StandInAdNetwork(AdsFormat.Interstitial);
            ads.Register(new AdsDefault());
            ads.Register(net);
            Assert.True(EngineLoop.RunUntil(() => net.IsAdsAvaiable(AdsFormat.Interstitial), 10));
            Assert.Same(net, ads.GetAdsAvailable(AdsFormat.Interstitial, typeof(AdsDefault)));
            Assert.Same(net, ads.GetAdsAvailable(AdsFormat.Interstitial, typeof(LateNetwork)));
            Assert.IsType<AdsDefault>(ads.GetAdsAvailable(AdsFormat.Interstitial, typeof(AdsDefault), false));
            // No network here serves Banner, so the answer is null rather than an exception.
            Assert.Null(ads.GetAdsAvailable(AdsFormat.Banner));
        }

        [Fact]
        public void WithoutReadinessCheck_NeverAvailable()
        {
            var net = new StandInAdNetwork(AdsFormat.OfferWall);
            var request = net.GetAdRequest(AdsFormat.OfferWall);
            // The readiness function is null, and the format is expected to stay unavailable even
            // after the loaded event.
            request.Initialize("u", () => { }, null);
            request.OnLoadedEvent("u");
            Assert.False(net.IsAdsAvaiable(AdsFormat.OfferWall));
        }

        [Fact]
        public void NothingRegisteredThrows_OnlyAdsDefaultHasNothing()
        {
            var ads = new AdsHandler();
            // With no network registered at all, the handler throws instead of returning null.
            Assert.Throws<NotImplementedException>(() => ads.GetAdsAvailable(AdsFormat.Banner));
            ads.Register(new AdsDefault());
            EngineLoop.Tick();
            Assert.All(Served, f => Assert.False(ads.IsAdsAvaiable(f)));
            Assert.False(ads.ShowVideoReward(r => { }));
        }

        [Fact]
        public void DuplicateRegistration_IsIgnored()
        {
            var ads = new AdsHandler();
            var first = new StandInAdNetwork(AdsFormat.Banner);
            var dup = new StandInAdNetwork(AdsFormat.Banner);
            ads.Register(first);
            ads.Register(dup);
            Assert.True(EngineLoop.RunUntil(() => first.IsAdsAvaiable(AdsFormat.Banner), 10));
            // A second network of the same type is never initialized, and lookups by that type
            // keep returning the first.
            Assert.False(dup.IsNetworkInited.Value);
            Assert.Same(first, ads.GetAdsAvailable(AdsFormat.Banner, typeof(StandInAdNetwork)));

            var analytic = new AnalyticHandler();
            var a1 = new StandInAnalytics();
            var a2 = new StandInAnalytics();
            analytic.Register(a1);
            analytic.Register(a2);
            analytic.TrackEventAds(AdsAction.Clicked, AdsFormat.Banner, "n", "u", null);
            // Only the first analytics object of a type receives events: one line here, none in
            // a2.
            Assert.Single(a1.Events);
            Assert.Empty(a2.Events);

            var social = new SocialHandler();
            var s1 = new StandInSocialNetwork(SocialType.Facebook);
            var s2 = new StandInSocialNetwork(SocialType.Facebook);
            social.Register(SocialType.Facebook, s1);
            social.Register(SocialType.Facebook, s2);
            Assert.Same(s1, social.GetSocialNetwork(SocialType.Facebook));
            // A still-null OnInitCompleted shows the handler never wired up the second network.
            Assert.Null(s2.OnInitCompleted);
        }

        [Fact]
        public void SocialRegister_RaisesInit_UnregisteredTypeThrows()
        {
            var social = new SocialHandler();
            var inited = new List<SocialType>();
            social.OnInitComplete += inited.Add;
            social.Register(SocialType.Twitter, new StandInSocialNetwork(SocialType.Twitter));
            Assert.Equal(new[] { SocialType.Twitter }, inited);
            // Logging in with a type that has no registered network throws.
            Assert.Throws<NotImplementedException>(() => social.SocialLogin(SocialType.Facebook));
        }

        [Fact]
        public void SocialLoginLogout_ChangeState_RequestAPIAnswersPerState()
        {
            Ready();
            var social = ModuleHandler.Social;
            var logins = new List<bool>();
            // ModuleHandler.Social is shared, so only events for Sign count, and finally removes
            // this handler and logs out.
            Action<SocialType, bool> onLogin = (t, ok) => { if (t == Sign) logins.Add(ok); };
            social.OnLoginComplete += onLogin;
            try
            {
                social.SocialLogin(Sign);
                Assert.True(social.IsLoggedIn(Sign));
                string token = social.GetAccessToken(Sign);
                Assert.False(string.IsNullOrEmpty(token));
                Assert.Equal(new[] { true }, logins);
                int answers = 0;
                // StandInSocialNetwork answers inside the call, so these asserts run before the
                // next line and answers reaches 2 by the check below.
                social.RequestAPI<Profile>(Sign, "me", (ok, text, p) =>
                {
                    answers++;
                    Assert.True(ok);
                    Assert.Contains(token, text);
                    Assert.Equal("me", p.api);
                    Assert.Equal(token, p.token);
                });

                social.SocialLogout(Sign);
                Assert.False(social.IsLoggedIn(Sign));
                Assert.Null(social.GetAccessToken(Sign));
                // Logged out, the answer is false with an error text and a null Profile.
                social.RequestAPI<Profile>(Sign, "me", (ok, error, p) =>
                {
                    answers++;
                    Assert.False(ok);
                    Assert.False(string.IsNullOrEmpty(error));
                    Assert.Null(p);
                });
                Assert.Equal(2, answers);
            }
            finally
            {
                social.OnLoginComplete -= onLogin;
                social.SocialLogout(Sign);
            }
        }
    }
}
