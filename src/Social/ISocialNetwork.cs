/*
 * Social login contract with init and login completion callbacks keyed by SocialType, an access
 * token and login state, and typed API requests.
 */
using System;

namespace Quarelio.Unity.Social {
	public interface ISocialNetwork {
		Action<SocialType> OnInitCompleted { get; set; }
		Action<SocialType, bool> OnLoginCompleted { get; set; }

		string AccessToken { get; }
		bool IsLoggedIn { get; }

		void SocialInit ();
		void SocialLogin ();
		void SocialLogout ();

		void RequestAPI<T> (string apiName, Action<bool, string, T> callback) where T : IDataModel;
	}
}
