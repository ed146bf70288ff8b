/*
 * Boots the Collection scene with chosen cards owned and checks it panel by panel. It covers the
 * loading bar's progress, the owned and total counts, the ad cell and card rows of each rarity
 * tab, and the card popup with its new mark and paging. It also covers the review prompt driven by
 * the saved evaluation countdown, and the ways back to Gacha. Ownership is set right after
 * Run.Boot. waitLoaded then blocks until the grid is usable.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Collection: the loading bar, the grid of a rarity tab, the card popup, the review prompt, back to Gacha.</summary>
public class CollectionTests
{
	/// <summary>Boots into Collection owning the given cards (set before the grid is built).</summary>
	static void boot(params int[] owned)
	{
		Run.Boot(SceneBase.eScene.Collection);
		// Ids show as their number plus one. boot(0, 2) owns No.00001 in the rea1 tab and No.00003
		// in the rea2 tab, which is why the first cell of each tab's row is enabled.
		foreach (int id in owned) GP.Instance.setCardIds(id);
	}

	static void waitLoaded()
	{
		// Both conditions are needed. OnDecideCB being set shows the collection panel is wired,
		// and the loading panel being gone shows the bar finished. 6 s is the limit.
		Run.Until(() => Run.Panel<Menu_Collection>()?.OnDecideCB != null && Run.Panel<Menu_NowLoading>() == null, 6f, "the loaded grid");
	}

	static string text(string path) { return Program.FindPath(path).GetComponent<TextMeshProUGUI>().text; }
	static Transform row(string name) { return Program.FindPath("content_root/" + name).transform; }

	[Fact]
	public void LoadingBarThenCountsAndTheGridOfTheChosenTab()
	{
		boot(0, 2);
		Run.Until(() => Run.Panel<Menu_NowLoading>() != null, 3f, "the loading panel");
		Transform bar = Program.FindPath("ProgressBar/mask/ProgressBar").transform;
		Engine.Run(0.5f);
		// Half a second in, the bar's x scale must lie between 0.05 and 0.9, neither at rest nor
		// full, so the bar advances gradually rather than jumping.
		Assert.InRange(bar.localScale.x, 0.05f, 0.9f);
		waitLoaded();
		// MaxCard shows the total of 10 cards, and HaveCard shows the two ids owned by boot(0, 2).
		Assert.Equal("10", text("TotalCard/MaxCard"));
		Assert.Equal("2", text("TotalCard/HaveCard"));

		// rea1: the ad cell on top, then one row of the two rarity-1 cards; only card 0 is owned.
		Transform content = Program.FindPath("content_root").transform;
		Assert.NotNull(content.GetChild(0).GetComponent<NativeAdBaner>());
		Assert.Equal("[PR] Stand-in ad", content.GetChild(0).FindChild("Title").GetComponent<Text>().text);
		// Cells in a row are named by position (1, 2), and each No label shows the card id plus
		// one in five digits, so ids 0 and 1 read No.00001 and No.00002.
		Assert.Equal(new[] { "No.00001", "No.00002" }, row("List0").Cast<Transform>().Select(c => text("List0/" + c.name + "/No")));
		// An owned cell's button is enabled and an unowned one's disabled. The active tab's own
		// button is disabled, so it can't be chosen again.
		Assert.True(row("List0/1").GetComponent<UGUIButton>().enabled);
		Assert.False(row("List0/2").GetComponent<UGUIButton>().enabled);
		Assert.False(Program.FindPath("Buttons/List/rea1").GetComponent<UGUIButton>().enabled);

		// Choosing rea2 rebuilds List0 with ids 2 and 3. Owned id 2 is enabled, and the two tab
		// buttons swap their enabled states.
		Run.Click("Buttons/List/rea2");
		Engine.Run(0.3f);
		Assert.Equal(new[] { "No.00003", "No.00004" }, row("List0").Cast<Transform>().Select(c => text("List0/" + c.name + "/No")));
		Assert.True(row("List0/1").GetComponent<UGUIButton>().enabled);
		Assert.False(row("List0/2").GetComponent<UGUIButton>().enabled);
		Assert.False(Program.FindPath("Buttons/List/rea2").GetComponent<UGUIButton>().enabled);
		Assert.True(Program.FindPath("Buttons/List/rea1").GetComponent<UGUIButton>().enabled);
	}

	[Fact]
	public void OwnedCardOpensItsPopupWithNewOnceAndNextMovesOn()
	{
		boot(0, 1);
		waitLoaded();
		Run.Click("List0/1");
		Assert.NotNull(Program.FindPath("Card_Popup"));
		Assert.Equal("No.00001", text("CardTextBg/cardNo"));
		Assert.Equal("Card 1", text("CardTextBg/TitleName"));
		Assert.Equal("Card 1 description", text("CardTextBg/cardText"));
		Assert.True(Program.FindPath("Card_Popup/Rea/rea1").GetComponent<RawImage>().enabled);
		Assert.False(Program.FindPath("Card_Popup/Rea/rea2").GetComponent<RawImage>().enabled);
		Assert.NotNull(Program.FindPath("Card_Popup/Card/CardItem").GetComponent<Image>().sprite);
		// The new mark shows on the first view of an unseen card, and viewing it marks the card
		// seen (isNotSeenCardIds(0) turns false). Coming back to it with Back later shows no mark.
		Assert.True(Program.FindPath("Card_Popup/new").GetComponent<RawImage>().enabled);
		Assert.False(GP.Instance.isNotSeenCardIds(0));
		// Back is disabled on the first card. After Next, Card 2, the last of the cards owned
		// here, has Next disabled.
		Assert.False(Program.FindPath("Card_Popup/Buttons/BackButton").GetComponent<UGUIButton>().enabled);

		Run.Click("Card_Popup/Buttons/NextButton");
		Assert.Equal("Card 2", text("CardTextBg/TitleName"));
		Assert.False(Program.FindPath("Card_Popup/Buttons/NextButton").GetComponent<UGUIButton>().enabled);
		Run.Click("Card_Popup/Buttons/BackButton");
		Assert.Equal("Card 1", text("CardTextBg/TitleName"));
		Assert.False(Program.FindPath("Card_Popup/new").GetComponent<RawImage>().enabled);

		Run.Click("Card_Popup/Buttons/LineButton");
		// The share link is checked by its prefix. After turning + into spaces and unescaping, it
		// must contain the card title in 【】 brackets.
		Assert.StartsWith("http://line.naver.jp/R/msg/text/?", Application.OpenedURLs.Last());
		Assert.Contains("【Card 1】", System.Uri.UnescapeDataString(Application.OpenedURLs.Last().Replace('+', ' ')));
		Run.Click("Card_Popup/Buttons/CloseButton");
		Assert.Null(Program.FindPath("Card_Popup"));
	}

	[Theory]
	[InlineData("OK/okButton", true)]
	[InlineData("No/NoButton", true)]
	[InlineData("Cancel/cancelButton", false)]
	[InlineData("BugReport/bugReportButton", false)]
	public void ReviewPromptAtTheEndOfItsCountdown(string button, bool marked)
	{
		boot();
		// A count of 1 is the last step of the countdown. Loading the grid must bring up the
		// prompt and set the count back to Configs.EVALUATION_MAX_COUNT.
		GP.Instance.localSaveData.evaluation_count = 1;
		waitLoaded();
		Assert.NotNull(Run.Panel<Menu_EvaluationLink>());
		Assert.Equal(Configs.EVALUATION_MAX_COUNT, GP.Instance.localSaveData.evaluation_count);
		// The URL count taken before the click lets No and Cancel prove they open nothing.
		int urls = Application.OpenedURLs.Count;
		Run.Click(button);
		Engine.Run(0.1f);
		Assert.Null(Run.Panel<Menu_EvaluationLink>());
		// OK and No set is_evaluation, while Cancel and BugReport leave it false. OK opens a store
		// page, and BugReport opens a mailto link.
		Assert.Equal(marked, GP.Instance.localSaveData.is_evaluation);
		if (button.StartsWith("OK")) Assert.StartsWith("https://play.google.com/store/apps/details?id=", Application.OpenedURLs.Last());
		else if (button.StartsWith("Bug")) Assert.StartsWith("mailto:", Application.OpenedURLs.Last());
		else Assert.Equal(urls, Application.OpenedURLs.Count);
	}

	[Fact]
	public void NoReviewPromptBeforeTheCountdownEndsOrOnceAnswered()
	{
		boot();
		// With a count of 2, one load counts down to 1 and shows nothing. The second run has a
		// count of 1 but is_evaluation already true, and the prompt still stays away, so the
		// answered flag outranks the countdown.
		GP.Instance.localSaveData.evaluation_count = 2;
		waitLoaded();
		Engine.Run(0.2f);
		Assert.Null(Run.Panel<Menu_EvaluationLink>());
		Assert.Equal(1, GP.Instance.localSaveData.evaluation_count);

		boot();
		GP.Instance.localSaveData.evaluation_count = 1;
		GP.Instance.localSaveData.is_evaluation = true;
		waitLoaded();
		Engine.Run(0.2f);
		Assert.Null(Run.Panel<Menu_EvaluationLink>());
	}

	[Fact]
	public void WithNoAdSelectedThePopupOpensAndEscapeReturnsToGacha()
	{
		boot(0);
		waitLoaded();
		// The selected ad is cleared after the grid loads. Opening and closing the popup, then
		// Escape back to Gacha, must log no [Exception] line.
		AdManager.GetInstance().SelectedAdInfo = null;
		Run.Click("List0/1");
		Run.Click("Card_Popup/Buttons/CloseButton");
		Input.Tap(KeyCode.Escape);
		Run.Until(() => SceneBase.Next == SceneBase.eScene.Gacha, 3f, "the change to Gacha");
		Assert.DoesNotContain(UnityEngine.Debug.Lines, l => l.StartsWith("[Exception]"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BackButtonAndEscapeReturnToGacha(bool escape)
	{
		boot();
		waitLoaded();
		// Either route must set SceneBase.Next to Gacha within 3 s.
		if (escape) Input.Tap(KeyCode.Escape);
		else Run.Click("Buttons/BackButton");
		Run.Until(() => SceneBase.Next == SceneBase.eScene.Gacha, 3f, "the change to Gacha");
	}
}
