/*
 * Boots the Test scene and binds the scene's PostEffectManager to MenuCamera. Effects are then
 * applied by id, and the components they add to that camera are inspected, with private core
 * fields read through reflection. Fading effects are checked at fixed times by running the engine,
 * and their components stay on the camera until the fade-out ends. Other effects remove
 * themselves, or leave as soon as they are removed.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;
using ID = PostEffectManager.PostEffectID;

/// <summary>Post effects through the scene's PostEffectManager on a bound camera: fades, parameters, self-removal, cores.</summary>
public class PostEffectTests
{
	static PostEffectManager boot(out Camera cam)
	{
		Run.Boot(SceneBase.eScene.Test);
		Run.Until(() => Run.Panel<Menu_Test>() != null && !SceneBase.IsTransitScene, 5f, "the test scene");
		Assert.NotNull(PostEffectManager.Instance);
		cam = GameObject.Find("MenuCamera").GetComponent<Camera>();
		// Binding makes applied effects add their components to this camera's object.
		PostEffectManager.Instance.bindCamera(cam);
		return PostEffectManager.Instance;
	}

	static T field<T>(object o, string name)
	{
		// Reads a private instance field by name from the object's own type.
		return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	[Fact]
	public void SepiaFadesInAndOutThenItsComponentsGo()
	{
		PostEffectManager m = boot(out Camera cam);
		m.apply(ID.Sepia);
		PostEffectBase sepia = m.getPostEffect(ID.Sepia);
		var core = cam.GetComponent<Post_Inner.PowerEffect_Sepia_Core>();
		Assert.Same(cam.gameObject, sepia.gameObject);
		Engine.Run(0.25f);
		// Power is partway up 0.25 s after apply and holds at 0.5 once 0.6 s have passed.
		Assert.InRange(field<float>(core, "power_"), 0.1f, 0.4f);
		Engine.Run(0.35f);
		Assert.Equal(0.5f, field<float>(core, "power_"));

		m.remove(ID.Sepia);
		// Removal takes the effect off the applying list at once.
		Assert.Empty(m.getNowApplyingEffects());
		Engine.Run(0.25f);
		Assert.InRange(field<float>(core, "power_"), 0.1f, 0.4f);
		// Its components stay during the fade-out, and isDestroyOK is still false.
		Assert.False(sepia.isDestroyOK());
		Assert.True(sepia != null && core != null);
		Engine.Run(0.35f);
		// Unity's == reports both components as destroyed after the fade-out.
		Assert.True(sepia == null && core == null);
	}

	[Fact]
	public void SetParamDrivesBlurBloomAndTwirl()
	{
		PostEffectManager m = boot(out Camera cam);
		m.apply(ID.Blur);
		m.apply(ID.Bloom);
		m.apply(ID.Twirl);
		Engine.Run(0.3f);
		BlurOptimized blur = cam.GetComponent<BlurOptimized>();
		// Default blur values, before any parameter is set.
		Assert.Equal((2, 2, 1f), (blur.blurIterations, blur.downsample, blur.blurSize));
		m.getPostEffect(ID.Blur).setParam("power", 0.5f);
		// A power of 0.5 gives 1 iteration, a downsample of 1 and a size of 0.25.
		Assert.Equal((1, 1, 0.25f), (blur.blurIterations, blur.downsample, blur.blurSize));

		BloomAndFlares bloom = cam.GetComponent<BloomAndFlares>();
		Assert.NotNull(bloom.lensFlareVignetteMask);
		m.getPostEffect(ID.Bloom).setParam("hikari", 0.8f);
		m.getPostEffect(ID.Bloom).setParam("boyake", 1.2f);
		Assert.Equal((0.8f, 1.2f), (bloom.bloomIntensity, bloom.sepBlurSpread));

		Twirl twirl = cam.GetComponent<Twirl>();
		m.getPostEffect(ID.Twirl).setParam("power", 0.5f);
		m.getPostEffect(ID.Twirl).setParam("radius_y", 0.7f);
		// A power of 0.5 gives an angle of 180, and radius_y changes only the y of the radius.
		Assert.Equal(180f, twirl.angle);
		Assert.Equal(new Vector2(0.3f, 0.7f), twirl.radius);
	}

	[Fact]
	public void NoizePresetsSetTheirGrainLevels()
	{
		PostEffectManager m = boot(out Camera cam);
		foreach (var (id, level) in new[] { (ID.Noize_low, 0.5f), (ID.Noize_middle, 2f), (ID.Noize_hi, 4f), (ID.Noize_berylow, 0.05f) })
		{
			m.apply(id);
			NoiseAndScratches noise = cam.GetComponent<NoiseAndScratches>();
			Assert.Equal(level, noise.grainIntensityMax);
			Assert.True(noise.grainTexture != null && noise.scratchTexture != null);
			m.remove(id);
			Engine.Run(0.05f);
			// Noise components are gone 0.05 s after removal, with no fade-out wait.
			Assert.Null(cam.GetComponent<NoiseAndScratches>());
		}
	}

	[Fact]
	public void ThunderAndQuakeRemoveThemselves()
	{
		PostEffectManager m = boot(out Camera cam);
		m.apply(ID.Thunder);
		var flash = cam.GetComponent<Post_Inner.PowerEffect_ColorCollection_Core>();
		// The thunder flash raises the shared colour core's overlay alpha above 0.5.
		Run.Until(() => flash.OverColor.a > 0.5f, 1f, "the thunder flash");
		Run.Until(() => m.getPostEffect(ID.Thunder) == null, 3f, "the thunder to remove itself");
		Engine.Run(0.05f);
		// Once the thunder removes itself, both its core and the anim_obj it used are gone.
		Assert.True(flash == null && GameObject.Find("anim_obj") == null);

		m.apply(ID.Quake_211);
		Run.Until(() => cam.transform.localPosition != Vector3.zero, 0.2f, "the camera to shake");
		Run.Until(() => m.getPostEffect(ID.Quake_211) == null, 1f, "the quake to remove itself");
		Engine.Run(0.05f);
		Assert.Null(cam.GetComponent<Post_Inner.PowerEffect_Quake_Core>());
		// The quake shakes the camera's local position and puts it back at zero when done.
		Assert.Equal(Vector3.zero, cam.transform.localPosition);
	}

	[Fact]
	public void RunTearOtherRemovedWhileOpeningLeavesNoTweenRunning()
	{
		PostEffectManager m = boot(out Camera cam);
		m.apply(ID.RunTearOther);
		Engine.Run(0.3f);
		// Removed 0.3 s into its opening. After 2 s, neither its core nor any tween component
		// remains on the camera.
		m.remove(ID.RunTearOther);
		Engine.Run(2f);
		Assert.Null(cam.GetComponent<Post_Inner.PowerEffect_RunTearOther_Core>());
		Assert.Null(cam.GetComponent<TweenObject>());
		Assert.Null(cam.GetComponent<iTween>());
	}

	[Fact]
	public void SharedCoresTakeEachEffectsValues()
	{
		PostEffectManager m = boot(out Camera cam);
		m.apply(ID.Color_R);
		var color = cam.GetComponent<Post_Inner.PowerEffect_ColorCollection_Core>();
		Engine.Run(0.35f);
		// Color_R sets the shared colour core to (1, 0.5, 0.5) by the end of its fade-in.
		Assert.Equal(new Color(1f, 0.5f, 0.5f), color.Color);
		m.remove(ID.Color_R);
		Engine.Run(0.35f);
		Assert.True(color == null);

		m.apply(ID.Parin);
		var blend = cam.GetComponent<Post_Inner.PowerEffect_TexBlend_Core>();
		// Parin sets the blend core to the tex_parin texture with t_ at 1 right away.
		Assert.Equal("tex_parin", field<Texture2D>(blend, "tex_").name);
		Assert.Equal(1f, field<float>(blend, "t_"));

		m.apply(ID.FadeWhite);
		Assert.Equal(Color.white, field<Color>(cam.GetComponent<Post_Inner.PowerEffect_Fade_Core>(), "fade_color_"));
	}

	[Fact]
	public void RemoveAllClearsAndAnUnknownIdAppliesNothing()
	{
		PostEffectManager m = boot(out Camera cam);
		m.apply(ID.Bloom);
		m.apply(ID.Twirl);
		m.apply(ID.Dash);
		Assert.Equal(3, m.getNowApplyingEffects().Count);
		m.removeAll();
		Engine.Run(0.05f);
		Assert.Empty(m.getNowApplyingEffects());
		// After removeAll, only the Transform and Camera components remain on the camera.
		Assert.Equal(new[] { "Transform", "Camera" }, cam.GetComponents<Component>().Select(c => c.GetType().Name));

		m.apply(ID.Feather);
		// An id that the manager does not handle logs this warning and adds no component.
		Assert.Equal("[Warning] [Error!][PostEffect] invalid id : Feather", UnityEngine.Debug.Lines.Last());
		Assert.Empty(m.getNowApplyingEffects());
		Assert.Equal(2, cam.GetComponents<Component>().Length);
	}
}
