// Stand-in for UnityEngine.WWW (the share templates' picture server gives blank placeholders, nothing else answers) and the Android Java bridge (a plain device stand-in).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Done at once. The share templates' picture server (its art is not here) answers with a blank
    /// 200x120 placeholder picture; any other address fails, as a device without network would.
    /// </summary>
    public class WWW : IDisposable
    {
        private const string PICTURE_SERVER = "https://i.imgur.com/";

        public WWW(string url) { this.url = url; }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public string error { get { return url.StartsWith(PICTURE_SERVER) ? null : "Cannot resolve destination host"; } }
        public string text { get { return ""; } }
        public byte[] bytes { get { return new byte[0]; } }
        public Texture2D texture { get { return new Texture2D(1, 1); } }

        public void LoadImageIntoTexture(Texture2D texture) { if (error == null) texture.Resize(200, 120); }
        public void Dispose() { }
    }

    /// <summary>
    /// The device's Java side, as far as the game asks it: objects lead to objects, and the secure
    /// settings answer "android_id" with this device's id (SystemInfo.deviceUniqueIdentifier).
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        protected string className { get; private set; }

        public T Call<T>(string methodName, params object[] args) { return answer<T>(methodName, args); }
        public void Call(string methodName, params object[] args) { }
        public T Get<T>(string fieldName) { return answer<T>(fieldName, null); }
        public T GetStatic<T>(string fieldName) { return answer<T>(fieldName, null); }
        public T CallStatic<T>(string methodName, params object[] args) { return answer<T>(methodName, args); }
        public void Dispose() { }

        private T answer<T>(string member, object[] args)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + member);
            if (typeof(T) == typeof(string) && member == "getString" && args != null && Array.IndexOf(args, "android_id") >= 0)
            {
                return (T)(object)SystemInfo.deviceUniqueIdentifier;
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
