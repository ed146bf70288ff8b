using UnityEngine;
using System.Collections;

/// <summary>
/// 数値を直線的に動かす最適化版
/// </summary>
public class CountUp_Simple : MonoBehaviour {
	public delegate void OnChangeCB( int count );
	public OnChangeCB ChangeCB;				// 変化した時（提供側でGUIなどを更新する目的

	private Param params_;

	public bool IsCount						{ get; private set; }	// カウント中？

	void Awake() {
		IsCount = false;
	}

	/// <summary>
	/// Count up を開始する
	/// </summary>
	/// <param name="start">start number.</param>
	/// <param name="end">end number.</param>
	/// <param name="one_count_time">One count time[SEC].</param>
	public void	play( int start, int end, float one_count_time ) {
		params_ = new Param();
		params_.start = start;
		params_.end = end;
		params_.one_count_time = one_count_time;
		// Started by name so stop can end it by name; a second play before it finishes runs two
		// loops against the same params_.
		StartCoroutine( "playInner" );
	}
	IEnumerator	playInner() {
		IsCount = true;
		// Equal start and end notify nothing and finish at once.
		if ( params_.start - params_.end == 0 ) {
			IsCount = false;
			yield break;
		}
		int		now = params_.start;
		float	exp_time = 0.0f;
		int		sign = (int)Mathf.Sign( params_.end - params_.start );
		while ( now != params_.end ) {
			exp_time += Time.deltaTime;
			// One step per one_count_time seconds at most, and since leftover time is dropped, a
			// step never comes faster than once a frame.
			if ( exp_time > params_.one_count_time ) {
				exp_time = 0.0f;
				now += sign;
				if ( ChangeCB != null ) { ChangeCB( now ); }
			}
			yield return null;
		}
		IsCount = false;
	}
	public void	stop() {
		StopCoroutine( "playInner" );
		// Always reports the end value so the display lands on the final number; calling stop
		// before play throws because params_ is null.
		if ( ChangeCB != null ) { ChangeCB( params_.end ); }
	}

	// パラメータ集
	private class Param {
		public int		start;
		public int		end;
		public float	one_count_time;
	}
}
