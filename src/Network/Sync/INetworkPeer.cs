/*
 * Peer sync contract: send a QuarelioPeerEvent for a network id with byte-keyed data, and handle
 * incoming events of the same form.
 */
using System.Collections.Generic;

namespace Quarelio.Unity.Network.Sync {

	public interface INetworkPeer {
		bool OpSyncEvent (QuarelioPeerEvent eventCode, int networkId, Dictionary<byte, object> data, object othersData = null);

		void OnProcessSyncEvent (QuarelioPeerEvent eventCode, int networkId, Dictionary<byte, object> data);
	}
}
