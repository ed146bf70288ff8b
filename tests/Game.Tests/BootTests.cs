/*
 * Boots the game at a chosen scene and follows the start-up path. The logo is skipped with Return
 * taps until Title shows. Title's icon link and its Escape quit dialog are checked, then a BGM
 * switch made while a fade-out is still under way. Last, booting straight into a scene must open
 * that scene's menu.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start: Main boots the first scene; the logos lead to Title; Title's buttons, BGM and quit dialog.</summary>
public class BootTests
{
	static void skipLogoToTitle()
	{
		Run.Until(() => Run.Panel<Menu_Logo>() != null, 5f, "the logo panel");
		// Taps Return every 0.2 s of engine time, at most 30 times (about 6 s), and stops as soon
		// as Title's panel exists. The assert below fails if it never appears.
		for (int i = 0; i < 30 && Run.Panel<Menu_Title>() == null; i++) { Input.Tap(KeyCode.Return); Engine.Run(0.2f); }
		Assert.NotNull(Run.Panel<Menu_Title>());
	}

	[Fact]
	public void MainBootsThroughTheLogoToTitle()
	{
		Run.Boot(SceneBase.eScene.Logo);
		Assert.NotNull(Main.Instance);
		skipLogoToTitle();
		Assert.Equal("Scene_Title", SceneBase.NowScene.GetType().Name);
		Assert.NotNull(Program.FindPath("Buttons/StartButton"));
	}

	[Fact]
	public void TitleIconOpensItsPageAndEscapeAsksToQuit()
	{
		Run.Boot(SceneBase.eScene.Title);
		Run.Until(() => Run.Panel<Menu_Title>() != null && !SceneBase.IsTransitScene, 5f, "the title panel");
		// The click must add the icon's page to Application.OpenedURLs, and the newest entry is
		// compared.
		Run.Click("Icon/twitter");
		Assert.Equal("https://twitter.com/", Application.OpenedURLs.Last());

		Input.Tap(KeyCode.Escape);
		Engine.Run(0.1f);
		Assert.True(DialogManager.Instance.IsOpen);
		// Answering no must close the dialog without a quit request. The second Escape opens it
		// again, and yes must set Engine.QuitRequested.
		Assert.True(DialogManager.Instance.Answer(false));
		Engine.Run(0.1f);
		Assert.False(Engine.QuitRequested);
		Input.Tap(KeyCode.Escape);
		Engine.Run(0.1f);
		Assert.True(DialogManager.Instance.Answer(true));
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void BGMPlayedWhileItsSourceStillFadesOutKeepsPlaying()
	{
		Run.Boot(SceneBase.eScene.Title);
		Run.Until(() => Run.Panel<Menu_Title>() != null && !SceneBase.IsTransitScene, 5f, "the title panel");
		// Lets the scene run 1.1 s first. bgm_001 is then asked for only 0.3 s after bgm_002,
		// while the earlier source may still be fading out. The asserts require the source whose
		// clip is bgm_001 to end up playing.
		Engine.Run(1.1f);
		Sound.Instance.playBGM(Sound.eBGMRoot.bgm_002, true);
		Engine.Run(0.3f);
		Sound.Instance.playBGM(Sound.eBGMRoot.bgm_001, true);
		Engine.Run(1f);
		Assert.Equal("bgm_001", Sound.Instance.getPlayBGM()?.name);
		Assert.True(Sound.Instance.BGMClip.Single(a => a.clip == Sound.Instance.getPlayBGM()).isPlaying);
	}

	[Theory]
	[InlineData(SceneBase.eScene.GchLogo, typeof(Menu_GchLogo))]
	[InlineData(SceneBase.eScene.Test, typeof(Menu_Test))]
	public void BootSceneOpensThatScene(SceneBase.eScene scene, System.Type menu)
	{
		Run.Boot(scene);
		Run.Until(() => Object.FindObjectOfType(menu) != null, 5f, menu.Name);
	}
}
