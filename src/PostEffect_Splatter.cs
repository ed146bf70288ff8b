/*
 * Loads tex_splatter and wipes it in over 0.25 s: the blend is t squared and the UV scroll runs
 * from (1, 0) to (0, 0), so at t 0.5 the blend is 0.25. The end callback pins the blend at 1.
 */
using UnityEngine;
using System.Collections;


public class PostEffect_Splatter : PostEffect_TexBlend {
	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		base.apply(target, id);
		StartCoroutine(play());
	}
	private IEnumerator play() {
		Post_Inner.PowerEffect_TexBlend_Core core_cmp = core_ as Post_Inner.PowerEffect_TexBlend_Core;

		Texture2D tex = Resources.Load("tex_splatter") as Texture2D;
		core_cmp.setTexture(tex);

		var e = TweenObject.tweenValueTo(gameObject, (t) => {
			core_cmp.setT(t * t);
			core_cmp.setUVScroll(new Vector2(1f - t, 0f));
		}, () => {
			core_cmp.setT(1f);
		}, 0.25f, iTween.EaseType.easeInOutCubic);
		while (e.MoveNext()) {
			yield return null;
		}
	}
}
