// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects) that the game uses; not the
// real Standard Assets. Nothing is rendered here: the effects hold the values the game sets, and OnRenderImage is
// never called by the stand-in engine.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>Base of a single-shader effect: its material is made from the shader on first use.</summary>
	public class ImageEffectBase : MonoBehaviour
	{
		public Shader shader;
		Material material_;

		/// <summary>Turns the effect off when it has no usable shader, as the real base does.</summary>
		protected virtual void Start()
		{
			if (shader == null || !shader.isSupported) enabled = false;
		}

		protected Material material
		{
			get
			{
				if (material_ == null)
				{
					material_ = new Material(shader);
					material_.hideFlags = HideFlags.HideAndDontSave;
				}
				return material_;
			}
		}

		protected virtual void OnDisable()
		{
			if (material_ != null) DestroyImmediate(material_);
			material_ = null;
		}
	}

	public class Twirl : ImageEffectBase
	{
		public Vector2 radius = new Vector2(0.3f, 0.3f);
		public float angle = 50f;
	}

	public enum HDRBloomMode { Auto, Off }

	public class BloomAndFlares : MonoBehaviour
	{
		public HDRBloomMode hdr = HDRBloomMode.Auto;
		public float bloomIntensity = 1f;
		public float bloomThreshold = 0.5f;
		public int bloomBlurIterations = 2;
		public float sepBlurSpread = 1.5f;
		public Texture2D lensFlareVignetteMask;
		public Shader lensFlareShader;
		public Shader vignetteShader;
		public Shader separableBlurShader;
		public Shader addBrightStuffOneOneShader;
		public Shader screenBlendShader;
		public Shader hollywoodFlaresShader;
		public Shader brightPassFilterShader;
	}

	public class BlurOptimized : MonoBehaviour
	{
		public int downsample = 1;
		public float blurSize = 3f;
		public int blurIterations = 2;
		public Shader blurShader;
	}

	public class NoiseAndScratches : MonoBehaviour
	{
		public float grainIntensityMax = 0.2f;
		public Texture grainTexture;
		public Texture scratchTexture;
		public Shader shaderRGB;
		public Shader shaderYUV;
	}
}
