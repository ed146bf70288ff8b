/*
 * Holds the game's shared settings as constants and static fields: the base resolution, auto-play
 * timing ranges, background-animation timings, ad and store settings, share texts, story limits,
 * and the mapping from pad-key labels to icon IDs. The nested classes only group values. The slide
 * and scale ones derive their sizes from BASE_RESOLUTION, so they take whatever the Jalrinex
 * config holds when first touched. convStrToKeyIconID is the only method; it turns a label into an
 * eKeyIcon and falls back to MAX.
 */
using UnityEngine;

public class Configs {
	
	//デバッグ用フラグ
	public static bool IsDebug = false;

	//基準解像度
	public static Vector2 BASE_RESOLUTION = new Vector2((float)Jalrinex.JalrinexConfigs.BASE_RESOLUTION[0], (float)Jalrinex.JalrinexConfigs.BASE_RESOLUTION[1]);

	//---------- 自動テスト
	public class AutoPlay {
		public const bool IsAutoSelectorStopDefault = false;
		public const float SpeedDefault = 0.5f;

		public bool isAutoSelectorStop = false;

		public float autoSpeed = SpeedDefault;
		//速度Range  3倍 〜 0.2倍
		public static RangeAttribute SpeedRange = new RangeAttribute(0.2f, 3f);

		//ページを送った時のWAIT
		public const float PageWait = 1.0f;
		//ボタンを押した時のWAIT
		public const float ButtonWait = 1.0f;

		//入力道付近に来た時、入力処理されるまでのWAIT
		public static RangeAttribute Selector_WaverStart = new RangeAttribute(0.5f, 0.8f);

		//入力道付近に来た時、入力されるまでのWAIT
		public static RangeAttribute Selector_Waver = new RangeAttribute(1.0f, 1.5f);

		//波道WaveMove一回分（パターンA,Bで2回分とか…）
		public static RangeAttribute Selector_WaveMoveOne = new RangeAttribute(0.3f, 0.6f);

		//SelectMoveWait
		public static RangeAttribute Selector_SelectMove = new RangeAttribute(0.3f, 0.7f);

		//SelectAfter
		public static RangeAttribute Selector_SelectAfterWait = new RangeAttribute(0.3f, 0.5f);
	}



	//背景が左右に動くスライド
	public class NovelBGSlideConsts {
		/// <summary>
		/// Half the base width and height, truncated to int; a width of 1281 gives 640.
		/// </summary>
		public static int SlideX = (int)(BASE_RESOLUTION[0] * 0.5f);
		public static int SlideY = (int)(BASE_RESOLUTION[1] * 0.5f);

		public const float CrossFadeTime = 0.5f;
		public const float ProdWaitTime = 0.5f; //入場演出
		public const float SlideTime = 60.0f; //TIPS: とてもおそい！
	}
	//背景が近づくスケール
	public class NovelBGScaleConsts {
		/// <summary>
		/// Also halved and truncated by the int cast, then stored as float, so a height of 721
		/// gives 360f rather than 360.5f.
		/// </summary>
		public static float ViewX = (int)(BASE_RESOLUTION.x * 0.5f);
		public static float ViewY = (int)(BASE_RESOLUTION.y * 0.5f);

		public const float CrossFadeTime = 0.25f;
		public const float ProdWaitTime = 0.0f; //入場演出
		public const float ScaleTime = 0.5f;
	}
	//背景が暗くなるフェード
	public class NovelBGFadeConsts {
		public const float CrossFadeTime = 0.5f;
	}

	public const int FPS = 30;
	public const string UI_LAYER_NAME = "UI";
	public const int EVALUATION_MAX_COUNT = 4;


	//---------- Apptizerの設定
	public const string APPTIZER_START_PAGE_URL    = "http://trdeu.apptizer.jp/ad/p/r?_site=YOUR_SITE_ID&_article=YOUR_ARTICLE_ID&_link=YOUR_LINK_ID&_image=YOUR_IMAGE_ID";
	public const string APPTIZER_APP_ID            = "YOUR_APPTIZER_APP_ID"; //Scheme
	public const string APPTIZER_SERVER_URL		   = "YOUR_APPTIZER_SERVER_KEY";
	public const string APPTIZER_APP_OPTIONS	   = "";
	public const string APPTIZER_STARTUP_TRACK_ID  = "";

	//広告SDKの使用フラグ
	public static bool IsUseAppTizer         = true;
	public static bool IsUseIMobile          = true;
	public static bool IsUseAdfurikun        = true;
	public static bool IsUseAdtechStudio     = true;

    //ストアURL
	public const string APP_STORE_URL = "https://play.google.com/store/apps/details?id=YOUR_APP_PACKAGE_ID";
	public const string APP_EVALUATION_URL = "https://play.google.com/store/apps/details?id=YOUR_APP_PACKAGE_ID";

	public const string PRODUCT_NAME = "昭和トレンディカード〜平成生まれは知らないあの頃〜";
	public const string BUNDLE_VERSION = "1.0.0";

	//お問い合わせメールの送信先
	public const string MAIL_ADRESS = "support@studio.example";
	//バグの報告先URL
	public const string BUG_REPORT_URL = "http://www.studio.example/#contact";

	//----------------------------------------------------- シェア
	public const string TWITTER_TEXT = 
"昭和トレンディカードで\n" +
"【{0}】ゲット！\n" +
"\n" +
"イカす「じゃんけんゲーム」も遊べんよ！\n" +
"iOS：https://ios.studio.example\n" +
"Android：https://android.studio.example\n";
	public const string TWITTER_TAG = "#昭和あるある #昭和トレンディ";
	/// <summary>
	/// Like the Twitter text above, this holds a single {0} slot, filled by something like
	/// string.Format(LINE_TEXT, name).
	/// </summary>
	public const string LINE_TEXT = 
"昭和トレンディカードで\n" +
"【{0}】ゲット！\n" +
"\n" +
"マブネタはモチのロンまだあるぜ！\n" +
"イカす「じゃんけんゲーム」も遊べんよ！\n" +
"iOS： https://ios.studio.example \n" +
"Android： https://android.studio.example\n";

	//----------------------------------------------------- ライン
	public const string LINE_APPNAME = "jp.naver.line.android";
	//----------------------------------------------------- ツイター
	public const string TWITTER_APPNAME = "com.twitter.android";

	//----------------------------------------------------- STORY共通 - 共通
	//バックログ文字列の最大数
	public const int BACK_LOG_TEXT_MAX = 50000;

	//セーブファイルの最大数
	public const int SAVE_FILE_COUNT_MAX = 999;

	//シナリオセレクター１ページあたりの件数
	public const int NOVEL_SELECTOR_COUNT_MAX = 10;

	//コメント選択肢のヘッダー
	//- NovelGameSupport ( x10 )
	public static string[] NOVEL_SELECTOR_HEADERS = 
		{
		//NovelGameSupport ( x10 )
		"Ａ：",
		"Ｂ：",
		"Ｃ：",
		"Ｄ：",
		"Ｅ：",
		"Ｆ：",
		"Ｇ：",
		"Ｈ：",
		"Ｉ：",
		"Ｊ：",
		"Ｋ：",
	};

	//PADキーアイコン
	public enum eKeyIcon {
		/// <summary>
		/// Values count up from 0, so each icon's value is its position, and MAX, at 19, equals the
		/// number of icons.
		/// </summary>
		PS4_Circle = 0,
		PS4_Cross,
		PS4_Triangle,
		PS4_Square,
		PS4_Up,
		PS4_Down,
		PS4_Left,
		PS4_Right,
		PS4_R1,
		PS4_R2,
		PS4_R3,
		PS4_L1,
		PS4_L2,
		PS4_L3,
		PS4_Option,
		PS4_UD,
		PS4_LR,
		PS4_RStick,
		PS4_LStick,

		MAX,
	}

	//PADキーアイコンをIDに変換
	public static eKeyIcon convStrToKeyIconID(string str) {
		//◯×□△←↑→↓←→                 ↑↓ ←→
		switch (str) {
		// Matching is exact and case-sensitive on the whole string, so "↑↓" maps to PS4_UD and
		// never to PS4_Up; the order of the cases does not matter.
		case "○": return eKeyIcon.PS4_Circle;
		case "×": return eKeyIcon.PS4_Cross;
		case "□": return eKeyIcon.PS4_Square;
		case "△": return eKeyIcon.PS4_Triangle;

		case "↑↓": return eKeyIcon.PS4_UD;
		case "←→": return eKeyIcon.PS4_LR;

		case "↑": return eKeyIcon.PS4_Up;
		case "↓": return eKeyIcon.PS4_Down;
		case "←": return eKeyIcon.PS4_Left;
		case "→": return eKeyIcon.PS4_Right;

		case "L1": return eKeyIcon.PS4_L1;
		case "R1": return eKeyIcon.PS4_R1;
		case "L2": return eKeyIcon.PS4_L2;
		case "R2": return eKeyIcon.PS4_R2;
		case "L3": return eKeyIcon.PS4_L3;
		case "R3": return eKeyIcon.PS4_R3;

		case "右スティック": return eKeyIcon.PS4_RStick;
		case "左スティック": return eKeyIcon.PS4_LStick;

		case "Option": return eKeyIcon.PS4_Option;

		default:
			break;
		}

		// Any unmatched label, null included, returns MAX, so callers can test for MAX to detect
		// an unknown key.
		return eKeyIcon.MAX;
	}
}
