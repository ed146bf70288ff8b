/*
 * Checks achievements by calling AchievementManager.UpdateValue in the booted test scene and then
 * reading the debug log for "achievement_enable <id>" lines. boot clears the log once the scene
 * has settled. Each check therefore sees only lines logged by this test's own updates. The last
 * test adds a second manager and expects it to be removed after one frame, leaving the first as
 * the only one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Achievements from GP's tables (Data/achievement*.json): values, judged conditions, enabled flags.</summary>
public class AchievementTests
{
	/// <summary>
	/// Contains on a collection of lines compares whole lines, so a line for achievement 10 never
	/// passes for id 1.
	/// </summary>
	static bool enabled(int id) { return UnityEngine.Debug.Lines.Contains("achievement_enable " + id); }

	static void boot()
	{
		Run.Boot(SceneBase.eScene.Test);
		Run.Until(() => Run.Panel<Menu_Test>() != null && !SceneBase.IsTransitScene, 5f, "the test scene");
		// Clearing after the transition ends drops any enable lines logged during boot, so
		// enabled() reflects only the updates that follow.
		UnityEngine.Debug.Lines.Clear();
	}

	[Fact]
	public void AnIntKeyPastItsJudgeValueEnablesOnlyItsAchievements()
	{
		boot();
		AchievementManager.Instance.UpdateValue("card_num", 1);
		Assert.True(enabled(1));	// card_num >= 1
		Assert.False(enabled(2));	// card_num >= 10
		Assert.False(enabled(6));	// coin_num != 100: holds, but coin_num is untouched
	}

	[Theory]
	[InlineData("coin_num", 499, 500, 4)]	// coin_num = 500
	[InlineData("card_num", 4, 3, 5)]		// card_num <= 3
	[InlineData("coin_num", 100, 101, 6)]	// coin_num != 100
	public void EachJudgeTypeJudgesAsWritten(string key, int miss, int hit, int id)
	{
		boot();
		// The miss value comes first and must not enable the achievement. For coin_num = 500, 499
		// fails, then 500 passes.
		AchievementManager.Instance.UpdateValue(key, miss);
		Assert.False(enabled(id));
		AchievementManager.Instance.UpdateValue(key, hit);
		Assert.True(enabled(id));
	}

	[Fact]
	public void ABoolKeySetTrueEnablesItsAchievement()
	{
		boot();
		AchievementManager.Instance.UpdateValue("is_complete", true);
		Assert.True(enabled(7));	// is_complete = 1
	}

	[Fact]
	public void ASecondAchievementManagerRemovesItself()
	{
		boot();
		AchievementManager first = AchievementManager.Instance;
		AchievementManager second = new GameObject("AchievementManager2").AddComponent<AchievementManager>();
		Engine.Frame();
		Assert.True(second == null);
		Assert.Same(first, Object.FindObjectsOfType<AchievementManager>().Single());
	}
}
