/*
 * Keeps one debug menu open at a time and tracks the path the user took to reach it. Awake keeps
 * only the first instance, and only when Configs.IsDebug is true, and attaches a DebugMenuTrigger
 * whose gesture toggles setEnableDebugMenu. Opening the menu clears the history and creates the
 * start menu. gotoMenu pushes the current type onto PrevTypes before replacing the menu object,
 * and gotoPrevMenu pops it. The layout getters scale the inspector sizes by the ratio of the
 * screen to ScreenSizeBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// デバッグメニュー管理クラス
/// </summary>
public class DebugMenuManager : MonoBehaviour
{
	public Vector2 ScreenSizeBase = new Vector2(1024.0f,768.0f);	// 画面解像度

	public Vector2 ButtonSize = new Vector2( 500.0f , 200.0f );		// ボタンサイズ
	public Vector2 StartPos = new Vector2( 50.0f , 50.0f );			// 左上から下へ配置開始する座標
	public Vector2 ButtonMergin = new Vector2( 0.0f , 20.0f );		// ボタン同士のマージン（y必須）
	public Vector2 TriggerButtonSize = new Vector2( 200.0f , 200.0f );// トリガーとなるボタンの大きさ

	/// <summary>
	/// The one live menu object. It is replaced on every navigation and destroyed on close.
	/// </summary>
	private DebugMenuBase last_menu_;
	private bool is_enable_ = false;

	// 開始時に表示するデバッグメニュー
	public System.Type StartMenuType { set; get; }
	// 遷移元
	public List< System.Type > PrevTypes{ private set; get; }

	public string PrevName
	{
		private set;
		get;
	}

	// 遷移中
	public System.Type CurrenType{ private set; get; }

	public static DebugMenuManager Instance { get; private set; }

	public bool IsEnable
	{
		get
		{
			return is_enable_;
		}
	}

	private void Awake()
	{
		// Destroys the whole GameObject, not just this component, when debug is off or another
		// manager already exists.
		if( ! Configs.IsDebug || Instance != null )
		{
			Destroy( this.gameObject );
			return;
		}

		Instance = this;
		initializeGameSettings();

		this.is_enable_ = false;

		// タッチ判定用のコンポーネント
		DebugMenuTrigger trigger = Libs.attachComponent<DebugMenuTrigger>( this.gameObject );
		Vector2 now_scale = nowScale();
		// The trigger squares scale like the layout; at 2048x1536 the 200x200 default becomes
		// 400x400.
		trigger.TouchSize = new Vector2( this.TriggerButtonSize.x * now_scale.x , this.TriggerButtonSize.y * now_scale.y );
		trigger.OnTrigger = ()=>
		{
			this.setEnableDebugMenu( ! this.is_enable_ );
		};
	}

	/**
	 * デバッグメニューの表示状態を設定
	 */
	public void setEnableDebugMenu( bool is_enable )
	{
		if( last_menu_ != null )
		{
			// Closing and reopening both start a fresh history, so the back button never returns
			// to a menu from before the toggle.
			Destroy( last_menu_.gameObject );
		}
		PrevTypes = new List<System.Type>( 100 );
		CurrenType = null;
		last_menu_ = null;

		this.enabled = is_enable;

		if( is_enable )
		{
			if( StartMenuType == null )
			{
				Debug.LogWarning( "[DebugMenu Error] 開始時のタイプが存在しません、DebugMenuManager_Game.csのregisterDebugMenus()でStartMenuTypeに開始タイプを入れて下さい." );
			}
			else
			{
				this.gotoMenu( StartMenuType );
			}
		}
		this.is_enable_ = is_enable;
	}

	/**
	 * 1つ前のデバッグメニューへ戻る
	 */
	public void gotoPrevMenu()
	{
		// 戻り先がない場合戻れない
		if( PrevTypes.Count <= 0 )
		{
			return;
		}

		// Pops the last pushed type and opens it without pushing the current one, so each back
		// step undoes one forward step.
		int index = PrevTypes.Count - 1;

		System.Type type = PrevTypes[index];

		// 階層を消費
		PrevTypes.RemoveAt(index );

		CurrenType = type;

		this.gotoMenuBase( type );
	}

	/**
	 * 指定のデバッグメニューへ遷移する
	 */
	public void gotoMenu( System.Type type )
	{
		// Nothing is pushed for the first menu after opening, because CurrenType is null then.
		if( CurrenType != null )
		{
			// 階層を潜る場合今の階層を登録して戻れるようにする
			PrevTypes.Add( CurrenType );
		}
		CurrenType = type;

		this.gotoMenuBase( type );
	}

	private void gotoMenuBase( System.Type type )
	{
		if( last_menu_ != null )
		{
			// Saves the outgoing menu's Name before destroying it.
			PrevName = last_menu_.Name;
			Destroy( last_menu_.gameObject );
			last_menu_ = null;
		}

		GameObject obj = new GameObject( type.Name );
		Component comp = obj.AddComponent( type );
		Libs.bindTransform( this.transform , obj.transform );
		// This is null if the type does not derive from DebugMenuBase, though the component is
		// still added.
		last_menu_ = comp as DebugMenuBase;
	}

	/**
	 * 現在のデバイスの解像度から倍率を算出
	 */
	public Vector2 nowScale()
	{
		// Screen.width is an int divided by a float, so the ratio can be fractional; for example,
		// 1280 / 1024 = 1.25.
		float scale_x = Screen.width / this.ScreenSizeBase.x;
		float scale_y = Screen.height / this.ScreenSizeBase.y;
		Vector2 scale = new Vector2( scale_x , scale_y );
		return scale;
	}

	//-----// UI描画系 //-----//

	public Vector2 getButtonSize()
	{
		Vector2 scale = nowScale();
		return new Vector2( ButtonSize.x * scale.x , ButtonSize.y * scale.y );
	}

	public Vector2 getStartPos()
	{
		Vector2 scale = nowScale();
		return new Vector2( StartPos.x * scale.x , StartPos.y * scale.y );
	}

	public Vector2 getButtonMergin()
	{
		Vector2 scale = nowScale();
		return new Vector2( ButtonMergin.x * scale.x , ButtonMergin.y * scale.y );
	}

	private void initializeGameSettings()
	{
		this.StartMenuType = typeof( DebugMenu_Common );
	}

}
