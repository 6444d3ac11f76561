// Stand-in for the Heyzap ad network SDK (a plain stand-in: no ad is served, nothing is paid or
// earned). Fetch makes a type available while the device is online; Show reports the events that
// the SDK reports, with a two-second "ad" between its start and its end.
using System;
using UnityEngine;

namespace Heyzap
{
    public delegate void AdDisplayListener(string state, string tag);

    public class HZIncentivizedShowOptions { }

    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        internal static bool started;
        public static void Start(string publisherId, int flags) { started = true; }
    }

    internal class AdUnit
    {
        readonly string kind;
        bool fetched;
        internal AdDisplayListener listener;
        internal AdUnit(string kind) { this.kind = kind; }

        static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

        void Report(string state) { if (listener != null) listener(state, "default"); }

        internal void Fetch()
        {
            fetched = HeyzapAds.started && Online;
            string state = fetched ? "available" : "fetch_failed";
            Engine.After(0f, () => Report(state));
        }

        internal bool IsAvailable() { return fetched && Online; }

        internal void Show()
        {
            if (!IsAvailable()) { Report("failed"); return; }
            Console.WriteLine("[ad] " + kind + " ad playing");
            Report("show");
            Report("audio_starting");
            Engine.After(2f, () =>
            {
                Console.WriteLine("[ad] " + kind + " ad closed");
                Report("audio_finished");
                Report("hide");
                if (kind == "incentivized") Report("incentivized_result_complete");
            });
        }
    }

    /// <summary>The calls that each ad type of the SDK takes, on that type's own ad unit.</summary>
    public class HZAdType<TSelf>
    {
        static readonly AdUnit unit = new AdUnit(typeof(TSelf).Name.Substring(2, typeof(TSelf).Name.Length - 4).ToLower());
        public static void Fetch() { unit.Fetch(); }
        public static bool IsAvailable() { return unit.IsAvailable(); }
        public static void Show() { unit.Show(); }
        public static void SetDisplayListener(AdDisplayListener listener) { unit.listener = listener; }
    }

    public class HZInterstitialAd : HZAdType<HZInterstitialAd> { }
    public class HZVideoAd : HZAdType<HZVideoAd> { }
    public class HZIncentivizedAd : HZAdType<HZIncentivizedAd> { }
}
