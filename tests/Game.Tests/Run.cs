// Starts the game the way the example does, in a fresh stand-in world with its own save folder, and drives frames.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Run
{
	/// <summary>Boots through Main into the scene, as `dotnet run --project example SCENE` does.</summary>
	public static void Boot(SceneBase.eScene scene)
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		ResetStatics();
		Engine.RealTime = true;
		GameScene.Start(scene);
	}

	/// <summary>A new process would start with these statics unset; the world is reset within one process here.</summary>
	static void ResetStatics()
	{
		// Plain singletons made on first use (a static field of the class's own type): GP, the Jalrinex managers…
		foreach (Type type in typeof(SceneBase).Assembly.GetTypes())
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
				if (field.FieldType == type && !field.IsInitOnly && !field.IsLiteral && !type.IsValueType) field.SetValue(null, null);
		// AdManager's instance is set once by its static initializer: a new one, as a new process would have.
		typeof(AdManager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Activator.CreateInstance(typeof(AdManager), true));
		typeof(SaveLoad).GetField("doc_path_", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, string.Empty);
		ResourceManager.clearSpriteCache();
		UnityEngine.Debug.Lines.Clear();
		Type t = typeof(SceneBase);
		const BindingFlags f = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
		t.GetField("next_", f).SetValue(null, SceneBase.eScene.MAX);
		t.GetField("prev_", f).SetValue(null, SceneBase.eScene.MAX);
		t.GetField("isTransitScene_", f).SetValue(null, false);
		t.GetProperty("NowScene", f).SetValue(null, null);
		foreach (FieldInfo d in t.GetFields(f)) if (typeof(Delegate).IsAssignableFrom(d.FieldType)) d.SetValue(null, null);
	}

	/// <summary>Runs frames until the condition holds; fails the test after the given game time.</summary>
	public static void Until(Func<bool> condition, float seconds, string what)
	{
		Assert.True(Engine.RunUntil(condition, seconds), "timed out waiting for " + what);
	}

	/// <summary>The open panel's menu component of the type, or null.</summary>
	public static T Panel<T>() where T : MenuBase { return UnityEngine.Object.FindObjectOfType<T>(); }

	public static void Click(string path)
	{
		GameObject go = Program.FindPath(path);
		Assert.True(go != null, "no active object at " + path);
		UnityEngine.EventSystems.EventSystem.Click(go);
		Engine.Run(0.1f);
	}
}
