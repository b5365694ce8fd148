/*
 * Disposable socket handler that holds request and response names, a plugin, an event type, its
 * ISocketRequest and two flags; OnProcess takes each response.
 */
using System;

namespace Quarelio.Unity.Network.Socket {


	public interface ISocketProcessAddOn : IDisposable {

		string RequestName { get; } 
		string ResponseName { get; }

		string PluginName { get; }
		string EventType { get; }

		bool IsAutoRemoveListener { get; }
		bool IsCanProcess { get; }

		ISocketRequest SocketRequest { get; }

		/// <summary>
		/// Raises the process event.
		/// </summary>
		/// <param name="response">Response.</param>
		void OnProcess (ISocketResponse response);

		void Push ();
	}
}
