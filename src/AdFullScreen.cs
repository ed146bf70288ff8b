/*
 * Registers and starts a full-screen ad spot when the scene starts, then shows it whenever Show is
 * called. The spot settings come from the shared AdManager entry whose SceneName is
 * "FullScreenScene". Show relies on Start having already filled adInfo.
 */
using UnityEngine;

public class AdFullScreen : MonoBehaviour
{
    private void Awake()
    {
    }
    private AdInfo adInfo;

    private AdManager manager = AdManager.GetInstance();

    void Start()
    {
        // Find returns the first match or null. AdManager's constructor adds exactly one entry
        // with this scene name.
        adInfo = manager.SPAds.Find((AdInfo ad) =>
        {
            return ad.SceneName == "FullScreenScene";
        });
        if (Configs.IsDebug)
            IMobileSdkAdsUnityPlugin.setTestMode(true);
        IMobileSdkAdsUnityPlugin.registerFullScreen(adInfo.PID, adInfo.MID, adInfo.SID);
        IMobileSdkAdsUnityPlugin.start(adInfo.SID);
    }

    public void Show()
    {
        IMobileSdkAdsUnityPlugin.show(adInfo.SID);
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
