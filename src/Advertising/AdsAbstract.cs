/*
 * Base class for an ad network: subclasses supply initialization, naming and the show calls, while
 * the availability question is answered by the AdRequest that ModuleHandler.Ads keeps for this
 * instance and format.
 */
using System;

using Quarelio.Unity.Core;

namespace Quarelio.Unity.Advertising
{
    public abstract class AdsAbstract : IAdvertising
    {
        /// <summary>
        /// AdsHandler.Register sets this from the result that the network passes to its Init
        /// callback.
        /// </summary>
        public readonly DataBind<bool> IsNetworkInited = new DataBind<bool>();

        public abstract void Init(Action<bool> onInitialized);

        public abstract string GetNetworkName(string adUnitId);

        public abstract void ShowBanner(bool isShowOrHide, string param);

        public abstract void ShowCustomAds(AdsFormat type, string param);

        public abstract void ShowInterstitial(string param);

        public abstract void ShowVideoReward(string param);

        public abstract void ShowDebugger();

        public virtual bool IsAdsAvaiable(AdsFormat type)
        {
            // Subclasses that don't override this defer to the shared request, which checks its
            // own readiness state.
            return GetAdRequest(type).IsAdsAvaiable();
        }

        public AdRequest GetAdRequest(AdsFormat type) => ModuleHandler.Ads.GetAdRequest(this, type);
    }
}
