/*
 * Routes the collection menu's buttons through one decide callback that reports which button was
 * pressed. The buttons are back, five rarity filters, and two share buttons inside the card popup,
 * which starts hidden. A polling coroutine started in Awake shows the up and down scroll arrows
 * only while the scroll list is not at its top or bottom.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// コレクション : メインメニュー.
/// </summary>
public class Menu_Collection : MenuBase {
	/// <summary>
	/// Each button handler calls this with the eBtn value of the pressed button.
	/// </summary>
	public System.Action<eBtn> OnDecideCB;

	private UGUIScrollList list_;
	private GameObject scroll_arrow_up_;
	private GameObject scroll_arrow_down_;

	public enum eBtn {
		Back,

		Rare1,
		Rare2,
		Rare3,
		Rare4,
		Rare5,

		Line,
		Twitter,

		/// <summary>
		/// MAX is not a button; the collection state uses it as its "no choice yet" value.
		/// </summary>
		MAX
	}

	protected override void Awake() {
		base.Awake();

		Transform t = transform;

		// 戻るボタン.
		UGUILibs.attachButtonCB( t, "Buttons/BackButton", null, ( o, arg ) => { OnDecideCB( eBtn.Back ); } );

		// Rarityボタン
		UGUILibs.attachButtonCB (t, "Buttons/List/rea1", null, (o, arg) => {
			OnDecideCB(eBtn.Rare1);
		});
		UGUILibs.attachButtonCB (t, "Buttons/List/rea2", null, (o, arg) => {
			OnDecideCB(eBtn.Rare2);
		});
		UGUILibs.attachButtonCB (t, "Buttons/List/rea3", null, (o, arg) => {
			OnDecideCB(eBtn.Rare3);
		});
		UGUILibs.attachButtonCB (t, "Buttons/List/rea4", null, (o, arg) => {
			OnDecideCB(eBtn.Rare4);
		});
		UGUILibs.attachButtonCB (t, "Buttons/List/rea5", null, (o, arg) => {
			OnDecideCB(eBtn.Rare5);
		});

		// シェアボタン
		UGUILibs.attachButtonCB(t, "Card_Popup/Buttons/LineButton", null, (o, arg) => {
			OnDecideCB(eBtn.Line);
		});
		UGUILibs.attachButtonCB(t, "Card_Popup/Buttons/TwitterButton", null, (o, arg) => {
			OnDecideCB(eBtn.Twitter);
		});

		// スクロールリスト.
		list_ = Libs.getChildComponent<UGUIScrollList>( t, "CardsScroll/ScrollView" );
		
		scroll_arrow_up_ = Libs.getChildGameObject( t, "ScrollArrowUp" );
		scroll_arrow_down_ = Libs.getChildGameObject( t, "ScrollArrowDown" );

		setCheckAutoTopBottomEnable( true );
		Libs.SetActive(Libs.getChildGameObject (t, "Card_Popup"), false);
	}

	public void setup() {

	}

	/// <summary>
	/// スクロールリストのTOP/BOTTOMチェックを行う/行わないかを設定する.
	/// </summary>
	public void setCheckAutoTopBottomEnable(bool is_enable) {
		if (is_enable) {
			// The coroutine is started by name so that StopCoroutine with the same name can end
			// it.
			StartCoroutine("checkAutoTopBottom");
		} else {
			StopCoroutine("checkAutoTopBottom");
			Libs.SetActive(scroll_arrow_up_, false);
			Libs.SetActive(scroll_arrow_down_, false);
		}
	}

	private IEnumerator checkAutoTopBottom() {
		while (true) {
			if( list_ != null ) {
				Libs.SetActive( scroll_arrow_up_, !list_.IsTop );
				Libs.SetActive( scroll_arrow_down_, !list_.IsBottom );
			}
			// Arrow visibility is refreshed every 0.1 seconds rather than every frame. While the
			// list is missing, the arrows keep their last state.
			yield return new WaitForSeconds( 0.1f );
		}
	}
}
