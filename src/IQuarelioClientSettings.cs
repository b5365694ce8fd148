/*
 * App-wide client settings: a debug flag, the platform, separate HTTP and socket server modes, a
 * device id, the cache path, the network state and the screen rect, set up through Init.
 */
using Quarelio.Unity.Analytic;
using Quarelio.Unity.Network;
using UnityEngine;

namespace Quarelio.Unity {
	public interface IQuarelioClientSettings {

		bool IsDebug { get; set; }

		EPlatform Platform { get; }

		IServerMode ServerModeHttp { get; set; }
		IServerMode ServerModeSocket { get; set; }

		string UniqueDeviceIdentification { get; }

		string CachePath { get; }

		ENetworkDataType NetworkDataState { get; }

		int[] RectScreen { get; set; }

		void Init();
	}
}
