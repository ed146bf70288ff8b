/*
 * Full-screen colour fade: the core loads ScrEff/Fade and each frame blits the image with its t_
 * and fade colour as _T and _FadeColor. PostEffect_Fade registers that core, picks white or black
 * from the effect id, and fade moves t_ over 2 seconds of wall-clock time, 1 to 0 when fading in
 * and 0 to 1 when fading out.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Post_Inner
{
    public class PowerEffect_Fade_Core : ImageEffectBase
    {
        //
        // Fields
        //
        private float t_;
        private Color fade_color_;

        //
        // MonoBehaviour methods.
        //
        protected void Awake()
        {
            // This value is used until setT or fade runs.
            this.t_ = 0.5f;
            this.shader = Shader.Find("ScrEff/Fade");
        }

        public void setT(float t)
        {
            this.t_ = t;
        }

        public void setFadeColor(Color c)
        {
            this.fade_color_ = c;
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            material.SetFloat("_T", t_);
            material.SetColor("_FadeColor", fade_color_);
            Graphics.Blit(source, destination, material);
        }
    }
}

public class PostEffect_Fade : PostEffectBase
{
    const float ANIM_DASH_TIME = 2.0f;

    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        this.effect_type_ = typeof(Post_Inner.PowerEffect_Fade_Core);

        base.apply(target, id);

        // Any other id leaves fade_color_ at its default, transparent black.
        switch (id) {
            case PostEffectManager.PostEffectID.FadeWhite: 
                setFadeColor(Color.white);
                break;

            case PostEffectManager.PostEffectID.FadeBlack:
                // 黒にする
                setFadeColor(Color.black);
                break;
        }
    }

    public override void remove()
    {
        base.remove();
    }

    // フェードの色変更
    // @param c    フェードの色
    public void setFadeColor(Color c)
    {
        // core_ is the component apply created, so call this only after apply.
        Post_Inner.PowerEffect_Fade_Core cmp = this.core_ as Post_Inner.PowerEffect_Fade_Core;
        cmp.setFadeColor(c);
    }

    // エフェクトのフェード処理
    public IEnumerator fade(bool is_in)
    {
        Post_Inner.PowerEffect_Fade_Core core_cmp = this.core_ as Post_Inner.PowerEffect_Fade_Core;

        float start_t = (is_in ? 1.0f : 0.0f);
        float end_t = (is_in ? 0.0f : 1.0f);

        core_cmp.setT(start_t);

        //---------
        // アニメ更新
        System.DateTime start = System.DateTime.Now;
        // The first update comes one frame later; the start value is already set.
        yield return null;
        // 明示的に抜けるまで無限ループ
        while (true) {
            System.TimeSpan span = System.DateTime.Now - start;
            float ext = (float)span.TotalMilliseconds * 0.001f;
            float t = ext / ANIM_DASH_TIME;
            if (t >= 1.0f) {
                // 補正値なので抜ける
                break;
            }

            // After 0.5 s, t is 0.25, so fading in sets 0.75 and fading out sets 0.25.
            core_cmp.setT( (is_in ? 1.0f - t : t) );
            yield return null;
        }

        // Sets the exact end value, which the loop exits before reaching.
        core_cmp.setT(end_t);
    }
}
