/*
 * Runs the card collection screen: it lays out every card of one rarity group in a scrolling grid,
 * four per row below an ad banner, and opens a detail popup for cards the player owns. setup must
 * run first, because SetTransform fills the transform cache that every other method reads.
 * SortDataPlacement then rebuilds the grid and fills cardDataDict and dispItemDict, keyed by a
 * running index that counts owned cards only. The popup helpers look cards up by that index, and
 * the back and next buttons move it by one. Update hides the loading panel once setup is complete,
 * and the share methods post the card last shown in the popup.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CollectionSceneManager : SceneManagerBase<CollectionSceneManager>
{
	/// <summary>
	/// Sizes the base tables from the MAX members of the two enums, registers only the Main state
	/// type, and loads the three panel prefabs that attachPanelComponent later pairs with their
	/// menu scripts.
	/// </summary>
	protected override void initInstance ()
	{
		setupBase ((int)eState.MAX, (int)ePanel.MAX);
		setStateType((int)eState.Main,				typeof(CollectionSceneState_Main));
		setPanel((int)ePanel.Collection,			Resources.Load(ResourcesPath.Prefabs.Menu.Collection.Main		) as GameObject);
		setPanel((int)ePanel.NowLoading,			Resources.Load(ResourcesPath.Prefabs.Menu.Collection.NowLoading	) as GameObject);
		setPanel((int)ePanel.EvaluationLink,		Resources.Load(ResourcesPath.Prefabs.Menu.Collection.EvaluationLink) as GameObject);
	}

	/// <summary>
	/// MAX is the entry count passed to setupBase, so new states must go before it.
	/// </summary>
	public enum eState
	{
		NowLoading,
		EvaluationLink,
		Main,
		
		MAX
	}
	
	/// <summary>
	/// MAX is the panel count passed to setupBase, so new panels must go before it; each panel also
	/// needs a case in attachPanelComponent.
	/// </summary>
	public enum ePanel
	{
		NowLoading,
		EvaluationLink,
		Collection,

		MAX
	}

	public override void end ()
	{
		base.end ();
	}
	
	/// <summary>
	/// Maps a panel index to the menu component it needs; an index with no case returns null.
	/// </summary>
	protected override MenuBase attachPanelComponent (int panel, bool isActive, GameObject panelObj)
	{
		MenuBase component = null;
		switch ((ePanel)panel) {
		case ePanel.Collection:
			component = panelObj.attachComponent<Menu_Collection> ();
			break;
		case ePanel.NowLoading:
			component = panelObj.attachComponent<Menu_NowLoading> ();
			break;
		case ePanel.EvaluationLink:
			component = panelObj.attachComponent<Menu_EvaluationLink> ();
			break;
		}
		return component;
	}

	/// <summary>
	/// Each member is a slot in the transforms array, and Max gives the array length. New members
	/// must go before Max and must also be assigned in SetTransform.
	/// </summary>
	private enum CollectionTransfroms
	{
		Root,

		ListRare1,
		ListRare2,
		ListRare3,
		ListRare4,
		ListRare5,

		CardsScroll,
		ScrollView,
		ContentRoot,

		CardPopup,
		CardPopupRareRoot,
		CardPopupRare1,
		CardPopupRare2,
		CardPopupRare3,
		CardPopupRare4,
		CardPopupRare5,
		CardPopupButtonsRoot,
		CardPopupButtonsBackButton,
		CardPopupButtonsNextButton,
		CardPopupButtonsCloseButton,
		CardPopupButtonsRareButton,
		CardPopupCardTextBg,
		CardPopupCardText,
		CardPopupCardRoot,
		CardPopupCardItem,
		CardPopupCardBg,
		CardPopupCardTitleName,
		CardPopupCardNo,
		CardPopupBaseBg,
		CardPopupNew,

		CardPopupTotalCard,
		CardPopupMaxCard,
		CardPopupHaveCard,

		BackButton,
		LineButton,
		TwitterButton,
		Max
	}

	private Transform[] transforms;
	/// <summary>
	/// Needs a Menu_Collection already in the scene, since its transform is the root of every
	/// lookup. Parents are resolved before their children, so the order of these assignments
	/// matters. A path that is not found leaves null in its slot.
	/// </summary>
	public void SetTransform()
	{
		transforms = new Transform[(int)CollectionTransfroms.Max];
		transforms[(int)CollectionTransfroms.Root] = GameObject.FindObjectOfType<Menu_Collection>().transform;

		transforms[(int)CollectionTransfroms.ListRare1]		= transforms[(int)CollectionTransfroms.Root].FindChild("Buttons/List/rea1");
		transforms[(int)CollectionTransfroms.ListRare2]		= transforms[(int)CollectionTransfroms.Root].FindChild("Buttons/List/rea2");
		transforms[(int)CollectionTransfroms.ListRare3]		= transforms[(int)CollectionTransfroms.Root].FindChild("Buttons/List/rea3");
		transforms[(int)CollectionTransfroms.ListRare4]		= transforms[(int)CollectionTransfroms.Root].FindChild("Buttons/List/rea4");
		transforms[(int)CollectionTransfroms.ListRare5]		= transforms[(int)CollectionTransfroms.Root].FindChild("Buttons/List/rea5");

		transforms[(int)CollectionTransfroms.CardsScroll]	= transforms[(int)CollectionTransfroms.Root].FindChild("CardsScroll");
		transforms[(int)CollectionTransfroms.ScrollView]	= transforms[(int)CollectionTransfroms.CardsScroll].FindChild("ScrollView");
		transforms[(int)CollectionTransfroms.ContentRoot]	= transforms[(int)CollectionTransfroms.ScrollView].FindChild("content_root");

		transforms[(int)CollectionTransfroms.CardPopup]				= transforms[(int)CollectionTransfroms.Root].FindChild("Card_Popup");
		transforms[(int)CollectionTransfroms.CardPopupRareRoot]		= transforms[(int)CollectionTransfroms.CardPopup].FindChild("Rea");
		transforms[(int)CollectionTransfroms.CardPopupRare1]		= transforms[(int)CollectionTransfroms.CardPopupRareRoot].FindChild("rea1");
		transforms[(int)CollectionTransfroms.CardPopupRare2]		= transforms[(int)CollectionTransfroms.CardPopupRareRoot].FindChild("rea2");
		transforms[(int)CollectionTransfroms.CardPopupRare3]		= transforms[(int)CollectionTransfroms.CardPopupRareRoot].FindChild("rea3");
		transforms[(int)CollectionTransfroms.CardPopupRare4]		= transforms[(int)CollectionTransfroms.CardPopupRareRoot].FindChild("rea4");
		transforms[(int)CollectionTransfroms.CardPopupRare5]		= transforms[(int)CollectionTransfroms.CardPopupRareRoot].FindChild("rea5");
		transforms[(int)CollectionTransfroms.CardPopupButtonsRoot]	= transforms[(int)CollectionTransfroms.CardPopup].FindChild("Buttons");
		transforms[(int)CollectionTransfroms.CardPopupButtonsBackButton]	= transforms[(int)CollectionTransfroms.CardPopupButtonsRoot].FindChild("BackButton");
		transforms[(int)CollectionTransfroms.CardPopupButtonsNextButton]	= transforms[(int)CollectionTransfroms.CardPopupButtonsRoot].FindChild("NextButton");
		transforms[(int)CollectionTransfroms.CardPopupButtonsCloseButton]	= transforms[(int)CollectionTransfroms.CardPopupButtonsRoot].FindChild("CloseButton");
		transforms[(int)CollectionTransfroms.CardPopupButtonsRareButton]	= transforms[(int)CollectionTransfroms.CardPopupButtonsRoot].FindChild("ReaButton");
		transforms[(int)CollectionTransfroms.CardPopupCardTextBg]			= transforms[(int)CollectionTransfroms.CardPopup].FindChild("CardTextBg");
		transforms[(int)CollectionTransfroms.CardPopupCardText]				= transforms[(int)CollectionTransfroms.CardPopupCardTextBg].FindChild("cardText");
		transforms[(int)CollectionTransfroms.CardPopupCardRoot]				= transforms[(int)CollectionTransfroms.CardPopup].FindChild("Card");
		transforms[(int)CollectionTransfroms.CardPopupCardItem]				= transforms[(int)CollectionTransfroms.CardPopupCardRoot].FindChild("CardItem");
		transforms[(int)CollectionTransfroms.CardPopupCardBg]				= transforms[(int)CollectionTransfroms.CardPopupCardRoot].FindChild("CardBg");
		transforms[(int)CollectionTransfroms.CardPopupCardTitleName] = transforms[(int)CollectionTransfroms.CardPopupCardTextBg].FindChild("TitleName");
		transforms[(int)CollectionTransfroms.CardPopupCardNo]		 = transforms[(int)CollectionTransfroms.CardPopupCardTextBg].FindChild("cardNo");
		transforms[(int)CollectionTransfroms.CardPopupBaseBg]		= transforms[(int)CollectionTransfroms.CardPopup].FindChild("bg");
		transforms[(int)CollectionTransfroms.CardPopupNew]		= transforms[(int)CollectionTransfroms.CardPopup].FindChild("new");

		// TotalCard hangs from the screen root rather than from the popup, despite the CardPopup
		// prefix on these three slots.
		transforms[(int)CollectionTransfroms.CardPopupTotalCard]	= transforms[(int)CollectionTransfroms.Root].FindChild("TotalCard");
		transforms[(int)CollectionTransfroms.CardPopupMaxCard]		= transforms[(int)CollectionTransfroms.CardPopupTotalCard].FindChild("MaxCard");
		transforms[(int)CollectionTransfroms.CardPopupHaveCard]		= transforms[(int)CollectionTransfroms.CardPopupTotalCard].FindChild("HaveCard");

		transforms[(int)CollectionTransfroms.BackButton]	= transforms[(int)CollectionTransfroms.Root].FindChild("Buttons/BackButton");
		// The share buttons are looked up under the popup's Buttons node, not under the screen
		// root.
		transforms[(int)CollectionTransfroms.LineButton]	= transforms[(int)CollectionTransfroms.CardPopupButtonsRoot].FindChild("LineButton");
		transforms[(int)CollectionTransfroms.TwitterButton]	= transforms[(int)CollectionTransfroms.CardPopupButtonsRoot].FindChild("TwitterButton");
	}

	/// <summary>
	/// Goes false when a rebuild starts and true when the grid and banner are ready.
	/// </summary>
	public bool is_banner_load = false;
	private const int CARD_DISP_MAX = 28;
	private const int LIST_DISP_MAX = 7;
	int nowDispNum = 0;
	protected float diffPreFramePosition = 0.0f;
	/// <summary>
	/// currentListNo and currentCardNo are written during the rebuild: the row count reached so far
	/// and the number of cards placed.
	/// </summary>
	protected int currentListNo;
	protected int currentCardNo;
	protected int maxCardNo;
	/// <summary>
	/// Zero-based index of the last grid row; -1 means no rows.
	/// </summary>
	protected int maxListNo = -1;
	/// <summary>
	/// is_setup_complete and is_loaded together control the one-time loading panel hand-off in
	/// Update. is_loaded also makes later rebuilds wait for the banner.
	/// </summary>
	protected bool is_setup_complete = false;
	protected bool is_loaded = false;

	/// <summary>
	/// Per-rarity card totals read in setup. SortDataPlacement adds them up to find where a
	/// rarity's numbering starts.
	/// </summary>
	protected int rare1CardCount = 0;
	protected int rare2CardCount = 0;
	protected int rare3CardCount = 0;
	protected int rare4CardCount = 0;
	protected int rare5CardCount = 0;

	/// <summary>
	/// Both maps are keyed by the owned-card index given out in SortDataPlacement, so keys run 0 to
	/// nowDispNum - 1 with no gaps.
	/// </summary>
	Dictionary<int, Param.Game.CardData> cardDataDict;
	Dictionary<int, RectTransform> dispItemDict;
	RectTransform cardPrefab;
	GameObject listPrefab;
	GameObject bannerPrefab;

	/// <summary>
	/// Each rarity member takes the integer value of the matching card rarity; Default is -1, which
	/// matches no rarity tab.
	/// </summary>
	public enum SortCategory{
		Default	= -1,
		Rarity1	= (int)Card.CARD_RAREITY.rea1,
		Rarity2	= (int)Card.CARD_RAREITY.rea2,
		Rarity3	= (int)Card.CARD_RAREITY.rea3,
		Rarity4	= (int)Card.CARD_RAREITY.rea4,
		Rarity5	= (int)Card.CARD_RAREITY.rea5
	} // enum sortCategory

	protected SortCategory s_category = SortCategory.Default;

	/// <summary>
	/// Switches to the Main state with input turned off, then starts the loading panel's own
	/// coroutine. The transform cache is built before SetTotalCount and the grid build, because
	/// both read it. The per-rarity counts must also be loaded before SortDataPlacement computes
	/// number offsets. The screen always opens on the Rarity1 group.
	/// </summary>
	public IEnumerator setup(){
		Main.Instance.setEnableInput (false);
		changeState ((int)eState.Main);
		Main.Instance.setEnableInput (true);

		Menu_NowLoading loading = setActivePanel ((int)ePanel.NowLoading, true) as Menu_NowLoading;
		StartCoroutine (loading.setup ());

		is_loaded = false;
		SetTransform ();
		is_setup_complete = false;
		nowDispNum = 0;
		maxListNo = -1;
		cardPrefab = Resources.Load<RectTransform> ("Prefabs/Menu/Collection/cardBase");
		listPrefab = Resources.Load<GameObject> ("Prefabs/Menu/Collection/ListBase");
		bannerPrefab = Resources.Load<GameObject> ("Prefabs/Menu/Collection/Banner");
		
		SetTotalCount ();

		rare1CardCount = GP.Instance.getCardCountByRarity (Card.CARD_RAREITY.rea1);
		rare2CardCount = GP.Instance.getCardCountByRarity (Card.CARD_RAREITY.rea2);
		rare3CardCount = GP.Instance.getCardCountByRarity (Card.CARD_RAREITY.rea3);
		rare4CardCount = GP.Instance.getCardCountByRarity (Card.CARD_RAREITY.rea4);
		rare5CardCount = GP.Instance.getCardCountByRarity (Card.CARD_RAREITY.rea5);

		yield return StartCoroutine (SortDataPlacement(SortCategory.Rarity1));
	} // IEnumerator setup()


	/// <summary>
	/// Tears down the previous grid's native ad, clears the list, then rebuilds rows for the chosen
	/// category. It yields until the scroll list reports every row plus the banner, and on later
	/// rebuilds it also waits for the banner ad to finish.
	/// </summary>
	public IEnumerator SortDataPlacement (SortCategory category)
	{
		// A child under the content root means an earlier build placed a banner, so its native ad
		// view is destroyed before the list is cleared.
		if(transforms[(int)CollectionTransfroms.ContentRoot].childCount > 0)
		{
			int? viewID = transforms[(int)CollectionTransfroms.ContentRoot].GetComponentInChildren<NativeAdBaner>().ViewId;
			if(viewID != null){
				IMobileSdkAdsUnityPlugin.destroyNativeAd( (int)viewID );
				IMobileSdkAdsUnityPlugin.destroyReciever((int)viewID );
			}
		}
		is_banner_load = false;
		Libs.VeryLightGC();
		
		s_category = category;

		int xCnt = 0; //スクロールリストのカウント
		int yCnt = 0; //スクロールリストのカウント
		nowDispNum = 0;

		RectTransform list = null;
		List<Param.Game.CardData> cards = null;

		// The tab whose index equals the category's integer value is disabled and the other four
		// stay clickable. Default (-1) matches no index, so all five stay enabled.
		for (int i = 0; i < 5; i++) {
			transforms [(int)CollectionTransfroms.ListRare1 + i].GetComponent<UGUIButton> ().enabled = ((int)category == i) == true ? false : true;
		}
		UGUIScrollList scroll_list = transforms[(int)CollectionTransfroms.ScrollView].GetComponent<UGUIScrollList>();
		scroll_list.clear();
		int no = 0;

		// no is the catalogue number of the first card shown: the total of all lower rarities. For
		// example, with 10 rarity-1 cards and 8 rarity-2 cards, Rarity3 starts at 18.
		switch (category) {
		case SortCategory.Default:
			no = 0;
			cards = GP.Instance.getCardDataAll ();
			break;
		case SortCategory.Rarity1:
			no = 0;
			cards = GP.Instance.getCardDataByRarity (Card.CARD_RAREITY.rea1);
			break;
		case SortCategory.Rarity2:
			no = rare1CardCount;
			cards = GP.Instance.getCardDataByRarity (Card.CARD_RAREITY.rea2);
			break;
		case SortCategory.Rarity3:
			no = rare1CardCount + rare2CardCount;
			cards = GP.Instance.getCardDataByRarity (Card.CARD_RAREITY.rea3);
			break;
		case SortCategory.Rarity4:
			no = rare1CardCount + rare2CardCount + rare3CardCount;
			cards = GP.Instance.getCardDataByRarity (Card.CARD_RAREITY.rea4);
			break;
		case SortCategory.Rarity5:
			no = rare1CardCount + rare2CardCount + rare3CardCount + rare4CardCount;
			cards = GP.Instance.getCardDataByRarity (Card.CARD_RAREITY.rea5);
			break;
		default:
			cards = GP.Instance.getCardDataAll ();
			break;
		}
		int index = 0;
		cardDataDict = new Dictionary<int, Param.Game.CardData>();
		currentListNo = 0;
		maxCardNo = cards.Count;
		// Zero-based index of the last row of four. For example, 10 cards gives 10 % 4 = 2, so the
		// value is 10 / 4 = 2 (rows 0 to 2). 8 cards gives 8 / 4 - 1 = 1. 0 cards gives -1.
		maxListNo = (maxCardNo % 4 == 0) ? (cards.Count / 4) - 1 : cards.Count / 4 ;
		// The banner is added before any row, so the grid holds maxListNo + 1 rows plus this one
		// entry.
		RectTransform banner = scroll_list.add(bannerPrefab).GetComponent<RectTransform>();
		banner.name = "Banner";

		dispItemDict = new Dictionary<int, RectTransform>();
		foreach (Param.Game.CardData card in cards) {
			// A new row is created whenever the column counter returns to zero, so every fourth
			// card starts a row.
			if (xCnt == 0) {
				list = scroll_list.add (listPrefab).GetComponent<RectTransform> ();

				list.name =  String.Format ("List{0}", yCnt);
			}
			
			// The item's name is its 1-based position in the whole group, owned or not.
			RectTransform item = GameObject.Instantiate (cardPrefab) as RectTransform;
			item.SetParent (list.transform, false);
			item.name = (index + 1).ToString ();
			// Owned cards get their rarity, an owned flag and their card data. Unowned cards show
			// only their number and carry null data.
			if (GP.Instance.isGetCardId(card.id)) {
				item.gameObject.GetComponent<Item> ().UpdateItem (card.disp_id, no, card.rarity, true);
				item.gameObject.GetComponent<Item> ().ItemCardData = card;
			} else {
				item.gameObject.GetComponent<Item> ().UpdateItem (card.disp_id, no);
				item.gameObject.GetComponent<Item> ().ItemCardData = null;
			}
			item.gameObject.SetActive(true);
			// ▼ ボタンのタップ領域を普通に押せるように
			item.GetComponent<UGUIButton> ().targetGraphic.rectTransform.anchoredPosition = new Vector2 (65, -100);
			// Moves each card right by 160 units per column, so columns sit at +0, +160, +320 and
			// +480.
			item.anchoredPosition = new Vector2 (item.anchoredPosition.x + (160 * xCnt), item.anchoredPosition.y);
			// Only owned cards get a click handler and a dictionary key. nowDispNum therefore
			// skips unowned cards, and popup navigation moves only between owned cards.
			if (GP.Instance.isGetCardId(card.id)) {
				UGUILibs.attachButtonCB (item.transform, nowDispNum, (go, arg) => {
					StartCoroutine (DispCardPopUp((int)arg));
				});
				cardDataDict.Add (nowDispNum, card);
				dispItemDict.Add (nowDispNum, item);
				nowDispNum += 1;
			}else{
				item.GetComponent<UGUIButton>().enabled = false;
			}
			xCnt++;
			// After the fourth column the counter wraps to zero and the row count goes up.
			if (xCnt > 3) {
				xCnt = 0;
				yCnt += 1;
				currentListNo = yCnt;
			}
			index += 1;
			// no goes up for every card, owned or not, so a card's catalogue number depends only
			// on its place in the group.
			no += 1;
			currentCardNo = index;
		}
		Transform tr = transforms[(int)CollectionTransfroms.ContentRoot];
		scroll_list.resetPosition();
		// Yields once per frame until the number of content components under the root equals the
		// rows plus the banner (maxListNo + 2). There is no time limit.
		while (true) {
			int cnt = tr.GetComponentsInChildren<UGUIScrollListContent>().Length;
			if(maxListNo + 2 == cnt){
				break;
			}
			yield return null;
		}
		transforms [(int)CollectionTransfroms.ContentRoot].GetComponent<UGUIScrollListContentRoot> ().reload ();
		// is_loaded is only set by Update after the first loading panel closes, so the first build
		// skips this wait and later rebuilds block until the banner ad reports finish.
		if(is_loaded){
			while(true){
				if(banner.GetComponentInChildren<NativeAdBaner>().is_finish){
					break;
				}
				yield return null;
			}
		}
		is_banner_load = true;
		is_setup_complete = true;
		yield break;
	}

	/// <summary>
	/// Locks the screen's back button and the menu's top/bottom check, then fills every popup part
	/// for the owned-card index. The card is also stored in selectCardData for the share methods.
	/// The list item's NEW mark is cleared after SetCardNewIcon has read and updated the seen
	/// state.
	/// </summary>
	public IEnumerator DispCardPopUp(int index)
	{
		transforms [(int)CollectionTransfroms.BackButton].GetComponent<UGUIButton> ().interactable = false;

		Menu_Collection menu = this.getPanel((int)CollectionSceneManager.ePanel.Collection).GetComponent<Menu_Collection>();
		menu.setCheckAutoTopBottomEnable(false);

		transforms [(int)CollectionTransfroms.CardPopup].gameObject.SetActive (true);

		Param.Game.CardData card;
		cardDataDict.TryGetValue(index, out card);
		selectCardData = card;

		SetActiveRarityIcon(index);
		SetButtonsCB(index);
		SetCardText(index);
		SetCardTitle(index);
		SetCardItems(index);
		SetCardNewIcon(index);
		RectTransform rt;
		dispItemDict.TryGetValue(index, out rt);
		rt.GetComponent<Item>().SetNewIconEnabled(false);

        AdManager adManager = AdManager.GetInstance();
        // The stored ad view is shown only when its scene name matches the big-banner entry.
        if (adManager.SelectedAdInfo != null && adManager.SelectedAdInfo.SceneName == "BigBannerTopScene") {
            IMobileSdkAdsUnityPlugin.setVisibility(adManager.SelectedAdInfo.AdViewId.Value, true);
		}

		yield return new WaitForSeconds (0);
	} // IEnumerator DispCardPopUp()

	/// <summary>
	/// Resets all five icons to their default slots (0, -100, 100, -200, 200) and hides them, then
	/// shows as many as the card's rarity. An odd count fits the defaults as a centred row, for
	/// example three at -100, 0 and 100. For two and four icons, the visible ones are moved to ±50
	/// and ±150 so the row stays centred. An unmatched rarity leaves all icons hidden.
	/// </summary>
	public void SetActiveRarityIcon(int index)
	{
		transforms [(int)CollectionTransfroms.CardPopupRare1].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
		transforms [(int)CollectionTransfroms.CardPopupRare2].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-100, 0);
		transforms [(int)CollectionTransfroms.CardPopupRare3].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (100, 0);
		transforms [(int)CollectionTransfroms.CardPopupRare4].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-200, 0);
		transforms [(int)CollectionTransfroms.CardPopupRare5].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (200, 0);

		transforms [(int)CollectionTransfroms.CardPopupRare1].GetComponent<RawImage> ().enabled = false;
		transforms [(int)CollectionTransfroms.CardPopupRare2].GetComponent<RawImage> ().enabled = false;
		transforms [(int)CollectionTransfroms.CardPopupRare3].GetComponent<RawImage> ().enabled = false;
		transforms [(int)CollectionTransfroms.CardPopupRare4].GetComponent<RawImage> ().enabled = false;
		transforms [(int)CollectionTransfroms.CardPopupRare5].GetComponent<RawImage> ().enabled = false;

		Param.Game.CardData card;
		cardDataDict.TryGetValue(index, out card);

		transforms [(int)CollectionTransfroms.CardPopupRareRoot].gameObject.SetActive (true);
		switch (card.rarity) {
		case (int)Card.CARD_RAREITY.rea1: //星一つ
			transforms [(int)CollectionTransfroms.CardPopupRare1].GetComponent<RawImage> ().enabled = true;
			break;
		case (int)Card.CARD_RAREITY.rea2: //星2つ
			transforms [(int)CollectionTransfroms.CardPopupRare1].GetComponent<RawImage> ().enabled = true;
			transforms [(int)CollectionTransfroms.CardPopupRare1].GetComponent<RectTransform> ().anchoredPosition = new Vector2(-50, 0);
			
			transforms [(int)CollectionTransfroms.CardPopupRare2].GetComponent<RawImage> ().enabled = true;
			transforms [(int)CollectionTransfroms.CardPopupRare2].GetComponent<RectTransform> ().anchoredPosition = new Vector2(50, 0);
			break;
		case (int)Card.CARD_RAREITY.rea3: //星3つ
			transforms [(int)CollectionTransfroms.CardPopupRare1].GetComponent<RawImage> ().enabled = true;
			transforms [(int)CollectionTransfroms.CardPopupRare2].GetComponent<RawImage> ().enabled = true;
			transforms [(int)CollectionTransfroms.CardPopupRare3].GetComponent<RawImage> ().enabled = true;
			break;
		case (int)Card.CARD_RAREITY.rea4: //星4つ
			transforms [(int)CollectionTransfroms.CardPopupRare1].GetComponent<RawImage> ().enabled = true;
			transforms [(int)CollectionTransfroms.CardPopupRare1].GetComponent<RectTransform> ().anchoredPosition = new Vector2(-50, 0);
			
			transforms [(int)CollectionTransfroms.CardPopupRare2].GetComponent<RawImage> ().enabled = true;
			transforms [(int)CollectionTransfroms.CardPopupRare2].GetComponent<RectTransform> ().anchoredPosition = new Vector2(50, 0);
			transforms [(int)CollectionTransfroms.CardPopupRare3].GetComponent<RawImage> ().enabled = true;
			transforms [(int)CollectionTransfroms.CardPopupRare3].GetComponent<RectTransform> ().anchoredPosition = new Vector2(-150, 0);
			transforms [(int)CollectionTransfroms.CardPopupRare4].GetComponent<RawImage> ().enabled = true;
			transforms [(int)CollectionTransfroms.CardPopupRare4].GetComponent<RectTransform> ().anchoredPosition = new Vector2(150, 0);
			break;
		case (int)Card.CARD_RAREITY.rea5: //星5つ
			transforms [(int)CollectionTransfroms.CardPopupRare1].GetComponent<RawImage> ().enabled = true;
			transforms [(int)CollectionTransfroms.CardPopupRare2].GetComponent<RawImage> ().enabled = true;
			transforms [(int)CollectionTransfroms.CardPopupRare3].GetComponent<RawImage> ().enabled = true;
			transforms [(int)CollectionTransfroms.CardPopupRare4].GetComponent<RawImage> ().enabled = true;
			transforms [(int)CollectionTransfroms.CardPopupRare5].GetComponent<RawImage> ().enabled = true;
			break;
		default:
			break;
		}
	} // SetActiveRarityIcon(int index)

	/// <summary>
	/// Back shows only when the index is above 0 and next only when index + 1 &lt; nowDispNum. For
	/// example, with 3 owned cards, index 0 shows next only and index 2 shows back only. A single
	/// owned card shows neither. The handlers carry this index so the push methods can step from
	/// it.
	/// </summary>
	public void SetButtonsCB(int index)
	{
		if (index + 1 > 1 && nowDispNum > 1) {
			transforms[(int)CollectionTransfroms.CardPopupButtonsBackButton].GetComponent<Image>().enabled = true;
			transforms[(int)CollectionTransfroms.CardPopupButtonsBackButton].GetComponent<UGUIButton>().enabled = true;
			UGUILibs.attachButtonCB (transforms[(int)CollectionTransfroms.CardPopupButtonsBackButton], index, (go, arg) => {
				StartCoroutine(PushBackButton((int)arg));
			});
		} else {
			transforms [(int)CollectionTransfroms.CardPopupButtonsBackButton].GetComponent<UGUIButton> ().OnClickCB = null;
			transforms[(int)CollectionTransfroms.CardPopupButtonsBackButton].GetComponent<UGUIButton>().enabled = false;
			transforms [(int)CollectionTransfroms.CardPopupButtonsBackButton].GetComponent<Image> ().enabled = false;
		}

		if (index + 1 < nowDispNum && nowDispNum > 1) {
			transforms[(int)CollectionTransfroms.CardPopupButtonsNextButton].GetComponent<Image>().enabled = true;
			transforms[(int)CollectionTransfroms.CardPopupButtonsNextButton].GetComponent<UGUIButton>().enabled = true;
			UGUILibs.attachButtonCB (transforms[(int)CollectionTransfroms.CardPopupButtonsNextButton], index, (go, arg) => {
				StartCoroutine(PushNextButton((int)arg));
			});
		} else {
			transforms [(int)CollectionTransfroms.CardPopupButtonsNextButton].GetComponent<UGUIButton> ().OnClickCB = null;
			transforms[(int)CollectionTransfroms.CardPopupButtonsNextButton].GetComponent<UGUIButton>().enabled = false;
			transforms [(int)CollectionTransfroms.CardPopupButtonsNextButton].GetComponent<Image> ().enabled = false;
		}

		// The close and rarity handlers are cleared and attached again each time the popup opens.
		transforms[(int)CollectionTransfroms.CardPopupButtonsCloseButton].GetComponent<UGUIButton>().OnClickCB = null;
		UGUILibs.attachButtonCB (transforms[(int)CollectionTransfroms.CardPopupButtonsCloseButton], null, (go, arg) => {
			StartCoroutine(PushCloseButton());
		});
		transforms[(int)CollectionTransfroms.CardPopupButtonsRareButton].GetComponent<UGUIButton>().OnClickCB = null;
		UGUILibs.attachButtonCB (transforms[(int)CollectionTransfroms.CardPopupButtonsRareButton], null, (go, arg) => {
			StartCoroutine(PushRareButton());
		});
	} // SetButtonsCB()

	/// <summary>
	/// Undoes DispCardPopUp: the back button and the top/bottom check come back on, and the popup
	/// is hidden. Any stored ad view is hidden whatever its scene name.
	/// </summary>
	public IEnumerator PushCloseButton()
	{
		transforms [(int)CollectionTransfroms.BackButton].GetComponent<UGUIButton> ().interactable = true;

		Menu_Collection menu = this.getPanel((int)CollectionSceneManager.ePanel.Collection).GetComponent<Menu_Collection>();
		menu.setCheckAutoTopBottomEnable(true);

        AdManager adManager = AdManager.GetInstance();
        if (adManager.SelectedAdInfo != null) {
            IMobileSdkAdsUnityPlugin.setVisibility(adManager.SelectedAdInfo.AdViewId.Value, false);
		}
		
		transforms [(int)CollectionTransfroms.CardPopup].gameObject.SetActive (false);
		yield break;
	} // PushCloseButton()

	public IEnumerator PushBackButton(int index)
	{
		// Steps to the previous owned card. SetButtonsCB hides this button at index 0, so the
		// index stays at 0 or above.
		yield return StartCoroutine(DispCardPopUp (index - 1));
		yield return new WaitForSeconds (0);
	} // PushBackButton()

	public IEnumerator PushNextButton(int index)
	{
		// Steps to the next owned card. SetButtonsCB hides this button at the last index.
		yield return StartCoroutine(DispCardPopUp (index + 1));
		yield return new WaitForSeconds (0);
	} // PushNextButton()

	/// <summary>
	/// Flips the rarity icon row between shown and hidden. DispCardPopUp shows it again each time a
	/// card opens.
	/// </summary>
	public IEnumerator PushRareButton()
	{
		if(transforms[(int)CollectionTransfroms.CardPopupRareRoot].gameObject.activeInHierarchy)
		{
			transforms[(int)CollectionTransfroms.CardPopupRareRoot].gameObject.SetActive(false);
		}
		else
		{
			transforms[(int)CollectionTransfroms.CardPopupRareRoot].gameObject.SetActive(true);
		}
		yield return null;
	} // PushRareButton()

	public void SetCardText(int index)
	{
		Param.Game.CardData card;
		cardDataDict.TryGetValue(index, out card);
		transforms[(int)CollectionTransfroms.CardPopupCardText].GetComponent<TextMeshProUGUI>().text = card.description;
	} // SetCardText()

	public void SetCardItems(int index)
	{
		Param.Game.CardData card;
		cardDataDict.TryGetValue(index, out card);
		// The background sprite name uses rarity + 1 in two digits, so rarity 0 loads cardbg_01.
		// The card art uses id + 1 in five digits, so id 4 loads card_00005.
		Sprite cardPatt = ResourceManager.LoadTextureAndSpriteCreate("Textures/Common/Card/CardsBytes/" +  string.Format("cardbg_{0:D2}", card.rarity + 1));
		transforms [(int)CollectionTransfroms.CardPopupCardBg].GetComponent<Image> ().sprite = cardPatt;

		Sprite cardChar = ResourceManager.LoadTextureAndSpriteCreate("Textures/Common/Card/CardsBytes/" + string.Format("card_{0:D5}", card.id + 1));
		transforms [(int)CollectionTransfroms.CardPopupCardItem].GetComponent<Image> ().sprite = cardChar;
	} // SetCardItems()


	/// <summary>
	/// The number comes from the grid item's cardNo plus one, in five digits, so cardNo 17 shows
	/// No.00018. The name comes from the card data.
	/// </summary>
	public void SetCardTitle(int index)
	{
		Param.Game.CardData card;
		cardDataDict.TryGetValue(index, out card);
		RectTransform item;
		dispItemDict.TryGetValue(index, out item);
		Item item_component = item.GetComponent<Item> ();

		transforms[(int)CollectionTransfroms.CardPopupCardNo].GetComponent<TextMeshProUGUI>().text = string.Format("No.{0:D5}", item_component.cardNo + 1);
		transforms[(int)CollectionTransfroms.CardPopupCardTitleName].GetComponent<TextMeshProUGUI>().text = card.name;
	} // SetCardTitle()

	/// <summary>
	/// A card the player has not seen yet is marked as seen and saved locally. The popup's NEW icon
	/// therefore shows only on the first view of each card.
	/// </summary>
	public void SetCardNewIcon(int index)
	{
		Param.Game.CardData card;
		cardDataDict.TryGetValue(index, out card);
		bool is_new = GP.Instance.isNotSeenCardIds(card.id) == true;
		// New!アイコンの表示状態を更新！
		if(is_new == true)
		{
			GP.Instance.setAlreadySeenCardIds(card.id);
			GP.Instance.localSave();
		}
		transforms [(int)CollectionTransfroms.CardPopupNew].GetComponent<RawImage> ().enabled = is_new == true;
	} // SetCardNewIcon()

	/// <summary>
	/// Shows the total card count against the number of owned card ids. It needs SetTransform to
	/// have run first.
	/// </summary>
	public void SetTotalCount()
	{
		int maxCards = GP.Instance.getCardDataAll ().Count;
		int haveCards = GP.Instance.getCardIds ().Count;
		transforms [(int)CollectionTransfroms.CardPopupMaxCard].gameObject.attachComponent<TextMeshProUGUI>().text = maxCards.ToString();
		transforms [(int)CollectionTransfroms.CardPopupHaveCard].gameObject.attachComponent<TextMeshProUGUI>().text = haveCards.ToString();
	}
	
	//ガチャシーンに遷移
	public IEnumerator startGachaScene()
	{
        AdManager adManager = AdManager.GetInstance();
        if (adManager.SelectedAdInfo != null && adManager.SelectedAdInfo.SceneName == "BigBannerTopScene") {
            IMobileSdkAdsUnityPlugin.setVisibility(adManager.SelectedAdInfo.AdViewId.Value, false);
        }
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine (FadeSystem.Instance.fadeOut (FadeSystem.eType.Global));

		yield return new WaitForSeconds(0.5f);
		SceneBase.startNextScene(SceneBase.eScene.Gacha, FadeSystem.eType.Global);
	} // IEnumerator startGachaScene()

	/// <summary>
	/// The Escape key starts the move to the Gacha scene each time it is pressed.
	/// </summary>
	private void Update()
	{

		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			StartCoroutine(startGachaScene());
		}

		// Runs once per setup: after the grid is complete and the loading menu finishes, is_loaded
		// goes true and the loading panel closes. If the evaluation countdown reports true and the
		// player has not yet evaluated, the evaluation link panel opens.
		if (is_setup_complete && !is_loaded) {
			Menu_NowLoading loading = getPanel((int)ePanel.NowLoading).GetComponent<Menu_NowLoading>();
			if (loading.is_finish) {
				is_loaded = true;
				setActivePanel ((int)ePanel.NowLoading, false);
				if (GP.Instance.setEvaluationCountCountDown ()) {
					if (GP.Instance.localSaveData.is_evaluation == false) {
						setActivePanel ((int)ePanel.EvaluationLink, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// The card last opened by DispCardPopUp; the share methods read its name.
	/// </summary>
	Param.Game.CardData selectCardData;

	// Twitter へ送信
	public void SendMessageToTwitter()
	{
		string text = string.Format (
						  "昭和トレンディカードで\n【{0}】ゲット！\n" +
						  "\n" +
						  "イカす「じゃんけんゲーム」も遊べんよ！\n" +
						  "iOS：https://download.example/ios\nAndroid：https://download.example/android\n" +
						  "#昭和あるある #昭和トレンディ",selectCardData.name
					  );
		if (UtilityPlugin.isExistsAppli ("com.twitter.android")) {
			// Twitter が起動可能であれば Twitter へ送信
			Application.OpenURL("twitter://post?message="+WWW.EscapeURL(text));
		} else {
			// Twitter が起動不可能であればブラウザで Twitter Web へ送信
			Application.OpenURL("http://twitter.com/intent/tweet?text="+WWW.EscapeURL(text));
		}
	}

	// Line へ送信
	public void SendMessageToLine()
	{
		string text = string.Format (
						  "昭和トレンディカードで\n【{0}】ゲット！\n" +
						  "\n" +
						  "マブネタはモチのロンまだあるぜ！\n" +
						  "イカす「じゃんけんゲーム」も遊べんよ！\n" +
						  "iOS： https://download.example/ios \nAndroid： https://download.example/android\n",selectCardData.name
					  );
		if (UtilityPlugin.isExistsAppli ("jp.naver.line.android")) {
			// Line が起動可能であれば Line へ送信
			Application.OpenURL("line://msg/text/"+WWW.EscapeURL(text,System.Text.Encoding.UTF8));
		} else {
			// Line が起動不可能であればブラウザで Line Web へ送信
			Application.OpenURL("http://line.naver.jp/R/msg/text/?"+WWW.EscapeURL(text,System.Text.Encoding.UTF8));
		}
	}
}
