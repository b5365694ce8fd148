/*
 * Lists the stages of an ad's lifecycle, with Undefined as the zero default.
 */
namespace Quarelio.Unity.Advertising {
	public enum AdsAction : int {
		Undefined = 0,
		Request,
		Loaded,
		LoadFailed,
		Displayed,
		DisplayFailed,
		Clicked,
		RewardReceived,
		Dismiss
	}
}
