// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaClass/AndroidJavaObject) and the device
// behind it. UnityPlayer.currentActivity is an activity with a package name, no signing
// certificates and no requested permissions. The ad SDK object logs every call it gets; its replies
// reach the game only as the host types them.
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public const string PackageName = "com.example.idlefactory";
        protected readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (className + "." + methodName)
            {
                case "activity.getPackageName": return (T)(object)PackageName;
                case "activity.getPackageManager": return (T)(object)new AndroidJavaObject("packageManager");
                case "packageManager.getPackageInfo": return (T)(object)new AndroidJavaObject("packageInfo");
            }
            if (className == "sdk")
            {
                string call = methodName + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")";
                Player.SdkCalls.Add(call);
                Debug.Log("SDK call " + call);
            }
            return default(T);
        }

        /// <summary>The stand-in package requests no permissions and has no signatures.</summary>
        public T Get<T>(string fieldName) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("activity");
            if (fieldName == "GET_PERMISSIONS") return (T)(object)4096;
            if (fieldName == "GET_SIGNATURES") return (T)(object)64;
            return default(T);
        }

        /// <summary>The SDK class's factory hands back the SDK object.</summary>
        public T CallStatic<T>(string methodName, params object[] args) { return (T)(object)new AndroidJavaObject("sdk"); }
    }
}
