/*
 * Stand-in for the native library ivorysdk_core, the maker's SDK that Ivory_CSharp binds to through
 * DllImport. The SDK fronts ad, analytics, consent and remote-config services that are not to be
 * had here: this stand-in reaches no network and keeps their state in memory, so that the managed
 * code can run. It exports the 54 entry points that src/ names, Cdecl, and prints one line for each
 * call, flushed at once so that it stands in order with the managed output.
 */
#include <ctype.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*emit_fn)(const char *event, const char *data);
typedef void (*emit_with_context_fn)(void *context, const char *event, const char *data);
typedef void (*consent_fn)(void);

static void say(const char *format, ...)
{
    va_list args;
    va_start(args, format);
    fputs("[ivorysdk_core] ", stdout);
    vprintf(format, args);
    va_end(args);
    putchar('\n');
    fflush(stdout);
}

static const char *text(const char *value)
{
    return value ? value : "";
}

/* ---- Config ---- */

static char *g_config = NULL;

/* A malloc'd copy of the JSON string that starts at p, up to its closing quote. */
static char *string_at(const char *p)
{
    char *value = malloc(strlen(p) + 1), *out = value;
    for (; *p && *p != '"'; p++)
    {
        if (*p == '\\' && p[1])
        {
            p++;
            *out++ = *p == 'n' ? '\n' : *p == 't' ? '\t' : *p;
        }
        else
        {
            *out++ = *p;
        }
    }
    *out = '\0';
    return value;
}

/* The value of the loaded config's string pair "key": "value", wherever it stands, or NULL. */
static char *config_value(const char *key)
{
    size_t key_length = strlen(key);
    const char *at = g_config;
    while (at && (at = strchr(at, '"')) != NULL)
    {
        const char *start = at + 1, *end = start;
        while (*end && *end != '"')
        {
            end += *end == '\\' && end[1] ? 2 : 1;
        }
        if (!*end)
        {
            return NULL;
        }
        at = end + 1;
        if ((size_t)(end - start) == key_length && strncmp(start, key, key_length) == 0)
        {
            const char *next = at;
            while (isspace((unsigned char)*next)) next++;
            if (*next++ != ':') continue;
            while (isspace((unsigned char)*next)) next++;
            if (*next == '"') return string_at(next + 1);
        }
    }
    return NULL;
}

/* Keeps a copy of the text when it is a JSON object; any other text leaves no config loaded. */
int Ivory_LoadConfig(const char *config)
{
    const char *first = text(config), *last;
    while (isspace((unsigned char)*first)) first++;
    last = first + strlen(first);
    while (last > first && isspace((unsigned char)last[-1])) last--;
    free(g_config);
    g_config = *first == '{' && last[-1] == '}' ? strdup(config) : NULL;
    say(g_config ? "LoadConfig: loaded a config of %zu bytes" : "LoadConfig: %zu bytes that are not a JSON object, no config loaded", strlen(text(config)));
    return g_config != NULL;
}

char *Ivory_Localizations_GetLocalizedText(const char *key)
{
    char *value = config_value(text(key));
    say("Localizations: %s is '%s'", text(key), text(value));
    return value ? value : strdup("");
}

static int g_remote_configs_initialized = 0;

void Ivory_RemoteConfigs_Initialize(void)
{
    g_remote_configs_initialized = 1;
    say("RemoteConfigs: initialized");
}

char *Ivory_RemoteConfigs_GetConfigValue(const char *key)
{
    char *value = g_remote_configs_initialized ? config_value(text(key)) : NULL;
    say("RemoteConfigs: %s is '%s'%s", text(key), text(value), g_remote_configs_initialized ? "" : " (not initialized)");
    return value ? value : strdup("");
}

/* ---- Ads and analytics traces: items found by kind, owner and name ---- */

static const char BANNER[] = "banner", INTERSTITIAL[] = "interstitial", REWARDED_VIDEO[] = "rewarded video";
static const char TRACE[] = "trace", METRIC[] = "metric", ATTRIBUTE[] = "attribute";

typedef struct item
{
    struct item *next;
    const char *kind;
    char *owner, *name, *value;
    int64_t number;
    int loaded, shown;
} item;

static item *g_items = NULL, **g_items_end = &g_items;

static item *find(const char *kind, const char *owner, const char *name, int create)
{
    item *found;
    for (found = g_items; found; found = found->next)
    {
        if (found->kind == kind && strcmp(found->owner, owner) == 0 && strcmp(found->name, name) == 0) return found;
    }
    if (!create) return NULL;
    found = calloc(1, sizeof *found);
    found->kind = kind;
    found->owner = strdup(owner);
    found->name = strdup(name);
    *g_items_end = found;
    g_items_end = &found->next;
    return found;
}

static int g_ads_initialized = 0, g_ads_disabled = 0, g_mediator_count = 0;
static char **g_mediators = NULL;

static int ads_ready(void)
{
    return g_ads_initialized && !g_ads_disabled && g_mediator_count > 0;
}

/* Starts the ads anew, so a DisableAds before it no longer holds; the managed side initializes once. */
int Ivory_Ads_Initialize(void)
{
    g_ads_initialized = g_config != NULL;
    g_ads_disabled = 0;
    say(g_ads_initialized ? "Ads: initialized" : "Ads: initialize failed, no config loaded");
    return g_ads_initialized;
}

void Ivory_Ads_DisableAds(void)
{
    item *ad;
    g_ads_disabled = 1;
    for (ad = g_items; ad; ad = ad->next)
    {
        ad->loaded = ad->shown = 0;
    }
    say("Ads: disabled, every ad stopped");
}

void Ivory_Ads_SetActiveAdMediators(const char **names, int count)
{
    int i;
    for (i = 0; i < g_mediator_count; i++) free(g_mediators[i]);
    free(g_mediators);
    g_mediators = malloc(sizeof *g_mediators * (count > 0 ? count : 1));
    for (i = 0; i < count; i++) g_mediators[i] = strdup(text(names[i]));
    g_mediator_count = count;
    say("Ads: %d active ad mediators", count);
}

int Ivory_Ads_IsReadyForAds(void)
{
    say("Ads: ready for ads: %s", ads_ready() ? "yes" : "no");
    return ads_ready();
}

static int load_ad(const char *kind, const char *name)
{
    int ready = ads_ready();
    find(kind, "", text(name), 1)->loaded |= ready;
    say(ready ? "Ads: %s %s loaded" : "Ads: %s %s not loaded, ads are not ready", kind, text(name));
    return ready;
}

/* Shows a loaded interstitial or rewarded video, which uses the load up. */
static int show_ad(const char *kind, const char *name)
{
    item *ad = find(kind, "", text(name), 1);
    int shown = ad->loaded && ads_ready();
    ad->loaded &= !shown;
    say(shown ? "Ads: %s %s shown" : "Ads: %s %s not shown, none loaded", kind, text(name));
    return shown;
}

static int show_first_loaded(const char *kind, const char **names, int count)
{
    int i;
    for (i = 0; i < count; i++)
    {
        if (find(kind, "", text(names[i]), 1)->loaded) return show_ad(kind, names[i]);
    }
    say("Ads: no %s of the %d given is loaded", kind, count);
    return 0;
}

static int is_loaded(const char *kind, const char *name)
{
    int loaded = find(kind, "", text(name), 1)->loaded;
    say("Ads: %s %s loaded: %s", kind, text(name), loaded ? "yes" : "no");
    return loaded;
}

static int is_banner_shown(const char *kind, const char *name)
{
    int shown = find(kind, "", text(name), 1)->shown;
    say("Ads: %s %s shown: %s", kind, text(name), shown ? "yes" : "no");
    return shown;
}

static void show_banner(const char *kind, const char *name)
{
    item *banner = find(kind, "", text(name), 1);
    banner->shown |= banner->loaded && ads_ready();
    say(banner->shown ? "Ads: %s %s shown" : "Ads: %s %s not shown, none loaded", kind, text(name));
}

static void hide_banner(const char *kind, const char *name)
{
    find(kind, "", text(name), 1)->shown = 0;
    say("Ads: %s %s hidden", kind, text(name));
}

/* The group forms: each name in turn; a query holds for the group when it holds for every name. */
static int every(int (*action)(const char *, const char *), const char *kind, const char **names, int count)
{
    int i, all = 1;
    for (i = 0; i < count; i++) all = action(kind, names[i]) && all;
    return all;
}

static void each(void (*action)(const char *, const char *), const char *kind, const char **names, int count)
{
    int i;
    for (i = 0; i < count; i++) action(kind, names[i]);
}

void Ivory_Ads_LoadBanner(const char *name) { load_ad(BANNER, name); }
void Ivory_Ads_LoadBanners(const char **groups, int count) { every(load_ad, BANNER, groups, count); }
void Ivory_Ads_ShowBanner(const char *name) { show_banner(BANNER, name); }
void Ivory_Ads_ShowBanners(const char **groups, int count) { each(show_banner, BANNER, groups, count); }
void Ivory_Ads_HideBanner(const char *name) { hide_banner(BANNER, name); }
void Ivory_Ads_HideBanners(const char **groups, int count) { each(hide_banner, BANNER, groups, count); }
int Ivory_Ads_IsBannerShown(const char *name) { return is_banner_shown(BANNER, name); }
int Ivory_Ads_AreBannersShown(const char **groups, int count) { return every(is_banner_shown, BANNER, groups, count); }

void Ivory_Ads_LoadInterstitial(const char *name) { load_ad(INTERSTITIAL, name); }
void Ivory_Ads_LoadInterstitials(const char **groups, int count) { every(load_ad, INTERSTITIAL, groups, count); }
int Ivory_Ads_ShowInterstitial(const char *name) { return show_ad(INTERSTITIAL, name); }
int Ivory_Ads_ShowInterstitials(const char **groups, int count) { return show_first_loaded(INTERSTITIAL, groups, count); }
int Ivory_Ads_IsInterstitialLoaded(const char *name) { return is_loaded(INTERSTITIAL, name); }
int Ivory_Ads_AreInterstitialsLoaded(const char **groups, int count) { return every(is_loaded, INTERSTITIAL, groups, count); }

int Ivory_Ads_LoadRewardedVideo(const char *name) { return load_ad(REWARDED_VIDEO, name); }
int Ivory_Ads_LoadRewardedVideos(const char **groups, int count) { return every(load_ad, REWARDED_VIDEO, groups, count); }
int Ivory_Ads_ShowRewardedVideo(const char *name) { return show_ad(REWARDED_VIDEO, name); }
int Ivory_Ads_ShowRewardedVideos(const char **groups, int count) { return show_first_loaded(REWARDED_VIDEO, groups, count); }
int Ivory_Ads_IsRewardedVideoLoaded(const char *name) { return is_loaded(REWARDED_VIDEO, name); }
int Ivory_Ads_AreRewardedVideosLoaded(const char **groups, int count) { return every(is_loaded, REWARDED_VIDEO, groups, count); }

/* ---- Analytics: printed as they would be sent ---- */

void Ivory_Analytics_Initialize(void) { say("Analytics: initialized"); }
void Ivory_Analytics_SetUserId(const char *user_id) { say("Analytics: user id %s", text(user_id)); }
void Ivory_Analytics_SetUserProperty(const char *name, const char *value) { say("Analytics: user property %s = %s", text(name), text(value)); }
void Ivory_Analytics_LogEvent(const char *event, const char *parameters) { say("Analytics: event %s %s", text(event), text(parameters)); }

void Ivory_Analytics_StartTrace(const char *trace)
{
    find(TRACE, text(trace), "", 1)->number = 1;
    say("Analytics: trace %s started", text(trace));
}

void Ivory_Analytics_StopTrace(const char *trace)
{
    find(TRACE, text(trace), "", 1)->number = 0;
    say("Analytics: trace %s stopped", text(trace));
}

void Ivory_Analytics_IncrementTraceMetric(const char *trace, const char *metric, int64_t increment_by)
{
    item *sum = find(METRIC, text(trace), text(metric), 1);
    sum->number += increment_by;
    say("Analytics: trace %s metric %s is %lld", text(trace), text(metric), (long long)sum->number);
}

void Ivory_Analytics_SetTraceAttribute(const char *trace, const char *attribute, const char *value)
{
    item *kept = find(ATTRIBUTE, text(trace), text(attribute), 1);
    free(kept->value);
    kept->value = strdup(text(value));
    say("Analytics: trace %s attribute %s = %s", text(trace), text(attribute), kept->value);
}

char *Ivory_Analytics_GetTraceAttribute(const char *trace, const char *attribute)
{
    item *kept = find(ATTRIBUTE, text(trace), text(attribute), 0);
    say("Analytics: trace %s attribute %s is %s", text(trace), text(attribute), kept ? kept->value : "unknown");
    return kept ? strdup(kept->value) : NULL;
}

/* ---- Events: listeners per event name ---- */

typedef struct listener
{
    struct listener *next;
    char *event;
    void *context;
    emit_with_context_fn with_context;
    emit_fn without_context;
    int once, removed;
} listener;

/* A removed listener stays in the list, marked, so that an emit in progress can go on past it. */
static listener *g_listeners = NULL, **g_listeners_end = &g_listeners;

static void add_listener(const char *event, void *context, emit_with_context_fn with_context, emit_fn without_context, int once)
{
    listener *added = calloc(1, sizeof *added);
    added->event = strdup(text(event));
    added->context = context;
    added->with_context = with_context;
    added->without_context = without_context;
    added->once = once;
    *g_listeners_end = added;
    g_listeners_end = &added->next;
    say("Events: %s listener added for %s", once ? "one-time" : "a", added->event);
}

void Ivory_Events_AddListener(const char *event, void *context, emit_with_context_fn callback) { add_listener(event, context, callback, NULL, 0); }
void Ivory_Events_AddOneTimeListener(const char *event, emit_fn callback) { add_listener(event, NULL, NULL, callback, 1); }
void Ivory_Events_AddOneTimeListenerWithContext(const char *event, void *context, emit_with_context_fn callback) { add_listener(event, context, callback, NULL, 1); }

void Ivory_Events_RemoveListener(const char *event, void *context, emit_with_context_fn callback)
{
    listener *found;
    for (found = g_listeners; found; found = found->next)
    {
        if (!found->removed && found->context == context && found->with_context == callback && strcmp(found->event, text(event)) == 0) break;
    }
    if (found) found->removed = 1;
    say(found ? "Events: listener removed from %s" : "Events: no such listener for %s", text(event));
}

/* Calls the listeners that the event had when the emit began, then the callback, if any. */
static void emit(const char *event, const char *data, emit_fn callback)
{
    listener *current, **stop = g_listeners_end;
    int called = 0;
    event = text(event);
    data = text(data);
    for (current = g_listeners; current; current = &current->next == stop ? NULL : current->next)
    {
        if (current->removed || strcmp(current->event, event) != 0) continue;
        current->removed = current->once;
        called++;
        if (current->with_context) current->with_context(current->context, event, data);
        else current->without_context(event, data);
    }
    if (callback) callback(event, data);
    say("Events: %s emitted with '%s' to %d listeners%s", event, data, called, callback ? " and the callback" : "");
}

void Ivory_Events_Emit(const char *event) { emit(event, NULL, NULL); }
void Ivory_Events_EmitWithData(const char *event, const char *data) { emit(event, data, NULL); }
void Ivory_Events_EmitWithCallback(const char *event, emit_fn callback) { emit(event, NULL, callback); }
void Ivory_Events_EmitWithDataAndCallback(const char *event, const char *data, emit_fn callback) { emit(event, data, callback); }

/* ---- Platform: logs and GDPR consent ---- */

void Ivory_Platform_Log(const char *message) { say("Platform: [log] %s", text(message)); }
void Ivory_Platform_LogWarning(const char *message) { say("Platform: [warning] %s", text(message)); }
void Ivory_Platform_LogError(const char *message) { say("Platform: [error] %s", text(message)); }

/* In the order of Ivory_CSharp.Platform.SubjectToGDPRStatus. */
enum { UNINITIALIZED, INITIALIZING, INITIALIZATION_ERROR, NOT_SUBJECT_TO_GDPR, SUBJECT_TO_GDPR };
static const char *const GDPR_STATUS_NAMES[] = { "Uninitialized", "Initializing", "InitializationError", "NotSubjectToGDPR", "SubjectToGDPR" };
static unsigned char g_gdpr_status = UNINITIALIZED;
static int g_gdpr_consent = 0;

int Ivory_Platform_InitializeSubjectToGDPRStatus(void)
{
    char *subject = config_value("subject_to_gdpr");
    g_gdpr_status = !g_config ? INITIALIZATION_ERROR : subject && strcmp(subject, "true") == 0 ? SUBJECT_TO_GDPR : NOT_SUBJECT_TO_GDPR;
    free(subject);
    say("Platform: subject to GDPR status is %s", GDPR_STATUS_NAMES[g_gdpr_status]);
    return g_config != NULL;
}

unsigned char Ivory_Platform_GetSubjectToGDPRStatus(void)
{
    say("Platform: subject to GDPR status is %s", GDPR_STATUS_NAMES[g_gdpr_status]);
    return g_gdpr_status;
}

int Ivory_Platform_HasGDPRConsent(void)
{
    say("Platform: GDPR consent given: %s", g_gdpr_consent ? "yes" : "no");
    return g_gdpr_consent;
}

/* Stands in for the consent dialog, in which the user accepts. */
void Ivory_Platform_ShowGDPRConsentDialog(void)
{
    g_gdpr_consent = 1;
    say("Platform: GDPR consent dialog shown, the user accepts");
}

void Ivory_Platform_StartGDPRConsentProcess(consent_fn completion)
{
    int needed = g_gdpr_status == SUBJECT_TO_GDPR && !g_gdpr_consent;
    say(needed ? "Platform: GDPR consent process needs consent" : "Platform: GDPR consent process needs no dialog");
    if (needed) Ivory_Platform_ShowGDPRConsentDialog();
    if (completion) completion();
}

/* ---- Debug ---- */

void Ivory_Debug_Show(void)
{
    item *ad;
    int i;
    say(g_config ? "Debug: a config of %zu bytes loaded" : "Debug: no config loaded", strlen(text(g_config)));
    say("Debug: ads initialized %s, disabled %s, ready %s", g_ads_initialized ? "yes" : "no", g_ads_disabled ? "yes" : "no", ads_ready() ? "yes" : "no");
    for (i = 0; i < g_mediator_count; i++) say("Debug: ad mediator %s", g_mediators[i]);
    for (ad = g_items; ad; ad = ad->next)
    {
        if (ad->kind == BANNER || ad->kind == INTERSTITIAL || ad->kind == REWARDED_VIDEO)
        {
            say("Debug: %s %s loaded %s, shown %s", ad->kind, ad->name, ad->loaded ? "yes" : "no", ad->shown ? "yes" : "no");
        }
    }
    say("Debug: subject to GDPR status %s, consent %s", GDPR_STATUS_NAMES[g_gdpr_status], g_gdpr_consent ? "yes" : "no");
}
