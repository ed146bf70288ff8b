/*
 * Full-screen dash effect: the core loads the ScrEff/Dash shader and on every rendered frame blits
 * the camera image through it with t_ as _T. PostEffect_Dash registers that core type, and fade
 * drives t_ over 0.25 seconds of wall-clock time, from 1 to 2 when fading in and from 0 to 1 when
 * fading out.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Post_Inner
{
    // ダッシュ
    [ExecuteInEditMode]
    public class PowerEffect_Dash_Core : ImageEffectBase
    {
        public float t_;

        //
        // MonoBehaviour methods.
        //
        protected void Awake()
        {
            shader = Shader.Find("ScrEff/Dash");
        }

        public void setT(float t)
        {
            t_ = t;
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            material.SetFloat("_T", t_);
            Graphics.Blit(source, destination, material);
        }
    }
}

public class PostEffect_Dash : PostEffectBase
{
    const float ANIM_DASH_TIME = 0.25f;

    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        this.effect_type_ = typeof(Post_Inner.PowerEffect_Dash_Core);

        base.apply(target, id);
    }

    public override void remove()
    {
        base.remove();
    }

    // エフェクトのフェード処理
    public IEnumerator fade(bool is_in)
    {
        Post_Inner.PowerEffect_Dash_Core core_cmp = this.core_ as Post_Inner.PowerEffect_Dash_Core;

        float start_t = (is_in ? 1.0f : 0.0f);
        float end_t = (is_in ? 1.0f + 1.0f : 1.0f + 0.0f);

        core_cmp.setT(start_t);

        //---------
        // dash アニメ更新
        System.DateTime start = System.DateTime.Now;
        yield return null;
        // 明示的に抜けるまで無限ループ
        while (true) {
            System.TimeSpan span = System.DateTime.Now - start;
            // DateTime.Now is wall-clock time, so the speed ignores Time.timeScale; after 0.125 s,
            // t is 0.5, which shows as 1.5 when fading in.
            float ext = (float)span.TotalMilliseconds * 0.001f;
            float t = ext / ANIM_DASH_TIME;
            if (t >= 1.0f) {
                // 補正値なので抜ける
                break;
            }

            float now_t = (is_in ? t + 1.0f : t);

            core_cmp.setT(now_t);
            yield return null;
        }

        // Snaps to the exact end value, since the last frame inside the loop stops short of it.
        core_cmp.setT(end_t);
    }
}
