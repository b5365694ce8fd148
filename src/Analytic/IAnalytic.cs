/*
 * Contract for an analytics provider that is set up through Init, whose callback reports success
 * as a bool. After that it receives the user identity, user properties, generic events, purchases,
 * ad lifecycle events and progression events. Event payloads are either a single scalar value or a
 * string-keyed dictionary.
 */
using System;
using System.Collections.Generic;
using Quarelio.Unity.Advertising;

namespace Quarelio.Unity.Analytic {
	public interface IAnalytic {
		void Init (Action<bool> onInitialized);

		void SetUserId (string userId);

        void SetUserProperty (string name, string propertyValue);

		void TrackEvent (string eventName);
		void TrackEvent (string eventName, string value);
		void TrackEvent (string eventName, int value);
		void TrackEvent (string eventName, long value);
		void TrackEvent (string eventName, double value);
		void TrackEvent (string eventName, Dictionary<string, object> data);

		void Transaction (string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature);
		/// <summary>
		/// Pairs an AdsAction stage with an AdsFormat, the network name and the ad unit; param is
		/// optional and defaults to null.
		/// </summary>
		void TrackEventAds (AdsAction action, AdsFormat format, string network, string AdUnitId, AdRequest adRequest, object param = null);
		/// <summary>
		/// Progression, eg: {World_1, Level_1, Wave_1}
		/// </summary>
		/// <param name="progression">Progression.</param>
		/// <param name="world"></param>
		/// <param name="worldIndex"></param>
		/// <param name="level"></param>
		/// <param name="levelIndex"></param>
		/// <param name="phase"></param>
		/// <param name="phaseIndex"></param>
		/// <param name="score"></param>
		void TrackEventProgress (ProgressionStatus progression, string world = null, int? worldIndex = null, string level = null, int? levelIndex = null,
			string phase = null, int? phaseIndex = null, int? score = null, Dictionary<string, object> data = null);
	}
}
