/*
 * A network with no SDK behind it. Init only logs a warning when verbose logging is on,
 * GetNetworkName returns an empty string, and every show override returns without doing anything.
 */
using System;
using UnityEngine;
using Quarelio.Unity.Core;

namespace Quarelio.Unity.Advertising
{
    public class AdsDefault : AdsAbstract
    {
        private const string MaxSdkKey = "";
        private const string BannerAdUnitId = "";
        private const string InterstitialAdUnitId = "";
        private const string RewardedAdUnitId = "";
        private const string MRecAdUnitId = "";
        private static readonly string[] ADVERTISING_IDENTIFIERS_TEST = new[] { "" };

        public override void Init(Action<bool> onInitialized)
        {
            // onInitialized is never invoked here. When this network is registered through
            // AdsHandler, its IsNetworkInited is therefore never set and OnSdkInitialized does not
            // fire for it.
            if (AppSetting.EnableVerboseLog)
                Log.Warning($"No SDK Ads implement!");
        }
        public override string GetNetworkName(string adUnitId)
        {
            return string.Empty;
        }
        public override void ShowDebugger()
        { }
        void InitializeInterstitialAds() { }
        void InitializeBannerAds() { }
        public override void ShowBanner(bool isShowOrHide, string param)
        { }
        public override void ShowInterstitial(string param)
        { }
        public override void ShowVideoReward(string param)
        { }

        public override void ShowCustomAds(AdsFormat type, string param)
        { }
    }
}
