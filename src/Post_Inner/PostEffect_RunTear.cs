/*
 * PowerEffect_RunTear_Core forwards a progress T, a light color and a light power to the
 * ScrEff/RunTear shader every frame. PostEffect_RunTearBase applies that core and then runs open;
 * remove clears any TweenObject on this object and runs close. Its play sets white light at power
 * 1.5 and tweens T between two values over 3 s, ending exactly on the end value. The base open
 * does nothing and the base close only removes the effect, so PostEffect_RunTear and
 * PostEffect_CloseTear supply the actual sequences.
 */
using UnityEngine;
using System.Collections;


namespace Post_Inner {
	public class PowerEffect_RunTear_Core : UnityStandardAssets.ImageEffects.ImageEffectBase {
		private Texture2D tex_ = null;

		private int id_t_ = 0;
		private int id_light_color_ = 0;
		private int id_light_power_ = 0;

		public float t_ = 0f;
		public Color light_col_;
		public float light_power_ = 0.5f;

		protected void Awake() {
			shader = Shader.Find("ScrEff/RunTear");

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


public class PostEffect_RunTearBase : PostEffectBase {
	const float START_FLASH_TIME = 3f;

	const float LIGHT_POWER = 1.5f;

	readonly Color LIGHT_COLOR = new Color(1f, 1f, 1f);

	Post_Inner.PowerEffect_RunTear_Core core_cmp_;

	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		effect_type_ = typeof(Post_Inner.PowerEffect_RunTear_Core);
		base.apply(target, id);

		StartCoroutine(open());
	}
	public override void remove() {
		var tween = GetComponent<TweenObject>();
		// Tweens here are hosted on this gameObject, and any TweenObject still on it is destroyed
		// before close starts.
		if (tween != null) {
			Destroy(tween);
		}

		StartCoroutine(close());
	}

	protected IEnumerator play(float start_t, float end_t) {
		core_cmp_ = core_ as Post_Inner.PowerEffect_RunTear_Core;
		core_cmp_.setLightColor(LIGHT_COLOR);
		core_cmp_.setLightPower(LIGHT_POWER);

		var ease_type = iTween.EaseType.easeInCubic;
		// Rising values use ease in and falling values ease out; for example, 0 to 2.5 uses
		// easeInCubic.
		if (start_t > end_t) {
			ease_type = iTween.EaseType.easeOutCubic;
		}
		yield return StartCoroutine(TweenObject.tweenValueTo(gameObject, (float t) => {
			float val = Mathf.Lerp(start_t, end_t, t);
			core_cmp_.setT(val);
		}, () => {
			core_cmp_.setT(end_t);
		}, START_FLASH_TIME, ease_type));
	}

	//閉じるストーリー
	protected virtual IEnumerator close() {
		base.remove();
		yield break;
	}
	protected virtual IEnumerator open() {
		yield break;
	}
}
public class PostEffect_RunTear : PostEffect_RunTearBase {
	protected override IEnumerator close() {
		// Fades T from 1.5 to 0 over 3 s, then steps base.close by hand, which removes the effect.
		yield return StartCoroutine(play(1.5f, 0f));
		var e = base.close();
		while (e.MoveNext()) {
			yield return null;
		}
	}

	protected override IEnumerator open() {
		yield return StartCoroutine(play(0f, 2.5f));
	}
}
public class PostEffect_CloseTear : PostEffect_RunTearBase {
	protected override IEnumerator close() {
		var e = base.close();
		while (e.MoveNext()) {
			yield return null;
		}
	}

	protected override IEnumerator open() {
		yield return StartCoroutine(play(1.5f, 0f));
	}
}
