/*
 * Fills a UI banner with a native ad. When the network is unreachable, it only marks itself
 * finished. Otherwise, on the first run it registers the spot and requests native ad data with a
 * callback. The callback copies the title (prefixed "[PR] "), description, sponsor and image into
 * the UI, and wires a click to forward to the plugin. Every exit from Start and the failure
 * callback set is_finish to true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NativeAdBaner : MonoBehaviour
{
    private const string IMOBILE_NATIVE_PID = "YOUR_IMOBILE_PUBLISHER_ID";

    private const string IMOBILE_NATIVE_MID = "YOUR_IMOBILE_MEDIA_ID_ANDROID";

    private const string IMOBILE_NATIVE_SID = "YOUR_IMOBILE_SPOT_ID_NATIVEWIDE_ANDROID";

    public Text AdTitle;

    public Text AdDescription;

    public Text AdSponcered;

    public RawImage AdImage;

    public int? ViewId;

    public bool is_finish = false;

    private IMobileNativeAdObject adData = new IMobileNativeAdObject();

    void Start()
    {
        // Only NotReachable returns early. The carrier and LAN cases fall through to the display
        // code.
        switch (Application.internetReachability)
        {
            // 到達不能
            case NetworkReachability.NotReachable:
                is_finish = true;
                return;
            // キャリア回線
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                break;
            // Wi-Fi
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                break;
        }
        // If is_finish was already true before Start, for example from the inspector, Start does
        // nothing further.
        if (is_finish)
            return;
        // ネイティブの表示
        if (!ViewId.HasValue)
		{
			if (Configs.IsDebug)
				IMobileSdkAdsUnityPlugin.setTestMode(true);
			// The observer is identified by this GameObject's name.
			IMobileSdkAdsUnityPlugin.addObserver(gameObject.name);
			IMobileSdkAdsUnityPlugin.registerInline(IMOBILE_NATIVE_PID, IMOBILE_NATIVE_MID, IMOBILE_NATIVE_SID);
			IMobileSdkAdsUnityPlugin.start(IMOBILE_NATIVE_SID);
			// The callback uses only adArray[0], so an empty array throws
			// IndexOutOfRangeException. The chosen ad is kept in adData so the else branch below
			// can redraw it.
			Action<IMobileNativeAdObject[]> callback = (adArray) =>
			{
				// 広告が１つの場合
				IMobileNativeAdObject nativeAdData = adArray[0];
				adData = nativeAdData;
				AdTitle.text = "[PR] " + nativeAdData.AdTitle;
				AdDescription.text = nativeAdData.AdDescription;
				AdSponcered.text = nativeAdData.AdSponserd;
				AdImage.texture = nativeAdData.AdImage;
				// 広告クリックイベント登録
				UGUILibs.attachButtonCB(transform, null, (o, arg) =>
				{
					IMobileNativeAdObject.sendClick(nativeAdData.RecieverGameObjectName, nativeAdData.adViewId, nativeAdData.NativeAdObjectIndex);
				});
			};
			// ネイティブ広告データの取得
			ViewId = IMobileSdkAdsUnityPlugin.getNativeAdData(IMOBILE_NATIVE_SID, callback, false);
            // The flag is set once the request call returns, whether or not the callback has
            // filled the UI yet.
            is_finish = true;
        }
        else
		{
			// This branch runs only when ViewId already has a value before Start. It redraws
			// adData, which is the freshly constructed object unless the callback has replaced it.
			AdTitle.text = "[PR] " + adData.AdTitle;
			AdDescription.text = adData.AdDescription;
			AdSponcered.text = adData.AdSponserd;
			AdImage.texture = adData.AdImage;
			// 広告クリックイベント登録
			UGUILibs.attachButtonCB(transform, null, (o, arg) =>
			{
				IMobileNativeAdObject.sendClick(adData.RecieverGameObjectName, adData.adViewId, adData.NativeAdObjectIndex);
			});
            is_finish = true;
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
        // The argument is expected to be "spotId,reason". Without a comma, index 1 is out of range
        // and is_finish is never set.
        string adSpotId = spotIdAndFailReason.Split(',')[0];
        string adFailReason = spotIdAndFailReason.Split(',')[1];
        is_finish = true;
    }
}
