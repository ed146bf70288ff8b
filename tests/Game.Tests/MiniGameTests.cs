/*
 * Plays the mini game scene through its buttons and keys. GP's private janken and roulette tables
 * are replaced by reflection so that each outcome is fixed. Coin counts are read from GP, and
 * labels from TMPro texts. A round takes a stake of 10 when a hand is picked. A win runs the
 * roulette, whose lamp sets the payout rate, and the player can then continue with a double-up or
 * end. Losses near zero coins lead to the reward movie panel or back to the Gacha scene.
 */
using System.Linq;
using System.Reflection;
using Param.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The mini game: the bet, janken on the table's odds, the roulette and payout, continue/end, the way back.</summary>
public class MiniGameTests
{
	const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

	static MiniGameSceneManager boot(int coins)
	{
		Run.Boot(SceneBase.eScene.MiniGame);
		Run.Until(() => Run.Panel<Menu_MiniGame>()?.OnDecideCB != null, 5f, "the mini game panel");
		// Coins are set after the panel is ready, so the scene's own setup does not overwrite
		// them.
		GP.Instance.setCoin(coins);
		return Singleton<MiniGameSceneManager>.Instance;
	}

	/// <summary>Fixed janken rows (double-up count, judge_id, weight, weight taken off in double-ups).</summary>
	static void janken(params (int num, int judge, float p, float dec)[] rows)
	{
		// Replaces GP's janken_data_ list with these rows only.
		typeof(GP).GetField("janken_data_", Private).SetValue(GP.Instance, rows.Select(r => new JankenData { double_up_num = r.num, judge_id = r.judge, probability = r.p, probability_rate_dec = r.dec }).ToList());
	}

	/// <summary>Fixed roulette rows: one lamp for every count.</summary>
	static void rouletteLamp(int lamp)
	{
		// Rows for double-up counts 0 to 4 share one lamp with probability 1, so every spin stops
		// on that lamp.
		typeof(GP).GetField("roulette_data_", Private).SetValue(GP.Instance, Enumerable.Range(0, 5).Select(n => new RouletteData { double_up_num = n, board_eyes_id = lamp, probability = 1 }).ToList());
	}

	/// <summary>
	/// True only when the object exists and its UGUIButton is enabled.
	/// </summary>
	static bool enabled(string path) { return Program.FindPath(path)?.GetComponent<UGUIButton>().enabled == true; }
	static string label(string path) { return Program.FindPath(path).GetComponent<TMPro.TextMeshProUGUI>().text; }
	static bool inScene(string name) { return SceneBase.NowScene?.GetType().Name == name; }

	/// <summary>Taps start (the bet) and picks Goo.</summary>
	static void startAndPickGoo()
	{
		Run.Click("Buttons/StartButton");
		Run.Until(() => enabled("JankenButtons/gu"), 3f, "the hand buttons");
		Run.Click("JankenButtons/gu");
	}

	static void lose()
	{
		startAndPickGoo();
		Run.Until(() => enabled("ContenueBtn/contenue"), 3f, "continue or end");
	}

	[Fact]
	public void WinRunsTheRouletteAndStopPaysTheMultipliedStake()
	{
		boot(100);
		janken((0, (int)JudgeResult.WIN, 1, 0));
		rouletteLamp((int)RouletteResultRotateLight.WIN7);
		startAndPickGoo();
		// The stake of 10 has been taken, leaving 90 of the 100 coins.
		Assert.Equal(90, GP.Instance.getCoin());
		// Holding Circle skips the spin (unskipped it takes some 6 s).
		Input.Hold(KeyCode.Return);
		Run.Until(() => enabled("ContenueBtn/end"), 3f, "the double-up choice");
		Input.Release(KeyCode.Return);
		Assert.True(Program.FindPath("number_light/06/on").GetComponent<Image>().enabled);
		// The win shows 80 on the bet label, 8 times the stake of 10, while the coins stay at 90
		// until the round ends.
		Assert.Equal("80", label("coin/Bet"));
		Assert.Equal(90, GP.Instance.getCoin());

		int coinSounds = AudioSource.Played.Count(c => c == "se_0005");
		Run.Click("ContenueBtn/end");
		Run.Until(() => enabled("Buttons/StartButton"), 3f, "a new game");
		// Ending pays the 80: 90 + 80 = 170, with the coin sound played 8 times.
		Assert.Equal(170, GP.Instance.getCoin());
		Assert.Equal(coinSounds + 8, AudioSource.Played.Count(c => c == "se_0005"));
		// Calls GP's private localLoad. The 170 read back shows the payout was saved.
		typeof(GP).GetMethod("localLoad", Private).Invoke(GP.Instance, null);
		Assert.Equal(170, GP.Instance.getCoin());
	}

	[Fact]
	public void DoubleUpKeepsTheStakeAndTheLimitPaysOutAndReturnsToGacha()
	{
		var manager = boot(100);
		janken((0, (int)JudgeResult.WIN, 1, 0));
		rouletteLamp((int)RouletteResultRotateLight.WIN5);
		startAndPickGoo();
		Input.Hold(KeyCode.Return);
		Run.Until(() => enabled("ContenueBtn/contenue"), 3f, "the double-up choice");
		Run.Click("ContenueBtn/contenue");
		Run.Until(() => enabled("JankenButtons/gu"), 3f, "the double-up round");
		// Continuing keeps the won 40 as the new stake.
		Assert.Equal("40", label("coin/Bet"));
		// Escape during the double-up round does not leave the scene.
		Input.Tap(KeyCode.Escape);
		Engine.Run(1.5f);
		Assert.True(inScene("Scene_MiniGame"));
		// Sets a large stake through reflection. The next win with the WIN5 lamp pays 10000 and
		// returns to Gacha.
		typeof(MiniGameSceneManager).GetField("bet_coin", Private).SetValue(manager, 2500);
		Run.Click("JankenButtons/gu");
		Run.Until(() => inScene("Scene_Gacha"), 6f, "the return to Gacha");
		Input.Release(KeyCode.Return);
		Assert.Equal(90 + 10000, GP.Instance.getCoin());
	}

	[Fact]
	public void DrawPicksAgainInTheSameRound()
	{
		boot(100);
		janken((0, (int)JudgeResult.DRAW, 1, 0));
		startAndPickGoo();
		// The hand buttons turn off for the judge and then come back for another pick in the same
		// round.
		Run.Until(() => !enabled("JankenButtons/gu"), 1f, "the judge");
		Run.Until(() => enabled("JankenButtons/gu"), 3f, "the hands again");
		Assert.False(enabled("ContenueBtn/contenue"));
		// A draw neither offers continue nor takes a new stake.
		Assert.Equal(90, GP.Instance.getCoin());
	}

	[Fact]
	public void LossContinueBetsANewStakeAndEndStartsANewGame()
	{
		boot(100);
		janken((0, (int)JudgeResult.LOSE, 1, 0));
		lose();
		Run.Click("ContenueBtn/contenue");
		Run.Until(() => enabled("JankenButtons/gu"), 3f, "the next round");
		// Continuing does not take the stake yet. Picking the next hand does, leaving 80.
		Assert.Equal(90, GP.Instance.getCoin());
		Run.Click("JankenButtons/gu");
		Run.Until(() => enabled("ContenueBtn/end"), 3f, "continue or end");
		Assert.Equal(80, GP.Instance.getCoin());
		Run.Click("ContenueBtn/end");
		Run.Until(() => enabled("Buttons/StartButton"), 3f, "a new game");
		Assert.True(inScene("Scene_MiniGame"));
	}

	[Fact]
	public void LossAtZeroCoinsOffersTheMovieAndItsCoinsKeepThePlayerIn()
	{
		// A stake of 10 from 10 coins leaves 0 after the loss.
		boot(10);
		janken((0, (int)JudgeResult.LOSE, 1, 0));
		lose();
		Run.Click("ContenueBtn/contenue");
		Run.Until(() => Run.Panel<Menu_GetCoin>() != null, 2f, "the reward movie panel");
		Run.Click("MovieButton/movieButton");
		Run.Until(() => Run.Panel<Menu_WatchedMovie>() != null, 3f, "the watched movie panel");
		// Watching the movie gives 80 coins, shown both in GP and on its panel.
		Assert.Equal(80, GP.Instance.getCoin());
		Assert.Equal("80", label("WatchedMovie/Coin"));
		Run.Click("WatchedMovie/Buttons/CloseButton");
		Run.Until(() => enabled("JankenButtons/gu"), 3f, "the next round");
		Assert.Equal("80", label("coin/Coin"));
	}

	[Theory]
	[InlineData(10)]
	[InlineData(15)]
	public void LossBelowTheStakeReturnsToGachaOnClosingTheMoviePanelOrOnEnd(int coins)
	{
		boot(coins);
		janken((0, (int)JudgeResult.LOSE, 1, 0));
		lose();
		Run.Click("ContenueBtn/contenue");
		Run.Until(() => Run.Panel<Menu_GetCoin>() != null, 2f, "the reward movie panel");
		// With 10 or 15 coins, the loss leaves fewer than the stake of 10. Closing the movie panel
		// then returns to Gacha, as End does further down.
		Run.Click("CloseButton/CloseButton");
		Run.Until(() => inScene("Scene_Gacha"), 3f, "the return to Gacha");

		boot(coins);
		janken((0, (int)JudgeResult.LOSE, 1, 0));
		lose();
		Run.Click("ContenueBtn/end");
		Run.Until(() => inScene("Scene_Gacha"), 3f, "the return to Gacha");
	}

	[Fact]
	public void BackAndEscapeReturnToGachaButEscapeNotDuringABet()
	{
		boot(100);
		Run.Click("Buttons/BackButton");
		Run.Until(() => inScene("Scene_Gacha"), 3f, "the return to Gacha");

		boot(100);
		janken((0, (int)JudgeResult.LOSE, 1, 0));
		lose();
		// Escape while the continue/end choice is shown keeps the scene.
		Input.Tap(KeyCode.Escape);
		Engine.Run(1.5f);
		Assert.True(inScene("Scene_MiniGame"));
		Run.Click("ContenueBtn/end");
		Run.Until(() => enabled("Buttons/StartButton"), 3f, "a new game");
		Input.Tap(KeyCode.Escape);
		Run.Until(() => inScene("Scene_Gacha"), 3f, "the return to Gacha");
	}

	[Fact]
	public void JudgeDrawsFromTheRowsForTheDoubleUpCountAndTheOpponentsHandFits()
	{
		var manager = boot(100);
		// Rows are given for double-up counts 0, 1 and 3. The second row carries a decrease of 1.
		janken((0, (int)JudgeResult.WIN, 1, 0), (1, (int)JudgeResult.WIN, 1, 1), (1, (int)JudgeResult.LOSE, 1, 0), (3, (int)JudgeResult.DRAW, 1, 0));
		FieldInfo count = typeof(MiniGameSceneManager).GetField("double_up_count", Private);
		// Sets the private double-up count and then judges a Goo pick.
		int judge(int doubleUps) { count.SetValue(manager, doubleUps); return manager.Judge((int)JankenPattern.GOO); }
		// Ten tries each: count 0 always wins, count 2 always loses under the count 1 rows, and
		// count 7 always draws under the count 3 row.
		for (int i = 0; i < 10; i++)
		{
			Assert.Equal((int)JudgeResult.WIN, judge(0));
			Assert.Equal((int)JudgeResult.LOSE, judge(2));
			Assert.Equal((int)JudgeResult.DRAW, judge(7));
		}
		foreach (JankenPattern p in System.Enum.GetValues(typeof(JankenPattern)))
			foreach (JudgeResult r in System.Enum.GetValues(typeof(JudgeResult)))
				Assert.Equal((int)r, manager.JankenResult((int)p, manager.calcPatten((int)p, (int)r)));
	}

	[Fact]
	public void EachRouletteLampPaysItsRate()
	{
		var manager = boot(100);
		// Lamps 0 to 11 map to these payout rates.
		Assert.Equal(new[] { 1, 2, 3, 2, 4, 2, 8, 2, 3, 2, 4, 2 }, Enumerable.Range(0, 12).Select(manager.calcRoulettePatten));
	}
}
