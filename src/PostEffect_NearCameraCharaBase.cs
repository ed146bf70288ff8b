/*
 * nearChara spaces zoom centers 0.3 apart starting from x 0: id 1 gives 0 and id 3 gives 0.6,
 * always at y 0.5.
 */
using UnityEngine;

public class PostEffect_NearCameraCharaBase : PostEffect_NearCameraBase {
	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		base.apply(target, id);
	}
	public override void remove() {
		base.remove();
	}
	protected void nearChara(int  chara_id) {
		float x_ = (chara_id-1) * 0.3f;
		float y_ = 0.5f;
		StartCoroutine(play(new Vector2(x_, y_), 1f));
	}
}
