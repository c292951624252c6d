// Stand-in for Unity Ads: records what the game asks for; no ad network, no ad shown.
namespace UnityEngine.Advertisements;

public enum BannerPosition { BOTTOM_CENTER }

public static class Advertisement
{
    public static string gameId { get; private set; }
    /// <summary>
    /// testMode is ignored, unlike in Unity Ads.
    /// </summary>
    public static void Initialize(string gameId, bool testMode) => Advertisement.gameId = gameId;
    public static bool IsReady(string placementId) => gameId != null;

    public static class Banner
    {
        public static BannerPosition? position { get; private set; }
        public static string placementShown { get; private set; }
        public static void SetPosition(BannerPosition position) => Banner.position = position;
        public static void Show(string placementId) => placementShown = placementId;
        public static void Hide() => placementShown = null;
    }
}
