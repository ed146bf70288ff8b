/*
 * Holds one complete set of input bindings. The constructor deep-copies the defaults from
 * JalrinexConfigs.DEFAULT_INPUT_CONFIGS. SetKeyCode replaces the key list for one application
 * code, and OverwriteInputConfig pushes the whole set into the JalrinexInput singleton. Overrides
 * take effect only after that push.
 */
using UnityEngine;
using Jalrinex;

public class KeyConfig
{
	//-------------------------------------------------------
	// Property
	//-------------------------------------------------------


	
	//-------------------------------------------------------
	// Member Variable
	//-------------------------------------------------------
	private JalrinexInputConfig[] _configKeyList;			//!< キー入力設定管理
	


	//-------------------------------------------------------
	//! @brief コンストラクタ
	//-------------------------------------------------------
	public KeyConfig()
	{
		// キー入力設定情報生成
		_configKeyList = new JalrinexInputConfig[ JalrinexConfigs.DEFAULT_INPUT_CONFIGS.Length ];
		// Each keycode array is copied element by element into a new array, so later edits to this
		// set leave the shared defaults untouched.
		for( int i = 0; i < JalrinexConfigs.DEFAULT_INPUT_CONFIGS.Length; i++ )
		{
			// アプリケーションキーコード設定
			_configKeyList[i] = new JalrinexInputConfig();
			_configKeyList[i].appcode = JalrinexConfigs.DEFAULT_INPUT_CONFIGS[i].appcode;
			_configKeyList[i].keycode = new int[ JalrinexConfigs.DEFAULT_INPUT_CONFIGS[i].keycode.Length ];
						
			for( int n = 0; n < JalrinexConfigs.DEFAULT_INPUT_CONFIGS[i].keycode.Length; n++ )
			{				
				// キー入力情報設定
				_configKeyList[i].keycode[n] = JalrinexConfigs.DEFAULT_INPUT_CONFIGS[i].keycode[n];
			}		
		}
	}



	//-------------------------------------------------------
	// Public Method
	//-------------------------------------------------------
	//-------------------------------------------------------
	//! @brief キーコンフィグ設定
	//-------------------------------------------------------
	public void SetKeyCode( JalrinexConfigs.eInputAppCode appcode, int[] keycode )
	{
		for( int i = 0; i < _configKeyList.Length; i++ )
		{
			// 対象キーコードの入力設定を変更
			if( _configKeyList[i].appcode == (int)appcode )
			{
				// The caller's array is stored by reference, without a copy, and every entry with
				// a matching appcode receives it. An appcode with no entry is ignored without
				// error.
				_configKeyList[i].keycode = keycode;
			}
		}
	}
	
	
	//-------------------------------------------------------
	//! @brief キーコンフィグ設定
	//-------------------------------------------------------
	public void OverwriteInputConfig()
	{
		JalrinexInput input = JalrinexInput.Instance();
		// The full array and its length are handed over together, replacing the input system's
		// bindings with this set.
		input.registerConfigs( _configKeyList, _configKeyList.Length );
	}

}
