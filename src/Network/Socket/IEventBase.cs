/*
 * Read view of a socket event: code, status, error, type, plugin, raw data, and typed conversion
 * through ToModel.
 */
using System.Collections.Generic;

namespace Quarelio.Unity.Network.Socket {
	public interface IEventBase {
		byte Code { get; }
		bool Status { get; }

		string Error { get; }
		string EventType { get; }
		string PluginName { get; }
		bool IsResponse { get; }

		Dictionary<string, object> Data { get; }

		T ToModel<T> () where T : AbstractData;
	}
}
