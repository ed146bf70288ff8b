/*
 * Runs the gacha scene: it builds the scene's panels and main state, draws a card with coins and
 * shows it through an Animator-driven sequence, and moves on to the collection or mini game
 * scenes. GachaSceneState_Main waits for a button callback from Menu_Gacha and starts the
 * manager's coroutines, such as startGachaSetup, retryGacha and startBackGachaScene. A draw goes
 * calcDischargeCard, then LotteryToInt, then GachaPlayAnim and DispGetCard, and all coin and
 * probability changes go through GP. The shared field state (0 idle, 1 busy, 2 result shown)
 * decides what Escape does in Update. The transforms array must be filled by SetTransform, inside
 * setup, before any other member touches it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

// ガチャシーンメイン処理
public class GachaSceneManager : SceneManagerBase<GachaSceneManager>
{

	/// <summary>
	/// Panel indices passed to setupBase, setPanel and setActivePanel; MAX is the panel count, not
	/// a panel.
	/// </summary>
	public enum ePanel
	{
		Gacha,
		GetCoin,
		LoginBonus,
		WatchedMovie,

		MAX,
	}

	/// <summary>
	/// MAX gives setupBase the state count; Main is the only real state.
	/// </summary>
	public enum eState
	{
		Main,

		MAX,
	}

	/// <summary>
	/// Indices into the transforms array; Max sizes that array in SetTransform.
	/// </summary>
	private enum GachaTransfroms {
		Root,
		Coin,
		GachaAnime,
		Buttons,
		GachaStartButton,
		CollectionButton,
		MiniGameButton,
		CardPopUp,
		New,
		CardNo,
		TitleName,
		Card,
		CardBg,
		CardItem,
		CardTextBg,
		CardText,
		CardButtons,
		BackButton,
		RetryButton,
		PopupBg,
		GachaBg,
		GachaBgBlue,
		GachaBgYellow,
		GachaBgRed,
		MovieObject,

		Max
	}

	/// <summary>
	/// Filled by calcDischargeCard with the drawn card id and its weight before the draw, then
	/// handed to GP together with the lowered weight.
	/// </summary>
	public struct GachaProbabilitySaveData
	{
		public int card_id;
		public int probability;
	}

	/// <summary>
	/// Looks up each named child relative to the Menu_Gacha root, so a Menu_Gacha must already be
	/// in the scene; renaming a child in the prefab leaves that slot null and breaks whichever
	/// method reads it.
	/// </summary>
	public void SetTransform(){
		transforms = new Transform[(int)GachaTransfroms.Max];
		transforms[(int)GachaTransfroms.Root] = Object.FindObjectOfType<Menu_Gacha>().transform;
		transforms[(int)GachaTransfroms.Coin] = transforms[(int)GachaTransfroms.Root].FindChild ("coin");
		transforms[(int)GachaTransfroms.GachaAnime] = transforms[(int)GachaTransfroms.Root].FindChild ("GachaAnime");
		transforms[(int)GachaTransfroms.Buttons] = transforms[(int)GachaTransfroms.Root].FindChild ("Buttons");
		transforms[(int)GachaTransfroms.GachaStartButton] = transforms[(int)GachaTransfroms.Buttons].FindChild ("GachaStartButton");
		transforms[(int)GachaTransfroms.CollectionButton] = transforms[(int)GachaTransfroms.Buttons].FindChild ("CollectionButton");
		transforms[(int)GachaTransfroms.MiniGameButton] = transforms[(int)GachaTransfroms.Buttons].FindChild ("MiniGameButton");
		transforms[(int)GachaTransfroms.CardPopUp] = transforms[(int)GachaTransfroms.GachaAnime].FindChild ("Card_Popup");
		transforms[(int)GachaTransfroms.New] = transforms[(int)GachaTransfroms.CardPopUp].FindChild ("new");

		transforms[(int)GachaTransfroms.CardNo] = transforms[(int)GachaTransfroms.CardPopUp].FindChild ("CardTextBg").FindChild ("cardNo");
		transforms[(int)GachaTransfroms.TitleName] = transforms[(int)GachaTransfroms.CardPopUp].FindChild ("CardTextBg").FindChild ("TitleName");
		transforms[(int)GachaTransfroms.Card] = transforms[(int)GachaTransfroms.CardPopUp].FindChild ("Card");
		transforms[(int)GachaTransfroms.CardBg] = transforms[(int)GachaTransfroms.CardPopUp].FindChild ("Card").FindChild ("CardBg");
		transforms[(int)GachaTransfroms.CardItem] = transforms[(int)GachaTransfroms.CardPopUp].FindChild ("Card").FindChild ("CardItem");
		transforms[(int)GachaTransfroms.CardTextBg] = transforms[(int)GachaTransfroms.CardPopUp].FindChild ("CardTextBg");
		transforms[(int)GachaTransfroms.CardText] = transforms[(int)GachaTransfroms.CardPopUp].FindChild ("CardTextBg").FindChild ("cardText");
		transforms[(int)GachaTransfroms.CardButtons] = transforms[(int)GachaTransfroms.CardPopUp].FindChild ("Buttons");
		transforms[(int)GachaTransfroms.BackButton] = transforms[(int)GachaTransfroms.CardPopUp].FindChild ("Buttons").FindChild ("BackButton");
		transforms[(int)GachaTransfroms.RetryButton] = transforms[(int)GachaTransfroms.CardPopUp].FindChild ("Buttons").FindChild ("RetryBtn");

		transforms[(int)GachaTransfroms.PopupBg] = transforms[(int)GachaTransfroms.CardPopUp].FindChild ("bg");
		transforms[(int)GachaTransfroms.GachaBg] = transforms[(int)GachaTransfroms.GachaAnime].FindChild ("bg");
		transforms[(int)GachaTransfroms.GachaBgBlue] = transforms[(int)GachaTransfroms.GachaBg].FindChild ("blue");
		transforms[(int)GachaTransfroms.GachaBgYellow] = transforms[(int)GachaTransfroms.GachaBg].FindChild ("yellow");
		transforms[(int)GachaTransfroms.GachaBgRed] = transforms[(int)GachaTransfroms.GachaBg].FindChild ("red");

		transforms[(int)GachaTransfroms.MovieObject] = transforms[(int)GachaTransfroms.Root].FindChild ("MovieObject");
	}

	private const int LOTTERY_NUM = 2;

	RectTransform loginBonusPrefab;
	/// <summary>
	/// Filled by SetTransform and indexed with GachaTransfroms values by almost every method below.
	/// </summary>
	Transform[] transforms = null;

	/// <summary>
	/// Every card the gacha can give, loaded once in setup and scanned again on each draw.
	/// </summary>
	List<Param.Game.GachaDischargeCardData> gacha_data;
	/// <summary>
	/// The card from the latest draw; the share methods read its name.
	/// </summary>
	Param.Game.CardData card_data;

	/// <summary>
	/// 0 = main screen idle, 1 = draw or return animation running, 2 = result popup shown; Update
	/// reads it to route the Escape key.
	/// </summary>
	private int state = 0;
	/// <summary>
	/// 0 while the get-coin popup is open, 1 after the play button, 2 after close;
	/// SetActiveMoviePopup polls it.
	/// </summary>
	private int movie_state = 0;
	///<summary>
	/// 初期化.
	///</summary>
	protected override void initInstance()
	{
		// Panelの数は分かっているので作っておく.
		setupBase((int)ePanel.MAX, (int)eState.MAX);

		// StateControllerを作る.
		setStateType((int)eState.Main, typeof(GachaSceneState_Main));

		// Panelを参照しておく(呼ばれた時にInstantiateし、Panelコンポーネントをアタッチする).
		// Prefabだとメモリが解放された時に消えてしまうため、Resourceからロードする.
		setPanel((int)ePanel.Gacha, Resources.Load(ResourcesPath.Prefabs.Menu.Gacha.Main) as GameObject);
		// Each panel index gets its prefab here; attachPanelComponent later picks the matching
		// Menu component for the same index.
		setPanel((int)ePanel.GetCoin, Resources.Load(ResourcesPath.Prefabs.Menu.Gacha.GetCoin) as GameObject);
		setPanel((int)ePanel.LoginBonus, Resources.Load(ResourcesPath.Prefabs.Menu.Gacha.LoginBonus) as GameObject);
		setPanel((int)ePanel.WatchedMovie, Resources.Load(ResourcesPath.Prefabs.Menu.Gacha.WatchedMovie) as GameObject);
	}

	///<summary>
	/// 終了処理.
	///</summary>
	public override void end()
	{
		// No gacha-specific cleanup; teardown is left to the base class.
		base.end();
	}

	/// <summary>
	/// Returns null for an index outside the four panels, since no case matches.
	/// </summary>
	protected override MenuBase attachPanelComponent(int panel, bool isActive, GameObject panelObj)
	{
		MenuBase comp = null;

		switch((ePanel)panel)
		{
			case ePanel.Gacha: comp = Libs.attachComponent<Menu_Gacha>(panelObj); break;
			case ePanel.GetCoin: comp = Libs.attachComponent<Menu_GetCoin>(panelObj); break;
			case ePanel.LoginBonus: comp = Libs.attachComponent<Menu_LoginBonus>(panelObj); break;
			case ePanel.WatchedMovie: comp = Libs.attachComponent<Menu_WatchedMovie>(panelObj); break;
		}

		return comp;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns>The setup.</returns>
	public IEnumerator setup()
	{
		// Input stays off until the coin label and card list are ready, then comes back on at the
		// end.
		Main.Instance.setEnableInput(false);

		yield return null;

		// The Main state activates the Gacha panel; SetTransform needs a Menu_Gacha already in the
		// scene.
		changeState( (int)eState.Main);

		SetTransform();
	
		// The full-screen ad is skipped when arriving from the title scene.
		if (SceneBase.Prev != SceneBase.eScene.Title)
		{
			Main.Instance.ad_full_screen.Show();
		}

		// The MovieObject child becomes the source object for the movie reward utility.
		AdfurikunMovieRewardUtility.instance.setMovieRewardSrcObject(transforms[(int)GachaTransfroms.MovieObject].gameObject);

		TMPro.TextMeshProUGUI coin_label = transforms[(int)GachaTransfroms.Coin].GetComponent<TMPro.TextMeshProUGUI>();
		coin_label.text = GP.Instance.getCoin().ToString() ;
		gacha_data = new List<Param.Game.GachaDischargeCardData>();
		// The draw pool for calcDischargeCard.
		gacha_data = GP.Instance.getGachaDischargeCardDataAll();
		card_data = new Param.Game.CardData();
		// Starts idle, so Escape offers the quit dialog.
		state = 0;
		Main.Instance.setEnableInput(true);

		yield break;
	}

	/// <summary>
	/// Hides the main buttons and coin label and marks the scene busy before the draw, so Escape is
	/// ignored until the result is shown.
	/// </summary>
	public IEnumerator startGachaSetup()
	{
		SetActiveButtons(false);
		SetActiveText(false);
		state = 1;

		yield return new WaitForSeconds(0f);
		AdManager adManager = AdManager.GetInstance();
		// Only a banner whose scene name is "BigBannerScene" is hidden here; startBackGachaScene
		// shows it again under the same test.
		if (adManager.SelectedAdInfo != null && adManager.SelectedAdInfo.SceneName == "BigBannerScene")
		{
			IMobileSdkAdsUnityPlugin.setVisibility(adManager.SelectedAdInfo.AdViewId.Value, false);
		}

		yield return StartCoroutine(calcDischargeCard());
	}

	/// <summary>
	/// Grants the login bonus at once, saves, then opens the LoginBonus panel showing the amount.
	/// </summary>
	public IEnumerator showLoginBonus()
	{
		GP gp = GP.Instance;

		Param.Game.DefineData define = gp.getDefineData();

		int count = gp.getLoginBonusStartupCount();
		// Bonus grows by lb_1day per counted day and is capped at lb_max; e.g. lb_default 10,
		// lb_1day 5, count 3 gives 25, and with lb_max 20 the grant is 20.
		int add_coin = define.lb_default + (count * define.lb_1day);
		add_coin = Mathf.Min(add_coin, define.lb_max);

		Debug.Log("show login bonus! --> days[" + (count + 1) + "]  ,  add coin[" + add_coin + "]");

		gp.setCoin(gp.getCoin() + add_coin);
		gp.localSave();

		// The first TextMeshPro found under the panel is assumed to be the amount label.
		Menu_LoginBonus menu = setActivePanel( (int)ePanel.LoginBonus, true ) as Menu_LoginBonus;
		menu.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = add_coin.ToString();

		yield break;
	}

	/// <summary>
	/// Hides any selected banner, whatever its scene name, before fading out to the collection
	/// scene.
	/// </summary>
	public IEnumerator startCollectionScene()
	{
		AdManager adManager = AdManager.GetInstance();
		if (adManager.SelectedAdInfo != null)
		{
			IMobileSdkAdsUnityPlugin.setVisibility(adManager.SelectedAdInfo.AdViewId.Value, false);
		}

		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine( FadeSystem.Instance.fadeOut(FadeSystem.eType.Global) );

		yield return new WaitForSeconds(0.5f);
		SceneBase.startNextScene(SceneBase.eScene.Collection, FadeSystem.eType.Global);
	}

	/// <summary>
	/// Same fade-out sequence as startCollectionScene, but it leads to the mini game scene.
	/// </summary>
	public IEnumerator startMiniGameScene()
	{
		AdManager adManager = AdManager.GetInstance();
		if (adManager.SelectedAdInfo != null)
		{
			IMobileSdkAdsUnityPlugin.setVisibility(adManager.SelectedAdInfo.AdViewId.Value, false);
		}

		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine( FadeSystem.Instance.fadeOut(FadeSystem.eType.Global) );

		yield return new WaitForSeconds(0.5f);
		SceneBase.startNextScene(SceneBase.eScene.MiniGame, FadeSystem.eType.Global);
	}

	/// <summary>
	/// Leaves the result popup: fades out, drives the Animator back to its idle state, restores the
	/// main UI, then fades in and sets state back to 0.
	/// </summary>
	public IEnumerator startBackGachaScene()
	{
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine( FadeSystem.Instance.fadeOut(FadeSystem.eType.Global) );

		yield return new WaitForSeconds(0.5f);

		GameObject anim_obj = transforms[(int)GachaTransfroms.GachaAnime].gameObject;
		Animator anim = anim_obj.GetComponent<Animator>();

		// effect -2 and rarity -99 are parameter values GachaPlayAnim never sets, so the
		// Animator's transitions on them can send it back toward GachaWait.
		anim.SetInteger("effect",-2);
		anim.SetInteger("rarity",-99);

		// Polls each frame until layer 0 reaches GachaWait; if that state is never reached the
		// coroutine never ends.
		while(true)
		{
			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
			if (info.IsName("GachaWait"))
			{
				break;
			}
			yield return null;
		}

		// Turning the buttons back on also refreshes the coin label through SetActiveText.
		SetActiveButtons(true);
		SetActiveText(true);

		transforms[(int)GachaTransfroms.BackButton].GetComponent<UGUIButton> ().enabled = true;
		transforms[(int)GachaTransfroms.RetryButton].GetComponent<UGUIButton> ().enabled = true;
		transforms[(int)GachaTransfroms.GachaStartButton].GetComponent<UGUIButton> ().enabled = true;
		transforms[(int)GachaTransfroms.CollectionButton].GetComponent<UGUIButton> ().enabled = true;
		transforms[(int)GachaTransfroms.MiniGameButton].GetComponent<UGUIButton> ().enabled = true;

		// Collects garbage between two frame waits while the screen is still faded out.
		yield return new WaitForSeconds(0.0f);
		Libs.VeryLightGC();
		yield return new WaitForSeconds(0.0f);

		yield return StartCoroutine( FadeSystem.Instance.fadeIn(FadeSystem.eType.Global));
		Main.Instance.ad_full_screen.Show();
		AdManager adManager = AdManager.GetInstance();
		if (adManager.SelectedAdInfo != null && adManager.SelectedAdInfo.SceneName == "BigBannerScene")
		{
			IMobileSdkAdsUnityPlugin.setVisibility(adManager.SelectedAdInfo.AdViewId.Value, true);
		}

		// Only after fade-in and ads does Escape return to the quit dialog.
		state = 0;
	}

	/// <summary>
	/// Plays the Animator's reset path, waits for GachaReset, clears the draw parameters and starts
	/// a new draw at once.
	/// </summary>
	public IEnumerator retryGacha()
	{
		GameObject anim_obj = transforms[(int)GachaTransfroms.GachaAnime].gameObject;
		Animator anim = anim_obj.GetComponent<Animator>();

		// is_retry stays true until GachaReset is reached and is cleared further down, so the
		// Animator does not take the retry transition a second time.
		anim.SetBool("is_retry",true);

		while(true)
		{
			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
			if (info.IsName("GachaReset"))
			{
				break;
			}
			yield return null;
		}
		yield return new WaitForSeconds(0.1f);
		{
			// Libs.GC is stepped by hand, one frame per step, instead of with StartCoroutine.
			IEnumerator e = Libs.GC();
			while( e.MoveNext() )
			{
				yield return null;
			}
		}

		anim.SetBool("is_retry",false);

		anim.SetInteger("effect",-2);
		anim.SetInteger("rarity",-99);

		transforms[(int)GachaTransfroms.BackButton].GetComponent<UGUIButton> ().enabled = true;
		transforms[(int)GachaTransfroms.RetryButton].GetComponent<UGUIButton> ().enabled = true;

		// Stays busy through the next draw; startGachaSetup sets the same value again.
		state = 1;
		StartCoroutine(startGachaSetup());
	}

	/// <summary>
	/// Opens the get-coin popup and waits until GetCoinPlay or GetCoinClose moves movie_state off
	/// 0, then yields that value.
	/// </summary>
	public IEnumerator SetActiveMoviePopup()
	{
		movie_state = 0;
		Menu_GetCoin menu = setActivePanel( (int)ePanel.GetCoin, true ) as Menu_GetCoin;
		// Gives the panel this manager's transform, so its buttons can reach GetCoinPlay and
		// GetCoinClose.
		menu.managerObject = this.transform;

		while (movie_state < 1)
		{
			yield return null;
		}

		yield return movie_state;
	}

	/// <summary>
	/// Play choice: points the reward component at this manager, closes the popup and re-enables
	/// the start and mini game buttons.
	/// </summary>
	public void GetCoinPlay()
	{
		movie_state = 1;
		transforms[(int)GachaTransfroms.MovieObject].GetComponent<AdfurikunMovieReward>().managerObject = this.transform;
		setActivePanel( (int)ePanel.GetCoin, false );
		transforms[(int)GachaTransfroms.MiniGameButton].GetComponent<UGUIButton> ().enabled = true;
		transforms[(int)GachaTransfroms.GachaStartButton].GetComponent<UGUIButton> ().enabled = true;
	}

	/// <summary>
	/// Close choice: same UI restore as GetCoinPlay, but the reward component is left untouched.
	/// </summary>
	public void GetCoinClose()
	{
		movie_state = 2;
		setActivePanel( (int)ePanel.GetCoin, false );
		transforms[(int)GachaTransfroms.MiniGameButton].GetComponent<UGUIButton> ().enabled = true;
		transforms[(int)GachaTransfroms.GachaStartButton].GetComponent<UGUIButton> ().enabled = true;
	}

	/// <summary>
	/// The state parameter here is the argument, not the field; only 0 starts the movie reward, one
	/// frame later.
	/// </summary>
	public IEnumerator WatchMovie(int state)
	{
		switch(state) {
			case 0:
				yield return null;
				AdfurikunMovieRewardUtility.instance.playMovieReward();
				break;
			case 1:
				yield return null;
				break;
			default:
				yield return null;
				break;
		}
		yield break;
	}

	public void ReloadCoin()
	{
		StartCoroutine(Reload());
	}

	/// <summary>
	/// Shows the WatchedMovie panel with a fixed amount text, waits for all sound to stop, then
	/// restarts the scene BGM and refreshes the coin label from GP.
	/// </summary>
	public IEnumerator Reload()
	{
		Menu_WatchedMovie menu = setActivePanel( (int)ePanel.WatchedMovie, true ) as Menu_WatchedMovie;
		TMPro.TextMeshProUGUI coin_text = menu.GetComponentInChildren<TMPro.TextMeshProUGUI>();
		coin_text.text = "80";

		// Checked each frame; any BGM or SE still playing keeps the wait going.
		while (true)
		{
			if (Sound.Instance.isPlayingBGM() || Sound.Instance.isPlayingSE())
			{
				yield return null;
			}
			else
			{
				break;
			}
		}
		// bgm_001 is restarted in loop mode only if it is not already playing.
		if ( ! Sound.Instance.isPlayingBGM(Sound.eBGMRoot.bgm_001) )
		{
			Sound.Instance.playBGM(Sound.eBGMRoot.bgm_001, true);
		}
		TMPro.TextMeshProUGUI coin_label = transforms[(int)GachaTransfroms.Coin].GetComponent<TMPro.TextMeshProUGUI>();
		coin_label.text = GP.Instance.getCoin().ToString() ;

		yield break;
	}

	/// <summary>
	/// Draws one card in two stages, rarity first and then a card of that rarity, charges the gacha
	/// price, lowers that card's future weight, saves, and plays the result animation.
	/// </summary>
	public IEnumerator calcDischargeCard()
	{
		while(true)
		{
			// Rarity weights sum to 100: rarity 0 gets 35%, 1 30%, 2 20%, 3 10% and 4 5%.
			Dictionary<string, int> rarityDict = new Dictionary<string, int> ();
			rarityDict.Add ("0", 35);
			rarityDict.Add ("1", 30);
			rarityDict.Add ("2", 20);
			rarityDict.Add ("3", 10);
			rarityDict.Add ("4", 5);
			int rarity = LotteryToInt(rarityDict);

			Dictionary<string, int> dict = new Dictionary<string, int> ();
			foreach(var gcd in gacha_data)
			{
				// GP returns -1 when a card has no stored weight; the card then uses its table
				// emission_probability.
				int proba = GP.Instance.getCardsProbabilityByCardId(gcd.card_id) != -1 ?
					GP.Instance.getCardsProbabilityByCardId(gcd.card_id) :
					(int)gcd.emission_probability;

				if ( GP.Instance.getCardDataById(gcd.card_id).rarity == rarity )
				{
					dict.Add (gcd.card_id.ToString (), proba);
				}
			}
			// If every card of the drawn rarity has been lowered to 0, the table weights for that
			// rarity are used again, so the draw can still pick a card.
			if (dict.Values.Sum() == 0)
			{
				foreach(var gcd in gacha_data)
				{
					int proba = (int)gcd.emission_probability;
					if ( GP.Instance.getCardDataById(gcd.card_id).rarity == rarity )
					{
						dict[gcd.card_id.ToString ()] = proba;
					}
				}
			}
			// The key strings are card ids, so the parsed result is the card id.
			int card_id = LotteryToInt (dict);
			card_data = new Param.Game.CardData();
			card_data = GP.Instance.getCardDataById(card_id);

			int pay_coin = GP.Instance.getGachaDataById(0).pay_coin;
			int coin = GP.Instance.getCoin();
			// Checked before setCardIds records the card, so the popup can still mark it as new.
			bool isNew = GP.Instance.isNewCardId(card_id);

			int baseProb = GP.Instance.getCardsProbabilityByCardId(card_id) != -1 ?
				GP.Instance.getCardsProbabilityByCardId(card_id) :
				(int)GP.Instance.getGachaDischargeCardDataByCardId(card_id).emission_probability;
			int setProb = baseProb;
			// Each draw lowers that card's weight by 10, down to no less than 0; e.g. a weight of
			// 30 is saved as 20, and a weight of 5 as 0.
			setProb = Mathf.Clamp(setProb - 10, 0, 999999);

			GachaSceneManager.GachaProbabilitySaveData gData = new GachaSceneManager.GachaProbabilitySaveData();
			gData.card_id = card_id;
			gData.probability = baseProb;
			GP.Instance.setCardsProbability(gData, setProb);

			// The coin is taken after the draw and saved in the same localSave.
			GP.Instance.setCoin(coin - pay_coin);
			GP.Instance.setCardIds(card_id);
			GP.Instance.localSave();

			yield return new WaitForSeconds(0.1f);

			yield return StartCoroutine(GachaPlayAnim(card_data, isNew));
			yield return new WaitForSeconds(0.1f);
			// Result shown, so Escape now starts startBackGachaScene.
			state = 2;
			break;

		}
	}

	/// <summary>
	/// Shows or hides the whole Buttons group of the main panel.
	/// </summary>
	public void SetActiveButtons(bool is_active)
	{
		GameObject buttons = transforms[(int)GachaTransfroms.Buttons].gameObject;
		Libs.SetActive(buttons, is_active);

	}

	public void SetActiveText(bool is_active)
	{
		GameObject ObjText = transforms[(int)GachaTransfroms.Coin].gameObject;
		Libs.SetActive(ObjText, is_active);
		// Showing the label also reloads it from GP, because a draw or reward may have changed the
		// coins.
		if (is_active) {
			TMPro.TextMeshProUGUI textUI = ObjText.GetComponent<TMPro.TextMeshProUGUI>();
			textUI.text = GP.Instance.getCoin ().ToString ();
		}

	}

	public void SetImageEnable(Image img, bool is_enable)
	{
		img.enabled = is_enable;
	}

	public void SetTextEnable(TMPro.TextMeshProUGUI txt, bool is_enable)
	{
		txt.enabled = is_enable;
	}

	public void SetRawImageEnable(RawImage raw, bool is_enable)
	{
		raw.enabled = is_enable;
	}

	/// <summary>
	/// Same weighted draw as LotteryToInt, but it returns the chosen key as it is.
	/// </summary>
	public string LotteryToString(Dictionary<string, int> dict)
	{
		System.Random r = new System.Random ();
		int rInt = r.Next (0, dict.Values.Sum ());
		string[] arrDictKey = new string[dict.Keys.Count];
		dict.Keys.CopyTo (arrDictKey, 0);
		string[] array = arrDictKey.OrderBy (i => System.Guid.NewGuid ()).ToArray ();
		var name = string.Empty;

		var tmpSum = 0;
		foreach (var key in array)
		{
			if (dict[key] <= 0) continue;
			tmpSum += dict[key];
			name = key;
			if (tmpSum > rInt)
			{
				break;
			}
		}
		return name;
	}

	/// <summary>
	/// Weighted random pick: each key with a positive weight wins with a chance of its weight
	/// divided by the total. Callers must give at least one positive weight, since the key is
	/// parsed as an int.
	/// </summary>
	public int LotteryToInt(Dictionary<string, int> dict)
	{
		System.Random r = new System.Random ();
		// rInt lies in [0, sum), so the running total in the loop is sure to pass it.
		int rInt = r.Next (0, dict.Values.Sum ());
		string[] arrDictKey = new string[dict.Keys.Count];
		dict.Keys.CopyTo (arrDictKey, 0);
		// Keys are shuffled by random Guid order; this does not change the odds, because each key
		// still covers a span as wide as its weight.
		string[] array = arrDictKey.OrderBy (i => System.Guid.NewGuid ()).ToArray ();
		var name = string.Empty;

		// E.g. weights 0:35, 1:30, 2:20 shuffled to 2,0,1 with rInt 40: the running totals are 20
		// and then 55 > 40, so key 0 wins.
		var tmpSum = 0;
		foreach (var key in array)
		{
			// Zero or negative weights are skipped, so a key with weight 0 is never chosen.
			if (dict[key] <= 0) continue;
			tmpSum += dict[key];
			name = key;
			if (tmpSum > rInt)
			{
				break;
			}
		}
		return int.Parse(name);
	}

	/// <summary>
	/// Resets the Animator, fills the result popup first, then starts the effect by rarity and
	/// plays the lever and result sounds on a fixed timeline.
	/// </summary>
	public IEnumerator GachaPlayAnim(Param.Game.CardData card, bool is_new)
	{
		GameObject anim_obj = transforms[(int)GachaTransfroms.GachaAnime].gameObject;
		Animator anim = anim_obj.GetComponent<Animator>();
		// Rebind resets the Animator to its defaults, so the parameters from the last draw no
		// longer apply.
		anim.Rebind();

		DispGetCard(card, is_new);

		// The effect picks the background colour: 0 blue, 1 yellow, 2 red.
		int effect = DecideEffect(card.rarity);

		switch(effect)
		{
			case 0:
				transforms[(int)GachaTransfroms.GachaBgBlue].gameObject.SetActive(true);
				transforms[(int)GachaTransfroms.GachaBgYellow].gameObject.SetActive(false);
				transforms[(int)GachaTransfroms.GachaBgRed].gameObject.SetActive(false);
				break;

			case 1:
				transforms[(int)GachaTransfroms.GachaBgBlue].gameObject.SetActive(false);
				transforms[(int)GachaTransfroms.GachaBgYellow].gameObject.SetActive(true);
				transforms[(int)GachaTransfroms.GachaBgRed].gameObject.SetActive(false);
				break;

			case 2:
				transforms[(int)GachaTransfroms.GachaBgBlue].gameObject.SetActive(false);
				transforms[(int)GachaTransfroms.GachaBgYellow].gameObject.SetActive(false);
				transforms[(int)GachaTransfroms.GachaBgRed].gameObject.SetActive(true);
				break;
		}

		// These two parameters start the draw sequence in the Animator; startBackGachaScene and
		// retryGacha set them to -2 and -99 afterwards.
		anim.SetInteger("effect",effect);
		anim.SetInteger("rarity",card.rarity);

		// The lever sound plays 1 second in, the result sound 2.8 seconds in.
		yield return new WaitForSeconds(1f);

		Sound.Instance.playSE(Sound.eSE.Lever);

		yield return new WaitForSeconds(1.8f);

		// Rarities 0–2 get the normal sound and 3–4 the rare one; any other value plays neither.
		switch (card.rarity)
		{
			case 0:
			case 1:
			case 2:
				Sound.Instance.playSE(Sound.eSE.Normal);
				break;

			case 3:
			case 4:
				Sound.Instance.playSE(Sound.eSE.Rare);
				break;
		}
	}

	/// <summary>
	/// Picks the effect level by rarity-weighted chance; higher rarities lean toward 2, e.g. rarity
	/// 3 gives 20% for 0, 30% for 1 and 50% for 2. Unknown rarities use the rarity 4 weights.
	/// </summary>
	public int DecideEffect(int rarity)
	{
		int effect = 0;
		Dictionary<string, int> tmpDict = new Dictionary<string, int> ();
		switch (rarity)
		{
			case 0:
				tmpDict.Add ("0", 90);
				tmpDict.Add ("1", 10);
				tmpDict.Add ("2", 0);
				effect = LotteryToInt(tmpDict);
				break;
			case 1:
				tmpDict.Add ("0", 70);
				tmpDict.Add ("1", 30);
				tmpDict.Add ("2", 0);
				effect = LotteryToInt(tmpDict);
				break;
			case 2:
				tmpDict.Add ("0", 40);
				tmpDict.Add ("1", 50);
				tmpDict.Add ("2", 10);
				effect = LotteryToInt(tmpDict);
				break;
			case 3:
				tmpDict.Add ("0", 20);
				tmpDict.Add ("1", 30);
				tmpDict.Add ("2", 50);
				effect = LotteryToInt(tmpDict);
				break;
			case 4:
				tmpDict.Add ("0", 0);
				tmpDict.Add ("1", 10);
				tmpDict.Add ("2", 90);
				effect = LotteryToInt(tmpDict);
				break;
			default:
				tmpDict.Add ("0", 0);
				tmpDict.Add ("1", 10);
				tmpDict.Add ("2", 90);
				effect = LotteryToInt(tmpDict);
				break;
		}
		return effect;
	}

	/// <summary>
	/// Fills the result popup from the card and shows or hides the retry button by whether the
	/// coins left cover another draw.
	/// </summary>
	public void DispGetCard(Param.Game.CardData card, bool is_new)
	{
		GameObject new_dummy = transforms[(int)GachaTransfroms.New].gameObject;
		Libs.SetActive(new_dummy, is_new);


		// CalcCardNo is zero-based, hence +1; an overall index of 21 is shown as "No.00022".
		transforms[(int)GachaTransfroms.CardNo].GetComponent<TMPro.TextMeshProUGUI>().text = string.Format("No.{0:D5}", CalcCardNo(card) + 1);
		transforms[(int)GachaTransfroms.TitleName].GetComponent<TMPro.TextMeshProUGUI>().text = card.name;

		// Sprite names are one-based: rarity 0 loads "cardbg_01", and a card id of 41 loads
		// "card_00042".
		Sprite tex = ResourceManager.LoadTextureAndSpriteCreate("Textures/Common/Card/CardsBytes/" + string.Format("cardbg_{0:D2}", (card.rarity + 1)));
		transforms[(int)GachaTransfroms.CardBg].GetComponent<Image>().sprite = tex;

		tex = ResourceManager.LoadTextureAndSpriteCreate("Textures/Common/Card/CardsBytes/" + string.Format("card_{0:D5}", (card.id + 1)));
		transforms[(int)GachaTransfroms.CardItem].GetComponent<Image>().sprite = tex;

		transforms[(int)GachaTransfroms.CardText].GetComponent<TMPro.TextMeshProUGUI>().text = card.description;

		// Called after calcDischargeCard has already taken the price, so this checks the coins
		// left.
		int pay_coin = GP.Instance.getGachaDataById(0).pay_coin;
		int coin = GP.Instance.getCoin();
		if (pay_coin > coin)
		{
			transforms[(int)GachaTransfroms.RetryButton].GetComponent<Image> ().enabled = false;
			transforms[(int)GachaTransfroms.RetryButton].GetComponent<UGUIButton> ().enabled = false;
		}
		else
		{
			transforms[(int)GachaTransfroms.RetryButton].GetComponent<Image> ().enabled = true;
			transforms[(int)GachaTransfroms.RetryButton].GetComponent<UGUIButton> ().enabled = true;
		}
	}

	/// <summary>
	/// Gives the card's zero-based place in a list ordered by rarity: the count of every lower
	/// rarity plus the card's index among cards of its own rarity.
	/// </summary>
	public int CalcCardNo(Param.Game.CardData card)
	{
		int result = 0;
		int[] sumCardRarityLineup = new int[5];
		List<Param.Game.CardData> cardDataByRarity = new List<Param.Game.CardData>();

		// Only rarities 0–4 are counted; any other rarity falls to the default case and gets just
		// its index.
		sumCardRarityLineup[0] = GP.Instance.getCardDataByRarity(0).Count;
		sumCardRarityLineup[1] = GP.Instance.getCardDataByRarity(1).Count;
		sumCardRarityLineup[2] = GP.Instance.getCardDataByRarity(2).Count;
		sumCardRarityLineup[3] = GP.Instance.getCardDataByRarity(3).Count;
		sumCardRarityLineup[4] = GP.Instance.getCardDataByRarity(4).Count;

		// E.g. with 10 rarity-0 and 8 rarity-1 cards, a rarity-2 card at index 3 gets 3 + 10 + 8 =
		// 21.
		cardDataByRarity = GP.Instance.getCardDataByRarity(card.rarity);
		int index = 0;
		index = cardDataByRarity.IndexOf(card);

		switch (card.rarity)
		{
			case 0:
				result = index;
				break;
			case 1:
				result = index + sumCardRarityLineup[0];
				break;
			case 2:
				result = index + sumCardRarityLineup[0] + sumCardRarityLineup[1];
				break;
			case 3:
				result = index + sumCardRarityLineup[0] + sumCardRarityLineup[1] + sumCardRarityLineup[2];
				break;
			case 4:
				result = index + sumCardRarityLineup[0] + sumCardRarityLineup[1] + sumCardRarityLineup[2] + sumCardRarityLineup[3];
				break;
			default:
				result = index;
				break;
		}

		return result;
	}

	public void SendMessageToTwitter()
	{
		// Builds the share text from the last drawn card, then opens the native app if its package
		// is installed, and the web share page if not.
		var inputMessage = string.Format("昭和トレンディカードで\n【{0}】ゲット！\n\nイカす「じゃんけんゲーム」も遊べんよ！\niOS：https://app.example/ios\nAndroid：https://app.example/android\n#昭和あるある #昭和トレンディ", card_data.name);
		//Twitterを起動するかどうかを判定
		if (UtilityPlugin.isExistsAppli("com.twitter.android")) {
			// Applicationを起動する
			Application.OpenURL("twitter://post?message=" + WWW.EscapeURL(inputMessage));
		} else {
			// ブラウザTwitterを起動する
			Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(inputMessage));
		}
	}

	/// <summary>
	/// Same app-or-browser choice as SendMessageToTwitter, with a different message that is escaped
	/// as UTF-8.
	/// </summary>
	public void SendMessageToLine()
	{
		var inputMessage = string.Format("昭和トレンディカードで\n【{0}】ゲット！\n\nマブネタはモチのロンまだあるぜ！\nイカす「じゃんけんゲーム」も遊べんよ！\niOS： https://app.example/ios \nAndroid： https://app.example/android\n", card_data.name);
		//Lineを起動するかどうかを判定
		if (UtilityPlugin.isExistsAppli("jp.naver.line.android")) {
			// Applicationを起動する
			Application.OpenURL("line://msg/text/" + WWW.EscapeURL (inputMessage, Encoding.UTF8));
		} else {
			// ブラウザLineを起動する
			Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL (inputMessage, Encoding.UTF8));
		}
	}

	/// <summary>
	/// The Escape key is ignored while state is 1; on the main screen it asks to quit, and on the
	/// result screen it goes back to the main screen.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && state != 1 )
		{
			if (state == 0) {
				/* ダイアログ*/
				DialogManager.Instance.SetLabel ("OK", "Cancel", "Close");
				DialogManager.Instance.ShowSelectDialog ("アプリ終了確認", "アプリを終了してもよろしいですか？",
					(bool isOK) => {
						if (isOK)
						{
							Application.Quit();
						}
					});
			} else {
				// Set before the coroutine starts, so a second Escape press during the return
				// animation is ignored.
				state = 1;
				base.StartCoroutine(startBackGachaScene());
			}
		}
	}
}

// ガチャシーンステート：メイン
public class GachaSceneState_Main : StateBase
{
	///<summary>
	/// ステートを実行した時の処理.
	///</summary>
	protected override IEnumerator stateAction()
	{
		// The Gacha panel is activated first; its component supplies the button callback read
		// below.
		Menu_Gacha gacha = Singleton<GachaSceneManager>.Instance.setActivePanel( (int)GachaSceneManager.ePanel.Gacha, true ) as Menu_Gacha;

		// ログインボーナスを表示.
		if (GP.Instance.checkShowLoginBonus())
		{
			// The login bonus coroutine is run by hand here, one frame per step, before any button
			// is handled.
			IEnumerator e = Singleton<GachaSceneManager>.Instance.showLoginBonus();
			while( e.MoveNext() )
			{
				yield return null;
			}
		}

		// Buttons are not handled until the global fade and any scene transition have finished.
		while (FadeSystem.Instance.isFade(FadeSystem.eType.Global))
		{
			yield return null;
		}

		while (SceneBase.IsTransitScene)
		{
			yield return null;
		}

		Menu_Gacha.eBtn now_btn;

		while (true)
		{
			// MAX means "no button yet"; the callback is set again on every pass, and the loop
			// polls until a press replaces MAX.
			now_btn = Menu_Gacha.eBtn.MAX;
			gacha.OnDecideCB = (Menu_Gacha.eBtn btn) => {
				now_btn = btn;
			};

			for(;;)
			{
				if (now_btn != Menu_Gacha.eBtn.MAX)
				{
					break;
				}
				yield return null;
			}

			bool while_break = false;

			int coin = GP.Instance.getCoin();

			switch(now_btn)
			{
				case Menu_Gacha.eBtn.GachaStart:
					int pay_coin = GP.Instance.getGachaDataById(0).pay_coin;

					// Not enough coins for a draw opens the get-coin popup instead; the loop stays
					// active either way.
					if (pay_coin > coin)
					{
						StartCoroutine(Singleton<GachaSceneManager>.Instance.SetActiveMoviePopup());
					}
					else
					{
						StartCoroutine(Singleton<GachaSceneManager>.Instance.startGachaSetup());
					}

					break;
				case Menu_Gacha.eBtn.Collection:
					StartCoroutine( Singleton<GachaSceneManager>.Instance.startCollectionScene() );
					while_break = true;
					break;
				case Menu_Gacha.eBtn.MiniGame:
					// The mini game needs at least 10 coins; only when it can start does this
					// state's loop end.
					int bet_coin = 10;
					if (bet_coin > coin)
					{
						StartCoroutine(Singleton<GachaSceneManager>.Instance.SetActiveMoviePopup());
					}
					else
					{
						StartCoroutine( Singleton<GachaSceneManager>.Instance.startMiniGameScene() );
						while_break = true;
					}
					break;
				// Back and Retry come from the result popup, and they keep the loop running so the
				// next press is still handled.
				case Menu_Gacha.eBtn.Back:
					StartCoroutine( Singleton<GachaSceneManager>.Instance.startBackGachaScene() );
					break;
				case Menu_Gacha.eBtn.Retry:
					StartCoroutine( Singleton<GachaSceneManager>.Instance.retryGacha() );
					break;
				// An unknown button is logged and ends the loop, so the state stops handling
				// input.
				default:
					Debug.LogError("Gacha menu unknown.");
					while_break = true;
					break;
			}

			// Cleared again after handling, so the same press is not handled twice.
			now_btn = Menu_Gacha.eBtn.MAX;

			if (while_break)
			{
				break;
			}
		}
	}

	///<summary>
	/// ステートを抜ける時の処理.
	///</summary>
	protected override void endAction()
	{
		// The manager may already be gone when this state ends, so the panel is hidden only if it
		// still exists.
		if (Singleton<GachaSceneManager>.Instance != null)
		{
			Singleton<GachaSceneManager>.Instance.setActivePanel( (int)GachaSceneManager.ePanel.Gacha, false );
		}
		base.endAction();
	}
}
