/*
 * Routes ad calls across the registered networks. Register keys each network by its runtime type
 * name and starts its initialization. GetAdsAvailable picks a network, either the requested type
 * or the first one found that qualifies. The Show methods then fetch the AdRequest for that
 * network and format, attach the caller's callbacks and call the network's show method. AdRequests
 * are created lazily, one per network and format, and reused afterwards, so each SetCallback call
 * replaces the callbacks set before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quarelio.Unity.Core;

namespace Quarelio.Unity.Advertising
{
    public class AdsHandler
    {
        private readonly Dictionary<string, AdsAbstract> adsDict = new Dictionary<string, AdsAbstract>();
        private readonly List<AdRequest> allAdsRequest = new List<AdRequest>();
        public event Action<AdsAbstract, bool> OnSdkInitialized;

        public void Register(AdsAbstract ads)
        {
            var type = ads.GetType();
            // A second registration of the same class is skipped, even when it is a different
            // instance, so Init runs at most once per type name.
            if (!adsDict.ContainsKey(type.Name))
            {
                ads.Init(result =>
                {
                    // The callback stores the result on the network and forwards it to
                    // subscribers. When it runs depends on the network's own Init.
                    ads.IsNetworkInited.Value = result;
                    OnSdkInitialized?.Invoke(ads, result);
                });
                adsDict.Add(type.Name, ads);
                if(AppSetting.EnableVerboseLog)
                    Log.Info($"[{type.Name}] Has been subscribed to ads list.");
            }
        }

        public bool IsAdsAvaiable(AdsFormat mode, Type type = null)
        {
            var ads = GetAdsAvailable(mode, type);
            return ads != null;
        }

        public AdsAbstract GetAdsAvailable(AdsFormat mode, Type type = null, bool isCheckAvaiable = true)
        {
            // A requested type wins only if it is registered and, when checking is on, reports the
            // format available. Otherwise the search falls through to all networks.
            if (type != null && adsDict.ContainsKey(type.Name) && (!isCheckAvaiable || adsDict[type.Name].IsAdsAvaiable(mode)))
                return adsDict[type.Name];

            // Thrown only when nothing is registered, and only after any type-specific match has
            // failed.
            if (adsDict.Count == 0) throw new NotImplementedException("Please Implement IAdvertising and Register to ModuleHanler.Ads or Use ModuleHanler.Ads.Register(new AdsDefault());");

            // With isCheckAvaiable false, this returns the first non-null network regardless of
            // readiness. It returns null when none qualifies.
            return adsDict.Values.ToList().Find(p => p != null && (!isCheckAvaiable || p.IsAdsAvaiable(mode)));
        }

        public bool ShowBanner(bool isShowOrHide,
            Action<bool> onLoaded = null, Action onClicked = null,
            string param = "", Type type = null, bool isWaitUtilAvaiable = true)
        {

            // Availability is checked only when not waiting. With isWaitUtilAvaiable true, any
            // registered network is taken and readiness is handled by the subscriptions below.
            var ads = GetAdsAvailable(AdsFormat.Banner, type, !isWaitUtilAvaiable);

            if (ads != null)
            {
                var request = GetAdRequest(ads, AdsFormat.Banner).SetCallback(onLoaded, null, onClicked);
                // Set before any wait, so the request already holds the wanted visibility while
                // the show call is deferred.
                request.IsShowing.Value = isShowOrHide;
                if (isWaitUtilAvaiable)
                {
                    if (!request.IsInitialized.Value)
                    {
                        if (AppSetting.IsDebugMode)
                            Log.Info($"Debug [{ads.GetType().Name}] Waiting Banner Init...");
                        // Each wait reruns the whole call once, on the first change.
                        request.IsInitialized.SubscribeOnceOnChange(value =>
                        {
                            ShowBanner(isShowOrHide, onLoaded, onClicked, param, type, isWaitUtilAvaiable);
                        });
                    }
                    else if (!request.IsAvaiable.Value)
                    {
                        if (AppSetting.IsDebugMode)
                            Log.Info($"Debug [{ads.GetType().Name}] Waiting Banner Loading...");
                        request.IsAvaiable.SubscribeOnceOnChange(value =>
                        {
                            ShowBanner(isShowOrHide, onLoaded, onClicked, param, type, isWaitUtilAvaiable);
                        });
                    }
                    else
                    {
                        // Both flags are true here, so the call repeats with waiting off and
                        // reaches the network's ShowBanner directly.
                        ShowBanner(isShowOrHide, onLoaded, onClicked, param, type, false);
                    }
                }
                else
                {
                    if (AppSetting.IsDebugMode)
                        Log.Info($"Debug [{ads.GetType().Name}] ShowBanner: ({param}, {isShowOrHide})");
                    request.ValidateAdRequest();
                    ads.ShowBanner(isShowOrHide, param);
                }
            }
            else if (AppSetting.IsDebugMode)
                Log.Info($"Debug [ModuleHandler.Ads] ShowBanner: {param}, {isShowOrHide} => Not Available");
            // True means a network was found, not that the banner was shown; with waiting on, the
            // show may come later.
            return ads != null;
        }

        public bool ShowVideoReward(Action<float> onReward, Action<bool> onLoaded = null, Action onClicked = null, Action onDismissed = null,
            string param = "", Type type = null)
        {
            // Rewarded video has no wait path. The network must already report the format
            // available, or nothing is shown and false is returned.
            var ads = GetAdsAvailable(AdsFormat.RewardVideo, type);
            if (ads != null)
            {
                // The display callback is passed as null, so any display callback set earlier on
                // this request is cleared.
                var request = GetAdRequest(ads, AdsFormat.RewardVideo).SetCallback(onLoaded, null, onClicked, onDismissed, onReward);
                if (AppSetting.IsDebugMode)
                    Log.Info($"Debug [{ads.GetType().Name}] ShowVideoReward: {param}");
                request.ValidateAdRequest();
                ads.ShowVideoReward(param);
            }
            else if (AppSetting.IsDebugMode)
                Log.Info($"Debug [ModuleHandler.Ads] ShowVideoReward: {param} => Not Available");
            return ads != null;
        }

        public bool ShowInterstitial(Action<bool> onLoaded = null, Action onClicked = null, Action onDismissed = null,
            string param = "", Type type = null)
        {
            var ads = GetAdsAvailable(AdsFormat.Interstitial, type);
            if (ads != null)
            {
                var request = GetAdRequest(ads, AdsFormat.Interstitial).SetCallback(onLoaded, null, onClicked, onDismissed);
                if (AppSetting.IsDebugMode)
                    Log.Info($"Debug [{ads.GetType().Name}] ShowInterstitial: {param}");
                request.ValidateAdRequest();
                ads.ShowInterstitial(param);
            }
            else if (AppSetting.IsDebugMode)
                Log.Info($"Debug [ModuleHandler.Ads] ShowInterstitial: {param} => Not Available");
            return ads != null;
        }

        public bool ShowCustomAds(AdsFormat mode, Action<bool> onLoaded = null, Action onClicked = null, Action onDismissed = null,
            string param = "", Type type = null)
        {
            var ads = GetAdsAvailable(mode, type);
            if (ads != null)
            {
                // The mode decides both which network qualifies and which AdRequest receives the
                // callbacks.
                var request = GetAdRequest(ads, mode).SetCallback(onLoaded, null, onClicked, onDismissed);
                if (AppSetting.IsDebugMode)
                    Log.Info($"Debug [{ads.GetType().Name}] ShowCustomAds: {mode}, {param}");
                request.ValidateAdRequest();
                ads.ShowCustomAds(mode, param);
            }
            else if (AppSetting.IsDebugMode)
                Log.Info($"Debug [ModuleHandler.Ads] ShowCustomAds: {mode}, {param} => Not Available");
            return ads != null;
        }


        public AdRequest GetAdRequest(AdsAbstract advertising, AdsFormat type)
        {
            // Matching uses the network instance reference plus the format. Requests are never
            // removed, so each pair keeps one request.
            var adRequest = allAdsRequest.Find(p => p.Advertising == advertising && p.FormatType == type);
            if (adRequest == null)
            {
                adRequest = new AdRequest(advertising, type);
                allAdsRequest.Add(adRequest);
            }
            return adRequest;
        }
    }
}
