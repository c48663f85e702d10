/*
 * Names the native library every extern declaration loads and declares the callback delegate
 * shapes passed to it.
 */
using System;

public static partial class Ivory_CSharp
{
    private const string DLL_NAME = "ivorysdk_core";

    public delegate void OnEmitDelegate(string aEvent, string aData);
    public delegate void OnEmitWithContextDelegate(object aContext, string aEvent, string aData);
    public delegate void OnEmitWithIntPtrDelegate(IntPtr aContext, string aEvent, string aData);
    public delegate void OnGDPRConsentDelegate();
}
