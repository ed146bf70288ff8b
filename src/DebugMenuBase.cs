/*
 * Builds an immediate-mode GUI debug menu from a list of rows that subclasses register in
 * registerContents, which Awake calls once. Each registration helper packs a label, a callback and
 * boxed min, max, step and current values into a DebugDrawContents row. Every OnGUI pass resets
 * the layout cursor pos_ to the manager's start position, draws a background box and a header, and
 * then walks the rows, sending each to a draw method by its type. Each draw method places its
 * widget at pos_, calls the row's callback when the user changes its value, and moves pos_ down
 * through nextContents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// デバッグ用メニューベースクラス
/// </summary>
public class DebugMenuBase : MonoBehaviour
{
	/// <summary>
	/// One registered menu row. It is a class, so changes the draw methods make to it stay in the
	/// list entry.
	/// </summary>
	private class DebugDrawContents
	{
		public eType type = eType.Toggle;
		public string label = string.Empty;
		/// <summary>
		/// Called with the new value, boxed as object (bool, int or float), when the row changes,
		/// or with null for buttons and hierarchy rows.
		/// </summary>
		public System.Action<object> cb;
		/// <summary>
		/// min, max and now are boxed, so they must be unboxed as the exact type the helper stored:
		/// int for CountInt rows, float for CountFloat and both gauge types. A mismatched cast
		/// throws InvalidCastException.
		/// </summary>
		public object min = null;
		public object max = null;
		public object now = null;
		public object amount = null;
		/// <summary>
		/// Time of the last repeat step for count rows. 0 means the row has not been pressed yet.
		/// The row's minus and plus buttons share this value.
		/// </summary>
		public double press_time = 0d;

		public DebugDrawContents( eType a_type , string a_label , System.Action<object> a_cb , object a_min , object a_max ,object a_amount, object a_now )
		{
			type = a_type;
			label = a_label;
			cb = a_cb;
			min = a_min;
			max = a_max;
			amount = a_amount;
			now = a_now;
		}
	}

	//-----//

	protected enum eType
	{
		Toggle ,			// 切り替え
		CountInt ,			// 数値加算（重複無し）
		CountFloat ,		// 数値加算（重複無し）
		CountIntLoop ,		// 数値加算（ループ）
		CountFloatLoop ,	// 数値加算（ループ）
		GaugeInt ,			// ゲージ変動（整数）
		GaugeFloat ,		// ゲージ変動（浮動小数点）
		Hierarchy ,			// 階層移動
		BackHierarchy ,		// 階層1つ戻り
		Text ,				// テキスト
		Button ,			// ボタン
	};
	/// <summary>
	/// Minimum gap between repeated steps while a count button is held, compared against
	/// differences of Libs.getNowLocalTime.
	/// </summary>
	private const float REPEAT_LENGTH = 0.1f;

	/**
	 * デバッグ名
	 */
	virtual public string Name
	{
		// Shown after the header label in OnGUI. The manager also saves it as PrevName when it
		// leaves this menu.
		get
		{
			return string.Empty; 
		}
	}

	private Vector2 pos_ = Vector2.zero;
	/// <summary>
	/// Rows in registration order, which is also draw order. The helpers Add to this list, so
	/// registerContents has to create it before any helper runs.
	/// </summary>
	private List< DebugDrawContents > contens_list_;

	//-----// 初期化関係 //-----//
	private void Awake()
	{
		// Unity runs Awake when the manager adds this component, so the rows exist before the
		// first OnGUI.
		registerContents();
	}

	/**
	 * コンテンツを登録
	 */
	protected virtual void registerContents()
	{
		// The capacity of 100 only preallocates space; more rows still fit.
		contens_list_ = new List<DebugDrawContents>( 100 );
	}

	/**
	 * 再登録
	 */
	protected void reload()
	{
		// Copies the current rows before registerContents replaces the list, so their repeat
		// timers can be carried over.
		List< DebugDrawContents > old_list = new List<DebugDrawContents>( contens_list_.Count );
		for( int i = 0 ; i < contens_list_.Count ; i++ )
		{
			old_list.Add( contens_list_[i] );
		}

		this.registerContents();

		for( int i = 0 ; i < contens_list_.Count && i < old_list.Count ; i++ )
		{
			// Restores press times by position, so this assumes the rows keep their order; rows
			// past the old count start with none.
			contens_list_[i].press_time = old_list[i].press_time;
		}
	}

	//-----// UI描画 //-----//
	/*
	 * 次のコンテンツのためのポジション作成
	 */
	private void nextContents()
	{
		// Moves the cursor down one button height plus the margin. The margin's x is added too, so
		// a non-zero ButtonMergin.x shifts each row to the right. With the defaults at the base
		// resolution, y moves 200 + 20 = 220 per row.
		DebugMenuManager debug_manager = DebugMenuManager.Instance;

		Vector2 size =  debug_manager.getButtonSize();
		Vector2 mergin = debug_manager.getButtonMergin();
		pos_ += new Vector2( 0.0f, size.y ) + mergin;
	}

	/**
	 * 今のポジションからRectを作成
	 */
	private Rect createRectNow()
	{
		// Rect at the cursor with the scaled button size. The draw methods shrink or offset copies
		// of it.
		Rect rect = new Rect();
		rect.x = pos_.x;
		rect.y = pos_.y;
		Vector2 size = DebugMenuManager.Instance.getButtonSize();
		rect.width = size.x;
		rect.height = size.y;
		return rect;
	}

	/**
	 * 切り替えボタンを登録
	 */
	protected void toggle( string label , bool init , System.Action<object> action )
	{
		// Toggle rows store the initial bool as now. drawToggle reads only now.
		this.contens_list_.Add( new DebugDrawContents( eType.Toggle , label , action , init , init , null , init ) );
	}

	private void drawToggle( ref DebugDrawContents contents )
	{
		Rect rect = createRectNow();
		// The caption shows the current state, such as label + " : True". A click flips now and
		// passes the new bool to the callback.
		if( GUI.Button( rect , contents.label + " : " + (bool)contents.now ) )
		{
			bool now = (bool)contents.now;
			now = ! now;
			contents.now = now;
			contents.cb( now );
		}
		nextContents();
	}

	/**
	 * 汎用ボタンを登録
	 */
	protected void button( string label , System.Action<object> action )
	{
		this.contens_list_.Add( new DebugDrawContents( eType.Button , label , action , null , null , null , null ) );
	}

	private void drawButton( ref DebugDrawContents contents )
	{
		Rect rect = createRectNow();
		if( GUI.Button( rect , contents.label ) )
		{
			// Buttons keep no value, so the callback gets null.
			contents.cb( null );
		}
		nextContents();
	}

	/**
	 * ボタンで数値を加減算するラベルを登録
	 */
	protected void countInt( string label , int min ,int max , int amount , int init , System.Action<object> action )
	{
		// Values are boxed as int here, which matches the (int) casts in drawCount.
		this.contens_list_.Add( new DebugDrawContents( eType.CountInt , label , action , min , max , amount , init ) );
	}

	/**
	 * ボタンで数値を加減算するラベルを登録
	 */
	protected void countFloat( string label , float min ,float max , float amount , float init , System.Action<object> action )
	{
		// Values are boxed as float, not double, because drawCount unboxes them with (float).
		this.contens_list_.Add( new DebugDrawContents( eType.CountFloat , label , action , min , max , amount , init ) );
	}

	/**
	 * ループ型_ボタンで数値を加減算するラベルを登録
	 */
	protected void countIntLoop( string label , int min ,int max , int amount , int init , System.Action<object> action )
	{
		this.contens_list_.Add( new DebugDrawContents( eType.CountIntLoop , label , action , min , max , amount , init ) );
	}

	/**
	 * ループ型_ボタンで数値を加減算するラベルを登録
	 */
	protected void countFloatLoop( string label , float min ,float max , float amount , float init , System.Action<object> action )
	{
		this.contens_list_.Add( new DebugDrawContents( eType.CountFloatLoop , label , action , min , max , amount , init ) );
	}

	/// <summary>
	/// Splits the row into three parts: a quarter-width "&lt;&lt;" on the left, a quarter-width
	/// "&gt;&gt;" on the right, and a half-width value label between them.
	/// </summary>
	private void drawCount( ref DebugDrawContents contents )
	{
		DebugMenuManager debug_manager = DebugMenuManager.Instance;

		Vector2 size =  debug_manager.getButtonSize();

		Rect base_rect = createRectNow();
		Rect rect;
		rect = new Rect();

		// 値を取得
		object value = contents.now;

		// Read once per draw, so both buttons use the same time.
		double now = Libs.getNowLocalTime();
		float delay;

		bool is_changed_value = false;

		/* マイナスボタン */
		rect = new Rect( base_rect );
		rect.width *= 0.25f;

		// RepeatButton returns true on every frame it is held. The first press sets press_time and
		// leaves delay at REPEAT_LENGTH, so it steps at once. Later frames step only after
		// REPEAT_LENGTH has passed since the last step; held at 0.00, 0.05 and 0.12, it steps at
		// 0.00 and 0.12. press_time is not cleared on release, so a press after a pause also steps
		// at once.
		if( GUI.RepeatButton( rect , "<<" ) )
		{
			delay = REPEAT_LENGTH;
			if( contents.press_time == 0.0 )
			{
				contents.press_time = now;
			}
			else
			{
				delay = (float)( now - contents.press_time );
			}
			if( delay >= REPEAT_LENGTH )
			{
				contents.press_time = now;

				switch( contents.type )
				{
				case eType.CountInt:
				case eType.CountIntLoop:
					value = (int)value - (int)contents.amount;
					break;
				case eType.CountFloat:
				case eType.CountFloatLoop:
					value = (float)value - (float)contents.amount;
					break;
				}
			}
			// This is set on every held frame, so the callback runs while the button is held, even
			// on frames with no step.
			is_changed_value = true;
		}

		/* プラスボタン */
		rect = new Rect(base_rect );
		rect.width *= 0.25f;
		// Moves the plus button to the right edge: x + width - width/4.
		rect.x +=  size.x - rect.width;

		if( GUI.RepeatButton( rect , ">>" ) )
		{
			delay = REPEAT_LENGTH;
			if( contents.press_time == 0.0 )
			{
				contents.press_time = now;
			}
			else
			{
				delay = (float)( now - contents.press_time );
			}
			if( delay >= REPEAT_LENGTH )
			{
				contents.press_time = now;

				switch( contents.type )
				{
				case eType.CountInt:
				case eType.CountIntLoop:
					value = (int)value + (int)contents.amount;
					break;
				case eType.CountFloat:
				case eType.CountFloatLoop:
					value = (float)value + (float)contents.amount;
					break;
				}
			}
			is_changed_value = true;
		}

		/* ラベル */
		rect = new Rect( base_rect );
		rect.width *= 0.5f;
		rect.x += base_rect.width * 0.25f;

		// This label is drawn before the limits below are applied. On the frame a value passes a
		// bound, it shows the unclamped or unwrapped number.
		GUI.Box( rect , contents.label + " : " + value );

		// 制限の処理
		switch( contents.type )
		{
		// Clamped types stop at the bound and clear is_changed_value, so pushing past a limit does
		// not call the callback. For example, with min 0, max 10, amount 3 and now 9, ">>" gives
		// 12, which is clamped to 10, and no callback runs.
		case eType.CountInt:
			{
				if( (int)value > (int)contents.max )
				{
					value = contents.max;
					is_changed_value = false;
				}
				if( (int)value < (int)contents.min )
				{
					value = contents.min;
					is_changed_value = false;
				}
			}
			break;

		// Loop types wrap to the opposite bound instead of clamping, and the callback still runs.
		// For example, with min 0, max 5, amount 2 and now 4, ">>" gives 6, which wraps to 0.
		case eType.CountIntLoop:
			if( (int)value > (int)contents.max )
			{
				value = contents.min;
			}
			if( (int)value < (int)contents.min )
			{
				value = contents.max;
			}
			break;

		case eType.CountFloat:
			{
				if( (float)value > (float)contents.max )
				{
					value = contents.max;
					is_changed_value = false;
				}
				if( (float)value < (float)contents.min )
				{
					value = contents.min;
					is_changed_value = false;
				}
			}
			break;

		case eType.CountFloatLoop:
			if( (float)value > (float)contents.max )
			{
				value = contents.min;
			}
			if( (float)value < (float)contents.min )
			{
				value = contents.max;
			}
			break;
		}

		// Written back to the row, so the next pass starts from the new value.
		contents.now = value;

		if( is_changed_value )
		{
			contents.cb( value );
		}

		nextContents();
	}

	/**
	 * ゲージ（整数）を登録
	 */
	protected void gaugeInt( string label , int min , int max , int init , System.Action<object> action )
	{
		// Int gauges are stored as floats so drawGauge can cast every gauge the same way. Their
		// callback therefore receives a float, not an int.
		DebugDrawContents contents = new DebugDrawContents( eType.GaugeInt , label , action , (float)min , (float)max , null , (float)init );
		this.contens_list_.Add( contents );
	}
	/**
	 * ゲージ（浮動小数点）を登録
	 */
	protected void gaugeFloat( string label , float min , float max , float init , System.Action<object> action )
	{
		DebugDrawContents contents = new DebugDrawContents( eType.GaugeFloat , label , action , min , max , null , init );
		this.contens_list_.Add( contents );
	}

	/// <summary>
	/// Draws a slider across 90% of the row with the label above it. The callback runs only when
	/// the stored value differs from its value at the start of this draw.
	/// </summary>
	private void drawGauge( ref DebugDrawContents contents )
	{
		Rect base_rect = createRectNow();
		Rect rect;
		rect = new Rect();

		// 値を取得
		float before = (float)contents.now;
		float value = (float)contents.now;

		GUI.Box( base_rect , string.Empty );

		rect = new Rect( base_rect );
		rect.x += rect.width * 0.05f;
		rect.y += rect.height * 0.45f;
		rect.width *= 0.9f;
	
		value = GUI.HorizontalSlider( rect , value , (float)contents.min , (float)contents.max );

		rect = new Rect( base_rect );
		rect.x *= 1.2f;
		rect.height *= 0.6f;
		rect.width *= 0.6f;

		GUI.Label( rect , contents.label + ":" + value.ToString() );

		switch( contents.type )
		{
		case eType.GaugeFloat:
			contents.now = value;
			break;

		case eType.GaugeInt:
			// Truncates toward zero, so sliding to 3.7 stores 3.0. Moving within the same whole
			// number leaves now equal to before, so no callback runs.
			contents.now = (float)((int)value);
			break;
		}

		if( (float)contents.now != before )
		{
			contents.cb( contents.now );
		}

		nextContents();
	}


	/**
	 * テキストを登録
	 */
	protected void text( string label )
	{
		DebugDrawContents contents = new DebugDrawContents( eType.Text , label , null , null , null , null , null );
		this.contens_list_.Add( contents );
	}

	private void drawText( ref DebugDrawContents contents )
	{
		Rect rect = createRectNow();
		GUI.Label( rect , contents.label );

		nextContents();
	}

	/**
	 * 階層移動メニューを登録
	 */
	protected void hierarchy<T>( string label )
	{
		// The callback captures the type and asks the manager to open that menu. gotoMenu then
		// pushes the current menu type so the back button can return here.
		System.Type type = typeof(T);
		DebugDrawContents contents = new DebugDrawContents( eType.Hierarchy , label , null , null , null , null , null );
		contents.cb = (a)=>
		{
			DebugMenuManager.Instance.gotoMenu( type );
		};
		this.contens_list_.Add( contents );
	}
	/**
	 * 階層移動メニューを登録
	 */
	protected void hierarchy( System.Type type , string label )
	{
		DebugDrawContents contents = new DebugDrawContents( eType.Hierarchy , label , null , null , null , null , null );
		contents.cb = (a)=>
		{
			DebugMenuManager.Instance.gotoMenu( type );
		};
		this.contens_list_.Add( contents );
	}

	/**
	 * 1つ前のデバッグメニューへ戻るボタンを登録
	 */
	private void backHierarchy()
	{
		DebugDrawContents contents = new DebugDrawContents( eType.BackHierarchy , ".." , null , null , null , null , null );
		contents.cb = (a)=>
		{
			DebugMenuManager debug_manager = DebugMenuManager.Instance;
			debug_manager.gotoPrevMenu();
		};
		this.contens_list_.Add( contents );
	}

	private void drawHierarchy( ref DebugDrawContents contents )
	{
		Rect rect = createRectNow();
		if( GUI.Button( rect , contents.label ) )
		{
			contents.cb( null );
		}
		nextContents();
	}

	/// <summary>
	/// Drawn at half width on the header row. It does not move the cursor, so the close button can
	/// share that row.
	/// </summary>
	private void drawBackHierarchy()
	{
		Rect rect = createRectNow();
		rect.width *= 0.5f;
		if( GUI.Button( rect , ".." ) )
		{
			DebugMenuManager.Instance.gotoPrevMenu();
		}
	}


	private void drawClose()
	{
		Rect rect = createRectNow();
		rect.width *= 0.5f;
		// Shifts by the halved width, so the close button fills the right half of the header row.
		rect.x += rect.width;
		if( GUI.Button( rect , "閉じる" ) )
		{
			// Closing makes the manager destroy this menu object and clear the history.
			DebugMenuManager.Instance.setEnableDebugMenu( false );
		}
	}



	/// <summary>
	/// Unity can call OnGUI several times per frame, once per GUI event, so the cursor is reset at
	/// the start of each call.
	/// </summary>
	protected virtual void OnGUI()
	{
		DebugMenuManager debug_manager = DebugMenuManager.Instance;

		pos_ = debug_manager.getStartPos();
		Vector2 size = debug_manager.getButtonSize();
		Vector2 mergin = debug_manager.getButtonMergin();
		Rect rect = createRectNow();

		rect.width = size.x + mergin.y * 2.0f;
		// The box is sized for the rows plus one header row. At 1024x768 with the defaults, the
		// width is 500 + 2·20 = 540, and with 3 rows the height is (200 + 50) · 4 = 1000.
		rect.height = ( size.y + mergin.y * 2.5f ) * ( this.contens_list_.Count + 1.0f );

		GUI.Box( rect , string.Empty );

		// Indents the contents by the vertical margin on both axes inside the box.
		pos_ += new Vector2( mergin.y , mergin.y );
		rect = createRectNow();

		GUI.Label( rect , "デバッグメニュー : " + Name );

		pos_.y += size.y * 0.5f;
		// The back button is drawn only when there is a previous menu to return to.
		if( debug_manager.PrevTypes.Count > 0 )
		{
			drawBackHierarchy();
		}
		drawClose();
		nextContents();

		for( int i = 0 ; i < this.contens_list_.Count ; i++ )
		{
			// If a callback changed the row count, the rest of this pass is skipped so the loop
			// does not index a list that no longer matches.
			int old = this.contens_list_.Count;

			DebugDrawContents contents = contens_list_[i];
			switch( contents.type )
			{
			case eType.Toggle:
				drawToggle( ref contents );
				break;

			case eType.CountInt:
			case eType.CountFloat:
			case eType.CountIntLoop:
			case eType.CountFloatLoop:
				drawCount( ref contents );
				break;

			case eType.GaugeInt:
			case eType.GaugeFloat:
				drawGauge( ref contents );
				break;

			case eType.Text:
				drawText( ref contents );
				break;

			case eType.Button:
				drawButton( ref contents );
				break;

			case eType.Hierarchy:
				drawHierarchy( ref contents );
				break;
			}

			if( old != this.contens_list_.Count )
			{
				break;
			}
		}

	}
}
