/*
 * Blur that animates in on apply and out on remove, passing 1.5 to play both ways.
 */
using UnityEngine;

public class PostEffect_Blur400 : PostEffect_BlurBase {
	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		base.apply(target, id);
		StartCoroutine(play(1.50f, true));
	}
	public override void remove() {
		StartCoroutine(play(1.50f, false));
	}
}
