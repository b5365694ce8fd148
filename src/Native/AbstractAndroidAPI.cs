using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quarelio.Unity.Native
{
    public abstract class AbstractAndroidAPI
    {
        private const string ClassUnityPlayer = "com.unity3d.player.UnityPlayer";

        /// <summary>
        /// Subclasses supply the fully qualified Java class name, package plus class.
        /// </summary>
        protected abstract string ClassAndroidAPI
        {
            get;
        }

        private const string ClassInstanceMethod = "getInstance";
        
        private const string CurrentActivity = "currentActivity";

        protected T Call<T>(string method, params object[] param)
        {
            return default(T);
        }

        protected void Call(string method, params object[] param)
        {
        }
    }
}
