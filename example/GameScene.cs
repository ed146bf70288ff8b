// The host's part of the Unity scene: the objects the scene held, with their inspector values. The stand-in's
// SceneManager calls Build on every (re)load, as Unity reloads the scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public static class GameScene
{
	/// <summary>Main's inspector value: the first scene.</summary>
	public static SceneBase.eScene BootScene = SceneBase.eScene.Logo;

	/// <summary>Starts a run: clears the engine, registers the builder and loads the scene.</summary>
	public static void Start(SceneBase.eScene boot)
	{
		Engine.Reset();
		BootScene = boot;
		Engine.SceneBuilder = Build;
		UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
		Engine.Frame();
		// A boot past Title skips what Title loads for the later scenes: the card atlas sprites (Scene_Title.load).
		if (boot >= SceneBase.eScene.Gacha) ResourceManager.LoadSprites();
	}

	public static void Build(string sceneName)
	{
		// Objects are built inactive, given their inspector values, then activated, so Awake sees the values.
		GameObject main = new GameObject("Main");
		main.SetActive(false);
		Main m = main.AddComponent<Main>();
		m.BootScene = BootScene;
		m.ad_full_screen = main.AddComponent<AdFullScreen>();
		main.SetActive(true);

		GameObject menuCamera = new GameObject("MenuCamera") { tag = "MenuCamera" };
		Camera cam = menuCamera.AddComponent<Camera>();
		cam.orthographic = true;
		cam.clearFlags = CameraClearFlags.Depth;
		new GameObject("global_fade_pos").transform.SetParent(menuCamera.transform, false);
		GameObject worldCamera = new GameObject("WorldCamera") { tag = "WorldCamera" };
		worldCamera.AddComponent<Camera>();

		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("FadeSystem").AddComponent<FadeSystem>();

		GameObject sound = new GameObject("Sound");
		sound.SetActive(false);
		Sound s = sound.AddComponent<Sound>();
		s.bgm_clip = clips("Sound/BGM", System.Enum.GetNames(typeof(Sound.eBGMRoot)).Where(n => n != "Max"));
		s.se_clip = clips("Sound/SE", System.Enum.GetNames(typeof(Sound.eSERoot)).Where(n => n != "Invalid" && n != "Max"));
		sound.SetActive(true);

		GameObject ugui = new GameObject("UGUIManager");
		ugui.SetActive(false);
		UGUIManager u = ugui.AddComponent<UGUIManager>();
		u.Fonts = new[] { new Font("Default") };
		ugui.SetActive(true);

		new GameObject("ResourceManager").AddComponent<ResourceManager>();

		// The banner that selects AdManager.SelectedAdInfo (read by Title, Gacha, Collection, MiniGame).
		new GameObject("AdBigBannerTop").AddComponent<AdBigBannerTop>();

		// Text by message id (MessageSystem.Instance, GP.getMsg, UGUILabel.MsgID, UGUITMProControl.MessageID).
		new GameObject("MessageSystem").AddComponent<MessageSystem>();

		// Achievement values and enabled flags, from GP's achievement tables.
		new GameObject("AchievementManager").AddComponent<AchievementManager>();

		// Reached only through PostEffectManager.Instance (set in its Awake; nothing in the code adds it).
		new GameObject("PostEffectManager").AddComponent<PostEffectManager>();

		// The debug menu (it removes itself unless Configs.IsDebug), and in a debug build the log and info overlays.
		new GameObject("DebugMenuManager").AddComponent<DebugMenuManager>();
		if (Configs.IsDebug)
		{
			new GameObject("DebugLogDrower").AddComponent<DebugLogDrower>();
			GameObject infos = new GameObject("GameInfos");
			new GameObject("GameInfo_FPS").AddComponent<GameInfo_FPS>().transform.SetParent(infos.transform);
			new GameObject("GameInfo_Server").AddComponent<GameInfo_Server>().transform.SetParent(infos.transform);
			infos.AddComponent<GameInfos>().TextSize = 20f;
		}
	}

	static List<Sound.Data> clips(string folder, IEnumerable<string> names)
	{
		return names.Select(n => new Sound.Data(Resources.Load<AudioClip>(folder + "/" + n))).ToList();
	}
}
