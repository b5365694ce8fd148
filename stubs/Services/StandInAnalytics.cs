// Stand-in for an analytics SDK (analytics services are not rebuilt here): keeps each event it receives as a line and logs it.
using System;
using System.Collections.Generic;
using Quarelio.Unity.Advertising;
using Quarelio.Unity.Analytic;
using UnityEngine;

namespace Quarelio.Services
{
    /// <summary>
    /// Records every call as one text line in Events and writes it to the Unity log; Init answers
    /// true at once, and the receipt, signature, ad request and progress data arguments are never
    /// put into a line.
    /// </summary>
    public class StandInAnalytics : IAnalytic
    {
        /// <summary>
        /// One line a call; an ad event reads "action format network adUnitId param".
        /// </summary>
        public readonly List<string> Events = new List<string>();

        private void Keep(string line)
        {
            Events.Add(line);
            Debug.Log("[StandInAnalytics] " + line);
        }

        public void Init(Action<bool> onInitialized)
        {
            onInitialized(true);
        }

        public void SetUserId(string userId)
        {
            Keep("UserId " + userId);
        }

        public void SetUserProperty(string name, string propertyValue)
        {
            Keep("UserProperty " + name + " " + propertyValue);
        }

        public void TrackEvent(string eventName)
        {
            Keep(eventName);
        }

        public void TrackEvent(string eventName, string value)
        {
            Keep(eventName + " " + value);
        }

        public void TrackEvent(string eventName, int value)
        {
            Keep(eventName + " " + value);
        }

        public void TrackEvent(string eventName, long value)
        {
            Keep(eventName + " " + value);
        }

        public void TrackEvent(string eventName, double value)
        {
            Keep(eventName + " " + value);
        }

        public void TrackEvent(string eventName, Dictionary<string, object> data)
        {
            Keep(eventName + " " + string.Join(",", data));
        }

        public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
        {
            Keep($"Transaction {productId} {currencyCode} {quantity} {unitPrice} {transactionId}");
        }

        public void TrackEventAds(AdsAction action, AdsFormat format, string network, string AdUnitId, AdRequest adRequest, object param = null)
        {
            Keep($"{action} {format} {network} {AdUnitId} {param}");
        }

        public void TrackEventProgress(ProgressionStatus progression, string world = null, int? worldIndex = null, string level = null, int? levelIndex = null,
            string phase = null, int? phaseIndex = null, int? score = null, Dictionary<string, object> data = null)
        {
            Keep($"Progress {progression} {world} {worldIndex} {level} {levelIndex} {phase} {phaseIndex} {score}");
        }
    }
}
