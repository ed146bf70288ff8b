/*
 * Shows the choices gathered by addSelector in one text actor and keeps the calling routine in
 * WAIT_EXTEND until one is picked. setSelectorName starts a fresh set, run shows it, update moves
 * the cursor or decides on input, and decide jumps the caller to the chosen label and makes it
 * active again. A non-null caller_ marks an open choice; releaseAll deletes the actor and clears
 * that state.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalrinex;

/// <summary>
/// ゲーム用の選択肢機構.
/// 選択肢をテキストアクターに並べ、上下キーで選び、Nextキーで決定したラベルへ呼び出し元をジャンプさせる.
/// </summary>
public class JalrinexNovelSelector_Game : JalrinexNovelSelectorBase
{
	// 選択中の印
	const string CURSOR = "> ";
	const string NO_CURSOR = "  ";

	// 選択肢名が無いときのアクター名
	const string DEFAULT_SELECTOR_NAME = "SELECTOR";

	string selector_name_ = DEFAULT_SELECTOR_NAME;
	List<JalrinexNovelSelectorData> selectors_ = new List<JalrinexNovelSelectorData>();
	JalrinexRoutine caller_;
	int current_idx_;

	// 初期化
	public override void initialize()
	{
		releaseAll();
	}

	// 破棄
	public override void destroy()
	{
		releaseAll();
	}

	// 全て解放
	public override void releaseAll()
	{
		if( caller_ != null )
		{
			JalrinexActorManager.Instance().deleteActor( caller_, selector_name_ );
		}
		caller_ = null;
		selectors_.Clear();
		current_idx_ = 0;
	}

	// 選択肢モードの開始
	public override void setSelectorName( string selector_name )
	{
		selectors_.Clear();
		// A null or empty name falls back to SELECTOR, so the actor always has a name.
		selector_name_ = string.IsNullOrEmpty( selector_name ) ? DEFAULT_SELECTOR_NAME : selector_name;
	}

	// 選択肢の追加
	public override void addSelector( JalrinexRoutine caller, JalrinexNovelSelectorData dat )
	{
		selectors_.Add( dat );
	}

	// 選択肢を表示して、呼び出し元を決定まで待たせる
	public override void run( JalrinexRoutine caller )
	{
		// With no choices the caller is never put into WAIT_EXTEND and keeps running.
		if( selectors_.Count <= 0 )
		{
			return;
		}
		caller_ = caller;
		current_idx_ = 0;
		caller_.setState( JalrinexRoutine.eState.WAIT_EXTEND );

		var ta = JalrinexTextManager.Instance().checkActor( caller_, selector_name_ );
		ta.setSortLayer( JalrinexConfigs.PRIO_NOVEL_TEXT );
		ta.setPosition( JalrinexTextActor.DEFAULT_POSITION_X, JalrinexConfigs.BASE_RESOLUTION[1] / 2 );
		updateText();
	}

	// 更新、決定したらtrue
	public override bool update( long delta )
	{
		if( !isInteractiveNow() )
		{
			return true;
		}

		var input = JalrinexInput.Instance();
		if( input.isPressKey( JalrinexConfigs.INPUT_UP_APPCODE ) )
		{
			movePos( -1 );
		}
		else if( input.isPressKey( JalrinexConfigs.INPUT_DOWN_APPCODE ) )
		{
			movePos( 1 );
		}
		else if( input.isReleaseKey( (int)JalrinexConfigs.eInputAppCode.Next ) )
		{
			decide();
		}

		// Returns true once decide has released the choice within this same call.
		return !isInteractiveNow();
	}

	// 選択待ちか
	public override bool isInteractiveNow()
	{
		return caller_ != null && selectors_.Count > 0;
	}

	// カーソル移動
	public override void movePos( int offset )
	{
		if( selectors_.Count <= 0 )
		{
			return;
		}
		// Adding the count before % keeps the index non-negative: with 3 choices, index 0 and
		// offset -1 give (0 - 1 + 3) % 3 = 2, the last choice.
		current_idx_ = ( current_idx_ + offset + selectors_.Count ) % selectors_.Count;
		updateText();
	}

	// 決定、選んだラベルへジャンプして再開
	public override void decide()
	{
		if( !isInteractiveNow() )
		{
			return;
		}
		// The caller and label are read first because releaseAll nulls caller_ and clears the
		// list.
		var caller = caller_;
		string jmp = selectors_[ current_idx_ ].jmp;

		releaseAll();

		caller.corecmd_jump( jmp );
		caller.setState( JalrinexRoutine.eState.ACTIVE );
	}

	public override int getCurrentIdx()
	{
		return current_idx_;
	}

	public override int getSelectorCount()
	{
		return selectors_.Count;
	}

	// 選択肢の表示を更新
	void updateText()
	{
		string text = string.Empty;
		for( int i = 0 ; i < selectors_.Count ; ++i )
		{
			text += ( i == current_idx_ ? CURSOR : NO_CURSOR ) + selectors_[ i ].text + "\n";
		}
		JalrinexTextManager.Instance().setText( caller_, selector_name_, text );
	}
}
