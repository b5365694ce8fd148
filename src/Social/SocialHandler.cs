/*
 * Keeps one social network per SocialType and forwards calls to it by type. Register hooks the
 * network's init and login callbacks, starts its init and stores it, and those callbacks are
 * re-raised as this class's events. Every other public method looks the network up first, so
 * unregistered types throw.
 */
using System;
using System.Collections.Generic;

namespace Quarelio.Unity.Social
{
    public class SocialHandler
    {
        public event Action<SocialType> OnInitComplete;
        public event Action<SocialType, bool> OnLoginComplete;

        readonly Dictionary<SocialType, ISocialNetwork> _dictSocial = new Dictionary<SocialType, ISocialNetwork>();

        public void Register(SocialType type, ISocialNetwork social)
        {
            // Registering a type twice is ignored: the new network is neither hooked nor
            // initialised.
            if (!_dictSocial.ContainsKey(type))
            {
                // Combining with + keeps handlers already attached to the network.
                social.OnInitCompleted = social.OnInitCompleted + onSocialInit;
                social.OnLoginCompleted = social.OnLoginCompleted + onSocialLogin;
                // Init starts before Add, so a callback raised synchronously still reaches the
                // events, but GetSocialNetwork cannot yet find this type.
                social.SocialInit();
                _dictSocial.Add(type, social);
            }
        }

        void onSocialInit(SocialType type)
        {
            OnInitComplete?.Invoke(type);
        }

        void onSocialLogin(SocialType type, bool result)
        {
            OnLoginComplete?.Invoke(type, result);
        }

        public ISocialNetwork GetSocialNetwork(SocialType type)
        {
            if (_dictSocial.ContainsKey(type))
                return _dictSocial[type];

            else
                throw new NotImplementedException("Please Implement SocialNetwork and Register to ModuleHanler.Social");
        }

        public string GetAccessToken(SocialType type)
        {
            return GetSocialNetwork(type).AccessToken;
        }

        public bool IsLoggedIn(SocialType type)
        {
            return GetSocialNetwork(type).IsLoggedIn;
        }

        public void SocialLogout(SocialType type)
        {
            GetSocialNetwork(type).SocialLogout();
        }

        public void SocialLogin(SocialType type)
        {
            GetSocialNetwork(type).SocialLogin();
        }

        public void RequestAPI<T>(SocialType type, string apiName, Action<bool, string, T> callback) where T : IDataModel
        {
            GetSocialNetwork(type).RequestAPI(apiName, callback);
        }

    }
}
