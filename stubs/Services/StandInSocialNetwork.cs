// Stand-in for a social sign-in SDK (sign-in services are not rebuilt here): logs in at once with a made-up token and answers API calls with JSON text.
using System;
using Quarelio.Json;
using Quarelio.Unity;
using Quarelio.Unity.Social;

namespace Quarelio.Services
{
    public class StandInSocialNetwork : ISocialNetwork
    {
        private readonly SocialType type;

        public StandInSocialNetwork(SocialType type)
        {
            this.type = type;
        }

        public Action<SocialType> OnInitCompleted { get; set; }
        public Action<SocialType, bool> OnLoginCompleted { get; set; }

        public string AccessToken { get; private set; }
        public bool IsLoggedIn { get; private set; }

        public void SocialInit()
        {
            OnInitCompleted?.Invoke(type);
        }

        public void SocialLogin()
        {
            AccessToken = Guid.NewGuid().ToString("N");
            IsLoggedIn = true;
            OnLoginCompleted?.Invoke(type, true);
        }

        public void SocialLogout()
        {
            AccessToken = null;
            IsLoggedIn = false;
        }

        /// <summary>
        /// Logged in, the answer is {"api":apiName,"token":AccessToken} and the T read from it.
        /// </summary>
        public void RequestAPI<T>(string apiName, Action<bool, string, T> callback) where T : IDataModel
        {
            if (!IsLoggedIn)
            {
                callback(false, "Not logged in", default(T));
                return;
            }
            string text = "{\"api\":\"" + apiName + "\",\"token\":\"" + AccessToken + "\"}";
            callback(true, text, text.JsonToObject<T>());
        }
    }
}
