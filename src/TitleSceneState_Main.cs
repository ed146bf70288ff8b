/*
 * Title screen state. It opens the title panel, waits for Menu_Title to report a button through
 * OnDecideCB, and on Start launches TitleSceneManager.startMainScene. Both switch branches set
 * while_break, so the outer loop ends after the first reported button.
 */
using UnityEngine;
using System.Collections;

public class TitleSceneState_Main : StateBase
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public TitleSceneState_Main()
	{
	}

	/// <summary>
	/// ステートの処理.
	/// </summary>
	protected override IEnumerator stateAction()
	{
		// メニューを開く.
		Menu_Title title = Singleton<TitleSceneManager>.Instance.setActivePanel((int)TitleSceneManager.ePanel.Title, true) as Menu_Title;
        //*************************
		//タイトルイベント
		//*************************
		while (true)
		{
			// MAX marks that no button has arrived yet; the callback below replaces it, and the
			// polling loop exits on the next frame.
			var now_btn = Menu_Title.eBtn.MAX;

			title.OnDecideCB = (Menu_Title.eBtn btn) =>
			{
				now_btn = btn;
			};

			while (true)
			{
				if (now_btn != Menu_Title.eBtn.MAX)
				{
					break;
				}
				yield return null;
			}

			bool while_break = false;
			switch (now_btn)
			{
				case Menu_Title.eBtn.Start:
					StartCoroutine(Singleton<TitleSceneManager>.Instance.startMainScene());
					while_break = true;
					break;
				default:
					UnityEngine.Debug.LogError("Gacha menu unknown.");
					while_break = true;
					break;
			}
			now_btn = Menu_Title.eBtn.MAX;
			if (while_break)
			{
				break;
			}
		}
	}

	protected override void endAction()
    {
		// Hiding the panel is skipped when the manager singleton is null.
		if (Singleton<TitleSceneManager>.Instance != null)
		{
			Singleton<TitleSceneManager>.Instance.setActivePanel((int)TitleSceneManager.ePanel.Title, false);
		}
		base.endAction();
	}
}
