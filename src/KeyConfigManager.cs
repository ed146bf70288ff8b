/*
 * Builds four preset binding sets at construction. Each set starts from the defaults and overrides
 * selected application codes with Unity KeyCode values. SetupConfigPattern(n) pushes set n into
 * the input system; n must be 0 to 3. By their comments, index 0 is ADV keyboard, 1 ADV gamepad, 2
 * VR keyboard reverse and 3 VR gamepad reverse. The nested enums only size the arrays of
 * KeyConfigParam.
 */
using UnityEngine;
using Jalrinex;

public class KeyConfigManager
{
	//! @brief 反転
	public enum eReverse
	{
		/// <summary>
		/// These values index KeyConfigParam.reverse, and MAX gives its length of 2.
		/// </summary>
		ReverseUD,
		ReverseLR,

		MAX,
	}	
	
	//-------------------------------------------------------
	//! @brief 内部定義
	//-------------------------------------------------------
	//! @brief 操作方式
	public enum eType
	{
		/// <summary>
		/// ADVMode is 0 and VRMode is 1. MAX is 2 and sizes KeyConfigParam.type.
		/// </summary>
		ADVMode = 0,        //!< ADVモード(キーボード/パッドから選択)
		VRMode,             //!< VRモード
		
		MAX,
	}


	//! @brief KeyConfigParam
	public class KeyConfigParam
	{
		/// <summary>
		/// Both arrays are created zero-filled, with one slot per enum value before MAX.
		/// </summary>
		public int[]	type;
		public int[]	reverse;
		
		public KeyConfigParam()
		{
			type 	= new int[(int)eType.MAX];
			reverse = new int[(int)eReverse.MAX];
		}
	}
	

	//-------------------------------------------------------
	// Property
	//-------------------------------------------------------
	
	//-------------------------------------------------------
	// Member Variable
	//-------------------------------------------------------
	private KeyConfig[] _config;					//!< コンフィグ全情報
	
	
	//-------------------------------------------------------
	//! @brief コンストラクタ
	//-------------------------------------------------------
	public KeyConfigManager()
	{
		// The array has exactly four slots, so SetupConfigPattern with any other index throws
		// IndexOutOfRangeException.
		_config = new KeyConfig[4];
		
		// ADVモード・キーボードパターン
		_config[0] = new KeyConfig();
		// Application codes not overridden in a pattern keep their default keys from the KeyConfig
		// constructor. Next and OK share the same pair of keys here.
		_config[0].SetKeyCode( JalrinexConfigs.eInputAppCode.Next,			new int[]{ (int)KeyCode.Mouse0,	(int)KeyCode.Return } );
		_config[0].SetKeyCode( JalrinexConfigs.eInputAppCode.OK,				new int[]{ (int)KeyCode.Mouse0,	(int)KeyCode.Return } );
		_config[0].SetKeyCode( JalrinexConfigs.eInputAppCode.Cancel,			new int[]{ (int)KeyCode.Mouse1,	(int)KeyCode.Escape } );
		_config[0].SetKeyCode( JalrinexConfigs.eInputAppCode.RClick,			new int[]{ (int)KeyCode.Mouse1,	(int)KeyCode.Escape } );	
		// In the ADV keyboard pattern, either Control key triggers Skip.
		_config[0].SetKeyCode( JalrinexConfigs.eInputAppCode.Skip,			new int[]{ (int)KeyCode.LeftControl, (int)KeyCode.RightControl } );
		_config[0].SetKeyCode( JalrinexConfigs.eInputAppCode.Auto,			new int[]{ (int)KeyCode.A } );
		_config[0].SetKeyCode( JalrinexConfigs.eInputAppCode.BackLog,		new int[]{ (int)KeyCode.B } );
		
		// ADVモード・ゲームパッドパターン
		_config[1] = new KeyConfig();
		// This pattern matches pattern 0 except that Skip is bound to S instead of the Control
		// keys.
		_config[1].SetKeyCode( JalrinexConfigs.eInputAppCode.Next,			new int[]{ (int)KeyCode.Mouse0,	(int)KeyCode.Return } );
		_config[1].SetKeyCode( JalrinexConfigs.eInputAppCode.OK,				new int[]{ (int)KeyCode.Mouse0,	(int)KeyCode.Return } );
		_config[1].SetKeyCode( JalrinexConfigs.eInputAppCode.Cancel,			new int[]{ (int)KeyCode.Mouse1,	(int)KeyCode.Escape } );
		_config[1].SetKeyCode( JalrinexConfigs.eInputAppCode.RClick,			new int[]{ (int)KeyCode.Mouse1,	(int)KeyCode.Escape } );	
		_config[1].SetKeyCode( JalrinexConfigs.eInputAppCode.Skip,			new int[]{ (int)KeyCode.S } );
		_config[1].SetKeyCode( JalrinexConfigs.eInputAppCode.Auto,			new int[]{ (int)KeyCode.A } );
		_config[1].SetKeyCode( JalrinexConfigs.eInputAppCode.BackLog,		new int[]{ (int)KeyCode.B } );
		
		// VRモード・キーボード逆転パターン
		_config[2] = new KeyConfig();
		// Movement uses WASD and the camera uses the arrow keys in this pattern.
		_config[2].SetKeyCode( JalrinexConfigs.eInputAppCode.Up,				new int[]{ (int)KeyCode.W } );			
		_config[2].SetKeyCode( JalrinexConfigs.eInputAppCode.Down,			new int[]{ (int)KeyCode.S } );			
		_config[2].SetKeyCode( JalrinexConfigs.eInputAppCode.Left,			new int[]{ (int)KeyCode.A } );			
		_config[2].SetKeyCode( JalrinexConfigs.eInputAppCode.Right,			new int[]{ (int)KeyCode.D } );	
		_config[2].SetKeyCode( JalrinexConfigs.eInputAppCode.CameraUp,		new int[]{ (int)KeyCode.UpArrow } );	
		_config[2].SetKeyCode( JalrinexConfigs.eInputAppCode.CameraDown,		new int[]{ (int)KeyCode.DownArrow } );	
		_config[2].SetKeyCode( JalrinexConfigs.eInputAppCode.CameraLeft,		new int[]{ (int)KeyCode.LeftArrow } );	
		_config[2].SetKeyCode( JalrinexConfigs.eInputAppCode.CameraRight,	new int[]{ (int)KeyCode.RightArrow } );	
		_config[2].SetKeyCode( JalrinexConfigs.eInputAppCode.Targeting,		new int[]{ (int)KeyCode.Space } );		
		// In both VR patterns OK is bound to Mouse1 alone, the button the ADV patterns use for
		// Cancel.
		_config[2].SetKeyCode( JalrinexConfigs.eInputAppCode.OK,	    		new int[]{ (int)KeyCode.Mouse1 } );		

		// VRモード・ゲームパッド逆転パターン
		_config[3] = new KeyConfig();
		// This pattern mirrors pattern 2: WASD drives the camera and the arrows drive movement.
		// Targeting and OK are unchanged.
		_config[3].SetKeyCode( JalrinexConfigs.eInputAppCode.CameraUp,		new int[]{ (int)KeyCode.W } );			
		_config[3].SetKeyCode( JalrinexConfigs.eInputAppCode.CameraDown,	new int[]{ (int)KeyCode.S } );			
		_config[3].SetKeyCode( JalrinexConfigs.eInputAppCode.CameraLeft,		new int[]{ (int)KeyCode.A } );			
		_config[3].SetKeyCode( JalrinexConfigs.eInputAppCode.CameraRight,	new int[]{ (int)KeyCode.D } );	
		_config[3].SetKeyCode( JalrinexConfigs.eInputAppCode.Up,			new int[]{ (int)KeyCode.UpArrow } );			
		_config[3].SetKeyCode( JalrinexConfigs.eInputAppCode.Down,		new int[]{ (int)KeyCode.DownArrow } );	
		_config[3].SetKeyCode( JalrinexConfigs.eInputAppCode.Left,		new int[]{ (int)KeyCode.LeftArrow } );	
		_config[3].SetKeyCode( JalrinexConfigs.eInputAppCode.Right,		new int[]{ (int)KeyCode.RightArrow } );	
		_config[3].SetKeyCode( JalrinexConfigs.eInputAppCode.Targeting,		new int[]{ (int)KeyCode.Space } );		
		_config[3].SetKeyCode( JalrinexConfigs.eInputAppCode.OK,	    		new int[]{ (int)KeyCode.Mouse1 } );			
					
	}
	
	


	//-------------------------------------------------------
	//! @brief
	//-------------------------------------------------------
	public void SetupConfigPattern( int pattern )
	{
		// 設定
		_config[pattern].OverwriteInputConfig();
	}
}
