/*
 * Zooms the near-camera effect toward the screen center (0.5, 0.5), tweening t to 1; remove zooms
 * back out.
 */
using UnityEngine;

public class PostEffect_NearCameraCenter : PostEffect_NearCameraBase {
	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		base.apply(target, id);
		StartCoroutine(play(new Vector2(0.5f, 0.5f), 1f));
	}
	public override void remove() {
		base.remove();
	}
}
