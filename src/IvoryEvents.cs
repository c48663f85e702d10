using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ivory.Patterns;

/// <summary>
/// Keeps the events that Ivory_CSharp.Events registers with native code. Its one instance lives in
/// IUSingleton, created by Ivory_CSharp's static constructor.
/// </summary>
public class IvoryEvents
{
    public class IvoryEvent
    {
        public enum eBehaviour
        {
            once,
            always
        }

        public string Event;
        public Action<string, string> Delegate;
        public eBehaviour Behaviour = eBehaviour.once;

        /// <summary>
        /// Creates the event and keeps it, so FindIvoryEvent can find it again.
        /// </summary>
        public static IvoryEvent CreateEvent(string aEvent, Action<string, string> aDelegate)
        {
            IvoryEvent ivoryEvent = new IvoryEvent { Event = aEvent, Delegate = aDelegate };
            IUSingleton<IvoryEvents>.Instance.m_events.Add(ivoryEvent);
            return ivoryEvent;
        }
    }

    private readonly List<IvoryEvent> m_events = new List<IvoryEvent>();

    /// <summary>
    /// Native code keeps this function pointer and calls it long after the call that passed it, so
    /// it is one delegate kept alive here rather than a new one per call.
    /// </summary>
    public static readonly Ivory_CSharp.OnEmitWithIntPtrDelegate StaticEmitWithContextCallback = EmitWithContext;

    /// <summary>
    /// The context is the IUnknown pointer that Marshal.GetIUnknownForObject gave for an IvoryEvent.
    /// A one-time event is dropped, and its pointer's reference released, after it fires.
    /// </summary>
    private static void EmitWithContext(IntPtr aContext, string aEvent, string aData)
    {
        IvoryEvent ivoryEvent = (IvoryEvent)Marshal.GetObjectForIUnknown(aContext);
        ivoryEvent.Delegate?.Invoke(aEvent, aData);

        if (ivoryEvent.Behaviour == IvoryEvent.eBehaviour.once)
        {
            RemoveIvoryEvent(ivoryEvent);
            Marshal.Release(aContext);
        }
    }

    public static IvoryEvent FindIvoryEvent(string aEvent, Action<string, string> aDelegate)
    {
        return IUSingleton<IvoryEvents>.Instance.m_events.Find(e => e.Event == aEvent && e.Delegate == aDelegate);
    }

    public static void RemoveIvoryEvent(IvoryEvent aIvoryEvent)
    {
        IUSingleton<IvoryEvents>.Instance.m_events.Remove(aIvoryEvent);
    }
}
