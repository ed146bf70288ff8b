/*
 * Blends a texture over the screen: the core loads ScrEff/PostTexBlend and each frame passes its
 * blend texture, t_, UV scroll and scale to the material before blitting. PostEffect_TexBlend only
 * registers the core type; the texture and values are set on the core through its public setters.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Post_Inner
{
    public class PowerEffect_TexBlend_Core : ImageEffectBase
    {
        //
        // Fields
        //
        private Texture2D tex_;
        private float t_;
        private Vector2 uv_scroll_;
        private Vector2 tex_scale_;

        //
        // MonoBehaviour methods.
        //
        protected void Awake()
        {
            // Defaults give t_ 0, no scroll and unit scale; tex_ stays null until setTexture.
            this.t_ = 0.0f;
            this.uv_scroll_ = Vector2.zero;
            this.tex_scale_ = Vector2.one;
            this.shader = Shader.Find("ScrEff/PostTexBlend");
        }

        public void setUVScroll(Vector2 scroll)
        {
            this.uv_scroll_ = scroll;
        }

        public void setScale(Vector2 scale)
        {
            this.tex_scale_ = scale;
        }

        public void setT(float t)
        {
            this.t_ = t;
        }

        public void setTexture(Texture2D tex)
        {
            this.tex_ = tex;
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // Values are pushed every frame, so setter changes show on the next rendered frame.
            material.SetFloat("_T", t_);
            material.SetTexture("_BlendTex", tex_);
            material.SetVector("_BlendTexScrollUV", uv_scroll_);
            material.SetVector("_BlendTexScale", tex_scale_);
            Graphics.Blit(source, destination, material);
        }
    }
}

public class PostEffect_TexBlend : PostEffectBase
{
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        this.effect_type_ = typeof(Post_Inner.PowerEffect_TexBlend_Core);

        base.apply(target, id);
    }

    public override void remove()
    {
        base.remove();
    }
}
