/*
 * PowerEffect_RunTearOther_Core mirrors the RunTear core but uses the ScrEff/RunTearOther shader.
 * PostEffect_RunTearOther raises T from 0 to 2.5 over 1 s, then keeps it pulsing in a ping-pong
 * loop until it is closed. Closing stops open, drops the loop, eases T from its current value to 0
 * and then calls base.remove. is_close_ and loop_obj_ are what let remove cut the pulse short.
 */
using UnityEngine;
using System.Collections;


namespace Post_Inner {
	public class PowerEffect_RunTearOther_Core : UnityStandardAssets.ImageEffects.ImageEffectBase {
		private Texture2D tex_ = null;

		private int id_t_ = 0;
		private int id_light_color_ = 0;
		private int id_light_power_ = 0;

		public float t_ = 0f;
		public Color light_col_;
		public float light_power_ = 0.5f;

		protected void Awake() {
			shader = Shader.Find("ScrEff/RunTearOther");

			id_t_ = Shader.PropertyToID("_T");
			id_light_color_ = Shader.PropertyToID("_LightColor");
			id_light_power_ = Shader.PropertyToID("_LightPower");
		}

		public void setT(float t) {
			t_ = t;
		}
		public void setLightColor(Color col) {
			light_col_ = col;
		}
		public void setLightPower(float power) {
			light_power_ = power;
		}

		void OnRenderImage(RenderTexture source, RenderTexture destination) {
			material.SetFloat(id_t_, t_);
			material.SetColor(id_light_color_, light_col_);
			material.SetFloat(id_light_power_, light_power_);

			Graphics.Blit(source, destination, material);
		}
	}
}

public class PostEffect_RunTearOther : PostEffectBase {
	const float START_FLASH_TIME = 1f;

	const float LIGHT_POWER = 0.5f;

	readonly Color LIGHT_COLOR = new Color(1f, 1f, 1f);

	bool is_close_ = false;
	TweenObject loop_obj_;

	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		effect_type_ = typeof(Post_Inner.PowerEffect_RunTearOther_Core);
		base.apply(target, id);


		// Started by name because StopCoroutine(string) in remove can only stop coroutines started
		// that way.
		StartCoroutine("open");
	}
	public override void remove() {
		if (this == null) {
			return;
		}

		StopCoroutine("open");
		if (loop_obj_ != null) {
			Destroy(loop_obj_);
			loop_obj_ = null;
		}

		StartCoroutine(close());
	}

	protected IEnumerator play(float start_t, float end_t) {
		Post_Inner.PowerEffect_RunTearOther_Core core_cmp = core_ as Post_Inner.PowerEffect_RunTearOther_Core;
		core_cmp.setLightColor(LIGHT_COLOR);
		core_cmp.setLightPower(LIGHT_POWER);

		var ease_type = iTween.EaseType.easeInCirc;
		if (start_t > end_t) {
			ease_type = iTween.EaseType.easeOutCirc;
		}
		yield return StartCoroutine(TweenObject.tweenValueTo(gameObject, (float t) => {
			float val = Mathf.Lerp(start_t, end_t, t);
			core_cmp.setT(val);
		}, null, START_FLASH_TIME, ease_type));
		// An opening that ends after close began starts no loop, which nothing would remove.
		if (start_t < end_t && !is_close_) {
			var e = TweenObject.tweenValueTo(gameObject, (float t) => {
				// The loop swings between end_t and 85% of the rise: for 0 to 2.5, max_val is
				// 2.125, so T pulses between 2.5 and 2.125.
				float sub_val = end_t - start_t;
				sub_val *= 0.85f;
				float max_val = sub_val + start_t;
				float val =  Mathf.Lerp(end_t, max_val, t);

				core_cmp.setT(val);
			}, null, START_FLASH_TIME, iTween.EaseType.linear, iTween.LoopType.pingPong, 
			                          (o) => {
				// The loop's TweenObject is kept so remove can destroy it.
				loop_obj_ = o;
			});

			while (e.MoveNext()) {
				// Checked each frame so close can end this wait even while the loop keeps going.
				if (is_close_) {
					break;
				}

				yield return null;
			}
		}
	}


	//閉じるストーリー
	protected virtual IEnumerator close() {
		is_close_ = true;
		Post_Inner.PowerEffect_RunTearOther_Core core_cmp_ = core_ as Post_Inner.PowerEffect_RunTearOther_Core;
		// Starts from the current T, so start_t > end_t picks easeOutCirc and skips the loop
		// branch.
		yield return StartCoroutine(play(core_cmp_.t_, 0f));

		base.remove();

	}
	protected virtual IEnumerator open() {
		yield return StartCoroutine(play(0f, 2.5f));

	}
}
