/*
 * Overlays the tex_parin resource at full strength (t of 1) as soon as the texture-blend effect is
 * applied, with no tween.
 */
using UnityEngine;

public class PostEffect_Parin : PostEffect_TexBlend {
	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		base.apply(target, id);
		Post_Inner.PowerEffect_TexBlend_Core core_cmp_ = core_ as Post_Inner.PowerEffect_TexBlend_Core;

		Texture2D tex = Resources.Load("tex_parin") as Texture2D;
		core_cmp_.setTexture(tex);
		core_cmp_.setT(1f);
	}
}
