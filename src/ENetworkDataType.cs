/*
 * Network connection kinds; None is -1, which keeps it distinct from Unknown at zero.
 */
namespace Quarelio.Unity {
	public enum ENetworkDataType {
		None = -1,
		Unknown = 0,
		LocalArea = 1,
		MobileData = 2
	}
}
