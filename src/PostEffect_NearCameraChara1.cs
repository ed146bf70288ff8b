/*
 * Zooms toward character position 1, which nearChara maps to x 0, y 0.5.
 */
using UnityEngine;


public class PostEffect_NearCameraChara1 : PostEffect_NearCameraCharaBase {
	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		base.apply(target, id);
		nearChara(1);
	}
	public override void remove() {
		base.remove();
	}
}
