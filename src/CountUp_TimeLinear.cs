using UnityEngine;
using System.Collections;

/// <summary>
/// 数値を経過時間に応じて直線的に動かす版
/// count_time は全体の時間[SEC]です.
/// </summary>
public class Countup_TimeLinear : MonoBehaviour
{
	public delegate void OnChangeCB( int count );
	public OnChangeCB ChangeCB;              // 変化した時（提供側でGUIなどを更新する目的)
	private Param params_;
	//----------------get ,set    ---------------------
	public bool IsCount{ get; private set; } // カウント中か？
    //----------------mono---------------------
	void Awake(){
		IsCount = false;
	}
    //-----------------public-------------------
	//--------------------------
	// Count up をスタートします
	//--------------------------
	public void	play( int start, int end, float count_time)
	{
		params_ = new Param();
		params_.start = start;
		params_.end = end;
		params_.count_time = count_time;
		StartCoroutine("playInner");
	}
    //-----------------private-------------------
	IEnumerator playInner()
	{
		//------------------------------------------------
		// 下準備
		//------------------------------------------------
		IsCount = true;
		if(params_.start - params_.end == 0) {
			IsCount = false;
			yield break;
		}
		float from = (float)params_.start;
		float to = (float)params_.end;
		float start_time = Time.time;

		// The loop exits before the final value, so end itself is delivered after it.
		while( params_.count_time > Time.time - start_time ){
			float exp_time = Time.time - start_time;
			float now = Mathf.Lerp( from, to, exp_time / params_.count_time );
			// Floor rounds toward negative infinity, so counting down from 10 to 0 shows 9 almost
			// at once.
			int now_i = Mathf.FloorToInt( now );
			if(ChangeCB != null ) { ChangeCB( now_i ); }
			yield return null;
		}
		if(ChangeCB != null ) { ChangeCB( params_.end ); }
		//------------------------------------------------
		// 後片づけ
		//------------------------------------------------
		IsCount = false;
	}

	// 停止
	public void	stop()
	{
		StopCoroutine( "playInner" );
		// Reports the end value so a stopped or finished display shows the target.
		if ( ChangeCB != null ) { ChangeCB( params_.end ); }
	}
    //-----------------class-------------------
	//--------------------------
	// パラメータ集
	//--------------------------
	private class Param {
		public int		start;
		public int		end;
		public float	count_time;
	}
}
