/*
 * Names the ad formats, with zero as Undefined and Other_1 to Other_9 as spare slots.
 */
namespace Quarelio.Unity.Advertising {
	public enum AdsFormat : int	{
		Undefined = 0,
		Banner,
		Interstitial,
		RewardVideo,
		Video,
		Playable,
		MRec,
		OfferWall,
		Other_1,
		Other_2,
		Other_3,
		Other_4,
		Other_5,
		Other_6,
		Other_7,
		Other_8,
		Other_9
	}
}
