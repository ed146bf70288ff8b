/*
 * PowerEffect_ColorCollection_Core is an image effect that loads the ScrEff/PostColorCollection
 * shader on Awake, sets neutral defaults and caches property IDs. On every rendered frame it
 * copies its five public fields onto the material and blits through it. Other scripts change the
 * look by writing those fields, as the screen-color effects do with Color.
 */
using UnityEngine;

namespace Post_Inner {
	public class PowerEffect_ColorCollection_Core : UnityStandardAssets.ImageEffects.ImageEffectBase {

		//変数名
		private int id_color_ = 0;
		private int id_over_color_ = 0;
		private int id_intensity_ = 0;
		private int id_brightness_ = 0;
		private int id_hdr_ = 0;

		public Color Color;
		[Range(0f, 2f)]
		public float Intensity;
		[Range(0f, 2f)]
		public float Brightness;
		[Range(0f, 1f)]
		public float HDR;
		public Color OverColor;

		protected void Awake() {
			shader = Shader.Find("ScrEff/PostColorCollection");

			//パラメータ初期化
			OverColor = new Color(0f, 0f, 0f ,0f);
			// White is the value the screen-color tweens start from and return to.
			Color = Color.white;
			Intensity = 1.0f;
			Brightness = 0.5f;
			HDR = 0.5f;

			//変数名格納
			id_color_ = Shader.PropertyToID("_Color");
			id_over_color_ = Shader.PropertyToID("_OverColor");
			id_intensity_ = Shader.PropertyToID("_Intensity");
			id_brightness_ = Shader.PropertyToID("_Brightness");
			id_hdr_ = Shader.PropertyToID("_HDR");
		}

		//毎フレーム実行
		void OnRenderImage(RenderTexture source, RenderTexture destination) {
			//メッシュの色情報
			material.SetColor(id_color_, Color);
			material.SetColor(id_over_color_, OverColor);
			material.SetFloat(id_intensity_, Intensity);
			material.SetFloat(id_brightness_, Brightness);
			material.SetFloat(id_hdr_, HDR);
			Graphics.Blit(source, destination, material);
		}
	}
}

public class PostEffect_ColorCollection : PostEffectBase {
	public override void apply(Camera target, PostEffectManager.PostEffectID id) {
		//エフェクトタイプ設定
		effect_type_ = typeof(Post_Inner.PowerEffect_ColorCollection_Core);
		base.apply(target, id);
	}
}
