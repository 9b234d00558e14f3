// Stands in for Unity's Android bridge: one activity stand-in that records calls and answers remote parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        /// <summary>"com.unity3d.player.UnityPlayer"'s "currentActivity" is the activity stand-in; anything else default(T).</summary>
        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && AndroidJavaObject.Activity is T activity)
                return activity;
            return default(T);
        }
    }

    public class AndroidJavaObject
    {
        internal static readonly AndroidJavaObject Activity = new AndroidJavaObject();

        // Host side: every call made on the activity, and the remote parameters answered to "callUmeng".
        public static readonly List<(string method, object[] args)> Calls = new List<(string method, object[] args)>();
        public static readonly Dictionary<string, string> RemoteParams = new Dictionary<string, string>();

        internal AndroidJavaObject() { }

        public void Call(string methodName, params object[] args)
        {
            Calls.Add((methodName, args));
        }

        /// <summary>"callUmeng" answers the remote parameter set for args[0] ("" when none); other methods default(T).</summary>
        public T Call<T>(string methodName, params object[] args)
        {
            Calls.Add((methodName, args));
            if (methodName == "callUmeng" && args.Length > 0)
            {
                string value = RemoteParams.TryGetValue((string)args[0], out var v) ? v : "";
                if (value is T answer) return answer;
            }
            return default(T);
        }

        internal static void HostReset() { Calls.Clear(); RemoteParams.Clear(); }
    }
}
