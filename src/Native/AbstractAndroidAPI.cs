/*
 * Base for wrappers around a Java singleton: each call looks up the Unity player's current
 * activity, passes it to the subclass's Java class getInstance, invokes the named method on the
 * result and releases the Java references afterwards. Subclasses supply only the Java class name.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quarelio.Unity.Native
{
    public abstract class AbstractAndroidAPI
    {
        private const string ClassUnityPlayer = "com.unity3d.player.UnityPlayer";

        protected abstract string ClassAndroidAPI
        {
            get;
        }

        private const string ClassInstanceMethod = "getInstance";
        
        private const string CurrentActivity = "currentActivity";

        protected T Call<T>(string method, params object[] param)
        {
            // A fresh Java instance reference is fetched for each call and disposed once the
            // method returns, so no reference is held between calls.
            using (AndroidJavaObject instance = GetInstance())
                return instance.Call<T>(method, param);
        }

        protected void Call(string method, params object[] param)
        {
            using (AndroidJavaObject instance = GetInstance())
                instance.Call(method, param);
        }

        /// <summary>
        /// ClassAndroidAPI's static getInstance, handed the current activity of the Unity player.
        /// </summary>
        private AndroidJavaObject GetInstance()
        {
            // The player class, activity and API class references are disposed when the static
            // call returns; only the returned instance outlives this method, and the callers
            // dispose it.
            using (AndroidJavaClass player = new AndroidJavaClass(ClassUnityPlayer))
            using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>(CurrentActivity))
            using (AndroidJavaClass api = new AndroidJavaClass(ClassAndroidAPI))
                return api.CallStatic<AndroidJavaObject>(ClassInstanceMethod, activity);
        }
    }
}
