/*
 * Applies the inherited color collection effect, then flashes the core's OverColor from clear to
 * white twice before asking the manager to remove it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("Image Effects/PostEffect_Thunder")]
public class PostEffect_Thunder : PostEffect_ColorCollection
{
	public PostEffect_Thunder() : base()
	{
	}

	public override void apply(Camera target, PostEffectManager.PostEffectID id)
	{
		base.apply(target, id);
		StartCoroutine(play(2.0f));
	}
	
	public override void remove()
	{
		// anim_obj_ exists only once play has run, so it can be null here.
		if(anim_obj_ != null)
		{
			Destroy(anim_obj_);
		}

		base.remove();
	}

	protected IEnumerator play(float time)
	{
		var cmp = core_ as Post_Inner.PowerEffect_ColorCollection_Core;

		anim_obj_ = new GameObject("anim_obj");

		for(int i = 0; i < 2; ++i)
		{
			bool is_end = false;
			var e = TweenObject.tweenValueTo(anim_obj_, 
			(float t) => { 
				cmp.OverColor = Color.Lerp(Color.clear,Color.white, t); 
			},() => {
				is_end = true;
			} ,1.0f,iTween.EaseType.easeInOutBounce);

			yield return null;
			while(!is_end)
			{
				// The returned tween enumerator is stepped by hand once per frame until its finish
				// callback sets is_end.
				e.MoveNext();
				yield return null;
			}
		}

		yield return null;

		PostEffectManager.Instance.remove(ID);
		yield break;
	}

	GameObject anim_obj_ = null;
}
