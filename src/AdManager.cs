/*
 * Holds one process-wide catalogue of ad spot settings that every ad component reads through
 * GetInstance. The private constructor runs once from the static field initializer and fills
 * SPAds. For each entry it chooses the iOS or Android media and spot IDs by checking
 * Application.platform, so every platform other than IPhonePlayer gets the Android values.
 * Components look an entry up by SceneName and may write back into it, for example by setting
 * AdViewId or SelectedAdInfo. Because the AdInfo objects live in this singleton, such writes
 * persist across scene loads for the life of the process.
 */
using System.Collections.Generic;

public class AdManager
{
    /// <summary>
    /// Constants come in _iOS/_Android pairs per spot kind, plus one publisher ID shared by both
    /// platforms. The constructor picks one constant of each pair. The banner pair is used by three
    /// entries and the rectangle pair by two.
    /// </summary>
    private const string IMOBILE_PID = "YOUR_IMOBILE_PUBLISHER_ID";
    private const string IMOBILE_MID_iOS = "YOUR_IMOBILE_MEDIA_ID_IOS";
    private const string IMOBILE_MID_Android = "YOUR_IMOBILE_MEDIA_ID_ANDROID";
    private const string IMOBILE_SID_BANNER_iOS = "YOUR_IMOBILE_SPOT_ID_BANNER_IOS";
    private const string IMOBILE_SID_BANNER_Android = "YOUR_IMOBILE_SPOT_ID_BANNER_ANDROID";
    private const string IMOBILE_SID_RECTANGLE_iOS = "YOUR_IMOBILE_SPOT_ID_RECTANGLE_IOS";
    private const string IMOBILE_SID_RECTANGLE_Android = "YOUR_IMOBILE_SPOT_ID_RECTANGLE_ANDROID";
    private const string IMOBILE_SID_ICON_iOS = "YOUR_IMOBILE_SPOT_ID_ICON_IOS";
    private const string IMOBILE_SID_ICON_Android = "YOUR_IMOBILE_SPOT_ID_ICON_ANDROID";
    private const string IMOBILE_SID_interstitial_popup_iOS = "YOUR_IMOBILE_SPOT_ID_INTERSTITIAL_IOS";
    private const string IMOBILE_SID_interstitial_popup_Android = "YOUR_IMOBILE_SPOT_ID_INTERSTITIAL_ANDROID";
    private const string IMOBILE_SID_wall_iOS = "YOUR_IMOBILE_SPOT_ID_WALL_IOS";
    private const string IMOBILE_SID_wall_Android = "YOUR_IMOBILE_SPOT_ID_WALL_ANDROID";
    private const string IMOBILE_SID_text_popup_iOS = "YOUR_IMOBILE_SPOT_ID_TEXT_POPUP_IOS";
    private const string IMOBILE_SID_text_popup_Android = "YOUR_IMOBILE_SPOT_ID_TEXT_POPUP_ANDROID";
    private const string IMOBILE_SID_NATIVE_iOS = "YOUR_IMOBILE_SPOT_ID_NATIVE_IOS";
    private const string IMOBILE_SID_NATIVE_Android = "YOUR_IMOBILE_SPOT_ID_NATIVE_ANDROID";
    private const string IMOBILE_SID_NATIVEWIDE_iOS = "YOUR_IMOBILE_SPOT_ID_NATIVEWIDE_IOS";
    private const string IMOBILE_SID_NATIVEWIDE_Android = "YOUR_IMOBILE_SPOT_ID_NATIVEWIDE_ANDROID";
    private const string IMOBILE_SID_FULLSCREEN_iOS = "YOUR_IMOBILE_SPOT_ID_FULLSCREEN_IOS";
    private const string IMOBILE_SID_FULLSCREEN_Android = "YOUR_IMOBILE_SPOT_ID_FULLSCREEN_ANDROID";

    /// <summary>
    /// The static initializer creates the only instance before the first GetInstance call.
    /// Application.platform is therefore read at that moment, and the ID choice never changes
    /// afterwards.
    /// </summary>
    private static AdManager instance = new AdManager();

    private AdManager()
    {
        // Lookups use List.Find, which returns the first entry with a matching SceneName. Every
        // SceneName added here is distinct, so each lookup resolves to exactly one entry.
        List<AdInfo> spads = new List<AdInfo>();
        // The plain banner is 320x50. On iPhone, MID resolves to IMOBILE_MID_iOS and SID to
        // IMOBILE_SID_BANNER_iOS; on any other platform both resolve to the Android constants.
        spads.Add(new AdInfo
        {
            AdType = IMobileSdkAdsUnityPlugin.AdType.BANNER,
            SceneName = "BannerScene",
            DisplayName = "バナー",
            AdWidth = 320,
            AdHeight = 50,
            PID = IMOBILE_PID,
            MID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_MID_iOS : IMOBILE_MID_Android,
            SID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_SID_BANNER_iOS : IMOBILE_SID_BANNER_Android
        });
        // This entry reuses the banner spot ID and differs from the plain banner only in AdType,
        // scene name and its 640x100 size.
        spads.Add(new AdInfo
        {
            AdType = IMobileSdkAdsUnityPlugin.AdType.BIG_BANNER,
            SceneName = "BigBannerScene",
            DisplayName = "ビッグバナー",
            AdWidth = 640,
            AdHeight = 100,
            PID = IMOBILE_PID,
            MID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_MID_iOS : IMOBILE_MID_Android,
            SID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_SID_BANNER_iOS : IMOBILE_SID_BANNER_Android
        });
        // This entry is identical to the previous big banner except for SceneName and DisplayName,
        // so both scenes share one spot ID.
        spads.Add(new AdInfo
        {
            AdType = IMobileSdkAdsUnityPlugin.AdType.BIG_BANNER,
            SceneName = "BigBannerTopScene",
            DisplayName = "ビッグバナートップ",
            AdWidth = 640,
            AdHeight = 100,
            PID = IMOBILE_PID,
            MID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_MID_iOS : IMOBILE_MID_Android,
            SID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_SID_BANNER_iOS : IMOBILE_SID_BANNER_Android
        });
        // AdRectangle finds this entry through "RectangleScene" and stores the shown view's ID in
        // its AdViewId.
        spads.Add(new AdInfo
        {
            AdType = IMobileSdkAdsUnityPlugin.AdType.MEDIUM_RECTANGLE,
            SceneName = "RectangleScene",
            DisplayName = "レクタングル",
            AdWidth = 300,
            AdHeight = 250,
            PID = IMOBILE_PID,
            MID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_MID_iOS : IMOBILE_MID_Android,
            SID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_SID_RECTANGLE_iOS : IMOBILE_SID_RECTANGLE_Android
        });
        // The big rectangle reuses the rectangle spot IDs, at twice the medium size in each
        // dimension: 600x500 against 300x250.
        spads.Add(new AdInfo
        {
            AdType = IMobileSdkAdsUnityPlugin.AdType.BIG_RECTANGLE,
            SceneName = "BigRectangleScene",
            DisplayName = "ビッグレクタングル",
            AdWidth = 600,
            AdHeight = 500,
            PID = IMOBILE_PID,
            MID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_MID_iOS : IMOBILE_MID_Android,
            SID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_SID_RECTANGLE_iOS : IMOBILE_SID_RECTANGLE_Android
        });
        // The icon spot is square at 57x57 and has its own spot IDs.
        spads.Add(new AdInfo
        {
            AdType = IMobileSdkAdsUnityPlugin.AdType.ICON,
            SceneName = "IconScene",
            DisplayName = "アイコン",
            AdWidth = 57,
            AdHeight = 57,
            PID = IMOBILE_PID,
            MID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_MID_iOS : IMOBILE_MID_Android,
            SID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_SID_ICON_iOS : IMOBILE_SID_ICON_Android
        });
        // This entry and the next two set no AdType, AdWidth or AdHeight, so those stay null.
        // Readers must check HasValue before using them.
        spads.Add(new AdInfo
        {
            SceneName = "InterstitialScene",
            DisplayName = "インタースティシャル",
            PID = IMOBILE_PID,
            MID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_MID_iOS : IMOBILE_MID_Android,
            SID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_SID_interstitial_popup_iOS : IMOBILE_SID_interstitial_popup_Android
        });
        spads.Add(new AdInfo
        {
            SceneName = "WallScene",
            DisplayName = "ウォール",
            PID = IMOBILE_PID,
            MID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_MID_iOS : IMOBILE_MID_Android,
            SID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_SID_wall_iOS : IMOBILE_SID_wall_Android
        });
        spads.Add(new AdInfo
        {
            SceneName = "TextPopupScene",
            DisplayName = "テキストポップアップ",
            PID = IMOBILE_PID,
            MID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_MID_iOS : IMOBILE_MID_Android,
            SID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_SID_text_popup_iOS : IMOBILE_SID_text_popup_Android
        });
        // The native entries set a size but leave AdType null.
        spads.Add(new AdInfo
        {
            SceneName = "NativeScene",
            DisplayName = "ネイティブ",
            AdWidth = 114,
            AdHeight = 114,
            PID = IMOBILE_PID,
            MID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_MID_iOS : IMOBILE_MID_Android,
            SID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_SID_NATIVE_iOS : IMOBILE_SID_NATIVE_Android
        });
        spads.Add(new AdInfo
        {
            SceneName = "NativeWideScene",
            DisplayName = "ネイティブワイド",
            AdWidth = 600,
            AdHeight = 360,
            PID = IMOBILE_PID,
            MID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_MID_iOS : IMOBILE_MID_Android,
            SID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_SID_NATIVEWIDE_iOS : IMOBILE_SID_NATIVEWIDE_Android
        });
        // AdFullScreen searches for this entry by the scene name "FullScreenScene".
        spads.Add(new AdInfo
        {
            SceneName = "FullScreenScene",
            DisplayName = "フルスクリーン",
            AdWidth = 1920,
            AdHeight = 1920,
            PID = IMOBILE_PID,
            MID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_MID_iOS : IMOBILE_MID_Android,
            SID = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IMOBILE_SID_FULLSCREEN_iOS : IMOBILE_SID_FULLSCREEN_Android
        });
        // SPAds is assigned only after all entries are added. Because its setter is public,
        // replacing the list changes what every later lookup sees.
        SPAds = spads;

        // TabletAds starts as an empty list, and nothing in this class adds to it.
        TabletAds = new List<AdInfo>();

        // The selected tab defaults to index 0. SelectedAdInfo stays null until a component
        // assigns it.
        SelectedTabIndex = 0;
    }

    /// <summary>
    /// Every caller receives the same instance. Runtime rules make the static initializer run only
    /// once, so no lock is needed here.
    /// </summary>
    public static AdManager GetInstance()
    {
        return instance;
    }

    /**
     * SPAds
     */
    public List<AdInfo> SPAds { get; set; }

    /**
    * TabletAds
    */
    public List<AdInfo> TabletAds { get; set; }

    /**
     * SelectedTabIndex
     */
    public int SelectedTabIndex { get; set; }

    /**
    * SelectedAdInfo
    */
    public AdInfo SelectedAdInfo { get; set; }

    /**
    * HomeSceneName
    */
    public string HomeSceneName { get { return "SampleTopScene"; } }

    /**
    * タブレット訴求用のシーン名
    */
    public string TabletAdSceneName { get { return "TabletAdScene"; } }
}
