// Stand-in for the Unity engine, which hosts these scripts and is not to be had here: only the
// members that Ivory_CSharp calls, enough to let its code run under Mono.
using System;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }
    }

    public static class Application
    {
        /// <summary>
        /// False, as on a device, so the native path is taken; a test or the example may set it to
        /// take the editor path.
        /// </summary>
        public static bool isEditor { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public delegate void AndroidJavaRunnable();

    /// <summary>
    /// The activity. This stand-in has no separate UI thread: runOnUiThread runs the runnable at once.
    /// </summary>
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            if (methodName != "runOnUiThread")
            {
                throw new NotSupportedException("AndroidJavaObject stand-in has no method " + methodName);
            }

            ((AndroidJavaRunnable)args[0])();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string m_className;

        public AndroidJavaClass(string className)
        {
            m_className = className;
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new()
        {
            if (m_className != "com.unity3d.player.UnityPlayer" || fieldName != "currentActivity")
            {
                throw new NotSupportedException("AndroidJavaClass stand-in has no field " + m_className + "." + fieldName);
            }

            return new T();
        }
    }
}
