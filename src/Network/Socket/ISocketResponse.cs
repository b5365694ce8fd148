/*
 * Socket response with untyped parameters, a type name and its IEventBase.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Quarelio.Unity.Network.Socket {

	public interface ISocketResponse {
		IDictionary Params { get; }
		string Type { get; }
		IEventBase Base { get; }
	}
}
