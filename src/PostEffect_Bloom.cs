/*
 * Bloom effect that, when applied, attaches the Standard Assets BloomAndFlares component to the
 * camera. It loads the shaders by name and a vignette mask from Resources, and sets fixed starting
 * values. setParam then adjusts intensity and blur spread.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// 高輝度
/// </summary>
public class PostEffect_Bloom : PostEffectBase
{
	private BloomAndFlares assets_;

	public override void apply( Camera target, PostEffectManager.PostEffectID id )
	{
		// Must be set before base.apply, which attaches a component of this type as core_.
		this.effect_type_ = typeof( BloomAndFlares );
		base.apply(target, id);

		this.assets_ = this.core_ as BloomAndFlares;

		assets_.lensFlareShader = Shader.Find("Hidden/LensFlareCreate");
		assets_.vignetteShader = Shader.Find("Hidden/Vignetting");
		assets_.separableBlurShader= Shader.Find("Hidden/SeparableBlurPlus");
		assets_.addBrightStuffOneOneShader = Shader.Find("Hidden/BlendOneOne");
		assets_.screenBlendShader = Shader.Find("Hidden/Blend");
		assets_.hollywoodFlaresShader = Shader.Find("Hidden/MultipassHollywoodFlares");
		assets_.brightPassFilterShader = Shader.Find("Hidden/BrightPassFilterForBloom");
		assets_.lensFlareVignetteMask = Resources.Load("Textures/VignetteMask") as Texture2D;
		assets_.bloomBlurIterations = 1;
		assets_.hdr= HDRBloomMode.Off;
		assets_.bloomThreshold = 0.05f;
	}

	public override void remove()
	{
		base.remove();
	}

	public override void setParam( string param_name , float value )
	{
		// Only "hikari" and "boyake" are handled, and other names are ignored. assets_ is set only
		// in apply, so apply must run before this.
		switch( param_name )
		{
		case "hikari":
			assets_.bloomIntensity = value;
			break;
		case "boyake":
			assets_.sepBlurSpread = value;
			break;
		}
	}

}
