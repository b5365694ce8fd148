namespace Quarelio.Unity.Network.Http {
	/// <summary>
	/// Http interface.
	/// </summary>
	public interface IHttp : INetwork {

		/// <summary>
		/// Init the specified serverMode.
		/// </summary>
		/// <param name="serverMode">Server mode.</param>
		void Init(IServerMode serverMode);

		/// <summary>
		/// Returns nothing. Results arrive through the request's OnResponse.
		/// </summary>
		void Request (IHttpRequest request);
	}
}
