/*
 * Parses the JSON text into an IvoryConfig held in LastLoadedConfig, then passes the same text to
 * the native library; in the Unity editor the parse still happens, but true is returned without
 * any native call.
 */
using System.Runtime.InteropServices;
using Ivory.Patterns;

public static partial class Ivory_CSharp
{
    private static IvoryConfig s_lastLoadedConfig = null;

    public static IvoryConfig LastLoadedConfig { get => s_lastLoadedConfig; }

    public static bool LoadConfig(string aConfig)
    {
        s_lastLoadedConfig = UnityEngine.JsonUtility.FromJson<IvoryConfig>(aConfig);

        if (UnityEngine.Application.isEditor)
        {
            return true;
        }

        return _LoadConfig(aConfig);
    }
    [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_LoadConfig")]
    private static extern bool _LoadConfig(string aConfig);
}
