/*
 * Loading screen whose setup coroutine grows a progress bar's horizontal scale from 0 to 1, then
 * sets is_finish so that callers can poll it. When the selected ad belongs to the rectangle scene,
 * its ad view is shown in Awake and hidden again once the bar is full.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ロード画面(一瞬).
/// </summary>
public class Menu_NowLoading : MenuBase {
    /// <summary>
    /// バー伸長スピード
    /// </summary>
    private const float speed = 0.5f;   // 0.5fで2秒で1.0fになる

    public bool is_finish;

    /// <summary>
    /// ボタン種類.
    /// </summary>
    public enum eBtn {
        // 今のところない
        MAX
    }

    protected override void Awake() {
        base.Awake();

        is_finish = false;

        AdManager adManager = AdManager.GetInstance();
        if (adManager.SelectedAdInfo.SceneName == "RectangleScene")
        {
            IMobileSdkAdsUnityPlugin.setVisibility(adManager.SelectedAdInfo.AdViewId.Value, true);
        }

    }

    /// <summary>
    /// セットアップ.
    /// </summary>
    public IEnumerator setup() {
        Transform t = transform;

        RectTransform ProgressBar_RectTransform = t.FindChild("ProgressBar").FindChild("mask").FindChild("ProgressBar").GetComponent<RectTransform>();

        // scale 初期化
        float time = 0;
        // 大きさと場所をせってい
        ProgressBar_RectTransform.localScale = new Vector3(time, ProgressBar_RectTransform.localScale.y, ProgressBar_RectTransform.localScale.z);


        while (time < 1.0f)
        {
            // At speed 0.5 the scale gains half a unit per second. At 60 frames per second each
            // frame adds about 0.0083, so the bar fills in about 2 seconds.
            time += Time.deltaTime * speed;
            ProgressBar_RectTransform.localScale = new Vector3(time, ProgressBar_RectTransform.localScale.y, ProgressBar_RectTransform.localScale.z);
            yield return new WaitForSeconds( 0 );
        }


        AdManager adManager = AdManager.GetInstance();
        if (adManager.SelectedAdInfo.SceneName == "RectangleScene")
        {
            IMobileSdkAdsUnityPlugin.setVisibility(adManager.SelectedAdInfo.AdViewId.Value, false);
        }

        is_finish = true;
        yield break;
    }
}
