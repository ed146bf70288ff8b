/*
 * Registers the "Common" debug menu: buttons and counters that act directly on the GP singleton
 * and device plugins. They change coins, login bonuses and owned cards, fire a local notification,
 * reset the measurement SDK or open the review page. The coin and card entries call localSave
 * right after each change so it persists.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugMenu_Common : DebugMenuBase {

	public override string Name { get { return "Common"; } }

	protected override void registerContents() {
		base.registerContents();

		//ガチャ画面ムービー強制ON
		button("動画視聴確認", (value) => {
			//ガチャ、又はミニゲーム画面の時だけムービー流せる
			if (SceneBase.Next.ToString() == "Gacha") {
				StartCoroutine(Singleton<GachaSceneManager>.Instance.SetActiveMoviePopup());
			} else if (SceneBase.Next.ToString() == "MiniGame") {
				StartCoroutine(Singleton<MiniGameSceneManager>.Instance.SetActiveMoviePopup());
			}
		});

		//コインを取得
		countInt("コイン(1000枚)", 0, 999999, 1000, GP.Instance.getCoin(), (value) => {
			GP.Instance.setCoin((int)value);
			GP.Instance.localSave();
		});
		countInt("コイン(20枚)", 0, 999999, 20, GP.Instance.getCoin(), (value) => {
			GP.Instance.setCoin((int)value);
			GP.Instance.localSave();
		});

		//ログインボーナス強制発動
		button("強制ログインボーナス", (value) => {
			GP.Instance.forceLoginBonus();
		});

		//ログインボーナス情報をリセットする（新規状態になる）
		button("ログインボーナス情報をリセット", (value) => {
			GP.Instance.resetLoginBonus();
		});


		//カードフルコンプ
		button("カードフルコンプ", (value) => {
			GP gp = GP.Instance;
			List<Param.Game.CardData> card_data_all = gp.getCardDataAll();
			// Each card id is set in turn, and one localSave follows the loop.
			foreach (Param.Game.CardData card_data in card_data_all) {
				gp.setCardIds(card_data.id);
			}

			gp.localSave();
		});

		//カード全破棄
		button("カード全破棄", (value) => {
			GP gp = GP.Instance;
			gp.clearCardSaveDataAll();
			gp.localSave();
		});

		//強制ローカルプッシュ
		button("強制ローカルプッシュ通知", (value) => {
			UtilityPlugin.clearNotification(0);
			UtilityPlugin.sendNotification(Libs.getNowLocalUnixTime() + 5L, 0, 
												"昭和トレンディカード",
												"昭和トレンディカード",
												"ログインボーナス取り忘れ注意！昭和ガチャで遊ぼう！"
			                              );

		});

		button("効果測定SDKリセット", (value) => {
			UtilityPlugin.adtechStudioReset();
		});

		button("レビューリンク（にゃっちーず）", (value) => {
				var url = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=YOUR_APP_STORE_ID&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";

			Application.OpenURL(url);
		});

	}

}
