/*
 * Transport protocols with fixed integer values, from HTTP at 0 to Rsyslog at 6.
 */
namespace Quarelio.Unity.Network {
	public enum Protocols : int {
		HTTP = 0,
		HTTPS = 1,
		WS = 2,
		WSS = 3,
		TCP = 4,
		UDP = 5,
		Rsyslog = 6
	}
}
