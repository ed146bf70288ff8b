/*
 * Wraps the standard-assets NoiseAndScratches effect: apply registers it as the effect type, takes
 * the created component, and supplies its two shaders plus grain and scratch textures loaded from
 * Resources. The numbered subclasses differ only in the grain intensity they set straight after
 * apply.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

//------------------------
// ノイズ
public class PostEffect_Noize : PostEffectBase
{
    //
    // メンバ変数
    //
    NoiseAndScratches assets_;

    //
    // 公開メソッド
    //
    // @override
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        // Set before base.apply; core_ is read only afterwards and cast to this same type.
        this.effect_type_ = typeof(NoiseAndScratches);

        base.apply(target, id);

        assets_ = this.core_ as NoiseAndScratches;

        assets_.shaderRGB = Shader.Find("Hidden/Noise Shader RGB");
        assets_.shaderYUV = Shader.Find("Hidden/Noise Shader YUV");
        assets_.grainTexture = Resources.Load("Textures/NoiseEffectGrain") as Texture2D;
        assets_.scratchTexture = Resources.Load("Textures/NoiseEffectScratch") as Texture2D;
    }

    public override void remove()
    {
        base.remove();
    }

    public override void setParam(string param_name, float value)
    {
        // Writes through assets_, which apply sets, so call this only after apply.
        switch (param_name) {
            case "power":
                // Only the maximum grain intensity is driven; the other noise settings stay as
                // they are.
                assets_.grainIntensityMax = value;
                break;
        }
    }
}

public class PostEffect_Noize1 : PostEffect_Noize
{
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        base.apply(target, id);
        // The other subclasses set 2, 4 and 0.05 in the same way.
        setParam("power", 0.5f);
    }
}

public class PostEffect_Noize2 : PostEffect_Noize
{
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        base.apply(target, id);
        setParam("power", 2.0f);
    }
}

public class PostEffect_Noize3 : PostEffect_Noize
{
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        base.apply(target, id);
        setParam("power", 4.0f);
    }
}

public class PostEffect_Noize4 : PostEffect_Noize
{
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        base.apply(target, id);
        setParam("power", 0.05f);
    }
}
