/*
 * Title screen menu. On Awake it wires the start button to decideMenu, wires two icon buttons to
 * open external pages, and picks a random title-call voice as the start button's press sound.
 * decideMenu plays the decide animation when one is set and reports eBtn.Start through OnDecideCB,
 * which the title state assigns. The play coroutine waits out the opening animation, allowing a
 * skip after one second, and then keeps turning Circle presses into decideMenu calls.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// タイトル画面のメニュー.
/// </summary>
public class Menu_Title : MenuBase
{
	public enum eBtn {
		Start = 0,
		MAX
	}

	private Animator title_            = null;
	private Animator decide_anim_      = null;
	public System.Action<eBtn> OnDecideCB;

	/// <summary>
	/// アウェイク.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		var root = transform;
		// ボタンのアタッチ
		UGUILibs.attachButtonCB(root, "Buttons/StartButton", null, (GameObject o, object arg) =>
		{
			decideMenu();
		});
		// ボタンのアタッチ
		UGUILibs.attachButtonCB(root, "Icon/OffisialHP", null, (GameObject o, object arg) =>
		{
			string cu_url = "http://www.game-studio.example";
			Application.OpenURL(cu_url);
		});
		// ボタンのアタッチ
		UGUILibs.attachButtonCB(root, "Icon/twitter", null, (GameObject o, object arg) =>
		{
			string cu_url = "https://twitter.com/";
			Application.OpenURL(cu_url);
		});
		Transform key_start = root.FindChild("Buttons/StartButton");
		if (key_start != null){
			Sound.eSE[] callvoice_pattern = {Sound.eSE.Title_Call_00,Sound.eSE.Title_Call_01,Sound.eSE.Title_Call_02
				,Sound.eSE.Title_Call_03,Sound.eSE.Title_Call_04,Sound.eSE.Title_Call_05,Sound.eSE.Title_Call_06};
			// Range with int arguments excludes the upper bound, so index is 0 to 6, one per entry
			// of the seven-element array. The clamps below keep it in bounds if the array length
			// changes.
			int index = UnityEngine.Random.Range(0,7);
			if (index < 0){
				index = 0;
			}
			if (index >= callvoice_pattern.Length){
				index = callvoice_pattern.Length -1;
			}
			UGUIButton ugui_btn_key_start = key_start.GetComponent<UGUIButton>();
			ugui_btn_key_start.PushSE = callvoice_pattern[index];
		}
        
	}

	IEnumerator play()
	{
		yield return null;
        
        // アニメ中に入力が入ってしまうと困るのでスキップできるまで1秒ほど待つ
        Jalrinex.JalrinexInput input = Jalrinex.JalrinexInput.Instance();
        // Start time for the one-second guard: before 1000 ms have passed, key A cannot skip the
        // opening.
        DateTime now = DateTime.Now;
        while (true)
        {
            AnimatorStateInfo info = title_.GetCurrentAnimatorStateInfo(0);
            // Leaves the wait as soon as the base layer is in any state other than these two
            // opening states.
            if (!(info.IsName("empty") || info.IsName("TitleOpenig")))
            {
                break;
            }
            // スキップ可能状態になって強制終了
            if ((DateTime.Now - now).TotalMilliseconds >= 1000 && input.isRepeatKey(Jalrinex.JalrinexInput.Key.A))
            {
                Main.Instance.setEnableInput(false);
                yield return new WaitForSeconds(0.25f);
                Main.Instance.setEnableInput(true);
                break;
            }
            yield return null;
        }
        
        while (true)
		{
			// Once the opening is over this loop never ends; each press of Key.Circle calls decideMenu
			// again.
			if (input.isPressKey(Jalrinex.JalrinexInput.Key.Circle))
			{
				decideMenu();
			}

			yield return null;
		}
	}

	private void decideMenu()
	{
		if (null != decide_anim_){
			decide_anim_.Play("Title_press_start");
		}
		if (OnDecideCB != null)
		{
			OnDecideCB(eBtn.Start);
		}
	}
}
