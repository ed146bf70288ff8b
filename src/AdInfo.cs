/**
 * 広告データクラス
 */
public class AdInfo
{
    /// <summary>
    /// Nullable members stay null unless the entry sets them. AdManager leaves AdType null for the
    /// interstitial, wall, text popup, native and full-screen entries.
    /// </summary>
    public IMobileSdkAdsUnityPlugin.AdType? AdType { get; set; }
    public string DisplayName { get; set; }
    public string SceneName { get; set; }
    public int? AdWidth { get; set; }
    public int? AdHeight { get; set; }
    public string PID { get; set; }
    public string MID { get; set; }
    public string SID { get; set; }
    public int? AdViewId { get; set; }
}
