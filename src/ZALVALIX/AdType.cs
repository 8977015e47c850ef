namespace ZALVALIX {
    public enum AdType { INTERSTITIAL, BANNER_BOTTOM }
}
