/*
 * Drives the debug menu through the headless engine. Each test switches on the static
 * Configs.IsDebug, boots a scene and opens the menu with two taps near the top corners. It then
 * presses rows by their drawn label and checks the drawn GUI text, the save through GP.Instance,
 * or the panels that follow. Tests that set the flag clear it in finally, because the no-debug
 * test relies on it being false.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The debug menu (top-left then top-right tap in a debug build), its rows, and the log overlay.</summary>
public class DebugTests
{
	/// <summary>
	/// Matches by substring over everything drawn this frame, so a page title's prefix alone
	/// matches any page of the menu.
	/// </summary>
	static bool drawn(string text) { return GUI.Drawn.Any(i => i.text.Contains(text)); }

	/// <summary>Boots a debug build (Configs.IsDebug, as `--debug` sets it) and opens the menu with the two corner taps.</summary>
	static void openMenu(SceneBase.eScene scene)
	{
		Configs.IsDebug = true;
		Run.Boot(scene);
		Engine.Run(1f);
		// Unity screen coordinates start at the bottom, so height minus 20 is the top edge. This
		// tap is near the top-left corner and the next is near the top-right.
		Input.Click(new Vector2(20f, Screen.height - 20f));
		Engine.Run(0.1f);
		Input.Click(new Vector2(Screen.width - 20f, Screen.height - 20f));
		Engine.Run(0.1f);
		// The menu is expected to open on its Common page.
		Assert.True(drawn("デバッグメニュー : Common"));
	}

	/// <summary>
	/// The 0.1 second run lets the press take effect before the next assertion reads the drawn GUI.
	/// </summary>
	static void press(string label) { GUI.Press(label); Engine.Run(0.1f); }

	[Fact]
	public void WithoutDebugTheCornerTapsOpenNothing()
	{
		Run.Boot(SceneBase.eScene.Title);
		Engine.Run(1f);
		Input.Click(new Vector2(20f, Screen.height - 20f));
		Engine.Run(0.1f);
		Input.Click(new Vector2(Screen.width - 20f, Screen.height - 20f));
		Engine.Run(0.1f);
		// Without the debug flag, no menu manager exists and no GUI is drawn at all.
		Assert.Null(DebugMenuManager.Instance);
		Assert.Empty(GUI.Drawn);
	}

	[Fact]
	public void CoinCounterChangesTheSavedCoins()
	{
		try
		{
			openMenu(SceneBase.eScene.Title);
			int before = GP.Instance.getCoin();
			Program.Command("gui", ">> 2");
			// The command route and the pressed row are expected to move the coins by different
			// amounts: 20 here, then 1000 above the start after the press.
			Assert.Equal(before + 20, GP.Instance.getCoin());
			press(">>");
			Assert.Equal(before + 1000, GP.Instance.getCoin());
			Assert.True(drawn("コイン(1000枚) : " + (before + 1000)));
			// After this row is pressed, nothing with the menu title is drawn any more.
			press("閉じる");
			Assert.False(drawn("デバッグメニュー"));
		}
		finally { Configs.IsDebug = false; }
	}

	/// <summary>A page whose toggle reveals one more row and rebuilds the page.</summary>
	class Growing : DebugMenuBase
	{
		bool more = false;
		public override string Name { get { return "Growing"; } }
		/// <summary>
		/// The toggle's callback stores the value and calls reload, which runs registerContents
		/// again. Only the rebuilt page therefore has the extra button.
		/// </summary>
		protected override void registerContents()
		{
			base.registerContents();
			toggle("more", more, (v) => { more = (bool)v; reload(); });
			if (more) button("extra", (v) => { });
		}
	}

	[Fact]
	public void AToggleThatAddsRowsRebuildsThePage()
	{
		try
		{
			openMenu(SceneBase.eScene.Title);
			DebugMenuManager.Instance.gotoMenu(typeof(Growing));
			Engine.Run(0.1f);
			press("more : False");
			Assert.True(drawn("extra"));
			// The rebuild happens inside the toggle's own callback, so the test also checks that
			// no exception line was logged.
			Assert.DoesNotContain(UnityEngine.Debug.Lines, l => l.StartsWith("[Exception]"));
		}
		finally { Configs.IsDebug = false; }
	}

	[Fact]
	public void LogOverlayListsLogLines()
	{
		try
		{
			Configs.IsDebug = true;
			Run.Boot(SceneBase.eScene.Title);
			// The overlay draws only while isDraw is set. It is static, so finally clears it.
			DebugLogDrower.isDraw = true;
			DebugLogDrower.Log("overlay line");
			Engine.Run(0.1f);
			Assert.True(drawn("overlay line"));
		}
		finally { Configs.IsDebug = false; DebugLogDrower.isDraw = false; }
	}

	[Fact]
	public void ForcedLoginBonusShowsOnTheNextGachaEntry()
	{
		try
		{
			openMenu(SceneBase.eScene.Title);
			// The first call uses up today's bonus, so the second must report none due.
			GP.Instance.checkShowLoginBonus();
			Assert.False(GP.Instance.checkShowLoginBonus());
			press("強制ログインボーナス");
			press("閉じる");
			// A set OnDecideCB is used as the sign that the title panel takes input.
			Run.Until(() => Run.Panel<Menu_Title>()?.OnDecideCB != null, 3f, "the title panel");
			Run.Click("Buttons/StartButton");
			Run.Until(() => Run.Panel<Menu_LoginBonus>() != null, 8f, "the login bonus on Gacha");
		}
		finally { Configs.IsDebug = false; }
	}

	[Fact]
	public void AllCardsOwnedShowInCollection()
	{
		try
		{
			openMenu(SceneBase.eScene.Collection);
			press("カードフルコンプ");
			press("閉じる");
			// Every card in the data should now be owned.
			Assert.Equal(GP.Instance.getCardDataAll().Count, GP.Instance.getCardIds().Count);
			Run.Until(() => Run.Panel<Menu_Collection>()?.OnDecideCB != null && Run.Panel<Menu_NowLoading>() == null, 6f, "the loaded grid");
			Run.Click("Buttons/List/rea2");
			Engine.Run(0.3f);
			// With every card owned, the grid cell at List0/2 is expected to be an enabled button.
			Assert.True(Program.FindPath("content_root/List0/2").GetComponent<UGUIButton>().enabled);
		}
		finally { Configs.IsDebug = false; }
	}
}
