/*
 * Exercises Ivory_CSharp with isEditor false, one fact per area: config loading, ads
 * initialization and readiness, banners, interstitials, rewarded videos, analytics traces, events,
 * localizations with remote configs, GDPR consent and logging. StartAds brings ads to a known
 * state for the ads facts, and the Config constant supplies the texts, remote values and GDPR flag
 * that several facts read back. Results given to callbacks are caught in nullable locals and
 * asserted right after the call, so these tests expect each callback to run before its call
 * returns.
 */
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The device path, through the stand-in for the native library. Its state lives for the whole
/// test run, so each test loads the config it needs and uses names of its own.
/// </summary>
public class DeviceTests
{
    /// <summary>
    /// Holds a text whose value has escaped quotes, a remote value level of "7", and
    /// subject_to_gdpr as the string "true" rather than a JSON boolean.
    /// </summary>
    private const string Config = "{\"texts\": {\"title\": \"Say \\\"hi\\\"\"}, \"level\": \"7\", \"subject_to_gdpr\": \"true\"}";

    public DeviceTests()
    {
        // xUnit builds a new instance for each fact, so this runs before every test; it matters
        // because EditorTests sets the same static to true.
        UnityEngine.Application.isEditor = false;
    }

    private static void StartAds()
    {
        Ivory_CSharp.LoadConfig(Config);
        // Cleared so Initialize_Unsafe is called from an uninitialized state whatever an earlier
        // fact did; the mediator is set after it, leaving ads ready.
        Ivory_CSharp.Ads.HasInitialized = false;
        Ivory_CSharp.Ads.Initialize_Unsafe();
        Ivory_CSharp.Ads.SetActiveAdMediators(new[] { "mediator" });
    }

    [Fact]
    public void LoadConfigTakesOnlyAJsonObject()
    {
        // Only a JSON object counts: the literal null parses yet gives false and leaves
        // LastLoadedConfig null, while text that is not JSON throws a Json.NET exception instead
        // of returning false.
        Assert.True(Ivory_CSharp.LoadConfig(Config));
        Assert.False(Ivory_CSharp.LoadConfig("null"));
        Assert.Null(Ivory_CSharp.LastLoadedConfig);
        Assert.ThrowsAny<Newtonsoft.Json.JsonException>(() => Ivory_CSharp.LoadConfig("not json"));
    }

    [Fact]
    public void AdsInitializeNeedsAConfigAndReadinessAMediator()
    {
        // With no config loaded initialization must fail; HasInitialized is cleared first since an
        // earlier fact may have set it.
        Ivory_CSharp.LoadConfig("null");
        Ivory_CSharp.Ads.HasInitialized = false;
        Assert.False(Ivory_CSharp.Ads.Initialize_Unsafe());

        Ivory_CSharp.LoadConfig(Config);
        bool? initialized = null;
        // The local stays null if the callback never runs, and Assert.True rejects null, so this
        // also checks that the callback was called.
        Ivory_CSharp.Ads.Initialize(aResult => initialized = aResult);
        Assert.True(initialized);
        Assert.True(Ivory_CSharp.Ads.HasInitialized);

        // An empty mediator list is enough to make readiness false, and DisableAds makes it false
        // even with a mediator set.
        Ivory_CSharp.Ads.SetActiveAdMediators(new string[0]);
        Assert.False(Ivory_CSharp.Ads.IsReadyForAds());
        Ivory_CSharp.Ads.SetActiveAdMediators(new[] { "mediator" });
        Assert.True(Ivory_CSharp.Ads.IsReadyForAds());
        Ivory_CSharp.Ads.DisableAds();
        Assert.False(Ivory_CSharp.Ads.IsReadyForAds());
    }

    [Fact]
    public void BannersShowOnceLoadedAndHide()
    {
        StartAds();
        string[] group = { "banner-a", "banner-b" };

        // Showing before loading has no effect; the same ShowBanner succeeds only after
        // LoadBanner.
        Ivory_CSharp.Ads.ShowBanner("banner-top");
        Assert.False(Ivory_CSharp.Ads.IsBannerShown("banner-top"));
        Ivory_CSharp.Ads.LoadBanner("banner-top");
        Ivory_CSharp.Ads.ShowBanner("banner-top");
        Assert.True(Ivory_CSharp.Ads.IsBannerShown("banner-top"));
        Ivory_CSharp.Ads.HideBanner("banner-top");
        Assert.False(Ivory_CSharp.Ads.IsBannerShown("banner-top"));

        Ivory_CSharp.Ads.LoadBanners(group);
        Ivory_CSharp.Ads.ShowBanners(group);
        Assert.True(Ivory_CSharp.Ads.AreBannersShown(group));
        // Hiding one member makes AreBannersShown false for the group, so it needs every listed
        // banner shown.
        Ivory_CSharp.Ads.HideBanners(new[] { "banner-b" });
        Assert.False(Ivory_CSharp.Ads.AreBannersShown(group));
    }

    [Fact]
    public void InterstitialsShowOnlyWhatIsLoaded()
    {
        StartAds();
        string[] group = { "interstitial-b", "interstitial-c" };
        bool? result = null;

        // A successful show consumes the interstitial: afterwards the same name no longer counts
        // as loaded.
        Ivory_CSharp.Ads.LoadInterstitial("interstitial-a");
        Ivory_CSharp.Ads.IsInterstitialLoaded("interstitial-a", aResult => result = aResult);
        Assert.True(result);
        Ivory_CSharp.Ads.ShowInterstitial("interstitial-a", aResult => result = aResult);
        Assert.True(result);
        Assert.False(Ivory_CSharp.Ads.IsInterstitialLoaded_Unsafe("interstitial-a"));

        // Only interstitial-c is loaded, so the group check is false, yet ShowInterstitials still
        // succeeds and c is no longer loaded; the second ShowInterstitials finds nothing left and
        // reports false.
        Ivory_CSharp.Ads.LoadInterstitials(new[] { "interstitial-c" });
        Ivory_CSharp.Ads.AreInterstitialsLoaded(group, aResult => result = aResult);
        Assert.False(result);
        Ivory_CSharp.Ads.ShowInterstitials(group, aResult => result = aResult);
        Assert.True(result);
        Assert.False(Ivory_CSharp.Ads.AreInterstitialsLoaded_Unsafe(new[] { "interstitial-c" }));
        Ivory_CSharp.Ads.ShowInterstitials(group, aResult => result = aResult);
        Assert.False(result);
    }

    [Fact]
    public void RewardedVideosShowOnlyWhatIsLoaded()
    {
        StartAds();
        string[] group = { "rewarded-b", "rewarded-c" };
        bool? result = null;

        // A show consumes the video, so a second ShowRewardedVideo_Unsafe of rewarded-a returns
        // false and its loaded check then reports false.
        Ivory_CSharp.Ads.LoadRewardedVideo("rewarded-a", aResult => result = aResult);
        Assert.True(result);
        Assert.True(Ivory_CSharp.Ads.IsRewardedVideoLoaded_Unsafe("rewarded-a"));
        Ivory_CSharp.Ads.ShowRewardedVideo("rewarded-a", aResult => result = aResult);
        Assert.True(result);
        Assert.False(Ivory_CSharp.Ads.ShowRewardedVideo_Unsafe("rewarded-a"));
        Ivory_CSharp.Ads.IsRewardedVideoLoaded("rewarded-a", aResult => result = aResult);
        Assert.False(result);

        // With only rewarded-c loaded the group check is false; after LoadRewardedVideos the whole
        // group is loaded, and ShowRewardedVideos still reports true after
        // ShowRewardedVideo_Unsafe has shown from the same group.
        Assert.True(Ivory_CSharp.Ads.LoadRewardedVideos_Unsafe(new[] { "rewarded-c" }));
        Ivory_CSharp.Ads.AreRewardedVideosLoaded(group, aResult => result = aResult);
        Assert.False(result);
        Ivory_CSharp.Ads.LoadRewardedVideos(group, aResult => result = aResult);
        Assert.True(Ivory_CSharp.Ads.AreRewardedVideosLoaded_Unsafe(group));
        Assert.True(Ivory_CSharp.Ads.ShowRewardedVideo_Unsafe(group));
        Ivory_CSharp.Ads.ShowRewardedVideos(group, aResult => result = aResult);
        Assert.True(result);
    }

    [Fact]
    public void AnalyticsKeepsTraceAttributes()
    {
        // Only the trace attribute is read back; the other calls need only complete without
        // throwing. An attribute never set reads as null, not an empty string.
        Ivory_CSharp.Analytics.Initialize();
        Ivory_CSharp.Analytics.SetUserId("user-1");
        Ivory_CSharp.Analytics.SetUserProperty("plan", "free");
        Ivory_CSharp.Analytics.LogEvent("level_start", "{\"level\": 1}");
        Ivory_CSharp.Analytics.StartTrace("trace-a");
        Ivory_CSharp.Analytics.IncrementTraceMetric("trace-a", "frames", 3);
        Ivory_CSharp.Analytics.SetTraceAttribute("trace-a", "level", "7");
        Ivory_CSharp.Analytics.StopTrace("trace-a");

        Assert.Equal("7", Ivory_CSharp.Analytics.GetTraceAttribute("trace-a", "level"));
        Assert.Null(Ivory_CSharp.Analytics.GetTraceAttribute("trace-a", "unknown"));
    }

    [Fact]
    public void EventsReachTheirListeners()
    {
        List<string> heard = new List<string>();
        Action<string, string> listener = (aEvent, aData) => heard.Add("listener " + aEvent + " " + aData);
        Action<string, string> oneTimeWithContext = (aEvent, aData) => heard.Add("once " + aEvent + " " + aData);
        Ivory_CSharp.OnEmitDelegate oneTime = (aEvent, aData) => heard.Add("plain " + aEvent + " " + aData);
        Ivory_CSharp.OnEmitDelegate done = (aEvent, aData) => heard.Add("done " + aEvent + " " + aData);

        // Expected trace: listener hears event-a with first, then after RemoveListener the second
        // emit of event-a adds nothing. Both one-time listeners hear event-b with second, in the
        // order added, before its done callback; on the last emit only done runs, with empty data,
        // as the one-time listeners are gone.
        Ivory_CSharp.Events.AddListener("event-a", listener);
        Ivory_CSharp.Events.Emit("event-a", "first");
        Ivory_CSharp.Events.RemoveListener("event-a", listener);
        Ivory_CSharp.Events.Emit("event-a");
        Ivory_CSharp.Events.AddOneTimeListenerWithContext("event-b", oneTimeWithContext);
        Ivory_CSharp.Events.AddOneTimeListener("event-b", oneTime);
        Ivory_CSharp.Events.Emit("event-b", "second", done);
        Ivory_CSharp.Events.Emit("event-b", done);

        Assert.Equal(new[] { "listener event-a first", "once event-b second", "plain event-b second", "done event-b second", "done event-b " }, heard);
        // The one-time listener with context has fired, so it is no longer registered and cannot
        // be found.
        Assert.Null(IvoryEvents.FindIvoryEvent("event-b", oneTimeWithContext));
    }

    [Fact]
    public void LocalizationsAndRemoteConfigsComeFromTheLoadedConfig()
    {
        // Localized text is read from the loaded config at once, while remote values read as empty
        // until RemoteConfigs.Initialize; a missing text key also gives an empty string.
        Ivory_CSharp.LoadConfig(Config);

        Assert.Equal("Say \"hi\"", Ivory_CSharp.Localizations.GetLocalizedText("title"));
        Assert.Equal("", Ivory_CSharp.Localizations.GetLocalizedText("missing"));
        Assert.Equal("", Ivory_CSharp.RemoteConfigs.GetConfigValue("level"));
        Ivory_CSharp.RemoteConfigs.Initialize();
        Assert.Equal("7", Ivory_CSharp.RemoteConfigs.GetConfigValue("level"));
    }

    [Fact]
    public void GDPRConsentFollowsTheConfig()
    {
        // Status follows subject_to_gdpr: no config gives false and InitializationError, "false"
        // gives NotSubjectToGDPR, "true" gives SubjectToGDPR.
        Ivory_CSharp.LoadConfig("null");
        Assert.False(Ivory_CSharp.Platform.InitializeSubjectToGDPRStatus());
        Assert.Equal(Ivory_CSharp.Platform.SubjectToGDPRStatus.InitializationError, Ivory_CSharp.Platform.GetSubjectToGDPRStatus());
        Ivory_CSharp.LoadConfig("{\"subject_to_gdpr\": \"false\"}");
        Assert.True(Ivory_CSharp.Platform.InitializeSubjectToGDPRStatus());
        Assert.Equal(Ivory_CSharp.Platform.SubjectToGDPRStatus.NotSubjectToGDPR, Ivory_CSharp.Platform.GetSubjectToGDPRStatus());
        Ivory_CSharp.LoadConfig(Config);
        Assert.True(Ivory_CSharp.Platform.InitializeSubjectToGDPRStatus());
        Assert.Equal(Ivory_CSharp.Platform.SubjectToGDPRStatus.SubjectToGDPR, Ivory_CSharp.Platform.GetSubjectToGDPRStatus());

        bool completed = false;
        Ivory_CSharp.OnGDPRConsentDelegate completion = () => completed = true;
        // Consent is absent until the process runs; the completion delegate runs before
        // StartGDPRConsentProcess returns, and consent is held afterwards.
        Assert.False(Ivory_CSharp.Platform.HasGDPRConsent());
        Ivory_CSharp.Platform.StartGDPRConsentProcess(completion);
        Assert.True(completed);
        Assert.True(Ivory_CSharp.Platform.HasGDPRConsent());
    }

    [Fact]
    public void LogsAndTheDebugViewReachTheLibrary()
    {
        // There are no assertions: the fact passes if these calls and Debug.Show return without
        // throwing.
        Ivory_CSharp.Platform.Log("log line");
        Ivory_CSharp.Platform.LogWarning("warning line");
        Ivory_CSharp.Platform.LogError("error line");
        Ivory_CSharp.Debug.Show();
    }
}
