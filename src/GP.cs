/*
 * Holds the game's data tables and the player's save data behind one lazily created instance. The
 * first read of Instance runs setup, which loads each table from Resources, groups the card rows
 * by rarity and then loads the save file; every later read returns the same object. Getters for
 * whole tables return new lists holding the shared row objects, while the save-data getters and
 * setters work on localSaveData directly. Only localSave writes the file; forceLoginBonus,
 * resetLoginBonus, setEvaluationCountCountDown and setIsEvaluation call it themselves, and other
 * changes stay in memory until a caller saves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Param.Game;

/// <summary>
/// ゲームパラメータ: ゲームのデータテーブル (Resources/Dataから一度だけ読む) とプレイヤーのセーブデータ
/// (localSaveData. localSaveで書き、GPの開始時に読み戻す). Instanceの最初の使用時に作られる.
/// </summary>
public class GP
{
	/// <summary>
	/// プレイヤーのセーブデータ (SaveLoadでXMLとして保存)
	/// </summary>
	public class LocalSaveData
	{
		public int coin = 0;
		// 所持カード
		public List<int> card_ids = new List<int>();
		// 図鑑で見たカード (NEW表示を消したもの)
		public List<int> seen_card_ids = new List<int>();
		// カードごとのガチャ排出重み (引くたびに下がる)
		public List<GachaSceneManager.GachaProbabilitySaveData> cards_probability = new List<GachaSceneManager.GachaProbabilitySaveData>();
		// ログインボーナスを最後に受け取った日 (yyyyMMdd, 未受取なら空)
		public string login_bonus_date = string.Empty;
		// ログインボーナスの連続日数 (初日は0)
		public int login_bonus_startup_count = 0;
		// レビュー依頼までの残り回数
		public int evaluation_count = Configs.EVALUATION_MAX_COUNT;
		// レビュー依頼に答えたか
		public bool is_evaluation = false;
	}

	/// <summary>
	/// Tables live under a Resources folder, and Resources.Load takes the path relative to it and
	/// without a file extension.
	/// </summary>
	private const string DATA_PATH = "Data/";
	private const string LOCAL_SAVE_FILE_NAME = "local_save_data";
	/// <summary>
	/// The eight-digit date lets the login-bonus checks compare plain strings, so today's and
	/// yesterday's strings must be built with this same format.
	/// </summary>
	private const string DATE_FORMAT = "yyyyMMdd";

	private static GP instance_;

	public static GP Instance
	{
		get
		{
			if (instance_ == null)
			{
				instance_ = new GP();
				instance_.setup();
			}
			return instance_;
		}
	}

	/// <summary>
	/// Set by localLoad at the end of setup, with none of its lists left null.
	/// </summary>
	public LocalSaveData localSaveData;

	private SaveLoad save_load_ = new SaveLoad();

	private List<CardData> card_data_ = new List<CardData>();
	/// <summary>
	/// One list per CARD_RAREITY value, indexed by rarity number and filled in setup.
	/// </summary>
	private List<CardData>[] card_data_by_rarity_;
	private List<GachaData> gacha_data_ = new List<GachaData>();
	private List<GachaDischargeCardData> gacha_discharge_card_data_ = new List<GachaDischargeCardData>();
	private List<DefineData> define_data_ = new List<DefineData>();
	private List<JankenData> janken_data_ = new List<JankenData>();
	private List<RouletteData> roulette_data_ = new List<RouletteData>();
	private List<AchievementValueData> achievement_value_data_ = new List<AchievementValueData>();
	private List<AchievementData> achievement_data_ = new List<AchievementData>();

	private GP()
	{
	}

	/// <summary>
	/// 初期化: テーブル読み込みとセーブデータ読み込み
	/// </summary>
	private void setup()
	{
		// loadTable gives an empty list for a missing or unreadable table, so none of these fields
		// is ever null.
		card_data_ = loadTable<CardData>("card");
		gacha_data_ = loadTable<GachaData>("gacha");
		gacha_discharge_card_data_ = loadTable<GachaDischargeCardData>("gacha_discharge_card");
		define_data_ = loadTable<DefineData>("define");
		janken_data_ = loadTable<JankenData>("janken");
		roulette_data_ = loadTable<RouletteData>("roulette");
		achievement_value_data_ = loadTable<AchievementValueData>("achievement_value");
		achievement_data_ = loadTable<AchievementData>("achievement");

		// The rarity lists hold the same instances as card_data_, so IndexOf works across both.
		int rarity_num = Enum.GetValues(typeof(Card.CARD_RAREITY)).Length;
		// With the five values 0 to 4 this makes five lists; the count follows the enum, so a new
		// rarity gets its own list.
		card_data_by_rarity_ = new List<CardData>[rarity_num];
		for (int i = 0; i < rarity_num; ++i)
		{
			card_data_by_rarity_[i] = new List<CardData>();
		}
		foreach (CardData card in card_data_)
		{
			// A row with rarity 5 or -1 stays in card_data_ but lands in no rarity list.
			if (card.rarity >= 0 && card.rarity < rarity_num)
			{
				card_data_by_rarity_[card.rarity].Add(card);
			}
		}

		localLoad();
	}

	/// <summary>
	/// Resources/Data/{tableName} の {"tableName":{"num_results":N,"entry":[…]}} を読む. ファイルがないか
	/// 壊れていれば空のテーブル.
	/// </summary>
	private static List<T> loadTable<T>(string tableName) where T : JsonParamBase
	{
		// Resources.Load returns null when no asset is at the path, which is handled next.
		TextAsset text = Resources.Load<TextAsset>(DATA_PATH + tableName);

		if (text == null)
		{
			Debug.LogError("[GP] no data table " + DATA_PATH + tableName);
			return new List<T>();
		}

		T[] rows = null;

		// A false result and a null array are both treated as failure, so the caller never
		// receives null.
		if (!JsonParamBase.parce_basic<T>(out rows, text.text, tableName) || rows == null)
		{
			Debug.LogError("[GP] failed to read data table " + tableName);
			return new List<T>();
		}

		return new List<T>(rows);
	}

	//----------------------------------------------------- カード

	public List<CardData> getCardDataAll()
	{
		// A new list each call, but the CardData objects inside are the table's own rows, so
		// changing their fields changes the table.
		return new List<CardData>(card_data_);
	}

	/// <summary>
	/// null when no card has the id
	/// </summary>
	public CardData getCardDataById(int id)
	{
		// Linear search in table order; with duplicate ids the first row wins, and with none the
		// result is null.
		return card_data_.Find(card => card.id == id);
	}

	/// <summary>
	/// Cards of one rarity in table order; an unknown rarity gives an empty list.
	/// </summary>
	public List<CardData> getCardDataByRarity(int rarity)
	{
		// Example: rarity 5 with five lists returns an empty list here instead of throwing an
		// index exception.
		if (rarity < 0 || rarity >= card_data_by_rarity_.Length)
		{
			return new List<CardData>();
		}
		return new List<CardData>(card_data_by_rarity_[rarity]);
	}

	public List<CardData> getCardDataByRarity(Card.CARD_RAREITY rarity)
	{
		return getCardDataByRarity((int)rarity);
	}

	public int getCardCountByRarity(Card.CARD_RAREITY rarity)
	{
		// Builds a copy of the rarity list only to count it.
		return getCardDataByRarity(rarity).Count;
	}

	//----------------------------------------------------- ガチャ

	public GachaData getGachaDataById(int id)
	{
		return gacha_data_.Find(gacha => gacha.id == id);
	}

	public List<GachaDischargeCardData> getGachaDischargeCardDataAll()
	{
		return new List<GachaDischargeCardData>(gacha_discharge_card_data_);
	}

	public GachaDischargeCardData getGachaDischargeCardDataByCardId(int card_id)
	{
		// First row for the card, or null when the card has no discharge row.
		return gacha_discharge_card_data_.Find(data => data.card_id == card_id);
	}

	//----------------------------------------------------- ミニゲーム

	public List<JankenData> getJankenDataAll()
	{
		return new List<JankenData>(janken_data_);
	}

	/// <summary>
	/// Rows for double_up_num double-ups. A count past the table's last uses the last count's rows.
	/// </summary>
	public List<JankenData> getJankenDataByDoubleUpNum(int double_up_num)
	{
		// Example: with rows for counts 0, 1 and 3, a request for 2 picks 1 and a request for 5
		// picks 3; a request below every count gives -1, which matches no row, so the result is
		// empty.
		int num = findDoubleUpNum(janken_data_.ConvertAll(data => data.double_up_num), double_up_num);
		// FindAll returns a new list of every row with that count, in table order.
		return janken_data_.FindAll(data => data.double_up_num == num);
	}

	public List<RouletteData> getRoulleteDataAll()
	{
		return new List<RouletteData>(roulette_data_);
	}

	/// <summary>
	/// Rows for double_up_num double-ups. A count past the table's last uses the last count's rows.
	/// </summary>
	public List<RouletteData> getRouletteDataByDoubleUpNum(int double_up_num)
	{
		// Same lookup as the janken version, on the roulette table.
		int num = findDoubleUpNum(roulette_data_.ConvertAll(data => data.double_up_num), double_up_num);
		return roulette_data_.FindAll(data => data.double_up_num == num);
	}

	/// <summary>
	/// The largest count in nums not above double_up_num (-1 when there is none).
	/// </summary>
	private static int findDoubleUpNum(List<int> nums, int double_up_num)
	{
		// Starting at -1, only counts of 0 or more can replace it; an empty list, or one with
		// every count above double_up_num, leaves -1.
		int ret = -1;
		foreach (int num in nums)
		{
			// The list holds one count per row, so repeats are common; only a strictly larger
			// fitting count replaces ret.
			if (num <= double_up_num && num > ret)
			{
				ret = num;
			}
		}
		return ret;
	}

	//----------------------------------------------------- 実績

	public List<AchievementValueData> getAchievementValueDataAll()
	{
		return new List<AchievementValueData>(achievement_value_data_);
	}

	public List<AchievementData> getAchievementDataAll()
	{
		return new List<AchievementData>(achievement_data_);
	}

	public AchievementData getFindAchievementDataById(int id)
	{
		return achievement_data_.Find(data => data.id == id);
	}

	//----------------------------------------------------- 定数

	public DefineData getDefineData()
	{
		// Only the first row is used; an empty or missing define table gives null, which callers
		// have to handle.
		return define_data_.Count > 0 ? define_data_[0] : null;
	}

	//----------------------------------------------------- セーブデータ

	/// <summary>
	/// セーブデータを書き込む (SaveLoad.DocumentPathに暗号化して)
	/// </summary>
	public bool localSave()
	{
		// Uses the same file name and the same true flag as the load call in localLoad, and
		// returns SaveLoad's result.
		return save_load_.save<LocalSaveData>(LOCAL_SAVE_FILE_NAME, localSaveData, true);
	}

	/// <summary>
	/// セーブデータを読み込む. ファイルがないか読めなければ新規プレイヤーで始める.
	/// </summary>
	private void localLoad()
	{
		// A null result is taken as no save, and a new player starts from default values.
		LocalSaveData data = save_load_.load<LocalSaveData>(LOCAL_SAVE_FILE_NAME, true);

		if (data == null)
		{
			data = new LocalSaveData();
		}
		// A list that comes back null is replaced with an empty one, so the Contains, Add and
		// Clear calls below need no null checks.
		if (data.card_ids == null)			data.card_ids = new List<int>();
		if (data.seen_card_ids == null)		data.seen_card_ids = new List<int>();
		if (data.cards_probability == null)	data.cards_probability = new List<GachaSceneManager.GachaProbabilitySaveData>();
		// An empty date never equals a date string, so the next checkShowLoginBonus treats the
		// player as new.
		if (data.login_bonus_date == null)	data.login_bonus_date = string.Empty;

		localSaveData = data;
	}

	//----------------------------------------------------- コイン

	public int getCoin()
	{
		return localSaveData.coin;
	}

	public void setCoin(int coin)
	{
		// Changes memory only, with no range check; the value is written to the file by the next
		// localSave.
		localSaveData.coin = coin;
	}

	//----------------------------------------------------- 所持カード

	/// <summary>
	/// カードを所持にする (二度目も一件のまま)
	/// </summary>
	public void setCardIds(int card_id)
	{
		// Contains keeps the list free of duplicates, at the cost of a linear search on each add.
		if (!localSaveData.card_ids.Contains(card_id))
		{
			localSaveData.card_ids.Add(card_id);
		}
	}

	public List<int> getCardIds()
	{
		// Returns the saved list itself, not a copy, so a caller's changes go straight into the
		// save data.
		return localSaveData.card_ids;
	}

	public bool isGetCardId(int card_id)
	{
		return localSaveData.card_ids.Contains(card_id);
	}

	/// <summary>
	/// まだ所持していないカードか (setCardIdsの前に聞く)
	/// </summary>
	public bool isNewCardId(int card_id)
	{
		// True for any id not yet held, including an id that matches no card row.
		return !isGetCardId(card_id);
	}

	/// <summary>
	/// 所持カード・既読・排出重みを全て消す
	/// </summary>
	public void clearCardSaveDataAll()
	{
		// The lists are emptied in place, so a list already handed out by getCardIds sees the
		// change too; the file changes only when a caller saves.
		localSaveData.card_ids.Clear();
		localSaveData.seen_card_ids.Clear();
		localSaveData.cards_probability.Clear();
	}

	/// <summary>
	/// NEW表示するか: 図鑑でまだ見ていないカードならtrue.
	/// </summary>
	public bool isNotSeenCardIds(int card_id)
	{
		return !localSaveData.seen_card_ids.Contains(card_id);
	}

	/// <summary>
	/// 図鑑で見た (NEW表示が消える)
	/// </summary>
	public void setAlreadySeenCardIds(int card_id)
	{
		if (!localSaveData.seen_card_ids.Contains(card_id))
		{
			localSaveData.seen_card_ids.Add(card_id);
		}
	}

	//----------------------------------------------------- ガチャ排出重み

	/// <summary>
	/// 保存されたカードの排出重み (保存されていなければ-1)
	/// </summary>
	public int getCardsProbabilityByCardId(int card_id)
	{
		// The first entry with the card id decides; with no entry the result is -1.
		int index = localSaveData.cards_probability.FindIndex(data => data.card_id == card_id);
		return index < 0 ? -1 : localSaveData.cards_probability[index].probability;
	}

	/// <summary>
	/// data.card_id のカードの排出重みを probability にする
	/// </summary>
	public void setCardsProbability(GachaSceneManager.GachaProbabilitySaveData data, int probability)
	{
		// The weight is written into the passed object, which is then stored by reference, so
		// later changes to that object by the caller also reach the save data.
		data.probability = probability;

		// Keeps at most one entry per card id: an existing entry is replaced by the passed object,
		// otherwise the object is appended.
		int index = localSaveData.cards_probability.FindIndex(saved => saved.card_id == data.card_id);
		if (index < 0)
		{
			localSaveData.cards_probability.Add(data);
		}
		else
		{
			localSaveData.cards_probability[index] = data;
		}
	}

	//----------------------------------------------------- ログインボーナス

	/// <summary>
	/// 今日初めてならtrue (一日一回). その日を受取済みにする. 前回のボーナス日の翌日なら連続日数を一つ増やし、
	/// それより後の日なら0からやり直す. 保存は呼び出し側.
	/// </summary>
	public bool checkShowLoginBonus()
	{
		// DateTime.Now is local time, so the day, and with it the bonus, changes at local
		// midnight.
		DateTime today = DateTime.Now.Date;
		string today_str = today.ToString(DATE_FORMAT);

		if (localSaveData.login_bonus_date == today_str)
		{
			return false;
		}

		// If the saved date is yesterday the streak goes up by one, e.g. 3 to 4; any older date,
		// or a new player's empty string, resets it to 0.
		if (localSaveData.login_bonus_date == today.AddDays(-1).ToString(DATE_FORMAT))
		{
			localSaveData.login_bonus_startup_count += 1;
		}
		else
		{
			localSaveData.login_bonus_startup_count = 0;
		}

		// Marking today here is what makes a second call on the same day return false, even before
		// the caller saves.
		localSaveData.login_bonus_date = today_str;

		return true;
	}

	/// <summary>
	/// ログインボーナスの連続日数 (初日は0)
	/// </summary>
	public int getLoginBonusStartupCount()
	{
		return localSaveData.login_bonus_startup_count;
	}

	/// <summary>
	/// デバッグ: 次の checkShowLoginBonus で必ず表示 (前回のボーナスを昨日にする)
	/// </summary>
	public void forceLoginBonus()
	{
		// With yesterday's date saved, the next check returns true and counts as a continued
		// streak, so the count also goes up by one.
		localSaveData.login_bonus_date = DateTime.Now.Date.AddDays(-1).ToString(DATE_FORMAT);
		localSave();
	}

	/// <summary>
	/// デバッグ: ログインボーナス情報を新規状態に
	/// </summary>
	public void resetLoginBonus()
	{
		// An empty date and a zero count are the same values a new LocalSaveData starts with.
		localSaveData.login_bonus_date = string.Empty;
		localSaveData.login_bonus_startup_count = 0;
		localSave();
	}

	//----------------------------------------------------- レビュー

	/// <summary>
	/// レビュー依頼のカウントダウン: Configs.EVALUATION_MAX_COUNT回ごとにtrue, そして数え直す.
	/// </summary>
	public bool setEvaluationCountCountDown()
	{
		bool is_zero = false;

		// Example: with EVALUATION_MAX_COUNT 3 a new save counts 2, 1, then 0, so the third call
		// resets to 3 and returns true; the <= test also catches a saved count already at or below
		// zero.
		localSaveData.evaluation_count -= 1;
		if (localSaveData.evaluation_count <= 0)
		{
			localSaveData.evaluation_count = Configs.EVALUATION_MAX_COUNT;
			is_zero = true;
		}

		// Saved on every call, so the countdown carries over between runs.
		localSave();

		return is_zero;
	}

	public void setIsEvaluation(bool is_evaluation)
	{
		localSaveData.is_evaluation = is_evaluation;
		localSave();
	}

	/// <summary>
	/// お問い合わせメールを開く (Configs.MAIL_ADRESS)
	/// </summary>
	public void OpenMailer()
	{
		string subject = Configs.PRODUCT_NAME;
		string body = "Version : " + Configs.BUNDLE_VERSION + "\n"
					+ "Device : " + SystemInfo.deviceModel + "\n"
					+ "OS : " + SystemInfo.operatingSystem + "\n\n";

		// Uri.EscapeDataString percent-encodes the subject and body, so the spaces, colons and
		// newlines survive inside the mailto URL.
		Application.OpenURL("mailto:" + Configs.MAIL_ADRESS
							+ "?subject=" + Uri.EscapeDataString(subject)
							+ "&body=" + Uri.EscapeDataString(body));
	}

	/// <summary>
	/// メッセージIDのテキスト (制御コードを解釈したもの). ないIDはstring.Empty.
	/// </summary>
	public static string getMsg(int msg_id)
	{
		// MessageSystem.Instance has to exist before this is called; GameScene's Build adds a
		// MessageSystem for that.
		MessageSystem.MessageData data = MessageSystem.Instance.getMessage(msg_id);
		return data != null ? data.drawMsgData : string.Empty;
	}

	/// <summary>
	/// アイコン指定 [f&lt;code&gt;] をTextMeshProのスプライトタグにしたテキスト.
	/// </summary>
	public static string createTMProString(string text)
	{
		// Example: "[f12] coins" becomes "<sprite=12> coins"; null gives an empty string, and
		// "[f]" without digits is left as is.
		return System.Text.RegularExpressions.Regex.Replace(text ?? string.Empty, @"\[f(\d+)\]", "<sprite=$1>");
	}
}
