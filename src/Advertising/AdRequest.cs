using System;
using System.Threading.Tasks;
using UnityEngine;
using Quarelio.Unity.Core;
using Quarelio.Threading.Tasks;

namespace Quarelio.Unity.Advertising
{
    /// <summary>
    /// Per-format load state for one advertising provider. It drives the request, retry and
    /// cool-down cycle and forwards provider events to the caller's callbacks and to analytics.
    /// </summary>
    public class AdRequest
    {
        public AdsFormat FormatType { get; private set; }
        public IAdvertising Advertising { get; private set; }
        public string AdUnitId { get; private set; }

        public int RetryAttempt { get; private set; } = 0;

        public int WatchAdsCount { get; private set; }

        public int TimeWaitBetweenAds { get; set; } = 0;

        public float RequestDuration { get; private set; }


        public readonly DataBind<bool> IsAvaiable = new DataBind<bool>();
        public readonly DataBind<bool> IsInitialized = new DataBind<bool>();
        public readonly DataBind<bool> IsShowing = new DataBind<bool>();

        private float startTimeRequest = 0;
        private float currentTimeWaitBetweenAds = 0;

        private Action<bool> callbackAdsLoaded;
        private Action<bool> callbackAdsDisplay;
        private Action<float> callbackAdsReceivedReward;
        private Action callbackAdsClicked;
        private Action callbackAdsDismissed;

        private Action DoRequestAds;
        private Func<bool> AdsIsReady;

        public AdRequest(AdsAbstract advertising, AdsFormat type)
        {
            Advertising = advertising;
            FormatType = type;
        }

        /// <summary>
        /// Stores the request delegate and readiness check, then issues the first request at once.
        /// That means doRequestAds must be non-null before this call. beforeRequest runs before
        /// that first request, so it can set TimeWaitBetweenAds or callbacks in time.
        /// </summary>
        public void Initialize(string adUnitId, Action doRequestAds, Func<bool> onAdsIsReady, Action<AdRequest> beforeRequest = null)
        {
            if (AppSetting.IsDebugMode)
            {
                Log.Info($"Debug [{Advertising.GetType().Name}] Has been initialized '{FormatType}', AdUnitId: {adUnitId}");
                if (beforeRequest == null)
                    Log.Warning($"Debug [{Advertising.GetType().Name}] Has been initialized '{FormatType}' without OnEvent callback.");
                if (onAdsIsReady == null)
                    Log.Warning($"Debug [{Advertising.GetType().Name}] Has been initialized '{FormatType}' without AdsReady callback.");
            }
            IsInitialized.Value = true;
            AdUnitId = adUnitId;
            DoRequestAds = doRequestAds;
            AdsIsReady = onAdsIsReady;

            beforeRequest?.Invoke(this);
            Request();
        }

        internal void ValidateAdRequest()
        {
            if (AppSetting.EnableVerboseLog && IsInitialized.Value == false)
                Log.Warning($"Debug [{Advertising.GetType().Name}] AdRequest: {FormatType}, need Initialize before call.");
        }

        public void Request()
        {
            if (AppSetting.IsDebugMode)
                Log.Info($"Debug [{Advertising.GetType().Name}] Send a request get ads: '{FormatType}'");
            ValidateAdRequest();
            RequestDuration = 0;
            // The start time is taken only on the first attempt. RequestDuration therefore
            // measures from the first try through all retries to the final load.
            if (RetryAttempt == 0)
                startTimeRequest = Time.realtimeSinceStartup;
            // This throws if Initialize has not been called, because DoRequestAds is still null
            // then. ValidateAdRequest only logs a warning.
            DoRequestAds();
            if (AppSetting.EnableTrackEvent)
                ModuleHandler.Analytic.TrackEventAds(AdsAction.Request, FormatType, Advertising.GetNetworkName(AdUnitId), AdUnitId, this);
        }

        internal bool IsAdsAvaiable()
        {
            // A TimeWaitBetweenAds of zero or less turns the cool-down off. Otherwise the
            // remaining wait must have counted down to zero before the ad counts as available.
            // Without a readiness check from the provider, the ad never counts as available.
            return IsInitialized.Value == true && (TimeWaitBetweenAds <= 0 || currentTimeWaitBetweenAds <= 0) && AdsIsReady != null && AdsIsReady();
        }

        /// <summary>
        /// Sets the callback.
        /// </summary>
        /// <returns>The callback.</returns>
        /// <param name="onLoaded">True: Load success, False: Load failed.</param>
        /// <param name="onDisplay">True: Display success, False: Display failed.</param>
        /// <param name="onReward">Param float: value of reward.</param>
        /// <param name="onClicked">Open link.</param>
        /// <param name="onDismissed">On hidden.</param>
        public AdRequest SetCallback(Action<bool> onLoaded = null, Action<bool> onDisplay = null, Action onClicked = null, Action onDismissed = null, Action<float> onReward = null)
        {
            // Every call replaces all five callbacks, so any argument left out clears the callback
            // set earlier.
            callbackAdsLoaded = onLoaded;
            callbackAdsClicked = onClicked;
            callbackAdsDismissed = onDismissed;
            callbackAdsDisplay = onDisplay;
            callbackAdsReceivedReward = onReward;
            return this;
        }

        /// <summary>
        /// When ad is loaded, this event will be fired
        /// </summary>
        /// <param name="adUnitId">Ad unit identifier.</param>
        public void OnLoadedEvent(string adUnitId)
        {
            if (AppSetting.IsDebugMode)
                Log.Info($"Debug  [{Advertising.GetType().Name}] Has loaded '{FormatType}', network: {Advertising.GetNetworkName(adUnitId)}");

            RequestDuration = Time.realtimeSinceStartup - startTimeRequest;
            IsAvaiable.Value = true;
            callbackAdsLoaded?.Invoke(true);
            // The retry count is reset only after a successful load, so the backoff keeps growing
            // across consecutive failures.
            RetryAttempt = 0;
            if (AppSetting.EnableTrackEvent)
                ModuleHandler.Analytic.TrackEventAds(AdsAction.Loaded, FormatType, Advertising.GetNetworkName(AdUnitId), AdUnitId, this);
        }

        /// <summary>
        /// When failed to load, this event will be fired
        /// </summary>
        /// <param name="adUnitId">Ad unit identifier.</param>
        public void OnLoadFailedEvent(string adUnitId, int errorCode)
        {
            if (AppSetting.IsDebugMode)
                Log.Warning($"Debug [{Advertising.GetType().Name}] Has load failed '{FormatType}', error: {errorCode}");

            IsAvaiable.Value = false;
            RetryAttempt++;
            callbackAdsLoaded?.Invoke(false);
            // Exponential backoff capped at 32 seconds. Attempt 1 waits 2 s, attempt 3 waits 8 s,
            // and attempt 5 and beyond wait 32 s.
            double retryDelay = Math.Pow(2, Math.Min(5, RetryAttempt));
            // Retries never stop. Each failure schedules another request.
            Singleton<QuarelioApplication>.Instance.ActionWaitTime((float)retryDelay, () =>
            {
                Request();
            });
            if (AppSetting.EnableTrackEvent)
                ModuleHandler.Analytic.TrackEventAds(AdsAction.LoadFailed, FormatType, Advertising.GetNetworkName(AdUnitId), AdUnitId, this, errorCode);
        }

        /// <summary>
        /// When opened media, this event will be fired
        /// </summary>
        /// <param name="adUnitId">Ad unit identifier.</param>
        public void OnDisplayedEvent(string adUnitId)
        {
            if (AppSetting.IsDebugMode)
                Log.Info($"Debug [{Advertising.GetType().Name}] Has displayed '{FormatType}', network: {Advertising.GetNetworkName(adUnitId)}, timer: {WatchAdsCount + 1}");
            IsShowing.Value = true;
            callbackAdsDisplay?.Invoke(true);
            WatchAdsCount++;
            if (AppSetting.EnableTrackEvent)
                ModuleHandler.Analytic.TrackEventAds(AdsAction.Displayed, FormatType, Advertising.GetNetworkName(AdUnitId), AdUnitId, this);
        }

        /// <summary>
        /// When fialed to display media, this event will be fired
        /// </summary>
        /// <param name="adUnitId">Ad unit identifier.</param>
        public void OnDisplayFailedEvent(string adUnitId, int errorCode)
        {
            if (AppSetting.IsDebugMode)
                Log.Warning($"Debug [{Advertising.GetType().Name}] Has display failed '{FormatType}', error: {errorCode}");
            callbackAdsDisplay?.Invoke(false);
            // A display failure requests a new ad straight away, without backoff.
            Request();
            if (AppSetting.EnableTrackEvent)
                ModuleHandler.Analytic.TrackEventAds(AdsAction.DisplayFailed, FormatType, Advertising.GetNetworkName(AdUnitId), AdUnitId, this, errorCode);
        }

        /// <summary>
        /// When user clicked the banner or open link, this event will be fired
        /// </summary>
        /// <param name="adUnitId">Ad unit identifier.</param>
        public void OnClickedEvent(string adUnitId)
        {
            if (AppSetting.IsDebugMode)
                Log.Info($"Debug [{Advertising.GetType().Name}] Has cliecked '{FormatType}', network: {Advertising.GetNetworkName(adUnitId)}");
            callbackAdsClicked?.Invoke();
            if (AppSetting.EnableTrackEvent)
                ModuleHandler.Analytic.TrackEventAds(AdsAction.Clicked, FormatType, Advertising.GetNetworkName(AdUnitId), AdUnitId, this);
        }

        /// <summary>
        /// When opened media and finished countdown, this event will be fired
        /// </summary>
        /// <param name="adUnitId">Ad unit identifier.</param>
        public void OnHiddentEvent(string adUnitId)
        {
            if (AppSetting.IsDebugMode)
                Log.Info($"Debug [{Advertising.GetType().Name}] Has closed '{FormatType}', network: {Advertising.GetNetworkName(adUnitId)}");
            IsShowing.Value = false;
            callbackAdsDismissed?.Invoke();
            // A new ad is requested as soon as the current one closes. The cool-down below only
            // delays when it becomes available.
            Request();
            // The cool-down restarts on every dismiss. If a countdown is already running, another
            // one starts alongside it and the value drops faster.
            currentTimeWaitBetweenAds = TimeWaitBetweenAds;
            CheckTimeBetweenAds();

            if (AppSetting.EnableTrackEvent)
                ModuleHandler.Analytic.TrackEventAds(AdsAction.Dismiss, FormatType, Advertising.GetNetworkName(AdUnitId), AdUnitId, this);
        }

        /// <summary>
        /// When opened media and finished a duration and got reward, this event will be fired
        /// </summary>
        /// <param name="adUnitId">Ad unit identifier.</param>
        /// <param name="amount">Amount coin.</param>
        public void OnReceivedRewardEvent(string adUnitId, float amount)
        {
            if (AppSetting.IsDebugMode)
                Log.Info($"Debug [{Advertising.GetType().Name}] Received reward '{FormatType}', network: {Advertising.GetNetworkName(adUnitId)}, value: {amount}");

            callbackAdsReceivedReward?.Invoke(amount);

            if (AppSetting.EnableTrackEvent)
                ModuleHandler.Analytic.TrackEventAds(AdsAction.RewardReceived, FormatType, Advertising.GetNetworkName(AdUnitId), AdUnitId, this, amount);
        }

        private async void CheckTimeBetweenAds()
        {
            float secondTime = 1f;
            // Counts down in whole-second steps. A wait of 2.5 ends after three ticks, at -0.5.
            while (currentTimeWaitBetweenAds > 0)
            {
                await Task.Delay(Convert.ToInt32(secondTime * 1000));
                currentTimeWaitBetweenAds -= secondTime;
            }
        }
    }
}
