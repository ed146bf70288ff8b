/*
 * A modal whose close button destroys its game object; setup has no work.
 */
using UnityEngine;

/// <summary>
/// 動画視聴後モーダル.
/// </summary>
public class Menu_WatchedMovie : MenuBase {
	public enum eBtn {
		CLOSE,
		
		MAX
	}



	protected override void Awake() {
		base.Awake();
		Transform t = transform;

		// 閉じるボタン.
		UGUILibs.attachButtonCB( t, "Buttons/CloseButton", null, (o, arg) => {
			Object.Destroy(gameObject);
		});
	}

	public void setup() {

	}
}
