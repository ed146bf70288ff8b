/*
 * Sepia tint whose strength is eased in and out: the core loads ScrEff/Sepia and each frame blits
 * the image with power_ as _Power. apply starts a 0.5-second linear tween of power from 0 to 0.5,
 * remove runs the reverse tween and calls the base removal only when it ends, and setParam sets
 * power directly.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Post_Inner
{
    public class PowerEffect_Sepia_Core : ImageEffectBase
    {
        //
        // Fields
        //
        
        private float power_;

        //
        // MonoBehaviour methods.
        //
        protected void Awake() 
        {   
            // Starts untinted so nothing shows before the first tween step.
            this.power_ = 0.0f;
            this.shader = Shader.Find("ScrEff/Sepia");
        }

        public void setPower(float power)
        {
            this.power_ = power;
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            material.SetFloat("_Power", power_ );
            Graphics.Blit(source, destination, material );
        }

    }
}

public class PostEffect_Sepia : PostEffectBase
{
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        this.effect_type_ = typeof(Post_Inner.PowerEffect_Sepia_Core);

        base.apply(target, id);

        // セピアエフェクトONしてからセピアさせ始める
        StartCoroutine(play(0.0f, 0.5f));
    }

    protected IEnumerator play(float start_t, float end_t, System.Action on_end_cb = null)
    {
        Post_Inner.PowerEffect_Sepia_Core cmp = this.core_ as Post_Inner.PowerEffect_Sepia_Core;

        iTween.EaseType ease_type = iTween.EaseType.linear;

        yield return StartCoroutine(TweenObject.tweenValueTo(gameObject,
                                                             (t) =>
                                                             {
                                                                 // Halfway through the opening tween, Lerp(0, 0.5,
                                                                 // 0.5) gives 0.25.
                                                                 float tt = Mathf.Lerp(start_t, end_t, t);
                                                                 cmp.setPower(tt);
                                                             },
                                                             () =>
                                                             {
                                                                 // The completion callback lands exactly on end_t.
                                                                 cmp.setPower(end_t);
                                                             },
                                                             0.5f,
                                                             ease_type));

        // Runs only after the tween coroutine has finished, since the yield above waits for it.
        if (on_end_cb != null) {
            on_end_cb();
        }
    }

    public override void remove()
    {
        StartCoroutine(play(0.5f, 0.0f, () =>
                       {
                           // base here is PostEffectBase, so this calls the inherited removal
                           // rather than re-entering this override.
                           base.remove();
                       }));
    }

    public override void setParam(string param_name, float value)
    {
        // core_ must already exist from apply.
        Post_Inner.PowerEffect_Sepia_Core core_cmp = this.core_ as Post_Inner.PowerEffect_Sepia_Core;

        switch (param_name) {
            case "power":
                core_cmp.setPower(value);
                break;
        }
    }
}
