using System;

using UnityEngine;
using UnityEngine.UI;
using Jalrinex;

/// <summary>
/// パネルスクリプト
/// </summary>

public class Menu_Sample : MenuBase {
	
	/// <summary>
	/// ボタン定義
	/// </summary>
	public enum eBtn
	{	
		Hoge1,
		Hoge2,
		MAX
	}
	
	
	/// <summary>
	/// ボタンコールバック
	/// Btn_Hoge1 Btn_Hoge2
	/// </summary>
	public Action<eBtn> OnClickCB;
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		Transform trans = base.transform;

		// The eBtn value passed here comes back as arg and is cast back in onClickBtn.
		UGUILibs.attachButtonCB (trans, "Btn_Hoge1", eBtn.Hoge1, onClickBtn);
		UGUILibs.attachButtonCB (trans, "Btn_Hoge2", eBtn.Hoge2, onClickBtn);
	}
	
	private void onClickBtn (GameObject o, System.Object arg) {

		// コールバック	
		if(OnClickCB != null)
		{
			OnClickCB((eBtn)arg);
		}
	}
	
	/// <summary>
	/// Setup this instance.
	/// </summary>
	public void setup(int hoge) {
		
	}
}
