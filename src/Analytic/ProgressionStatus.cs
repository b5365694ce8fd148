/*
 * Progression outcomes for analytics, with Undefined as the zero default.
 */
namespace Quarelio.Unity.Analytic {
	public enum ProgressionStatus : int {
		Undefined = 0,
		Start,
		Completed,
		Fail,
		Abort
	}
}
