/*
 * Socket request that gives its code and a byte-keyed parameter dictionary.
 */
using System.Collections.Generic;

namespace Quarelio.Unity.Network.Socket {
	public interface IRequestBase {
		byte Code { get; }

		Dictionary<byte, object> ToParameters ();
	}
}
