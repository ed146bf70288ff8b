/*
 * Connects the gacha menu's buttons. The five choice buttons each disable their own UGUIButton and
 * report their eBtn through OnDecideCB. The LINE and Twitter buttons instead call the gacha scene
 * manager directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Menu_Gacha : MenuBase
{
	public enum eBtn
	{
		GachaStart,	///< ガチャ開始
		Collection,	///< 図鑑
		MiniGame, ///< 修行
		
		Back,	///< 戻る
		Retry,	///< もう一度＆次回に持ち越し確認画面・戻る
		
		MAX
	}
	
	
	/// <summary>
	/// This callback is invoked without a null check, so it must be assigned before any choice
	/// button is pressed.
	/// </summary>
	public Action<eBtn> OnDecideCB;	///< 選択肢決定
	
	protected override void Awake()
	{
		base.Awake();
		
		Transform tr = transform;
		
		UGUILibs.attachButtonCB(tr, "Buttons/GachaStartButton", null, (o, arg) => {
			// Disabling the pressed button stops a second tap from reporting the same choice. It
			// stays disabled until something else enables it again.
			o.GetComponent<UGUIButton>().enabled = false;
			OnDecideCB(eBtn.GachaStart);
		});
		
		UGUILibs.attachButtonCB(tr, "Buttons/CollectionButton", null, (o, arg) => {
			o.GetComponent<UGUIButton>().enabled = false;
			OnDecideCB(eBtn.Collection);
		});
		
		UGUILibs.attachButtonCB(tr, "Buttons/MiniGameButton", null, (o, arg) => {
			o.GetComponent<UGUIButton>().enabled = false;
			OnDecideCB(eBtn.MiniGame);
		});
		
		UGUILibs.attachButtonCB(tr, "GachaAnime/Card_Popup/Buttons/BackButton", null, (o, arg) => {
			o.GetComponent<UGUIButton>().enabled = false;
			OnDecideCB(eBtn.Back);
		});
		
		UGUILibs.attachButtonCB(tr, "GachaAnime/Card_Popup/Buttons/RetryBtn", null, (o, arg) => {
			o.GetComponent<UGUIButton>().enabled = false;
			OnDecideCB(eBtn.Retry);
		});
		// The share buttons are never disabled and bypass OnDecideCB, so they can be pressed
		// repeatedly.
		UGUILibs.attachButtonCB(tr, "GachaAnime/Card_Popup/Buttons/LineButton", null, (o, arg) => {
			Singleton<GachaSceneManager>.Instance.SendMessageToLine();
		});
		UGUILibs.attachButtonCB(tr, "GachaAnime/Card_Popup/Buttons/TwitterButton", null, (o, arg) => {
			Singleton<GachaSceneManager>.Instance.SendMessageToTwitter();
		});
	}
	
	public void setup()
	{
		
	}
}
