/*
 * Shows a medium-rectangle inline ad at the bottom center when the scene starts. On the first
 * start it registers, starts and shows the spot, then stores the returned view ID in the shared
 * AdInfo. On later starts, such as a reload of the scene, that stored ID is found and the existing
 * view is only made visible again.
 */
using UnityEngine;

public class AdRectangle : MonoBehaviour
{
    private AdInfo adInfo;

    private AdManager manager = AdManager.GetInstance();

    void Start()
    {
        adInfo = manager.SPAds.Find((AdInfo ad) =>
        {
            return ad.SceneName == "RectangleScene";
        });
        // SelectedAdInfo and adInfo are the same object. The AdViewId written below therefore
        // lands in AdManager's catalogue and survives the scene.
        manager.SelectedAdInfo = adInfo;
        // レクタングルの表示
        if (!manager.SelectedAdInfo.AdViewId.HasValue)
        {
            if (Configs.IsDebug)
                IMobileSdkAdsUnityPlugin.setTestMode(true);
            IMobileSdkAdsUnityPlugin.registerInline(adInfo.PID, adInfo.MID, adInfo.SID);
            IMobileSdkAdsUnityPlugin.start(adInfo.SID);
            // The view ID returned by show is stored so that the next Start takes the else branch
            // and does not register the spot again.
            manager.SelectedAdInfo.AdViewId = IMobileSdkAdsUnityPlugin.show(adInfo.SID, IMobileSdkAdsUnityPlugin.AdType.MEDIUM_RECTANGLE, IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER, IMobileSdkAdsUnityPlugin.AdValignPosition.BOTTOM);
        }
        else
        {
            // This reads through adInfo, which is the same entry checked above, so Value is known
            // to exist here.
            IMobileSdkAdsUnityPlugin.setVisibility(adInfo.AdViewId.Value, true);
        }
    }

    private void imobileSdkAdsSpotDidReady(string value)
    {
    }

    private void imobileSdkAdsSpotDidShow(string value)
    {
    }
    private void imobileSdkAdsSpotDidClick(string value)
    {
    }
    private void imobileSdkAdsSpotDidClose(string value)
    {
    }
    private void imobileSdkAdsSpotDidFail(string spotIdAndFailReason)
    {
    }
}
