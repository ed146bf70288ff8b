/*
 * Bloom whose two parameters pulse without end: iTween ping-pongs a value between 0.25 and 1 every
 * 2 seconds with cubic easing and calls UpdateHandler by name.
 */
using System.Collections;
using UnityEngine;

public class PostEffect_GodFlear : PostEffect_Bloom
{
    //
    // 公開メソッド
    //
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        base.apply(target, id);

        StartCoroutine(playAnim());
    }

    //
    // プライベートメソッド
    //
    private IEnumerator playAnim()
    {
        iTween.ValueTo(gameObject,
                       iTween.Hash("from", 0.25f,
                       "to", 1,
                       "time", 2.0f,
                       "onupdate", "UpdateHandler",
                       "easetype", iTween.EaseType.easeOutCubic,
                       "looptype", iTween.LoopType.pingPong));

        while (true) {
            yield return null;
        }
    }

    #region コールバック

    void UpdateHandler(float t)
    {
        // At t 0.25, hikari is 0.5625 and boyake 0.5; at t 1 they are 1.5 and 1.25.
        setParam("hikari", 0.25f + Mathf.Lerp(0.0f, 1.25f, t));
        setParam("boyake", 0.25f + Mathf.Lerp(0.0f, 1.0f, t));
    }

    #endregion
}
