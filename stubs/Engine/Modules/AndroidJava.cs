// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass): no Java VM runs here; calls are recorded in AndroidJavaObject.Calls and answer default(T).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One recorded Java call: the class, the method or field and the arguments.</summary>
    public sealed class AndroidJavaCall
    {
        public string ClassName;
        public string Method;
        public object[] Args;
    }

    /// <summary>
    /// Every call and field read is appended to Calls. Answers are default(T), except that an
    /// AndroidJavaObject answer is a new placeholder object (class "ClassName.member"), so chained calls are recorded too.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<AndroidJavaCall> Calls = new List<AndroidJavaCall>();

        private readonly string className;

        protected AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Answer<T>(fieldName, new object[0]);
        }

        public void Dispose()
        {
        }

        private void Record(string member, object[] args)
        {
            lock (Calls)
                Calls.Add(new AndroidJavaCall { ClassName = className, Method = member, Args = args ?? new object[0] });
        }

        private T Answer<T>(string member, object[] args)
        {
            Record(member, args);
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(className + "." + member);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
