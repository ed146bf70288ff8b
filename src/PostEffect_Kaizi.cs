/*
 * Twirl with a fixed 2 by 0.5 radius that spins without end: iTween loops t from 0 to 1 every 60
 * seconds, and UpdateHandler turns it into power.
 */
using System.Collections;
using UnityEngine;

public class PostEffect_Kaizi : PostEffect_Twirl
{
    //-------
    // 公開メソッド
    //
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        base.apply(target, id);

        assets_.radius = new Vector2(2.0f, 0.5f);
        assets_.angle = 0.0f;

        StartCoroutine(playAnim());
    }

    // アニメーション
    private IEnumerator playAnim()
    {
        iTween.ValueTo(gameObject,
            iTween.Hash("from", 0.0f,
                "to", 1,
                "time", 60.0f,
                "onupdate", "UpdateHandler",
                "looptype", iTween.LoopType.loop));

        while (true) {
            yield return null;
        }
    }

    #region コールバック
    // 渦アニメーション
    void UpdateHandler(float t)
    {
        // Inverted, so the angle falls from 360 to 0 each cycle; t 0.25 gives 270 degrees.
        setParam("power", 1.0f - t);
    }
    #endregion
}
