/*
 * PowerEffect_NewCamera_Core holds a progress t_, a scale and a focus point, and passes them to
 * the ScrEff/CamNear shader each frame. PostEffect_NearCameraBase drives it. play sets the focus
 * and a fixed scale of 0.5, then tweens t_ from its current value to the target over 0.25 s. close
 * replays play at the same focus toward 0 and only then calls base.remove.
 */
using UnityEngine;
using System.Collections;

namespace Post_Inner {
	public class PowerEffect_NewCamera_Core : UnityStandardAssets.ImageEffects.ImageEffectBase {
		[Range(0f, 1f)]
		public float t_ = 0f;
		[Range(0f, 4f)]
		public float scale_ = 0f;
		public Vector2 cam_pos_;

		protected void Awake() {
			t_ = 0f;
			cam_pos_ = Vector2.one * 0.5f;

			shader = Shader.Find("ScrEff/CamNear");
		}

		public void setPos(Vector2 pos) {
			cam_pos_ = pos;
		}

		public void setT(float t) {
			t_ = t;
		}

		public void setScale(float scale) {
			scale_ = scale;
		}

		void OnRenderImage(RenderTexture source, RenderTexture destination) {
			material.SetFloat("_T", t_);
			material.SetFloat("_CameraScale", scale_);
			material.SetVector("_CameraPos", cam_pos_);
			Graphics.Blit(source, destination, material);
		}
	}
}

public class PostEffect_NearCameraBase : PostEffectBase {
	protected const float ANIM_TIME = 0.25f;
	protected const float END_SIZE = 0.5f;

	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		effect_type_ = typeof(Post_Inner.PowerEffect_NewCamera_Core);
		base.apply(target, id);
	}

	public override void remove() {
		// Unity's overloaded == treats a destroyed component as null, so remove does nothing once
		// this one is gone.
		if (this == null) {
			return;
		}

		StartCoroutine(close());
	}
	//閉じるストーリー
	private IEnumerator close() {
		Post_Inner.PowerEffect_NewCamera_Core core_cmp = core_ as Post_Inner.PowerEffect_NewCamera_Core;
		if (core_cmp == null) {
			base.remove();
			yield break;
		}

		yield return StartCoroutine(play(core_cmp.cam_pos_, 0f));
		base.remove();
	}

	protected IEnumerator play(Vector2 pos, float target_t) {
		Post_Inner.PowerEffect_NewCamera_Core core_cmp = core_ as Post_Inner.PowerEffect_NewCamera_Core;

		core_cmp.setPos(pos);
		core_cmp.setScale(END_SIZE);

		// Starting from the current t_ lets an interrupted tween continue: going from 0.4 toward
		// 1, a tween value of 0.5 gives 0.7.
		float start_t = core_cmp.t_;
		var e = TweenObject.tweenValueTo(gameObject, (t) => {
			core_cmp.setT(Mathf.Lerp(start_t, target_t, t));
		}, () => {
			core_cmp.setT(target_t);
		}, ANIM_TIME, iTween.EaseType.easeInOutCubic);
		while (e.MoveNext()) {
			yield return null;
		}
	}
}
