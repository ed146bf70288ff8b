/*
 * Runs the collection screen's main state. It activates the collection panel and waits until the
 * global fade and any scene transition have finished. It then loops, waiting for a button choice
 * that the panel reports through its decide callback, and hands each choice to the collection
 * scene manager. Back starts the gacha scene and ends the loop, while the sort and share buttons
 * return to waiting. Ending the state deactivates the panel again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// コレクション : メイン.
/// </summary>
public class CollectionSceneState_Main : StateBase {
	public CollectionSceneState_Main() {}

	protected override IEnumerator stateAction() {
		Menu_Collection collection = (CollectionSceneManager.Instance.setActivePanel((int)CollectionSceneManager.ePanel.Collection, true) as Menu_Collection);
		while (FadeSystem.Instance.isFade(FadeSystem.eType.Global)) yield return null;
		while (SceneBase.IsTransitScene) yield return null;

		while (true) {
			// ボタンが押されるまで待機
			Menu_Collection.eBtn now_btn = Menu_Collection.eBtn.MAX;
			// The callback is reassigned on every round and writes into the captured local. MAX
			// serves as the marker for "nothing chosen yet", so the wait loop below ends on the
			// first press.
			collection.OnDecideCB = (btn) => {
				now_btn = btn;
			};
			while (true) {
				if (now_btn != Menu_Collection.eBtn.MAX) break;
				yield return null;
			}
			
			// 選ばれたボタンによって処理を分ける
			bool while_break = false;
			switch( now_btn ) {
			case Menu_Collection.eBtn.Back :
				StartCoroutine(CollectionSceneManager.Instance.startGachaScene());
				while_break = true;
				break;
			case Menu_Collection.eBtn.Rare1 :
				// Sort requests are dropped until the manager reports that the banners are loaded;
				// the loop then simply waits for the next press.
				if(CollectionSceneManager.Instance.is_banner_load)
				StartCoroutine(CollectionSceneManager.Instance.SortDataPlacement(CollectionSceneManager.SortCategory.Rarity1));
				break;
			case Menu_Collection.eBtn.Rare2 :
				if(CollectionSceneManager.Instance.is_banner_load)
				StartCoroutine(CollectionSceneManager.Instance.SortDataPlacement(CollectionSceneManager.SortCategory.Rarity2));
				break;
			case Menu_Collection.eBtn.Rare3 :
				if(CollectionSceneManager.Instance.is_banner_load)
				StartCoroutine(CollectionSceneManager.Instance.SortDataPlacement(CollectionSceneManager.SortCategory.Rarity3));
				break;
			case Menu_Collection.eBtn.Rare4 :
				if(CollectionSceneManager.Instance.is_banner_load)
				StartCoroutine(CollectionSceneManager.Instance.SortDataPlacement(CollectionSceneManager.SortCategory.Rarity4));
				break;
			case Menu_Collection.eBtn.Rare5 :
				if(CollectionSceneManager.Instance.is_banner_load)
				StartCoroutine(CollectionSceneManager.Instance.SortDataPlacement(CollectionSceneManager.SortCategory.Rarity5));
				break;
			case Menu_Collection.eBtn.Line :
				CollectionSceneManager.Instance.SendMessageToLine();
				break;
			case Menu_Collection.eBtn.Twitter :
				CollectionSceneManager.Instance.SendMessageToTwitter();
				break;				
			default :
				// Any button value that is not handled above logs an error and leaves the loop,
				// like Back but without starting another scene.
				Debug.LogError( "Gacha menu unknown." );
				while_break = true;
				break;
			}
			now_btn = Menu_Collection.eBtn.MAX;
			if( while_break ) break;
		}
	}

	protected override void endAction() {
		// If the manager is already gone when the state ends, the panel is left alone and only the
		// base cleanup runs.
		if (CollectionSceneManager.Instance != null) CollectionSceneManager.Instance.setActivePanel((int)CollectionSceneManager.ePanel.Collection, false);

		base.endAction();
	}
}
