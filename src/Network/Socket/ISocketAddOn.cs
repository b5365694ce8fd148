/*
 * Socket add-on bound to an ISocket, with Begin, End and per-type message handling.
 */
namespace Quarelio.Unity.Network.Socket {
	public interface ISocketAddOn {
		void InitSocket (ISocket socket);

		void Begin ();

		void ProcessMessage (string type, ISocketResponse response);

		void End ();

		bool Initialized { get; }
	}
}
