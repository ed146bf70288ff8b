/*
 * Holds the engine's tunable values in JalrinexConfigs, and static helpers in JalrinexLibs for
 * time, random numbers, string parsing, file input and output, Base64 text and 2D vector math. The
 * config values are public static fields rather than constants, so they can be reassigned at run
 * time. The novel manager takes PRIO_NOVEL_TEXT and SAVE_SEPARATOR from here, and the novel
 * commands take their default speeds from here. The helpers keep no state apart from the epoch
 * that getTimeNow subtracts.
 */
using UnityEngine;
using System;
using System.IO;

namespace Jalrinex
{
//=============================================================================
public class JalrinexConfigs
{
    //---------------------------------------------------------------------
    public static int[] BASE_RESOLUTION = new int[2]{ 768, 1136 };
    //---------------------------------------------------------------------

    public static float DEFAULT_MESSAGE_SPEED = 0.07f;
    /// <summary>
    /// DEFAULT_MESSAGE_SPEED and this value are the fallbacks that the spd and wt script commands
    /// use when no argument is given; wt passes this one as seconds to corecmd_yield.
    /// </summary>
    public static float DEFAULT_WAIT_SPEED = 0.5f;

    //---------------------------------------------------------------------

    // タグ情報
    public static char START_COMMAND_CHAR = '[';        // コマンドの開始を表す文字
    public static char END_COMMAND_CHAR = ']';          // コマンドの終了を表す文字
    public static char COMMENT_CHAR = '#';              // コメント開始文字


    // スクリプト空間の最大の大きさ。
    public static int STACK_ROUTINE_SIZE_MAX = 50;

    // 真偽値向け文字列。
    public static string[] BOOL_TRUE = new string[4]{ "true", "ok", "yes", "on" };
    public static string[] BOOL_FALSE = new string[4]{ "false", "ng", "no", "off" };

    // 構造化セーブデータの既定の区切り文字。
    public static char SAVE_SEPARATOR = '|';

    // レイヤーの優先基準点
    public static int PRIO_NOVEL_BG = -100;
    /// <summary>
    /// The novel manager gives its text actor PRIO_NOVEL_TEXT through setSortLayer, so text gets 50
    /// while background and characters have -100 and -50.
    /// </summary>
    public static int PRIO_NOVEL_CHAR = -50;
    public static int PRIO_NOVEL_TEXT = 50;
    public static int PRIO_NOVEL_END = 0;

    //---------------------------------------------------------------------

    public static float BGM_VOLUME = 1.0f;
    public static float SE_VOLUME = 1.0f;
    public static float VOICE_VOLUME = 1.0f;

    // サウンドのクロスフェード時間。
    public static float SOUND_CROSSFADE_WAIT_TIME = 1.0f;

    //---------------------------------------------------------------------

    // 入力管理。

    // 入力の更新頻度。
    public static int INPUT_UPDATE_FPS = 120;

    // 入力設定定義。
    public static JalrinexInputConfig[] DEFAULT_INPUT_CONFIGS = new JalrinexInputConfig[]
    {
        //決定
        new JalrinexInputConfig
        {
            // Return, JoystickButton0 and Mouse0 are also bound to Next below, and A and S serve
            // both Left and Down and Auto and Skip, so one key appears under more than one
            // application code.
            appcode = (int)eInputAppCode.OK,
            keycode = new[] { (int)KeyCode.Return, (int)KeyCode.JoystickButton0, (int)KeyCode.Mouse0 }
        },
        //キャンセル
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.Cancel,
            keycode = new[] { (int)KeyCode.Escape, (int)KeyCode.JoystickButton1, (int)KeyCode.Mouse1 }
        },
        //クロス上
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.Up,
            keycode = new[] { (int)KeyCode.UpArrow, (int)KeyCode.W, (int)KeyCode.JoystickButton16 }
        },
        //クロス下
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.Down,
            keycode = new[] { (int)KeyCode.DownArrow, (int)KeyCode.S, (int)KeyCode.JoystickButton17 }
        },
        //クロス左
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.Left,
            keycode = new[] { (int)KeyCode.LeftArrow, (int)KeyCode.A, (int)KeyCode.JoystickButton18 }
        },
        //クロス右
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.Right,
            keycode = new[] { (int)KeyCode.RightArrow, (int)KeyCode.D, (int)KeyCode.JoystickButton19 }
        },
        //次へ
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.Next,
            keycode = new[] { (int)KeyCode.Mouse0, (int)KeyCode.Return, (int)KeyCode.JoystickButton0 }
        },
        //クイックセーブ
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.QSave,
            keycode = new[] { (int)KeyCode.F1 }
        },
        //クイックロード
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.QLoad,
            keycode = new[] { (int)KeyCode.F2 }
        },
        //オート
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.Auto,
            keycode = new[] { (int)KeyCode.A }
        },
        //スキップ
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.Skip,
            keycode = new[] { (int)KeyCode.S }
        },
        //右クリック
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.RClick,
            keycode = new[] { (int)KeyCode.Mouse1 }
        },
        //照準ロック
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.Targeting,
            keycode = new[] { (int)KeyCode.Q, (int)KeyCode.E, (int)KeyCode.JoystickButton4, (int)KeyCode.JoystickButton5 }
        },
        //メニュー
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.Option,
            keycode = new[] { (int)KeyCode.O, (int)KeyCode.JoystickButton2 }
        },
        //移動スティック
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.MoveStick,
            keycode = new[] { 0 }
        },
        //カメラスティック
        new JalrinexInputConfig
        {
            appcode = (int)eInputAppCode.CameraStick,
            keycode = new[] { 1 }
        },
    };


    // アプリケーションコード。
    public static int INPUT_UP_APPCODE = (int)eInputAppCode.Up;
    public static int INPUT_DOWN_APPCODE = (int)eInputAppCode.Down;
    public static int INPUT_LEFT_APPCODE = (int)eInputAppCode.Left;
    public static int INPUT_RIGHT_APPCODE = (int)eInputAppCode.Right;

    // バッファサイズ
    public static int KEY_BUFFER_SIZE = 32; // キーボードのサイズ。
    public static int TOUCH_BUFFER_SIZE = 8; // タッチ入力のサイズ。
    public static int JOYSTICK_BUFFER_SIZE = 10; // ジョイスティックのサイズ。
    public static int WHEEL_BUFFER_SIZE = 5; // ホイールのサイズ。
    public static int MOUSE_POINT_BUFFER_SIZE = 5;

    // 列挙の最大数を制限。
    public static int JOYSTICK_COUNT = 2;
    public static int MULTI_TOUCH_MAX = 4;

    // キーの最大長押し検出フレーム数。
    public static int KEY_HOLD_FRAME = 5;
    public static int TOUCH_HOLD_FRAME = 3;

    // キーのリピート検出フレーム数。
    public static int KEY_REPEAT_FRAME = 10;
    public static int TOUCH_REPEAT_FRAME = 10;

    // キーのリピートインターバル検出フレーム数。
    public static int REPEAT_INTERVAL_FRAME = 5;


    // スライダーのスティック感度。
    public static int STICK_SENSITIVE = 9800;

    public static int STICK_SENSITIVE_MAX = 10000;

    // 入力用の言語種別。
    public enum eInputAppCode : int {
        OK = 0,
        Cancel,
        Up,
        Down,
        Left,
        Right,
        Next,
        /// <summary>
        /// Numbering restarts here, so QLoad through BackLog are 201 to 205; CameraUp starts at
        /// 302, which leaves 301 unassigned.
        /// </summary>
        QSave = 200,
        QLoad,
        Auto,
        Skip,
        RClick,
        BackLog,
        Targeting = 300,
        CameraUp = 302,
        CameraDown = 303,
        CameraLeft = 304,
        CameraRight = 305,
        MoveStick = 310,
       CameraStick = 311,
        Option = 500
    };

    public enum eJalrinexVariableOP
    {
        Equal,
    };

    public enum eAnalogStick
    {
        Left,
        Right,
        MAX
    }


    // ファイルに書き込まれているコンフィグデータをロードする。
    public static void load(string path)
    {
    }
}

//=============================================================================
public class JalrinexLibs
{ 
    private const float PI = 3.1415927f;

    /// <summary>
    /// Built with an unspecified DateTimeKind; getTimeNow subtracts it from a UTC value, and
    /// DateTime subtraction ignores Kind, so the difference counts from the Unix epoch in UTC.
    /// </summary>
    private static System.DateTime UNIX_EPOCH = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);

    //--------------------------------------------------------
    //時間系

    public static int secToMS(float sec){
        // Truncates toward zero, so 1.5 s gives 1500 and 0.0019 s gives 1; msToSec(250) goes the
        // other way and gives 0.25.
        return (int)(sec*1000);
    }
    public static float msToSec(int ms){
        return ms*0.001f;
    }

    //現在時刻（ミリ秒）
    public static long getTimeNow() {

        // 現在時刻を取得
        System.DateTime now = System.DateTime.Now;

        // The epoch is a UTC time, and so is the time it is taken from.
        // 調整済み現在時刻からUnix時間をミリsecで取得する
        return (long)((now.ToUniversalTime() - UNIX_EPOCH).TotalMilliseconds);
    }

    //--------------------------------------------------------
    //計算系

    //乱数（整数）
    public static int getRand(int min_v, int max_v){
        // Unity's integer Range excludes max_v, so getRand(1, 6) returns 1 through 5.
        return UnityEngine.Random.Range (min_v, max_v);
    }
    //乱数（浮動小数点数）
    public static float getRand(float min_v, float max_v){
        // The float overload includes max_v, so both ends can be returned.
        return UnityEngine.Random.Range (min_v, max_v);
    }

    public static int abs(int dat)
    {
        // In the default unchecked context, int.MinValue has no positive counterpart and comes
        // back unchanged.
        return dat<0 ? -dat : dat;
    }

    public static float abs(float dat)
    {
        return dat<0 ? -dat : dat;
    }

    public static byte[] loadFile(string path)
    {
        try{
            // Any exception from the read, such as a missing file or a denied path, becomes a null
            // return, so callers must check for null.
            return File.ReadAllBytes(path);
        }catch{
            return null;
        }
    }

    public static void saveFile(string path, byte[] bytes)
    {
        // Create replaces an existing file, so a later save overwrites the earlier one.
        FileStream fs = new FileStream(path, FileMode.Create);
        fs.Write(bytes, 0, bytes.Length);
        fs.Close();
        fs.Dispose();
    }

    public static void error(string msg)
    {
        // Errors are logged at Unity's warning level.
        Debug.LogWarning(msg);
    }
    public static void log(string msg)
    {
        Debug.Log(msg);
    }

    public static byte sToB(string s)
    {
        byte ret = 0;
        // On a failed parse TryParse sets ret to 0, so null, empty, out-of-range or non-numeric
        // text all return 0; sToB("300") is 0.
        byte.TryParse(s, out ret);
        return ret;
    }

    public static int sToI(string s)
    {
        int ret = 0;
        int.TryParse(s, out ret);
        return ret;
    }

    public static long sToL(string s)
    {
        long ret = 0;
        long.TryParse(s, out ret);
        return ret;
    }

    public static float sToF(string s)
    {
        float ret = 0;
        // float.TryParse uses the current culture, so the decimal separator follows the device's
        // locale.
        float.TryParse(s, out ret);
        return ret;
    }

    public static void calcWorldToScreen(float x, float y, float z, out float ox, out float oy)
    {
        // Projects through SceneBase.MenuCamera and keeps only the screen x and y, dropping the
        // depth that WorldToScreenPoint returns in z.
        var result = SceneBase.MenuCamera.WorldToScreenPoint(new UnityEngine.Vector3(x, y, z) );
        ox = result.x;
        oy = result.y;
    }

    public static string base64Encode(string v)
    {
        // Null and empty strings are returned as they are without calling the encoder;
        // base64Decode does the same.
        if ( string.IsNullOrEmpty(v) )
        {
            return v;
        }
        return Libs.base64_encode( MemoryUtil.ToByte(v) );
    }

    public static string base64Decode(string v)
    {
        if ( string.IsNullOrEmpty(v) )
        {
            return v;
        }
        return MemoryUtil.ToStringUTF8( Libs.base64_decode(v) );
    }

    public static int getScreenWidth()
    {
        return UnityEngine.Screen.width;
    }
    public static int getScreenHeight()
    {
        return UnityEngine.Screen.height;
    }

    public static float lerp(float s, float e, float t)
    {
        // t is not clamped: lerp(10, 20, 0.25) gives 12.5, while t = 2 gives 30.
        return s * (1f - t) + e * t;
    }
    /**
    * ベクトルの長さを算出する。
    * @param x1 ベクトル1成分目。
    * @param y1 ベクトル2成分目。
    */
    public static float vec2len(float x1, float y1)
    {
        // For (3, 4) this gives 5; the square root runs in double and is cast back to float.
        return (float)System.Math.Abs( System.Math.Sqrt(x1 * x1 + y1 * y1) );
    }

    /**
    * 2ベクトルの成す角度(0 以上 360 未満の範囲)を返す。
    * @param x1 ベクトル1成分目。
    * @param y1 ベクトル1成分目。
    * @param x2 ベクトル2成分目。
    * @param y2 ベクトル2成分目。
    */
    public static float vec2AngleDeg(float x1, float y1, float x2, float y2)
    {
        // ベクトルの長さ。
        var l1 = vec2len(x1, y1);
        var l2 = vec2len(x2, y2);

        // 正規化
        if( l1 != 0 )
        {
            // A zero-length vector is left unnormalized, so its dot and cross products with the
            // other vector are 0 and the angle comes out as 0.
            x1 /= l1;
            y1 /= l1;
        }
        if( l2 != 0 )
        {
            x2 /= l2;
            y2 /= l2;
        }

        // 内積と外積
        double cos = x1 * x2 + y1 * y2;
        // sin is the 2D cross product, whose sign tells which side of the first vector the second
        // one lies on.
        double sin = x1 * y2 - y1 * x2;

        // 角度
        float deg = (float)-Math.Atan2( sin, cos ) * 57.295776f;

        // Atan2 gives radians in (-π, π]; the result is negated and scaled to degrees before this
        // wrap. For (1,0) and (0,1) it is -90, which becomes 270, so a counterclockwise turn reads
        // as 360 minus its size.
        if( deg < 0f ){
            deg += 360f;
        }

        return deg;

    }
}
}
