/*
 * Runs one pass over the Ivory_CSharp API from the command line. It reads the single config file
 * into LoadConfig, then calls the ads, analytics, events, localization, remote config, GDPR and
 * debug entry points in turn, printing each result or callback value. The ads calls follow the
 * order the device tests rely on: Initialize, then SetActiveAdMediators, then load before show.
 * The exit code is 2 for a usage error and 0 for a finished run.
 */
using System;
using System.IO;

/// <summary>
/// Plays the game's part: on a device, as Unity would run it, it loads the config named on the
/// command line and goes once through what Ivory_CSharp offers, printing what comes back.
/// </summary>
public static class Program
{
    public static int Main(string[] aArgs)
    {
        // Any argument count but one, zero or two alike, prints usage and exits with 2 before any
        // file is touched.
        if (aArgs.Length != 1)
        {
            Console.WriteLine("usage: mono Ivory_CSharp.Example.exe CONFIG.json");
            return 2;
        }

        // Forces the device path, since this static is shared and may have been set to true
        // elsewhere.
        UnityEngine.Application.isEditor = false;
        // File.ReadAllText throws if the path cannot be read, so a bad path ends the run with an
        // exception rather than a printed false.
        Console.WriteLine("LoadConfig: " + Ivory_CSharp.LoadConfig(File.ReadAllText(aArgs[0])));

        Ivory_CSharp.Ads.Initialize(aInitialized => Console.WriteLine("Ads initialized: " + aInitialized));
        // In the device tests an empty mediator list makes IsReadyForAds false, so a name is set
        // before readiness is printed.
        Ivory_CSharp.Ads.SetActiveAdMediators(new[] { "example_mediator" });
        Console.WriteLine("Ready for ads: " + Ivory_CSharp.Ads.IsReadyForAds());
        // Loaded first because, in the device tests, ShowBanner on an unloaded banner leaves it
        // not shown; the two prints bracket HideBanner.
        Ivory_CSharp.Ads.LoadBanner("banner");
        Ivory_CSharp.Ads.ShowBanner("banner");
        Console.WriteLine("Banner shown: " + Ivory_CSharp.Ads.IsBannerShown("banner"));
        Ivory_CSharp.Ads.HideBanner("banner");
        Console.WriteLine("Banner shown: " + Ivory_CSharp.Ads.IsBannerShown("banner"));
        Ivory_CSharp.Ads.LoadInterstitial("interstitial");
        Ivory_CSharp.Ads.ShowInterstitial("interstitial", aShown => Console.WriteLine("Interstitial shown: " + aShown));
        Ivory_CSharp.Ads.LoadRewardedVideo("rewarded", aLoaded => Console.WriteLine("Rewarded video loaded: " + aLoaded));
        Ivory_CSharp.Ads.ShowRewardedVideo("rewarded", aShown => Console.WriteLine("Rewarded video shown: " + aShown));

        Ivory_CSharp.Analytics.Initialize();
        Ivory_CSharp.Analytics.SetUserId("player-1");
        Ivory_CSharp.Analytics.LogEvent("level_complete", "{\"level\": 3}");
        Ivory_CSharp.Analytics.StartTrace("level_load");
        Ivory_CSharp.Analytics.IncrementTraceMetric("level_load", "assets", 12);
        Ivory_CSharp.Analytics.SetTraceAttribute("level_load", "level", "3");
        Ivory_CSharp.Analytics.StopTrace("level_load");
        Console.WriteLine("Trace attribute level: " + Ivory_CSharp.Analytics.GetTraceAttribute("level_load", "level"));

        // Kept in a local so RemoveListener receives the very delegate instance that AddListener
        // registered.
        Action<string, string> onRewardGranted = (aEvent, aData) => Console.WriteLine("Heard " + aEvent + ": " + aData);
        Ivory_CSharp.Events.AddListener("reward_granted", onRewardGranted);
        Ivory_CSharp.Events.Emit("reward_granted", "50 coins");
        Ivory_CSharp.Events.RemoveListener("reward_granted", onRewardGranted);

        Console.WriteLine("Localized welcome: " + Ivory_CSharp.Localizations.GetLocalizedText("welcome"));
        Ivory_CSharp.RemoteConfigs.Initialize();
        Console.WriteLine("Remote daily_reward: " + Ivory_CSharp.RemoteConfigs.GetConfigValue("daily_reward"));

        Console.WriteLine("GDPR status initialized: " + Ivory_CSharp.Platform.InitializeSubjectToGDPRStatus());
        Ivory_CSharp.OnGDPRConsentDelegate onConsent = () => Console.WriteLine("GDPR consent process complete");
        Ivory_CSharp.Platform.StartGDPRConsentProcess(onConsent);
        Console.WriteLine("GDPR status: " + Ivory_CSharp.Platform.GetSubjectToGDPRStatus() + ", consent: " + Ivory_CSharp.Platform.HasGDPRConsent());

        Ivory_CSharp.Platform.Log("Example finished its tour");
        Ivory_CSharp.Debug.Show();
        return 0;
    }
}
