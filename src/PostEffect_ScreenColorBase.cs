/*
 * Tints the screen through the color-collection core. apply starts play, which tweens the core's
 * Color from white to target_color_ over 0.25 s. remove runs close, which tweens the Color back to
 * white, destroys the helper object and then calls base.remove. The R, G and B subclasses set
 * target_color_ before calling base.apply, because play reads it; R, for example, gives (1, 0.5,
 * 0.5).
 */
using UnityEngine;
using System.Collections;


public class PostEffect_ScreenColorBase : PostEffect_ColorCollection {
	protected const float COLOR_HALF = 0.5f;

	protected Color target_color_;
	/// <summary>
	/// Throwaway object that hosts the tween, so it can be destroyed separately from this effect.
	/// </summary>
	GameObject anim_obj_ = null;

	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		base.apply(target, id);
		StartCoroutine(play());
	}

	public override void remove() {
		StartCoroutine(close());
	}

	private IEnumerator close() {
		Post_Inner.PowerEffect_ColorCollection_Core cmp = core_ as Post_Inner.PowerEffect_ColorCollection_Core;

		var e = TweenObject.tweenValueTo(anim_obj_, (t) => {
			cmp.Color = Color.Lerp(target_color_, Color.white, t);
		}, null, 0.25f, iTween.EaseType.linear);
		while (e.MoveNext()) {
			yield return null;
		}

		if (anim_obj_ != null) {
			GameObject.Destroy(anim_obj_);
		}
		base.remove();
	}

	private IEnumerator play() {
		Post_Inner.PowerEffect_ColorCollection_Core cmp = core_ as Post_Inner.PowerEffect_ColorCollection_Core;

		// A repeat apply destroys the previous host first, so the old one is not left behind.
		if (anim_obj_ != null) {
			GameObject.Destroy(anim_obj_);
		}
		anim_obj_ = new GameObject("ANIM_OBJ");

		var e = TweenObject.tweenValueTo(anim_obj_, (t) => {
			cmp.Color = Color.Lerp(Color.white, target_color_, t);
		}, null, 0.25f, iTween.EaseType.linear);
		while (e.MoveNext()) {
			yield return null;
		}
	}
}

public class PostEffect_ScreenColor_R : PostEffect_ScreenColorBase {
	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		target_color_ = new Color(1f, COLOR_HALF, COLOR_HALF);

		base.apply(target, id);
	}
}
public class PostEffect_ScreenColor_G : PostEffect_ScreenColorBase {
	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		target_color_ = new Color(COLOR_HALF, 1f, COLOR_HALF);

		base.apply(target, id);
	}
}
public class PostEffect_ScreenColor_B : PostEffect_ScreenColorBase {
	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		target_color_ = new Color(COLOR_HALF, COLOR_HALF, 1f);

		base.apply(target, id);
	}
}
