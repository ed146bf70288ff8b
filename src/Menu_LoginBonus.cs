/*
 * A modal whose close button destroys its whole game object; setup does no work.
 */
using UnityEngine;

/// <summary>
/// ログインボーナス履歴モーダル.
/// </summary>
public class Menu_LoginBonus : MenuBase {
	public enum eBtn {
		CLOSE,

		MAX
	}

	protected override void Awake() {
		base.Awake();

		Transform t = transform;

		// 閉じるボタン.
		UGUILibs.attachButtonCB( t, "Buttons/CloseButton", null, ( o, arg ) => {
			Object.Destroy( gameObject );
		} );
	}
	
	/// <summary>
	/// セットアップ
	/// </summary>
	public void setup() {
	}
}
