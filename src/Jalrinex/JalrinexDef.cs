/*
 * Shared enums and delegates for the Jalrinex system. They cover actor, command, resource,
 * variable, sound and routine kinds, a selector entry pairing text with a jump target, and the
 * signatures for command handlers and actor factories.
 */
using System;
using UnityEngine.UI;

namespace Jalrinex
{
	public enum eJalrinexActorType
	{
		Text = 0,
		Image2D = 1,
		/// <summary>
		/// Shares value 1 with Image2D, so the two compare equal, and MAX after Sound comes out as
		/// 3.
		/// </summary>
		Jalrinex2D = Image2D,	// 2Dアクター(Image2Dの別名).
		Sound = 2,

		// 終端.
		MAX
	}

	public enum eJalrinexActorBaseCommand
	{
		Translate = 0,
		RotateZ,
		Scale,
		ScalePixel,
		Color,
		Alpha,

		END_BaseCommand = 1000,
	}

	// アクターコマンド(JalrinexActorCommandArgが書き込むコード).
	public enum eJalrinexActorCommands
	{
		/// <summary>
		/// Each command takes its base command's value, so the values run from MOVE_POS at 0
		/// through COLOR_A at 5.
		/// </summary>
		MOVE_POS = (int)eJalrinexActorBaseCommand.Translate,		// 移動.
		ROTATE = (int)eJalrinexActorBaseCommand.RotateZ,			// Z回転.
		SCALE_MAG = (int)eJalrinexActorBaseCommand.Scale,		// 拡縮(倍率).
		SCALE = (int)eJalrinexActorBaseCommand.ScalePixel,		// 拡縮(ピクセル).
		COLOR = (int)eJalrinexActorBaseCommand.Color,			// 色.
		COLOR_A = (int)eJalrinexActorBaseCommand.Alpha,			// アルファ.
	}

	public enum eJalrinexResourceType
	{
		Invalid = 0,
		Texture,
		Object,
		Text,
		Script,
		BGM,
		SE,
	}

	// 変数型.
	public enum eJalrinexVariableType
	{
		Invalid = 0,	// 不正.
		Float,			// 実数(小数を含む数値).
		Int,			// 整数(数値).
		Bool,			// 論理(真偽).
		String,			// 文字列.
		Variable,		// 変数.
	}

	public enum eJalrinexSoundCategory
	{
		SE = 0, // SE
		BGM,    // BGM
		Voice,  // 声
		Ambience, 	// 環境音
	}

	public struct JalrinexNovelSelectorData
	{
		public string	text;
		public string	jmp;
	}

	public delegate void JalrinexCommandFunc(JalrinexRoutine caller, JalrinexCommand cmd);
	public delegate JalrinexActor JalrinexActorGenerateByNormalizeDataFunc(byte type, string[] vs);
	public enum eJalrinexRoutineState
	{
		Idle = 0,
		Wait,
		Yield,
		End,
		Skip,

		// JalrinexRoutineが使う別名.
		Running = Idle,		// 実行中.
		Pausing = Wait,		// 停止中(再開待ち).
		YIELD = Yield,		// 時間待ち.
		Released = End,		// 終了.
	}

	public enum eJalrinexRoutineType
	{
		Function = 0,
		Coroutine
	}

	// データ型(JalrinexVariable.type).
	public class JalrinexData
	{
		public static class eDataType
		{
			/// <summary>
			/// Evaluates to 2, following Invalid at 0 and Float at 1.
			/// </summary>
			public const int INT = (int)eJalrinexVariableType.Int;	// 整数.
		}
	}
}
