/*
 * Plays the Gacha scene through the engine fakes. Helpers wait for the idle screen (a set
 * OnDecideCB and no scene transition), run a draw by clicking and following the animator through
 * GachaEffect to GachaResult, and read labels and counted full-screen ads. Persistence is tested
 * by clearing GP's private singleton field, or by relaunching through Run's private ResetStatics,
 * so that the save is read back. Coin counts and ad counts are compared before and after each step
 * rather than as absolute values.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Gacha scene: a draw and its popup, coins from the reward movie, the login bonus, sharing, leaving.</summary>
public class GachaTests
{
	static void waitIdle()
	{
		Run.Until(() => Run.Panel<Menu_Gacha>()?.OnDecideCB != null && !SceneBase.IsTransitScene, 8f, "the gacha buttons");
	}

	/// <summary>The app started again on the same save (a new process: statics unset, the save read back).</summary>
	static void relaunch()
	{
		// Reflection on a private name: the method must keep this exact name and stay static.
		typeof(Run).GetMethod("ResetStatics", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
		GameScene.Start(SceneBase.eScene.Gacha);
		waitIdle();
	}

	static Animator anim() { return Program.FindPath("Main/GachaAnime").GetComponent<Animator>(); }
	static bool inState(string name) { return anim().GetCurrentAnimatorStateInfo(0).IsName(name); }
	static string text(string path) { return Program.FindPath(path).GetComponent<TMPro.TextMeshProUGUI>().text; }
	/// <summary>
	/// Counts every shown entry with the full-screen prefix. Callers compare deltas, since earlier
	/// tests may already have added entries.
	/// </summary>
	static int full_screen_ads() { return IMobileSdkAdsUnityPlugin.Shown.Count(s => s.StartsWith("full-screen")); }

	static void draw(string button)
	{
		Run.Click(button);
		// Waiting for GachaEffect first keeps a retry from passing at once on the previous draw's
		// GachaResult state.
		Run.Until(() => inState("GachaEffect"), 2f, "the reveal");
		Run.Until(() => inState("GachaResult"), 5f, "the card popup");
		Engine.Run(0.2f);
	}

	[Fact]
	public void DrawPaysShowsTheCardAndRetryAndEscapeFollowTheCoins()
	{
		Run.Boot(SceneBase.eScene.Gacha);
		waitIdle();
		GP gp = GP.Instance;
		// 40 coins pay for exactly two draws at 20: 40 to 20 here, then 20 to 0 on retry.
		gp.setCoin(40);
		draw("Buttons/GachaStartButton");

		Assert.Equal(20, gp.getCoin());
		int id = gp.getCardIds().Single();
		// The card's weight starts at 30 and drops by 10 per draw, so one draw leaves 20.
		Assert.Equal(20, gp.getCardsProbabilityByCardId(id));
		Assert.Equal(gp.getCardDataById(id).name, text("Card_Popup/CardTextBg/TitleName"));
		Assert.NotNull(Program.FindPath("Card_Popup/new"));
		Assert.Null(Program.FindPath("Main/Buttons"));
		Assert.True(Program.FindPath("Buttons/RetryBtn").GetComponent<Image>().enabled);
		// Nulling the singleton makes GP.Instance build again from the save, which proves the
		// coins and the card were stored.
		typeof(GP).GetField("instance_", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		Assert.Equal(20, GP.Instance.getCoin());
		Assert.Contains(id, GP.Instance.getCardIds());

		draw("Buttons/RetryBtn");
		Assert.Equal(0, GP.Instance.getCoin());
		// each draw lowered its card's weight (30 in the data) by 10
		Assert.Equal(20, GP.Instance.localSaveData.cards_probability.Sum(p => 30 - p.probability));
		// At 0 coins the retry button's image is turned off.
		Assert.False(Program.FindPath("Buttons/RetryBtn").GetComponent<Image>().enabled);

		int ads = full_screen_ads();
		Input.Tap(KeyCode.Escape);
		// A rise in full-screen ads marks the return to the idle screen.
		Run.Until(() => full_screen_ads() > ads, 5f, "the way back");
		Assert.False(DialogManager.Instance.IsOpen);
		Assert.True(inState("GachaWait"));
		Assert.Equal("0", text("Main/coin"));
		Assert.NotNull(Program.FindPath("Buttons/GachaStartButton"));
		// A second Escape on the idle screen is expected to open a dialog that Answer(false)
		// dismisses.
		Input.Tap(KeyCode.Escape);
		Engine.Run(0.1f);
		Assert.True(DialogManager.Instance.Answer(false));
	}

	[Fact]
	public void TheIdleScreenHasNoCardPopupOrEffectColourSoOnlyShownDrawsAreCharged()
	{
		Run.Boot(SceneBase.eScene.Gacha);
		waitIdle();
		// 90 coins pay for two draws at 20, leaving 50 if nothing else is charged.
		GP.Instance.setCoin(90);
		Assert.Null(Program.FindPath("Card_Popup/Buttons/RetryBtn"));
		// No colour layer from a previous reveal may remain on the idle screen.
		Assert.All(new[] { "blue", "yellow", "red" }, c => Assert.Null(Program.FindPath("GachaAnime/bg/" + c)));
		draw("Buttons/GachaStartButton");
		draw("Card_Popup/Buttons/RetryBtn");
		Run.Click("Card_Popup/Buttons/BackButton");
		Run.Until(() => Program.FindPath("Buttons/GachaStartButton") != null, 5f, "the way back");
		Assert.Null(Program.FindPath("Card_Popup"));
		// 90 minus 2 × 20 = 50: only the two shown draws were paid.
		Assert.Equal(50, GP.Instance.getCoin());
	}

	[Fact]
	public void WithNoAdSelectedADrawAndTheWayBackEndIdle()
	{
		Run.Boot(SceneBase.eScene.Gacha);
		waitIdle();
		AdManager.GetInstance().SelectedAdInfo = null;
		GP.Instance.setCoin(20);
		draw("Buttons/GachaStartButton");
		Run.Click("Card_Popup/Buttons/BackButton");
		Run.Until(() => Program.FindPath("Buttons/GachaStartButton") != null, 5f, "the way back");
		Engine.Run(1f);
		Input.Tap(KeyCode.Escape);
		Engine.Run(0.1f);
		Assert.True(DialogManager.Instance.Answer(false));
	}

	[Fact]
	public void TooFewCoinsOpenGetCoinAndTheMovieGivesEighty()
	{
		Run.Boot(SceneBase.eScene.Gacha);
		waitIdle();
		Run.Click("LoginBonus/Buttons/CloseButton");
		// The first-day bonus gives 10 coins, which is below the 20 a draw needs, so the start
		// button opens GetCoin.
		Assert.Equal(10, GP.Instance.getCoin());
		Run.Click("Buttons/GachaStartButton");
		Assert.NotNull(Run.Panel<Menu_GetCoin>());
		Run.Click("GetCoin/MovieButton/movieButton");
		Assert.Null(Run.Panel<Menu_GetCoin>());
		Run.Until(() => Run.Panel<Menu_WatchedMovie>() != null, 3f, "the watched-movie panel");
		// 10 plus the movie's 80 gives 90.
		Assert.Equal(90, GP.Instance.getCoin());
		Run.Until(() => text("Main/coin") == "90", 3f, "the coin label");
		Run.Click("WatchedMovie/Buttons/CloseButton");

		// At 9 coins the mini game button also opens GetCoin. Closing it keeps the scene on Gacha
		// and the button enabled.
		GP.Instance.setCoin(9);
		Run.Click("Buttons/MiniGameButton");
		Assert.NotNull(Run.Panel<Menu_GetCoin>());
		Run.Click("GetCoin/CloseButton/CloseButton");
		Assert.Null(Run.Panel<Menu_GetCoin>());
		Assert.Equal(SceneBase.eScene.Gacha, SceneBase.Next);
		Assert.True(Program.FindPath("Buttons/MiniGameButton").GetComponent<UGUIButton>().enabled);
	}

	[Fact]
	public void LoginBonusComesOncePerDayAndGrowsWithTheRunOfDaysUpToItsMax()
	{
		Run.Boot(SceneBase.eScene.Gacha);
		waitIdle();
		Assert.Equal("10", text("LoginBonus/coin"));
		Assert.Equal(10, GP.Instance.getCoin());

		// A relaunch on the same day shows no bonus and adds no coins.
		relaunch();
		Assert.Null(Run.Panel<Menu_LoginBonus>());
		Assert.Equal(10, GP.Instance.getCoin());

		// Yesterday's date with a startup count of 8 is expected to give a 50-coin bonus: 10 plus
		// 50 gives 60.
		GP.Instance.localSaveData.login_bonus_date = DateTime.Now.Date.AddDays(-1).ToString("yyyyMMdd");
		GP.Instance.localSaveData.login_bonus_startup_count = 8;
		GP.Instance.localSave();
		relaunch();
		Assert.Equal("50", text("LoginBonus/coin"));
		Assert.Equal(60, GP.Instance.getCoin());
		Run.Click("LoginBonus/Buttons/CloseButton");
		Assert.Null(Run.Panel<Menu_LoginBonus>());
	}

	[Fact]
	public void ShareOpensTheBrowserUrlsWithTheDrawnCard()
	{
		Run.Boot(SceneBase.eScene.Gacha);
		waitIdle();
		GP.Instance.setCoin(20);
		draw("Buttons/GachaStartButton");
		// The share URLs carry the card name with spaces as '+', as in a query string.
		string name = GP.Instance.getCardDataById(GP.Instance.getCardIds().Single()).name.Replace(' ', '+');
		Run.Click("Buttons/LineButton");
		Assert.StartsWith("http://line.naver.jp/R/msg/text/?", Application.OpenedURLs.Last());
		Assert.Contains(name, Application.OpenedURLs.Last());
		Run.Click("Buttons/TwitterButton");
		Assert.StartsWith("http://twitter.com/intent/tweet?text=", Application.OpenedURLs.Last());
		Assert.Contains(name, Application.OpenedURLs.Last());
	}

	[Fact]
	public void FromTitleNoFullScreenAdAndMiniGameLeaves()
	{
		Run.Boot(SceneBase.eScene.Title);
		Run.Until(() => Run.Panel<Menu_Title>() != null && !SceneBase.IsTransitScene, 5f, "the title panel");
		int ads = full_screen_ads();
		Run.Click("Buttons/StartButton");
		waitIdle();
		// Entering Gacha from the title adds no full-screen ad.
		Assert.Equal(ads, full_screen_ads());
		Run.Click("Buttons/MiniGameButton");
		Run.Until(() => SceneBase.Next == SceneBase.eScene.MiniGame, 3f, "the mini game");
	}

	[Fact]
	public void OtherwiseTheFullScreenAdShowsAndCollectionLeaves()
	{
		int ads = full_screen_ads();
		Run.Boot(SceneBase.eScene.Gacha);
		waitIdle();
		// Booting straight into Gacha shows exactly one full-screen ad.
		Assert.Equal(ads + 1, full_screen_ads());
		Run.Click("Buttons/CollectionButton");
		Run.Until(() => SceneBase.Next == SceneBase.eScene.Collection, 3f, "the collection");
	}
}
