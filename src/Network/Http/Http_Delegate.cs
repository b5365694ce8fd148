using System;
using System.Collections.Generic;
using Quarelio.Unity.Network.Http;

namespace Quarelio.Unity.Network.Http
{
	/// <summary>
	/// Delegate http callback byte.
	/// </summary>
	public delegate void DelegateHttpCallbackByte (HttpResult error, byte [] bytes);

	/// <summary>
	/// Delegate http callback list.
	/// </summary>
	public delegate void DelegateHttpCallbackList <T> (HttpResult error, List<T> data) where T : IDataModel;
	/// <summary>
	/// Delegate http callback text.
	/// </summary>
	public delegate void DelegateHttpCallbackText (HttpResult error, string content);
	/// <summary>
	/// Delegate http callback hashtable.
	/// </summary>
	public delegate void DelegateHttpCallback <T> (HttpResult error, T data) where T : IDataModel;
}
