// Stand-in for the Google Mobile Ads plug-in (ad service): requests, sizes and the host's fill switch.
using System;

namespace GoogleMobileAds.Api {
    public static class MobileAds {
        /// <summary>Set by the host: while false every load fails with no fill.</summary>
        public static bool fill = true;

        // Raises the ad's failure event when there is no fill; returns whether the load succeeded.
        internal static bool Fill(object ad, EventHandler<AdFailedToLoadEventArgs> onFailed) {
            if (!fill)
                onFailed?.Invoke(ad, new AdFailedToLoadEventArgs { Message = "No fill" });
            return fill;
        }
    }

    public class AdRequest {
        private AdRequest() { }

        public class Builder {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class Reward : EventArgs { }
}
