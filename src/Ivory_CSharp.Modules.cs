/*
 * Wraps the native ivory library's ads, analytics, debug, event, localization, remote-config and
 * platform entry points in nested static classes, where most public methods forward to a private
 * extern declaration. Ad display calls, events and the debug screen are queued with RunOnUIThread
 * and return at once; calls that report a bool do so through CallNativeBoolFunction, which runs
 * the native call on the UI thread and hands the result to a callback there. The _Unsafe variants,
 * the ad state queries and the analytics, remote-config and platform methods call native code
 * directly on the calling thread and return the answer. Each array argument crosses to native code
 * together with its Length as a separate count. Ads.HasInitialized is the only state kept in these
 * classes.
 */
using System;
using System.Runtime.InteropServices;

public static partial class Ivory_CSharp
{
    /// <summary>
    /// Ad calls split into two kinds. Queued calls return before native code acts. Direct calls
    /// block the caller and return the native answer.
    /// </summary>
    public static class Ads
    {
        /// <summary>
        /// Set here only from a native initialize result, so it stays false in the editor. Every
        /// initialize path reads it before making the native call.
        /// </summary>
        public static bool HasInitialized = false;

        /// <summary>
        /// Queues initialization to the UI thread and reports the outcome to OnInitialized there.
        /// If HasInitialized is already true at the call, nothing is queued and OnInitialized is
        /// never invoked.
        /// </summary>
        public static void Initialize(Action<bool> OnInitialized)
        {
            // This check runs on the calling thread before the queued work, so two quick calls can
            // both queue it; the queued work checks again on the UI thread, so once one native
            // initialize has succeeded the later ones are skipped and their callbacks get true.
            if (!HasInitialized)
            {
                RunOnUIThread(() =>
                {
                    // In the editor the native call is skipped, so the flag stays false and the
                    // callback below receives false.
                    if (!HasInitialized && !UnityEngine.Application.isEditor)
                    {
                        HasInitialized = _Initialize();
                    }

                    // Invoked whether or not the native call ran, with the flag as it stands; a
                    // null callback is allowed.
                    OnInitialized?.Invoke(HasInitialized);
                });
            }
        }

        /// <summary>
        /// Same check as the queued path, but it runs on the calling thread and returns the flag
        /// directly. In the editor it returns false unless something else has set the flag.
        /// </summary>
        public static bool Initialize_Unsafe()
        {
            if (!HasInitialized && !UnityEngine.Application.isEditor)
            {
                HasInitialized = _Initialize();
            }

            return HasInitialized;
        }

        /// <summary>
        /// Queued with no result, so the caller cannot tell when or whether native code disabled
        /// ads.
        /// </summary>
        public static void DisableAds()
        {
            RunOnUIThread(() =>
            {
                _DisableAds();
            });
        }

        /// <summary>
        /// Runs on the calling thread, not queued. The count comes from the array's Length, so a
        /// null array throws here before any native call.
        /// </summary>
        public static void SetActiveAdMediators(string[] aActiveAdMediatorNames)
        {
            _SetActiveAdMediators(aActiveAdMediatorNames, aActiveAdMediatorNames.Length);
        }

        /// <summary>
        /// Direct, synchronous native query with no editor check.
        /// </summary>
        public static bool IsReadyForAds()
        {
            return _IsReadyForAds();
        }

        /// <summary>
        /// Every banner load, show and hide call below is queued to the UI thread and reports no
        /// result.
        /// </summary>
        public static void LoadBanner(string aName)
        {
            RunOnUIThread(() =>
            {
                _LoadBanner(aName);
            });
        }

        /// <summary>
        /// The array and its Length are read only when the queued work runs, so native code sees
        /// any element changes made before then; in the editor the work runs inline at once.
        /// </summary>
        public static void LoadBanners(string[] aGroups)
        {
            RunOnUIThread(() =>
            {
                _LoadBanners(aGroups, aGroups.Length);
            });
        }

        public static void ShowBanner(string aName)
        {
            RunOnUIThread(() =>
            {
                _ShowBanner(aName);
            });
        }

        public static void ShowBanners(string[] aGroups)
        {
            RunOnUIThread(() =>
            {
                _ShowBanners(aGroups, aGroups.Length);
            });
        }

        public static void HideBanner(string aName)
        {
            RunOnUIThread(() =>
            {
                _HideBanner(aName);
            });
        }

        public static void HideBanners(string[] aGroups)
        {
            RunOnUIThread(() =>
            {
                _HideBanners(aGroups, aGroups.Length);
            });
        }

        /// <summary>
        /// Unlike the banner actions, the shown-state queries call native code on the calling
        /// thread and return its answer synchronously.
        /// </summary>
        public static bool IsBannerShown(string aName)
        {
            return _IsBannerShown(aName);
        }

        public static bool AreBannersShown(string[] aGroups)
        {
            return _AreBannersShown(aGroups, aGroups.Length);
        }

        /// <summary>
        /// Interstitial loads are queued and return nothing. Rewarded video loads below do report a
        /// native bool.
        /// </summary>
        public static void LoadInterstitial(string aName)
        {
            RunOnUIThread(() =>
            {
                _LoadInterstitial(aName);
            });
        }

        public static void LoadInterstitials(string[] aGroups)
        {
            RunOnUIThread(() =>
            {
                _LoadInterstitials(aGroups, aGroups.Length);
            });
        }

        /// <summary>
        /// The native call runs on the UI thread, and its bool reaches OnFetched there, so this
        /// method itself returns nothing. Overload resolution picks the string or the string-array
        /// form of CallNativeBoolFunction from the method group's signature.
        /// </summary>
        public static void ShowInterstitial(string aName, Action<bool> OnFetched)
        {
            CallNativeBoolFunction(_ShowInterstitial, aName, OnFetched);
        }

        public static void ShowInterstitials(string[] aGroups, Action<bool> OnFetched)
        {
            // The array form of CallNativeBoolFunction supplies aGroups.Length as the native count
            // when the queued work runs.
            CallNativeBoolFunction(_ShowInterstitials, aGroups, OnFetched);
        }

        public static void IsInterstitialLoaded(string aName, Action<bool> OnFetched)
        {
            CallNativeBoolFunction(_IsInterstitialLoaded, aName, OnFetched);
        }

        /// <summary>
        /// Synchronous counterpart of IsInterstitialLoaded, run on the calling thread. Unlike
        /// Initialize_Unsafe, none of the synchronous query variants check for the editor before
        /// calling native code.
        /// </summary>
        public static bool IsInterstitialLoaded_Unsafe(string aGroup)
        {
            return _IsInterstitialLoaded(aGroup);
        }

        public static void AreInterstitialsLoaded(string[] aGroups, Action<bool> OnFetched)
        {
            CallNativeBoolFunction(_AreInterstitialsLoaded, aGroups, OnFetched);
        }

        public static bool AreInterstitialsLoaded_Unsafe(string[] aGroups)
        {
            return _AreInterstitialsLoaded(aGroups, aGroups.Length);
        }

        /// <summary>
        /// Rewarded video loads return a native bool, unlike banner and interstitial loads; that
        /// bool is delivered through OnFetched on the UI thread.
        /// </summary>
        public static void LoadRewardedVideo(string aName, Action<bool> OnFetched)
        {
            CallNativeBoolFunction(_LoadRewardedVideo, aName, OnFetched);
        }

        /// <summary>
        /// Blocks the caller for the native load call and returns its bool without queuing.
        /// </summary>
        public static bool LoadRewardedVideo_Unsafe(string aName)
        {
            return _LoadRewardedVideo(aName);
        }

        public static void LoadRewardedVideos(string[] aGroups, Action<bool> OnFetched)
        {
            CallNativeBoolFunction(_LoadRewardedVideos, aGroups, OnFetched);
        }

        public static bool LoadRewardedVideos_Unsafe(string[] aGroups)
        {
            return _LoadRewardedVideos(aGroups, aGroups.Length);
        }

        public static void ShowRewardedVideo(string aName, Action<bool> OnFetched)
        {
            CallNativeBoolFunction(_ShowRewardedVideo, aName, OnFetched);
        }

        public static bool ShowRewardedVideo_Unsafe(string aName)
        {
            return _ShowRewardedVideo(aName);
        }

        public static void ShowRewardedVideos(string[] aGroups, Action<bool> OnFetched)
        {
            CallNativeBoolFunction(_ShowRewardedVideos, aGroups, OnFetched);
        }

        /// <summary>
        /// Overload of ShowRewardedVideo_Unsafe that takes groups and calls the groups entry point
        /// with the array length.
        /// </summary>
        public static bool ShowRewardedVideo_Unsafe(string[] aGroups)
        {
            return _ShowRewardedVideos(aGroups, aGroups.Length);
        }

        public static void IsRewardedVideoLoaded(string aName, Action<bool> OnFetched)
        {
            CallNativeBoolFunction(_IsRewardedVideoLoaded, aName, OnFetched);
        }

        public static bool IsRewardedVideoLoaded_Unsafe(string aName)
        {
            return _IsRewardedVideoLoaded(aName);
        }

        public static void AreRewardedVideosLoaded(string[] aGroups, Action<bool> OnFetched)
        {
            CallNativeBoolFunction(_AreRewardedVideosLoaded, aGroups, OnFetched);
        }

        public static bool AreRewardedVideosLoaded_Unsafe(string[] aGroups)
        {
            return _AreRewardedVideosLoaded(aGroups, aGroups.Length);
        }

        /// <summary>
        /// Each entry point below binds to the library named by DLL_NAME with the Cdecl convention.
        /// Each string-array form takes the element count as an explicit int argument after the
        /// array.
        /// </summary>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_Initialize")]
        private static extern bool _Initialize();
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_DisableAds")]
        private static extern void _DisableAds();
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_SetActiveAdMediators")]
        private static extern void _SetActiveAdMediators(string[] activeAdMediatorNames, int activeAdMediatorNamesSize);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_IsReadyForAds")]
        private static extern bool _IsReadyForAds();

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_LoadBanner")]
        private static extern void _LoadBanner(string name);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_LoadBanners")]
        private static extern void _LoadBanners(string[] groups, int groupsSize);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_ShowBanner")]
        private static extern void _ShowBanner(string name);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_ShowBanners")]
        private static extern void _ShowBanners(string[] groups, int groupsSize);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_HideBanner")]
        private static extern void _HideBanner(string name);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_HideBanners")]
        private static extern void _HideBanners(string[] groups, int groupsSize);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_IsBannerShown")]
        private static extern bool _IsBannerShown(string name);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_AreBannersShown")]
        private static extern bool _AreBannersShown(string[] groups, int groupsSize);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_LoadInterstitial")]
        private static extern void _LoadInterstitial(string name);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_LoadInterstitials")]
        private static extern void _LoadInterstitials(string[] groups, int groupsSize);
        /// <summary>
        /// Interstitial show and loaded-state entry points return bool, while the interstitial load
        /// entry points above return void.
        /// </summary>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_ShowInterstitial")]
        private static extern bool _ShowInterstitial(string name);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_ShowInterstitials")]
        private static extern bool _ShowInterstitials(string[] groups, int groupsSize);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_IsInterstitialLoaded")]
        private static extern bool _IsInterstitialLoaded(string name);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_AreInterstitialsLoaded")]
        private static extern bool _AreInterstitialsLoaded(string[] groups, int groupsSize);

        /// <summary>
        /// Every rewarded video entry point returns bool, including the loads.
        /// </summary>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_LoadRewardedVideo")]
        private static extern bool _LoadRewardedVideo(string name);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_LoadRewardedVideos")]
        private static extern bool _LoadRewardedVideos(string[] groups, int groupsSize);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_ShowRewardedVideo")]
        private static extern bool _ShowRewardedVideo(string name);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_ShowRewardedVideos")]
        private static extern bool _ShowRewardedVideos(string[] groups, int groupsSize);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_IsRewardedVideoLoaded")]
        private static extern bool _IsRewardedVideoLoaded(string name);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Ads_AreRewardedVideosLoaded")]
        private extern static bool _AreRewardedVideosLoaded(string[] groups, int groupsSize);
    }

    /// <summary>
    /// Each analytics call forwards straight to native code on the calling thread, with no editor
    /// check and no UI-thread queuing.
    /// </summary>
    public static class Analytics
    {
        public static void Initialize()
        {
            _Initialize();
        }

        public static void SetUserId(string aUserId)
        {
            _SetUserId(aUserId);
        }

        public static void SetUserProperty(string aName, string aValue)
        {
            _SetUserProperty(aName, aValue);
        }

        /// <summary>
        /// aParameters crosses to native code as a single string, passed as given.
        /// </summary>
        public static void LogEvent(string aEvent, string aParameters)
        {
            _LogEvent(aEvent, aParameters);
        }

        public static void StartTrace(string aTraceName)
        {
            _StartTrace(aTraceName);
        }

        public static void StopTrace(string aTraceName)
        {
            _StopTrace(aTraceName);
        }

        /// <summary>
        /// aIncrementBy is passed as a 64-bit long.
        /// </summary>
        public static void IncrementTraceMetric(string aTraceName, string aMetricName, long aIncrementBy)
        {
            _IncrementTraceMetric(aTraceName, aMetricName, aIncrementBy);
        }

        public static void SetTraceAttribute(string aTraceName, string aAttributeName, string aValue)
        {
            _SetTraceAttribute(aTraceName, aAttributeName, aValue);
        } 

        /// <summary>
        /// The native return value arrives as a managed string produced by default string
        /// marshalling.
        /// </summary>
        public static string GetTraceAttribute(string aTraceName, string aAttributeName)
        {
            return _GetTraceAttribute(aTraceName, aAttributeName);
        }

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Analytics_Initialize")]
        private extern static void _Initialize();

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Analytics_SetUserId")]
        private extern static void _SetUserId(string userId);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Analytics_SetUserProperty")]
        private extern static void _SetUserProperty(string name, string value);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Analytics_LogEvent")]
        private extern static void _LogEvent(string @event, string parameters);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Analytics_StartTrace")]
        private extern static void _StartTrace(string traceName);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Analytics_StopTrace")]
        private extern static void _StopTrace(string traceName);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Analytics_IncrementTraceMetric")]
        private extern static void _IncrementTraceMetric(string traceName, string metricName, long incrementBy);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Analytics_SetTraceAttribute")]
        private extern static void _SetTraceAttribute(string traceName, string attributeName, string value);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Analytics_GetTraceAttribute")]
        private extern static string _GetTraceAttribute(string traceName, string attributeName);
    }

    /// <summary>
    /// Only opens the native debug screen, queued to the UI thread.
    /// </summary>
    public static class Debug
    {
        public static void Show()
        {
            RunOnUIThread(() =>
            {
                _Show();
            });
        }

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Debug_Show")]
        private static extern void _Show();
    }

    /// <summary>
    /// Listeners that carry context wrap the managed delegate in an IvoryEvent. Native code
    /// receives a COM IUnknown pointer to that IvoryEvent together with the shared static
    /// IvoryEvents.StaticEmitWithContextCallback as the function to call.
    /// </summary>
    public static class Events
    {
        public static void AddListener(string aEvent, Action<string, string> aDelegate)
        {
            RunOnUIThread(() =>
            {
                IvoryEvents.IvoryEvent eventItem = IvoryEvents.IvoryEvent.CreateEvent(aEvent, aDelegate);
                // GetIUnknownForObject adds a reference to the pointer it returns, and no Release
                // follows here. That reference keeps the IvoryEvent alive while native code holds
                // the pointer as context.
                IntPtr eventItemPointer = Marshal.GetIUnknownForObject(eventItem);
                // Behaviour is set after the pointer is taken, but the pointer refers to this same
                // object, so the setting still applies.
                eventItem.Behaviour = IvoryEvents.IvoryEvent.eBehaviour.always;
                _AddListener(aEvent, eventItemPointer, IvoryEvents.StaticEmitWithContextCallback);
            });
        }

        /// <summary>
        /// Passes the delegate itself to native code, with no IvoryEvent wrapper and no context
        /// pointer.
        /// </summary>
        public static void AddOneTimeListener(string aEvent, OnEmitDelegate aDelegate)
        {
            RunOnUIThread(() =>
            {
                _AddOneTimeListener(aEvent, aDelegate);
            });
        }

        /// <summary>
        /// Like AddListener, but Behaviour keeps whatever value CreateEvent gave it, and the
        /// listener is registered through the one-time entry point. The reference added by
        /// GetIUnknownForObject is likewise kept.
        /// </summary>
        public static void AddOneTimeListenerWithContext(string aEvent, Action<string, string> aDelegate)
        {
            RunOnUIThread(() =>
            {
                IntPtr eventPtr = Marshal.GetIUnknownForObject(IvoryEvents.IvoryEvent.CreateEvent(aEvent, aDelegate));
                _AddOneTimeListenerWithContext(aEvent, eventPtr, IvoryEvents.StaticEmitWithContextCallback);
            });
        }

        /// <summary>
        /// Looks up the IvoryEvent built for this event name and delegate; if none is found, the
        /// call does nothing.
        /// </summary>
        public static void RemoveListener(string aEvent, Action<string, string> aDelegate)
        {
            RunOnUIThread(() =>
            {
                IvoryEvents.IvoryEvent ivoryEvent = IvoryEvents.FindIvoryEvent(aEvent, aDelegate);

                if (ivoryEvent != null)
                {
                    // Taking the pointer adds a reference, and the Release at the end returns it.
                    // That Release comes after both the native removal and the managed lookup
                    // entry are gone.
                    IntPtr ivoryEventPtr = Marshal.GetIUnknownForObject(ivoryEvent);
                    _RemoveListener(aEvent, ivoryEventPtr, IvoryEvents.StaticEmitWithContextCallback);
                    IvoryEvents.RemoveIvoryEvent(ivoryEvent);
                    Marshal.Release(ivoryEventPtr);
                }
            });
        }

        /// <summary>
        /// The four Emit overloads map to four native entry points. C# overload resolution picks
        /// one by whether data and a reply delegate are given, and every Emit is queued to the UI
        /// thread.
        /// </summary>
        public static void Emit(string aEvent)
        {
            RunOnUIThread(() =>
            {
                _Emit(aEvent);
            });
        }

        public static void Emit(string aEvent, string aData)
        {
            RunOnUIThread(() =>
            {
                _Emit(aEvent, aData);
            });
        }

        /// <summary>
        /// The reply delegate is marshalled to a native function pointer when the queued work runs.
        /// </summary>
        public static void Emit(string aEvent, OnEmitDelegate aDelegate)
        {
            RunOnUIThread(()=>
            {
                _Emit(aEvent, aDelegate);
            });
        }

        public static void Emit(string aEvent, string aData, OnEmitDelegate aDelegate)
        {
            RunOnUIThread(()=>
            {
                _Emit(aEvent, aData, aDelegate);
            });
        }

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Events_AddListener")]
        private extern static void _AddListener(string aEvent, IntPtr aContext, OnEmitWithIntPtrDelegate aDelegate);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Events_AddOneTimeListener")]
        private extern static void _AddOneTimeListener(string aEvent, OnEmitDelegate aDelegate);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Events_AddOneTimeListenerWithContext")]
        private extern static void _AddOneTimeListenerWithContext(string aEvent, IntPtr aContext, OnEmitWithIntPtrDelegate aDelegate);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Events_RemoveListener")]
        private extern static void _RemoveListener(string aEvent, IntPtr aContext, OnEmitWithIntPtrDelegate aDelegate);

        /// <summary>
        /// These _Emit overloads share one managed name but bind to distinct EntryPoint names.
        /// </summary>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Events_Emit")]
        private extern static void _Emit(string aEvent);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Events_EmitWithData")]
        private extern static void _Emit(string aEvent, string aData);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Events_EmitWithCallback")]
        private extern static void _Emit(string aEvent, OnEmitDelegate aDelegate);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Events_EmitWithDataAndCallback")]
        private extern static void _Emit(string aEvent, string aData, OnEmitDelegate aDelegate);
    }

    public static class Localizations
    {
        public static string GetLocalizedText(string aKey)
        {
            // In the editor a placeholder is built without calling native code; for example, key
            // title gives Not Implemented In Editor:title.
            if (UnityEngine.Application.isEditor)
            {
                return "Not Implemented In Editor:" + aKey;
            }

            return _GetLocalizedText(aKey);
        }

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Localizations_GetLocalizedText")]
        private static extern string _GetLocalizedText(string aKey);
    }

    /// <summary>
    /// Both calls go straight to native code on the calling thread, with no editor check.
    /// </summary>
    public static class RemoteConfigs
    {
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_RemoteConfigs_Initialize")]
        private static extern void _Initialize();

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_RemoteConfigs_GetConfigValue")]
        private static extern string _GetConfigValue(string key);

        public static void Initialize()
        {
            _Initialize();
        }

        public static string GetConfigValue(string aKey)
        {
            return _GetConfigValue(aKey);
        }
    }

    /// <summary>
    /// Platform methods call native code on the calling thread, with no editor check and no
    /// queuing.
    /// </summary>
    public static class Platform
    {
        /// <summary>
        /// Values 0 to 4 follow declaration order, and GetSubjectToGDPRStatus casts the native byte
        /// straight onto them.
        /// </summary>
        public enum SubjectToGDPRStatus
        {
            Uninitialized,
            Initializing,
            InitializationError,
            NotSubjectToGDPR,
            SubjectToGDPR
        }

        /// <summary>
        /// Messages go to native code, not to UnityEngine.Debug.
        /// </summary>
        public static void Log(string aMessage)
        {
            _log(aMessage);
        }

        public static void LogWarning(string aMessage)
        {
            _logWarning(aMessage);
        }

        public static void LogError(string aMessage)
        {
            _logError(aMessage);
        }

        public static bool InitializeSubjectToGDPRStatus()
        {
            return _InitializeSubjectToGDPRStatus();
        }

        public static SubjectToGDPRStatus GetSubjectToGDPRStatus()
        {
            // The cast is unchecked. A native 3 becomes NotSubjectToGDPR, and a byte above 4
            // yields an enum value with no name instead of an error.
            return (SubjectToGDPRStatus) _GetSubjectToGDPRStatus();
        }

        public static bool HasGDPRConsent()
        {
            return _HasGDPRConsent();
        }

        public static void ShowGDPRConsentDialog()
        {
            _ShowGDPRConsentDialog();
        }

        /// <summary>
        /// aDelegate is marshalled to a native function pointer. It takes no arguments, so no
        /// consent result is passed through it.
        /// </summary>
        public static void StartGDPRConsentProcess(OnGDPRConsentDelegate aDelegate)
        {
            _StartGDPRConsentProcess(aDelegate);
        }

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Platform_Log")]
        private static extern void _log(string value);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Platform_LogWarning")]
        private static extern void _logWarning(string value);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Platform_LogError")]
        private static extern void _logError(string value);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Platform_InitializeSubjectToGDPRStatus")]
        private static extern bool _InitializeSubjectToGDPRStatus();
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Platform_GetSubjectToGDPRStatus")]
        private static extern byte _GetSubjectToGDPRStatus();
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Platform_HasGDPRConsent")]
        private static extern bool _HasGDPRConsent();
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Platform_ShowGDPRConsentDialog")]
        private static extern void _ShowGDPRConsentDialog();
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Ivory_Platform_StartGDPRConsentProcess")]
        private static extern void _StartGDPRConsentProcess(OnGDPRConsentDelegate completion);
    }
}
