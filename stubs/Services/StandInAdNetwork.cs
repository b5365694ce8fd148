// Stand-in for an ad network SDK (ad services are not rebuilt here): loads finish a frame later, shows raise the SDK's events at once.
using System;
using System.Collections.Generic;
using Quarelio.Threading.Tasks;
using Quarelio.Unity;
using Quarelio.Unity.Advertising;

namespace Quarelio.Services
{
    public class StandInAdNetwork : AdsAbstract
    {
        public const float RewardAmount = 5f;

        /// <summary>
        /// The next this many loads fail (error code 1) instead of loading.
        /// </summary>
        public int FailNextLoads;

        private readonly AdsFormat[] formats;
        private readonly HashSet<AdsFormat> loaded = new HashSet<AdsFormat>();

        /// <summary>
        /// Serves the given formats; none given means Banner, Interstitial, RewardVideo and MRec.
        /// </summary>
        public StandInAdNetwork(params AdsFormat[] formats)
        {
            this.formats = formats.Length > 0 ? formats : new[] { AdsFormat.Banner, AdsFormat.Interstitial, AdsFormat.RewardVideo, AdsFormat.MRec };
        }

        public override void Init(Action<bool> onInitialized)
        {
            // As an SDK does, it answers a frame later.
            Singleton<QuarelioApplication>.Instance.ActionWaitTime(0f, () =>
            {
                foreach (var format in formats)
                {
                    var request = GetAdRequest(format);
                    request.Initialize(GetNetworkName(null) + "-" + format, () => Load(request), () => loaded.Contains(format));
                }
                onInitialized(true);
            });
        }

        private void Load(AdRequest request)
        {
            loaded.Remove(request.FormatType);
            Singleton<QuarelioApplication>.Instance.ActionWaitTime(0f, () =>
            {
                if (FailNextLoads > 0)
                {
                    FailNextLoads--;
                    request.OnLoadFailedEvent(request.AdUnitId, 1);
                }
                else
                {
                    loaded.Add(request.FormatType);
                    request.OnLoadedEvent(request.AdUnitId);
                }
            });
        }

        public override string GetNetworkName(string adUnitId)
        {
            return GetType().Name;
        }

        public override void ShowDebugger()
        { }

        /// <summary>
        /// Showing raises the displayed event, hiding the hidden one.
        /// </summary>
        public override void ShowBanner(bool isShowOrHide, string param)
        {
            var request = GetAdRequest(AdsFormat.Banner);
            if (isShowOrHide)
                request.OnDisplayedEvent(request.AdUnitId);
            else
                request.OnHiddentEvent(request.AdUnitId);
        }

        public override void ShowInterstitial(string param)
        {
            Show(AdsFormat.Interstitial);
        }

        public override void ShowVideoReward(string param)
        {
            Show(AdsFormat.RewardVideo);
        }

        public override void ShowCustomAds(AdsFormat type, string param)
        {
            Show(type);
        }

        private void Show(AdsFormat format)
        {
            var request = GetAdRequest(format);
            loaded.Remove(format);
            request.OnDisplayedEvent(request.AdUnitId);
            if (format == AdsFormat.RewardVideo)
                request.OnReceivedRewardEvent(request.AdUnitId, RewardAmount);
            request.OnHiddentEvent(request.AdUnitId);
        }
    }
}
