/*
 * Wraps whichever of a UGUI Text or a TextMeshProUGUI sits on the same object, forwarding text and
 * color to each one present. Text set before Awake() is held and applied there. reloadTmp() then
 * swaps in a message when MessageID is above 0 and, for TextMeshPro, rewrites icon tokens and
 * passes the result through GP.createTMProString.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字コンポーネントの共通挙動
/// 操作をまとめる
/// </summary>
public class UGUITMProControl : MonoBehaviour
{
	// 使用しているUGUI用テキスト
	UnityEngine.UI.Text		 ugui_;

	// 使用しているTMPro用テキスト
	TMPro.TextMeshProUGUI tmpro_;

	// awake実行済み
	bool is_awaked_;

	// awakeで設定ししておくテキスト
	string awake_txt_;

	// テキストID
	public int MessageID = 0;

	// TMPro描画データをそのまま継承
	public TMPro.TextMeshProUGUI tmpro_text
	{
		get
		{
			return tmpro_;
		}
	}

	// UGUIのTextを継承
	public UnityEngine.UI.Text ugui_text
	{
		get
		{
			return ugui_;
		}
	}

	// テキスト
	public string text
	{
		set
		{
			// Before Awake() both references are still null, so the value is only stored for
			// Awake() to apply.
			if(!is_awaked_){
				awake_txt_ = value;
			}

			// 設定に応じて適応
			if(ugui_ != null)
				ugui_.text = value;

			if(tmpro_ != null){
				tmpro_.text = value;
				reloadTmp();
			}
		}

		get
		{
			// When both components exist, the UGUI text is returned.
			if(ugui_ != null)
				return ugui_.text;

			if(tmpro_ != null)
				return tmpro_.text;

			return String.Empty;
		}
	}

	// カラー
	public Color color
	{
		set
		{
			if(ugui_ != null)
				ugui_.color = value;

			if(tmpro_ != null)
				tmpro_.color = value;
		}

		get
		{
			if(ugui_ != null)
				return ugui_.color;

			if(tmpro_ != null)
				return tmpro_.color;

			return Color.white;
		}
	}

	void Awake()
	{
		// 内部に含むテキストUIを探索
		ugui_   = GetComponent<UnityEngine.UI.Text>();
		tmpro_  = GetComponent<TMPro.TextMeshProUGUI>();
		is_awaked_ = true;

		// 保存しているメッセージがある場合は設定する
		if(awake_txt_ != null){
			// 設定に応じて適応
			if(ugui_ != null){
				ugui_.text = awake_txt_;
			}

			if(tmpro_ != null){
				tmpro_.text = awake_txt_;
			}
		}

		reloadTmp();
	}


	/// <summary>
	/// テキストデータを見て、いろいろ切り替えなどをしてくれます
	/// </summary>
	public void reloadTmp()
	{
		// メッセージIDがあるならメッセージマネージャから取得
		if(this.MessageID > 0)
		{
			// A MessageID above 0 overrides any text set before.
			var txt = GP.getMsg(this.MessageID);

			if (tmpro_ != null) {
				this.tmpro_.text = txt;
			}

			if(ugui_text != null){
				this.ugui_.text = txt;
			}
		}

		// TPro以外はここから何もできません
		if(tmpro_ == null)
			return;

		// 文字列を扱いやすく変更
		string text = this.text;
		if(text == null)
			text = String.Empty;

		// アイコン置換
		float font_size=tmpro_.fontSize;

		UGUIManager mana=UGUIManager.Instance;
		if(mana!=null && mana.TmpDatas != null){
			for (int i = 0; i < mana.TmpDatas.Length; i++){
				var data=mana.TmpDatas[i];
				// Each token becomes a size-scaled tag; for example, scale 1.5, font size 20 and
				// code 3 give "<size=30>[f3]</size>".
				string rep="<size="+data.scale*font_size+">[f"+data.code+"]</size>";
				text=text.Replace(data.str, rep);
			}
		}

		tmpro_.text = GP.createTMProString(text);

	}
}
