/*
 * Polls Unity keys, touches or mouse clicks, two sticks, the wheel and the mouse into per-device
 * ring buffers, each with its own byte frame index. update writes each device's slot at its
 * current index and then advances that index. Queries turn an offset into a slot through
 * getPrevFrame: offset 1 is the slot written last, and offset 0 is the slot the next update
 * overwrites. Keys are kept per configured appcode, found by a linear search, and an unknown
 * appcode yields INVALID_KEYBUF, so queries return false, 0 or zero vectors. Stick tilts also
 * press direction keys, and setKeyState-style calls let scripts inject key states.
 */
using UnityEngine;

namespace Jalrinex {
	public class JalrinexInput
	{
		/// <summary>
		/// One per registered config: state holds a 0/1 ring of KEY_BUFFER_SIZE frames, and any of
		/// the keycodes being down sets the frame to 1.
		/// </summary>
		private struct KeyBuffer
		{
			public byte[] state;
			public int[] keycode;
			public int appcode;
		};
		public enum eKeyState
		{
			None,
			Press,
			Hold,
			Release,
		}
		/// <summary>
		/// Coordinates are in BASE_RESOLUTION space with the origin at the top-left, after the
		/// scaling and flip done in update.
		/// </summary>
		public struct Touch
		{
			public byte state;	// 0 : 無効、1 : 有効
			public int x;
			public int y;
		};
		public struct TouchBuffer
		{
			public Touch[] touches;
			public int now_touch_cnt;
		};
		private struct JoyStickData
		{
			public float deg_angle;
			public float power;
			public float horizontal;
			public float vertical;
		};
		private struct JoyStickBuffer
		{
			public JoyStickData[] buffer;
		};
		private struct WheelBuffer
		{
			public short power;
		};
		private struct MousePointBuffer
		{
			public float position_x;
			public float position_y;
		};
		/// <summary>
		/// Returned by getKeyBuffer on a miss; its state and keycode arrays are null, so every
		/// caller checks appcode == -1 before indexing.
		/// </summary>
		private KeyBuffer INVALID_KEYBUF = new KeyBuffer();
		private KeyBuffer[] key_buffer_;
		private TouchBuffer[] touch_buffer_;
		private JoyStickBuffer[] joystick_buffer_;	// 全キャラクタ数分確保する
		private WheelBuffer[] wheel_buffer_;	// ホイール入力バッファ
		private MousePointBuffer[] mouse_point_buffer_;	// マウス座標１つ１つ
		private MousePointBuffer[] mouse_move_point_buffer_;	// マウス移動量１つ１つ

		/// <summary>
		/// Each index is wrapped with a byte-cast buffer size, so every buffer size must lie in
		/// 1..255 for the wrap to match the array length.
		/// </summary>
		private byte now_key_frame_;	// キー入力計算用
		private byte now_touch_frame_;	// タッチ入力計算用
		private byte now_joy_frame_;	// ジョイパッド入力計算用
		private byte now_wheel_frame_;	// ホイール入力計算用
		private byte now_mouse_point_frame_;	// マウス座標計算用
		private bool is_enable_;
		private int config_num_;
		/// <summary>
		/// Allocates every device ring except keys, which exist only after registerConfigs. The
		/// newest object replaces the static instance.
		/// </summary>
		public JalrinexInput()
		{
			instance_ = this;
			now_key_frame_ = 0;
			now_touch_frame_ = 0;
			now_joy_frame_ = 0;
			now_wheel_frame_ = 0;
			now_mouse_point_frame_ = 0;
			is_enable_ = true;
			
			INVALID_KEYBUF.appcode = -1;	// 無効なキーバッファA
			
			// タッチ配列生成。
			touch_buffer_ = new TouchBuffer[ JalrinexConfigs.TOUCH_BUFFER_SIZE ];
			for( int i=0; i<JalrinexConfigs.TOUCH_BUFFER_SIZE; ++i )
			{
				touch_buffer_[i].touches = new Touch[ JalrinexConfigs.MULTI_TOUCH_MAX ];
				for( int j=0; j<JalrinexConfigs.MULTI_TOUCH_MAX; ++j )
				{
					touch_buffer_[i].touches[j].state = 0;	// 初期化
				}
			}
			
			// ジョイパッド配列生成。
			joystick_buffer_ = new JoyStickBuffer[ JalrinexConfigs.JOYSTICK_COUNT ];
			for( int i=0; i<JalrinexConfigs.JOYSTICK_COUNT; ++i )
			{
				joystick_buffer_[i].buffer = new JoyStickData[ JalrinexConfigs.JOYSTICK_BUFFER_SIZE ];
				for( int j=0; j<JalrinexConfigs.JOYSTICK_BUFFER_SIZE; ++j )
				{
					joystick_buffer_[i].buffer[j].deg_angle = 0.0f;
					joystick_buffer_[i].buffer[j].power = 0.0f;
				}
			}
			
			// ホイール配列生成。
			wheel_buffer_ = new WheelBuffer[ JalrinexConfigs.WHEEL_BUFFER_SIZE ];
			
			// 座標配列生成
			mouse_point_buffer_ = new MousePointBuffer[ JalrinexConfigs.MOUSE_POINT_BUFFER_SIZE ];
			mouse_move_point_buffer_ = new MousePointBuffer[ JalrinexConfigs.MOUSE_POINT_BUFFER_SIZE ];
		}
		/// <summary>
		/// isRepeatKey等に渡すアプリケーションキーコード.
		/// </summary>
		public static class Key
		{
			public const int A = (int)JalrinexConfigs.eInputAppCode.Next;
			public const int Circle = (int)JalrinexConfigs.eInputAppCode.OK;
		}
		private static JalrinexInput instance_ = null;
		public static JalrinexInput Instance()
		{
			return instance_;
		}
		/// <summary>
		/// The finalizer clears the static instance only while it is still this object.
		/// </summary>
		~JalrinexInput()
		{
			destroy();
			if( instance_ == this ) instance_ = null;
		}
		public void setEnable( bool is_enable )
		{
			is_enable_ = is_enable;
		}
		/// <summary>
		/// update skips keys, touch and sticks once they are null, while the wheel and mouse keep
		/// polling.
		/// </summary>
		public void destroy()
		{
			key_buffer_ = null;
			touch_buffer_ = null;
			joystick_buffer_ = null;
		}
		// キー登録
		// keycodeはUnity特有のKeyCodeに可変変数と基本を含めたint値。アプリケーション特有キーコード
		public void registerConfigs( JalrinexInputConfig[] configs, int num )
		{
			config_num_ = num;
			key_buffer_ = new KeyBuffer[ num ];
			for( int i=0; i<num; ++i )
			{
				key_buffer_[i] = new KeyBuffer();
				key_buffer_[i].keycode = configs[i].keycode;
				key_buffer_[i].appcode = configs[i].appcode;
				key_buffer_[i].state = new byte[ JalrinexConfigs.KEY_BUFFER_SIZE ];
				for( int j=0; j<JalrinexConfigs.KEY_BUFFER_SIZE; ++j )
				{
					key_buffer_[i].state[j] = 0;	// 初期化。
				}
			}
		}
		
		// キー入力取得。
		public void update()
		{
			byte upd_key_frame = now_key_frame_;
			
			// キー入力
			if( key_buffer_ != null )
			{
				for( int i=0; i<config_num_; ++i )
				{
					key_buffer_[i] = checkKeyCode( key_buffer_[i], upd_key_frame );
				}
			
				// The index advances only after all keys are written, so offset 1 now names this
				// frame for every key.
				now_key_frame_++;
				now_key_frame_ %= (byte)JalrinexConfigs.KEY_BUFFER_SIZE;
			}
			
			// タッチ
			if( touch_buffer_ != null )
			{
				upd_key_frame = now_touch_frame_;
			
				TouchBuffer result = touch_buffer_[upd_key_frame];
				// Clamped to the slot count: with 7 touches and MULTI_TOUCH_MAX of 5, only the
				// first 5 are stored.
				result.now_touch_cnt = Input.touchCount <= JalrinexConfigs.MULTI_TOUCH_MAX ? Input.touchCount : JalrinexConfigs.MULTI_TOUCH_MAX;
				// The touch slots keep their older coordinates, so only the touches written below are
				// counted: none while input is disabled.
				if( is_enable_ )
				{
					// 解像度を変えてるときはタッチ位置の補正。
					float res_w = (float)JalrinexConfigs.BASE_RESOLUTION[0] / (float)JalrinexLibs.getScreenWidth();
					float res_h = (float)JalrinexConfigs.BASE_RESOLUTION[1] / (float)JalrinexLibs.getScreenHeight();
					
					// Only two or more touches take this path; a single touch or no touch is read
					// through the mouse button branch.
					if( result.now_touch_cnt > 1 )
					{
						for( int i=0; i<result.now_touch_cnt; ++i )
						{
							UnityEngine.Touch touch = Input.touches[i];	// なんかInput.touched[i]毎回やると重くなるみたいやからここでとっておこう。
							// Flipped and scaled as the mouse path below does.
							result.touches[i].x = (int)( (int)touch.position.x * res_w );
							// Unity screen positions start at the bottom-left, so subtracting from
							// the screen height gives a top-left origin before scaling.
							result.touches[i].y = (int)( ( JalrinexLibs.getScreenHeight() - (int)touch.position.y ) * res_h );
							result.touches[i].state = 1;
						}
					}
					else
					{
						// マウスのクリック状態をタッチのクリック状態に置き換える（マウスしかなかったってやし）
						bool isClick = Input.GetMouseButton( 0 );
						result.now_touch_cnt = 0;
						if( isClick )
						{
							Vector2 mousePoint = (Vector2)Input.mousePosition;
							result.now_touch_cnt = 1;
							result.touches[0].x = (int)mousePoint.x;
							result.touches[0].y = JalrinexLibs.getScreenHeight() - (int)mousePoint.y;
							result.touches[0].state = 1;
							
							result.touches[0].x = (int)( result.touches[0].x * res_w );
							result.touches[0].y = (int)( result.touches[0].y * res_h );
						}
					}
				}
				else
				{
					result.now_touch_cnt = 0;
				}
				// TouchBuffer is a struct, so the copy's now_touch_cnt only reaches the ring
				// through this write-back.
				touch_buffer_[upd_key_frame] = result;
				
				now_touch_frame_++;
				now_touch_frame_ %= (byte)JalrinexConfigs.TOUCH_BUFFER_SIZE;
			}
			
			// ジョイスティック
			if( joystick_buffer_ != null )
			{
				upd_key_frame = now_joy_frame_;
			
				// joystickCountが使えないもんやからしゃーない、左右ジョイスティック的には2あるから
				// とりあえず２に固定しとく。
				float dead_zone = (float)JalrinexConfigs.STICK_SENSITIVE / (float)JalrinexConfigs.STICK_SENSITIVE_MAX;
				int joy_cnt = 0;
				joy_cnt = 2;	// 一応ハードコードのキーコンフィグは２つにしておく
				for( int joy_num=0; joy_num<joy_cnt; ++joy_num )
				{
					// A struct copy, but its buffer array is shared, so the writes below land in
					// the ring directly.
					JoyStickBuffer result = joystick_buffer_[joy_num];
					float deg = 0.0f;
					float power = 0.0f;
					
					float x = 0, y = 0;
					switch( joy_num )
					{
					case 0:
						x = Input.GetAxis( "LeftStick_Horizontal" );
						y = Input.GetAxis( "LeftStick_Vertical" );
						break;
					case 1:
						x = Input.GetAxis( "RightStick_Horizontal" );
						y = Input.GetAxis( "RightStick_Vertical" );
						break;
					}
					
					deg = JalrinexLibs.vec2AngleDeg( x, y, 0.0f, 1.0f );	// 下方向で測ってるんやけど...
					power = JalrinexLibs.vec2len( x, y );
					if( power <= dead_zone )
					{
						power = 0.0f;
					}
					if( !is_enable_ )
					{
						power = 0.0f;
					}
					result.buffer[upd_key_frame].deg_angle = deg;
					result.buffer[upd_key_frame].power = power;
					result.buffer[upd_key_frame].horizontal = x;
					result.buffer[upd_key_frame].vertical = y;
					
					// こっからーハードコーディングのキーコンフィグ。
					int appcode = -1;
					// Quarter ranges map the angle to a direction: 90 gives right and 180 gives
					// down. An angle between the ranges, such as 45.5, gives -1 and presses
					// nothing.
					if( deg <=  45.0f || deg >= 315.0f )
					{
						appcode = JalrinexConfigs.INPUT_UP_APPCODE;
					}
					else if( deg <= 135.0f && deg >= 46.0f )
					{
						appcode = JalrinexConfigs.INPUT_RIGHT_APPCODE;
					}
					else if( deg <= 225.0f && deg >= 136.0f )
					{
						appcode = JalrinexConfigs.INPUT_DOWN_APPCODE;
					}
					else if( deg <= 315.0f && deg >= 226.0f )
					{
						appcode = JalrinexConfigs.INPUT_LEFT_APPCODE;
					}
					// A tilt past the dead zone presses its direction on the key frame just written
					// above (offset 1), which the next key update does not overwrite.
					if( appcode != -1 && power > 0.0f )
					{
						setKeyState( appcode, 1, true );
					}
					
					joystick_buffer_[joy_num] = result;
				}
				now_joy_frame_++;
				now_joy_frame_ %= (byte)JalrinexConfigs.JOYSTICK_BUFFER_SIZE;
			}
			
			// ホイール
			if( wheel_buffer_ != null )
			{
				upd_key_frame = now_wheel_frame_;
				
				float whl = Input.GetAxis( "Mouse ScrollWheel" );
				if( !is_enable_ )
				{
					whl = 0;
				}
				// The axis is scaled to a short: 0.1 is stored as 1000.
				wheel_buffer_[upd_key_frame].power = (short)(whl * 10000.0f);
				
				now_wheel_frame_++;
				now_wheel_frame_ %= (byte)JalrinexConfigs.WHEEL_BUFFER_SIZE;
			}
			
			// マウス座標
			if( mouse_point_buffer_ != null )
			{
				upd_key_frame = now_mouse_point_frame_;
				
				float x = 0, y = 0;
				float m_x = 0, m_y = 0;
				// When disabled, zeros are still written, so readers see no position and no motion
				// rather than stale values.
				if( is_enable_ )
				{
					x = UnityEngine.Input.mousePosition.x;
					y = UnityEngine.Input.mousePosition.y;
					m_x = Input.GetAxis( "Mouse X" );
					m_y = Input.GetAxis( "Mouse Y" );
				}
				mouse_point_buffer_[upd_key_frame].position_x = x;
				mouse_point_buffer_[upd_key_frame].position_y = y;
				mouse_move_point_buffer_[upd_key_frame].position_x = m_x;
				mouse_move_point_buffer_[upd_key_frame].position_y = m_y;
				
				now_mouse_point_frame_++;
				now_mouse_point_frame_ %= (byte)JalrinexConfigs.MOUSE_POINT_BUFFER_SIZE;
			}
			
		}
		
		/////////////////////////
		// 入力バッファクリア。内部で使用。基本的に外から使わない
		public void clearInputBuffer()
		{
			// キー
			if( key_buffer_ != null )
			{
				for( int i=0; i<key_buffer_.Length; ++i )
				{
					for( int j=0; j<key_buffer_[i].state.Length; ++j )
					{
						key_buffer_[i].state[j] = 0;
					}
				}
			}
			// タッチ
			if( touch_buffer_ != null )
			{
				for( int i=0; i<touch_buffer_.Length; ++i )
				{
					touch_buffer_[i].now_touch_cnt = 0;
				}
			}
			
			// ジョイスティック
			if( joystick_buffer_ != null )
			{
				for( int i=0; i<joystick_buffer_.Length; ++i )
				{
					for( int j=0; j<joystick_buffer_[i].buffer.Length; ++j )
					{
						joystick_buffer_[i].buffer[j].power = 0.0f;
						joystick_buffer_[i].buffer[j].deg_angle = 0.0f;
					}
				}
			}
			
			// ホイール
			if( wheel_buffer_ != null )
			{
				for( int i=0; i<wheel_buffer_.Length; ++i )
				{
					wheel_buffer_[i].power = 0;
				}
			}
			
			// マウス座標
			if( mouse_point_buffer_ != null )
			{
				for( int i=0; i<mouse_point_buffer_.Length; ++i )
				{
					mouse_point_buffer_[i].position_x = 0 ;
					mouse_point_buffer_[i].position_y = 0 ;
				}
			}
			if( mouse_move_point_buffer_ != null )
			{
				for( int i=0; i<mouse_move_point_buffer_.Length; ++i )
				{
					mouse_move_point_buffer_[i].position_x = 0 ;
					mouse_move_point_buffer_[i].position_y = 0 ;
				}
			}
		}
		// キー情報取得
		public bool isPushKey( int appcode )
		{
			return isPushKey( appcode, 0 );
		}
		public bool isPushKey( int appcode, int prev_frame )
		{
			KeyBuffer buf = getKeyBuffer( appcode );
			if( buf.appcode == -1 )
			{
				return false;
			}
			// Down on the latest frame; prev_frame looks further back in the key history.
			return buf.state[ getKeyFrame( 1 + prev_frame ) ] == 1;
		}
		public bool isHoldKey( int appcode )
		{
			return isHoldKey( appcode, 0 );
		}
		public bool isHoldKey( int appcode, int prev_frame )
		{
			KeyBuffer buf = getKeyBuffer( appcode );
			if( buf.appcode == -1 )
			{
				return false;
			}
			
			// Checks the latest KEY_HOLD_FRAME frames; offset 1 is the most recently written one.
			for( int i=0; i<JalrinexConfigs.KEY_HOLD_FRAME; ++i )
			{
				int check_i = i+1+prev_frame;
				int frame = getKeyFrame( check_i );
				if( buf.state[ frame ] == 0 )
				{
					return false;
				}
			}
			return true;
		}
		public bool isReleaseKey( int appcode )
		{
			return isReleaseKey( appcode, 0 );
		}
		public bool isReleaseKey( int appcode, int prev_frame )
		{
			KeyBuffer buf = getKeyBuffer( appcode );
			if( buf.appcode == -1 )
			{
				return false;
			}
			
			// Up on the latest frame and down on the one before; this is true for exactly one
			// update after letting go.
			return buf.state[ getKeyFrame( 1 + prev_frame ) ] == 0 && buf.state[ getKeyFrame( 2 + prev_frame ) ] == 1;
		}
		public bool isPressKey( int appcode )
		{
			return isPressKey( appcode, 0 );
		}
		public bool isPressKey( int appcode, int prev_frame )
		{
			KeyBuffer buf = getKeyBuffer( appcode );
			if( buf.appcode == -1 )
			{
				return false;
			}
			
			// Down now and up the frame before, so a key held since registration never reports a
			// press.
			return buf.state[ getKeyFrame( 1 + prev_frame ) ] == 1 && buf.state[ getKeyFrame( 2 + prev_frame ) ] == 0;
		}
		
		/// <summary>
		/// Fires on the press frame, then, once the key has been down for KEY_REPEAT_FRAME frames,
		/// whenever now_key_frame_ is a multiple of REPEAT_INTERVAL_FRAME. With an interval of 4 it
		/// fires on every fourth poll. The cadence follows the wrapping frame index, not how long
		/// the key has been held.
		/// </summary>
		public bool isRepeatKey( int appcode )
		{
			KeyBuffer buf = getKeyBuffer( appcode );
			if( buf.appcode == -1 )
			{
				return false;
			}
			if( isPressKey ( appcode, 0 ) )
			{
				return true;
			}
			for( int i=0; i<JalrinexConfigs.KEY_REPEAT_FRAME; ++i )
			{
				int check_i = i+1;
				int frame = getKeyFrame( check_i );
				if( buf.state[ frame ] == 0 )
				{
					return false;	// 離したら即終わり
				}
			}
			
			return now_key_frame_ % JalrinexConfigs.REPEAT_INTERVAL_FRAME == 0;
		}
		/// <summary>
		/// The offset is used as given, with no +1: 0 is the slot the next update overwrites, and 1
		/// is the newest.
		/// </summary>
		public byte getKeyState( int appcode, int prevframe )
		{
			KeyBuffer buf = getKeyBuffer( appcode );
			if( buf.appcode == -1 )
			{
				return 0;
			}
			return buf.state[ getKeyFrame( prevframe ) ];
		}
		// wheel取得
		public short getWheelPower()
		{
			// Offset 1 is the most recent poll.
			return getWheelPower( 1 );
		}
		public short getWheelPower( int prevframe )
		{
			return wheel_buffer_[ getWheelFrame( prevframe ) ].power;
		}
		public float[] getMousePosition()
		{
			return getMousePosition( 1 );
		}
		/// <summary>
		/// Raw Unity pixels with a bottom-left origin, unscaled, unlike touches. A new array is
		/// returned on each call.
		/// </summary>
		public float[] getMousePosition( int prevframe )
		{
			int frame = getMousePointFrame( prevframe );
			float[] result = { mouse_point_buffer_[ frame ].position_x, mouse_point_buffer_[ frame ].position_y };
			return result;
		}
		public float[] getMouseMove()
		{
			return getMouseMove( 1 );
		}
		public float[] getMouseMove( int prevframe )
		{
			int frame = getMousePointFrame( prevframe );
			float[] result = { mouse_move_point_buffer_[ frame ].position_x, mouse_move_point_buffer_[ frame ].position_y };
			return result;
		}
		
		// キー情報を強制的に変更するの（主にゲーム連動した状態のTestScriptによる操作用） トランザクション系情報なの
		public void setKeyState( int appcode, int prevframe, bool isOn )
		{
			KeyBuffer buf = getKeyBuffer( appcode );
			if( buf.appcode == -1 )
			{
				return;
			}
			buf.state[ getKeyFrame( prevframe ) ] = isOn ? (byte)1 : (byte)0;
		}
		// adrの解放状態をシミュレートする。
		public void setKeyStateRelease( int appcode, int prevframe )
		{
			setKeyState( appcode, prevframe, false );
			setKeyState( appcode, prevframe + 1, true );
		}
		// adrの押下状態をシミュレートする。
		public void setKeyStatePress( int appcode, int prevframe )
		{
			setKeyState( appcode, prevframe, true );
			setKeyState( appcode, prevframe + 1, false );
		}
		// adrの押下状態を罪悪感なくシミュレートする。
		public void setKeyStatePush( int appcode, int prevframe )
		{
			for( int i=0; i<JalrinexConfigs.KEY_HOLD_FRAME; ++i )
			{
				setKeyState( appcode, prevframe + i, true );
			}
		}
		
		
		//////////////////////////////
		// 矩形内触り系判定
		public bool isTouchPressRect( int rx, int ry, int rw, int rh )
		{
			return isTouchPressRect( rx, ry, rw, rh, 0 );
		}
		public bool isTouchPressRect( int rx, int ry, int rw, int rh, int prev_frame )
		{
			// The touch must be inside the rectangle now and absent the frame before; a touch
			// sliding in from outside (state 1 then 2) does not count.
			return getTouchStateRect( rx, ry, rw, rh, 1 + prev_frame ) == 2 && getTouchStateRect( rx, ry, rw, rh, 2 + prev_frame ) == 0;
		}
		public bool isTouchReleaseRect( int rx, int ry, int rw, int rh )
		{
			return isTouchReleaseRect( rx, ry, rw, rh, 0 );
		}
		public bool isTouchReleaseRect( int rx, int ry, int rw, int rh, int prev_frame )
		{
			return getTouchStateRect( rx, ry, rw, rh, 1 + prev_frame ) == 0 && getTouchStateRect( rx, ry, rw, rh, 2 + prev_frame ) == 2;
		}
		public bool isTouchPushRect( int rx, int ry, int rw, int rh )
		{
			return isTouchPushRect( rx, ry, rw, rh, 0 );
		}
		public bool isTouchPushRect( int rx, int ry, int rw, int rh, int prev_frame )
		{
			for( int i=0; i<JalrinexConfigs.TOUCH_HOLD_FRAME; ++i )
			{
				int check_i = i+1+prev_frame;
				if( getTouchStateRect( rx, ry, rw, rh, check_i ) != 2 )
				{
					return false;
				}
			}
			return true;
		}
		public bool isTouchRepeatRect( int rx, int ry, int rw, int rh )
		{
			return isTouchRepeatRect( rx, ry, rw, rh, 0 );
		}
		public bool isTouchRepeatRect( int rx, int ry, int rw, int rh, int prev_frame )
		{
			if( isTouchPressRect( rx, ry, rw, rh, prev_frame ) )
			{
				return true;
			}
			for( int i=0; i<JalrinexConfigs.TOUCH_REPEAT_FRAME; ++i )
			{
				int check_i = i-1;
				if( getTouchStateRect( rx, ry, rw, rh, check_i ) != 2 )
				{
					return false;	// 離したら即終わり
				}
			}
			
			// Same cadence as isRepeatKey, keyed to the touch frame index.
			return now_touch_frame_ % JalrinexConfigs.REPEAT_INTERVAL_FRAME == 0;
		}
		// タッチ情報取得
		public byte getTouchStateRect( int rx, int ry, int rw, int rh, int prev_frame )
		{
			prev_frame = getTouchFrame( prev_frame );
			TouchBuffer result = touch_buffer_[prev_frame];
			byte state = 0;
			for( int i=0; i<result.now_touch_cnt; ++i )
			{
				Touch touch = result.touches[i];
				if( touch.state != 1 )
				{
					continue;
				}
				if( rx <= touch.x && rx + rw >= touch.x && ry <= touch.y && ry + rh >= touch.y )
				{
					return 2;
				}
				state = 1;	// 何かタッチしてるけど矩形内じゃないっ
			}
			return state;	// マルチタッチのどれにもヒットしなかったよん
		}
		
		//////////////////////////
		// ジョイスティック情報取得
		public float getJoyStickAngle( int stick )
		{
			return getJoyStickAngle( stick, 0 );
		}
		public float getJoyStickAngle( int stick, int prev_frame )
		{
			KeyBuffer buf = getKeyBuffer( stick );
			if( buf.appcode == -1 )
			{
				return 0.0f;
			}
			// The stick's config supplies the stick index in keycode[0]: 0 for the left stick and
			// 1 for the right, as polled in update.
			return joystick_buffer_[buf.keycode[0]].buffer[ getJoyStickFrame( 1 + prev_frame ) ].deg_angle;
		}
		public float getJoyStickPower( int stick )
		{
			return getJoyStickPower( stick, 0 );
		}
		public float getJoyStickPower( int stick, int prev_frame )
		{
			KeyBuffer buf = getKeyBuffer( stick );
			if( buf.appcode == -1 )
			{
				return 0.0f;
			}
			return joystick_buffer_[buf.keycode[0]].buffer[ getJoyStickFrame( 1 + prev_frame ) ].power;
		}
		/// <summary>
		/// ジョイスティックの縦横の値を符号反転してベクトルで取得するよ。
		/// </summary>
		/// <returns>The joy stick vector.</returns>
		/// <param name="stick">Stick.</param>
		public Vector2 getJoyStickVector( int stick )
		{
			return getJoyStickVector( stick, 0 );
		}
		public Vector2 getJoyStickVector( int stick, int prev_frame )
		{
			KeyBuffer buf = getKeyBuffer( stick );
			if( buf.appcode == -1 )
			{
				return Vector2.zero;
			}
			float x = -joystick_buffer_[buf.keycode[0]].buffer[ getJoyStickFrame( 1 + prev_frame ) ].horizontal;
			float y = -joystick_buffer_[buf.keycode[0]].buffer[ getJoyStickFrame( 1 + prev_frame ) ].vertical;
			return new Vector2( x, y );
		}
		
		/*********************
		 ** ===== private! ====
		 *********************/
		private KeyBuffer checkKeyCode( KeyBuffer buf, byte now_frame )
		{
			// キーコードはORしてみる。
			for( int i=0, code_cnt=buf.keycode.Length; i<code_cnt; ++i )
			{
				buf.state[ now_frame ] = 0;
				if( is_enable_ )
				{
					int raw_keycode = buf.keycode[i];
					buf.state[ now_frame ] = isPushKeyRaw( raw_keycode ) ? (byte)1 : (byte)0;
					// JoystickButton16 to 19 also read the cursor axes: 16 on vertical below 0, 17
					// above 0, 18 on horizontal above 0, 19 below 0.
					switch( raw_keycode )
					{
						// カーソルキー
					case (int)KeyCode.JoystickButton16:
						if( Input.GetAxis( "Cursor_Vertical" ) < 0 )
						{
							buf.state[ now_frame ] = 1;
						}
						break;
					case (int)KeyCode.JoystickButton17:
						if( Input.GetAxis( "Cursor_Vertical" ) > 0 )
						{
							buf.state[ now_frame ] = 1;
						}
						break;
					case (int)KeyCode.JoystickButton18:
						if( Input.GetAxis( "Cursor_Horizontal" ) > 0 )
						{
							buf.state[ now_frame ] = 1;
						}
						break;
					case (int)KeyCode.JoystickButton19:
						if( Input.GetAxis( "Cursor_Horizontal" ) < 0 )
						{
							buf.state[ now_frame ] = 1;
						}
						break;
						
					default:
					break;
					}
					if( buf.state[ now_frame ] != 0 )
					{
						break;	// どれかキーがあたってたらそれでおしまいよ
					}
				}
			}
			return buf;
		}
		/// <summary>
		/// The first matching appcode wins, so duplicate configs after it are never read.
		/// </summary>
		private KeyBuffer getKeyBuffer( int appcode )
		{
			for( int i=0; i<config_num_; ++i )
			{
				if( key_buffer_[i].appcode == appcode )
				{
					return key_buffer_[i];
				}
			}
			return INVALID_KEYBUF;
		}
		// prev_frameは大体２からスタートするの
		private int getKeyFrame( int prev_frame )
		{
			return getPrevFrame( now_key_frame_, prev_frame, JalrinexConfigs.KEY_BUFFER_SIZE );
		}
		private int getTouchFrame( int prev_frame )
		{
			return getPrevFrame( now_touch_frame_, prev_frame, JalrinexConfigs.TOUCH_BUFFER_SIZE );
		}
		private int getWheelFrame( int prev_frame )
		{
			return getPrevFrame( now_wheel_frame_, prev_frame, JalrinexConfigs.WHEEL_BUFFER_SIZE );
		}
		private int getMousePointFrame( int prev_frame )
		{
			return getPrevFrame( now_mouse_point_frame_, prev_frame, JalrinexConfigs.MOUSE_POINT_BUFFER_SIZE );
		}
		private int getJoyStickFrame( int prev_frame )
		{
			return getPrevFrame( now_joy_frame_, prev_frame, JalrinexConfigs.JOYSTICK_BUFFER_SIZE );
		}
		/// <summary>
		/// C# % keeps the sign of the dividend, so a negative result is shifted up: now 2, offset
		/// 5, size 8 gives -3, then 5. Offsets of size or more wrap, so offset 10 equals offset 2.
		/// </summary>
		private int getPrevFrame( int now_frame, int prev_frame, int max_frame )
		{
			int result = now_frame - prev_frame;
			result %= max_frame;
			if( result < 0 )
			{
				result = max_frame + result;	// +になる。
			}
			return result;
		}
		private bool isPushKeyRaw( int raw_keycode )
		{
			// PUSHだけでいいや。
			return Input.GetKey( (KeyCode)raw_keycode );
		}
	}
}
