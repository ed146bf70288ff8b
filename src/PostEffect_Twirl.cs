/*
 * Wraps the standard-assets Twirl effect, mapping power onto the swirl angle and letting each
 * radius component be set on its own.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

//------------------------
// 渦
public class PostEffect_Twirl : PostEffectBase
{
    //
    // メンバ変数
    //
    protected Twirl assets_;

    //
    // 公開メソッド
    //
    // @override
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        this.effect_type_ = typeof(Twirl);

        base.apply(target, id);

        assets_ = this.core_ as Twirl;

        assets_.shader = Shader.Find("Hidden/Twirt Effect Shader");
    }

    public override void remove()
    {
        base.remove();
    }

    public override void setParam(string param_name, float value)
    {
        switch (param_name) {
            case "power":
                // Mathf.Lerp clamps power to 0–1, so 0.5 gives 180 degrees and any value above 1
                // stays at 360.
                assets_.angle = Mathf.Lerp(0.0f, 360.0f, value);
                break;
            case "radius_x":
                // radius is rebuilt whole, keeping the other component.
                assets_.radius = new Vector2(value, assets_.radius.y);
                break;
            case "radius_y":
                assets_.radius = new Vector2(assets_.radius.x, value);
                break;
        }
    }
}
