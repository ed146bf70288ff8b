/*
 * Same blur pattern as the 1.5 variant, but passes 0.5 to play both ways.
 */
using UnityEngine;

public class PostEffect_Blur401 : PostEffect_BlurBase {
	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		base.apply(target, id);
		StartCoroutine(play(0.50f, true));
	}
	public override void remove() {
		StartCoroutine(play(0.50f, false));
	}
}
