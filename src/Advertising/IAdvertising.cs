/*
 * Contract for an ad provider: Init reports success through a bool callback, and formats are then
 * checked and shown by AdsFormat.
 */
using UnityEngine;

namespace Quarelio.Unity.Advertising {

	public interface IAdvertising {
		void Init (System.Action<bool> onInitialized);

		bool IsAdsAvaiable(AdsFormat type);
		void ShowBanner (bool isShowOrHide, string param);
		void ShowInterstitial (string param);
		void ShowVideoReward (string param);
		void ShowCustomAds (AdsFormat type, string param);
		string GetNetworkName (string adUnitId);
		
		void ShowDebugger ();
	}
}
