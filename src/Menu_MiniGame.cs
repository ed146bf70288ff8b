/*
 * Connects the mini game's back, rock-paper-scissors hand, continue, stop and start buttons to
 * OnDecideCB, each reporting its own eBtn value. No null check is made, so the callback must be
 * set first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Menu_MiniGame : MenuBase
{
	public enum eBtn
	{
		Back,	///< 戻る
		Goo,	///< グー
		Choki,	///< チョキ
		Par,	///< パー
		Continue,	///< 連勝を続ける
		Stop,		///< やめる
		TapButton, ///<スタート
		MAX
	}
	
	
	public Action<eBtn> OnDecideCB;	///< 選択肢決定
	
	protected override void Awake()
	{
		base.Awake();
		
		Transform tr = transform;
		
		UGUILibs.attachButtonCB(tr, "Buttons/BackButton", null, (o, arg) => {
			OnDecideCB(eBtn.Back);
		});
		UGUILibs.attachButtonCB(tr, "JankenGame/JankenButtons/gu", null, (o, arg) => {
			// The pressed hand's Image is hidden once chosen. Nothing here shows it again.
			o.GetComponent<Image>().enabled = false;
			OnDecideCB(eBtn.Goo);
		});
		UGUILibs.attachButtonCB(tr, "JankenGame/JankenButtons/choki", null, (o, arg) => {
			o.GetComponent<Image>().enabled = false;
			OnDecideCB(eBtn.Choki);
		});
		UGUILibs.attachButtonCB(tr, "JankenGame/JankenButtons/pa", null, (o, arg) => {
			o.GetComponent<Image>().enabled = false;
			OnDecideCB(eBtn.Par);
		});
		UGUILibs.attachButtonCB(tr, "JankenGame/Contenue/ContenueBtn/contenue", null, (o, arg) => {
			OnDecideCB(eBtn.Continue);
		});
		UGUILibs.attachButtonCB(tr, "JankenGame/Contenue/ContenueBtn/end", null, (o, arg) => {
			OnDecideCB(eBtn.Stop);
		});
		UGUILibs.attachButtonCB(tr, "Buttons/StartButton", null, (o, arg) => {
			OnDecideCB(eBtn.TapButton);
		});
	}
	
	public void setup()
	{
		
	}
}
