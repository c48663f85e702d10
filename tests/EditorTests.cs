/*
 * Exercises Ivory_CSharp with isEditor true, set before each fact, plus helpers tested on both
 * paths: each LoadConfig keeps a new object, editor text names its key, CallNativeBoolFunction
 * hands on results, and StringArrayToPtr fills caller buffers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Xunit;

public class EditorTests
{
    public EditorTests()
    {
        UnityEngine.Application.isEditor = true;
    }

    [Fact]
    public void LoadConfigKeepsANewlyParsedCopyEachTime()
    {
        Assert.True(Ivory_CSharp.LoadConfig("{}"));
        IvoryConfig first = Ivory_CSharp.LastLoadedConfig;
        Assert.True(Ivory_CSharp.LoadConfig("{}"));

        Assert.NotNull(first);
        Assert.NotSame(first, Ivory_CSharp.LastLoadedConfig);
    }

    [Fact]
    public void GetLocalizedTextNamesTheKeyInTheEditor()
    {
        Assert.Equal("Not Implemented In Editor:title", Ivory_CSharp.Localizations.GetLocalizedText("title"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void CallNativeBoolFunctionHandsEachResultToTheCallback(bool aIsEditor)
    {
        UnityEngine.Application.isEditor = aIsEditor;
        List<bool> results = new List<bool>();

        // Covers the overloads taking no argument, one name, and an array with its count; the
        // expected list shows each result delivered in call order, with arguments intact.
        Ivory_CSharp.CallNativeBoolFunction(() => false, results.Add);
        Ivory_CSharp.CallNativeBoolFunction(aName => aName == "a", "a", results.Add);
        Ivory_CSharp.CallNativeBoolFunction((aNames, aCount) => aNames[1] == "b" && aCount == 2, new[] { "a", "b" }, results.Add);

        Assert.Equal(new[] { false, true, true }, results);
    }

    [Fact]
    public void StringArrayToPtrWritesZeroTerminatedAsciiIntoEachBuffer()
    {
        IntPtr table = Marshal.AllocHGlobal(2 * IntPtr.Size);
        IntPtr[] buffers = { Marshal.AllocHGlobal(3), Marshal.AllocHGlobal(2) };
        Marshal.WriteIntPtr(table, 0, buffers[0]);
        Marshal.WriteIntPtr(table, IntPtr.Size, buffers[1]);

        // Each string is written as ASCII with a closing zero byte into the buffer its table slot
        // points to; é becomes '?'. The caller sizes each buffer to hold the string plus its
        // terminator.
        Ivory_CSharp.StringArrayToPtr(table, new[] { "ab", "é" });

        byte[] first = new byte[3], second = new byte[2];
        Marshal.Copy(buffers[0], first, 0, 3);
        Marshal.Copy(buffers[1], second, 0, 2);
        Assert.Equal(new byte[] { (byte)'a', (byte)'b', 0 }, first);
        Assert.Equal(new byte[] { (byte)'?', 0 }, second);
        Marshal.FreeHGlobal(buffers[0]);
        Marshal.FreeHGlobal(buffers[1]);
        Marshal.FreeHGlobal(table);
    }
}
