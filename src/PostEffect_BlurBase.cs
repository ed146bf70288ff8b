/*
 * Drives the standard-assets BlurOptimized effect from a single 0–1 "power" value. apply registers
 * BlurOptimized as the effect type, takes the created component and gives it the fast-blur shader.
 * play tweens power linearly either way, and a closing tween hands off to the base removal only
 * once power reaches 0.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class PostEffect_BlurBase : PostEffectBase
{
    private BlurOptimized assets_;

    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        effect_type_ = typeof(BlurOptimized);

        base.apply(target, id);

        assets_ = this.core_ as BlurOptimized;

        assets_.blurShader = Shader.Find("Hidden/FastBlur");
    }

    protected IEnumerator play(float time, bool is_open)
    {
        yield return StartCoroutine(TweenObject.tweenValueTo(gameObject,
                                                             (t) => {
                                                                 if (is_open) {
                                                                     setParam("power", t);
                                                                 } else {
                                                                     setParam("power", 1.0f - t);
                                                                 }
                                                             },
                                                             () => {
                                                                 if (!is_open) {
                                                                     // base here is PostEffectBase, so this skips any
                                                                     // subclass remove override, which would start
                                                                     // another fade.
                                                                     base.remove();
                                                                 }
                                                             },
                                                             time,
                                                             iTween.EaseType.linear));
    }

    public override void setParam(string param_name, float value)
    {
        // assets_ is null until apply has run, so earlier calls are ignored instead of failing.
        if (assets_ == null) {
            return;
        }

        switch (param_name) {
            case "power":
                // Power 1 gives 2 iterations, downsample 2 and size 1; power 0.5 gives 1, 1 and
                // 0.25; anything below 0.5 truncates both counts to 0.
                assets_.blurIterations = (int)(value * 2.0f);
                assets_.downsample = (int)(value * 2.0f);
                assets_.blurSize = value * value;
                break;
        }
    }
}
