/*
 * Applies the inherited color collection effect, then a one-step coroutine tints the core yellow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("Image Effects/PostEffect_StunGun")]
public class PostEffect_StunGun : PostEffect_ColorCollection
{
	public PostEffect_StunGun() : base()
	{
	}

	public override void apply(Camera target, PostEffectManager.PostEffectID id)
	{
		base.apply(target, id);

		StartCoroutine(play(2.0f));
	}
	
	protected IEnumerator play(float time)
	{
		// StartCoroutine runs this body up to its yield immediately, so the tint lands within
		// apply.
		var cmp = core_ as Post_Inner.PowerEffect_ColorCollection_Core;
		cmp.Color = Color.yellow;
		yield break;
	}
}
