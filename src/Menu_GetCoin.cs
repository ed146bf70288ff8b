/*
 * Offers a reward movie. The movie button stops all sound, sends GetCoinPlay to the manager
 * object, waits until neither BGM nor sound effects are still playing, and then starts the reward
 * movie. The close button sends GetCoinClose.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// コインをゲットするダイアログ.
/// </summary>
public class Menu_GetCoin : MenuBase {
	/// <summary>
	/// ボタン種類.
	/// </summary>
	public enum eBtn {
		GET,
		CLOSE,

		MAX
	}

	// 催促先オブジェクト.
	public Transform managerObject;

	/// <summary>
	/// アウェイク.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		Transform t = transform;
		// 動画を見るボタン
		UGUILibs.attachButtonCB( t, "MovieButton/movieButton", null, ( o, arg ) => {
			StartCoroutine( setup() );
		} );

		// 閉じるボタン.
		UGUILibs.attachButtonCB( t, "CloseButton/CloseButton", null, ( o, arg ) => { 
			// With no manager object assigned, the close button does nothing.
			if( managerObject != null )
				managerObject.gameObject.SendMessage( "GetCoinClose" );
		} );
	}

	//動画動かしを行う前にBGMをストップする.
	public IEnumerator setup() {
		Sound.Instance.stopBGM();
		Sound.Instance.stopSE();
		
		if (managerObject != null)
			managerObject.gameObject.SendMessage ("GetCoinPlay");
		while (true) {
			if (!Sound.Instance.isPlayingBGM () && !Sound.Instance.isPlayingSE()) {
				break;
			}
			yield return null; //その次の瞬間です。
		}
		
		AdfurikunMovieRewardUtility.instance.playMovieReward ();
	}
}
