/*
 * Zooms toward character position 2, which nearChara maps to x 0.3, y 0.5.
 */
using UnityEngine;


public class PostEffect_NearCameraChara2 : PostEffect_NearCameraCharaBase {
	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		base.apply(target, id);
		nearChara(2);
	}
	public override void remove() {
		base.remove();
	}
}
