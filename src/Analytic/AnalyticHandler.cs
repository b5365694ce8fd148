/*
 * Keeps analytics providers and passes ad events on to them. Register initialises a provider and
 * stores it; TrackEventAds hands each event, with its arguments unchanged, to every provider
 * stored so far.
 */
using System.Collections.Generic;
using Quarelio.Unity.Advertising;
using Quarelio.Unity.Core;

namespace Quarelio.Unity.Analytic
{
    /// <summary>
    /// Registry of analytics providers, one per type; ad events go to every registered provider.
    /// </summary>
    public class AnalyticHandler
    {
        private readonly Dictionary<string, IAnalytic> analyticDict = new Dictionary<string, IAnalytic>();

        public void Register(IAnalytic analytic)
        {
            var type = analytic.GetType();
            // Providers are keyed by the class's simple name. A second instance of a registered
            // class, or a class of the same name in another namespace, is dropped without Init
            // being called.
            if (!analyticDict.ContainsKey(type.Name))
            {
                // Init's result is only logged, and only with verbose logging on. The provider is
                // stored straight after the call, whether or not the callback has run yet.
                analytic.Init(result =>
                {
                    if (AppSetting.EnableVerboseLog)
                        Log.Info($"[{type.Name}] Initialized: {result}");
                });
                analyticDict.Add(type.Name, analytic);
                if (AppSetting.EnableVerboseLog)
                    Log.Info($"[{type.Name}] Has been subscribed to analytic list.");
            }
        }

        public void TrackEventAds(AdsAction action, AdsFormat format, string network, string AdUnitId, AdRequest adRequest, object param = null)
        {
            foreach (var analytic in analyticDict.Values)
                analytic.TrackEventAds(action, format, network, AdUnitId, adRequest, param);
        }
    }
}
