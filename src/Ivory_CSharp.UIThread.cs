/*
 * Keeps the Android activity used to run work on the UI thread, plus the helpers built on it. The
 * static constructor creates the IvoryEvents singleton and fetches UnityPlayer.currentActivity
 * once. RunOnUIThread posts actions to that activity, or runs them inline in the editor. The
 * CallNativeBoolFunction overloads run a native bool call through RunOnUIThread and pass the
 * result to an optional callback.
 */
using System;
using System.Runtime.InteropServices;

public static partial class Ivory_CSharp
{
    private static UnityEngine.AndroidJavaClass s_unityPlayer;
    private static UnityEngine.AndroidJavaObject s_activity;

    static Ivory_CSharp()
    {
        Ivory.Patterns.IUSingleton<IvoryEvents>.CreateInstance();
        s_unityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
        s_activity = s_unityPlayer.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
    }

    /// <summary>
    /// On device this returns before the action runs. A failure to post is only logged, so the
    /// action and any callback inside it never run.
    /// </summary>
    public static void RunOnUIThread(Action aAction)
    {
        if (UnityEngine.Application.isEditor)
        {
            aAction();
            return;
        }
        
        try
        {
            s_activity.Call("runOnUiThread", new UnityEngine.AndroidJavaRunnable(() =>
            {
                aAction();
            }));
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.Log("runOnUiThread exception:" + ex.Message);
        }
    }

    public static void CallNativeBoolFunction(Func<bool> aNativeFunction, Action<bool> aOnResult)
    {
        RunOnUIThread(() =>
        {
            bool result = aNativeFunction();
            aOnResult?.Invoke(result);
        });
    }

    public static void CallNativeBoolFunction(Func<string, bool> aNativeFunction, string aParameter, Action<bool> aOnResult)
    {
        RunOnUIThread(() =>
        {
            bool result = aNativeFunction(aParameter);
            aOnResult?.Invoke(result);
        });
    }
    
    public static void CallNativeBoolFunction(Func<string[], int, bool> aNativeFunction, string[] aParameter, Action<bool> aOnResult)
    {
        RunOnUIThread(() =>
        {
            bool result = aNativeFunction(aParameter, aParameter.Length);
            aOnResult?.Invoke(result);
        });
    }

    /// <summary>
    /// Writes each string as ASCII plus a terminating NUL into caller-owned buffers. Slot i's
    /// buffer address is read from ptr at offset i times IntPtr.Size; for example, "ab" writes 3
    /// bytes.
    /// </summary>
    public static void StringArrayToPtr(IntPtr ptr, string[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            byte[] strbyte = System.Text.Encoding.ASCII.GetBytes(array[i] + "\0");
            Marshal.Copy(strbyte, 0, Marshal.ReadIntPtr(ptr, i * IntPtr.Size), strbyte.Length);
        }
    }
}
