namespace Quarelio.Unity.Network {
	/// <summary>
	/// Both the HTTP and socket server modes in the client settings use this type.
	/// </summary>
	public interface IServerMode {
		int Port { get; }
		string Domain { get; }
		Protocols Protocol { get; }

		/// <summary>
		/// Gets the base URL.
		/// </summary>
		/// <returns>The base URL.</returns>
		string GetBaseUrl ();

		string GetBaseUrl (string api);

		object GetExtraInfo (string key);
	}
}
