/*
 * Sets up the novel engine for this game: after the base initialize it fills one ConfigParameter
 * with text position, font, colour and window size, hands it to setConfig, then installs the
 * game's selector. Fonts asked for by id come from UGUIManager's font array.
 */
using UnityEngine;
using Jalrinex;

/// <summary>
/// ゲーム用のノベル管理.
/// メインテキストの設定と選択肢機構を持つ.
/// </summary>
public class JalrinexNovelManager_Game : JalrinexNovelManager
{
	// 初期化
	public override void initialize()
	{
		base.initialize();

		// メインテキストの設定
		var config = new ConfigParameter();
		config.main_text_pos_x = JalrinexTextActor.DEFAULT_POSITION_X;
		config.main_text_pos_y = JalrinexTextActor.DEFAULT_POSITION_Y;
		config.main_font_size = JalrinexTextActor.DEFAULT_FONT_SIZE;
		config.main_font_line_space = 1.0f;
		config.send_page_pos_type = eTextPositionType.Tail;
		config.send_btn_pos_type = eTextPositionType.Tail;
		config.default_color = new byte[]{ 255, 255, 255, 255 };
		config.fixed_icon_pos_x = JalrinexConfigs.BASE_RESOLUTION[0] - config.main_font_size * 2;
		config.fixed_icon_pos_y = JalrinexConfigs.BASE_RESOLUTION[1] - config.main_font_size * 2;
		config.main_text_window_w = JalrinexConfigs.BASE_RESOLUTION[0];
		config.main_text_window_h = JalrinexConfigs.BASE_RESOLUTION[1];
		config.default_font_id = 0;
		setConfig( config );

		// 選択肢機構
		setNovelSelectorInstance( new JalrinexNovelSelector_Game() );
	}

	// フォントIDからフォントを取得
	protected override System.Object getNovelFont( int font_id )
	{
		// GameScene gives Fonts a single font, so only id 0, the default_font_id set above, is in
		// range.
		return UGUIManager.Instance.Fonts[ font_id ];
	}
}
