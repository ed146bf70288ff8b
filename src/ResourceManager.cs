/*
 * Fetches the server's list of resource files grouped into packs and finds which files are missing
 * on disk. It then downloads each pack as one HTTP response on a worker thread, which cuts the
 * response into files, decrypts and unzips them, checks their MD5 and writes them back encrypted
 * under a name built from the file name and its update time. downloadAll drives this:
 * downloadFileList, then calcNowDownloadFiles, then one threadCheckCoroutine per pack, with
 * SAVE_THREAD_NUM_MAX capping how many packs run at once. Progress lives in static fields that
 * worker threads raise and Update smooths for display. The rest reads saved files back through
 * loadLocal into the static data and bin fields, and builds text, textures, asset bundles and
 * sprites, keeping some in static caches and applying wrap modes from a text sheet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;
using System.IO;
using System.Text;

public class ResourceManager : MonoBehaviour {
#region JSON Param Defines
	/// <summary>
	/// One entry parsed from the signed URL response by parce_basic; threadCheckCoroutine reads
	/// only signed_url from the first entry.
	/// </summary>
	private class URLData : JsonParamBase 
	{
		public string	resource_name	= null;
		public string	signed_url		= null;
	} 
#endregion

#region DownloadPack
	/// <summary>
	/// One entry of download_list. is_skip is true once the file needs no download, either found
	/// locally by calcNowDownloadFiles or already handled by SaveThread.run. is_exists_pack is set
	/// when pack_list names the file.
	/// </summary>
	public class DownloadFile
	{
		public JsonDic	dic;
		public string	filename;
		public int		size;
		public string	hash;
		/// <summary>
		/// ckf_size is the length of this file's slice inside its pack response, used for offsets.
		/// size is the length after decrypting and unzipping, used to cut padding and to total
		/// bytes.
		/// </summary>
		public int		ckf_size;
		public string	update_time;
		public string	aes_key;
		public bool		is_done;
		public bool		is_skip;
		public bool		is_exists_pack;

		private Dictionary<string, int>	pack_order;

		public DownloadFile(JsonDic org)
		{
			this.dic = org;
			this.filename	= org.getString("filename");
			this.size		= org.getInt("size");
			this.hash 		= org.getString("hash");
			this.ckf_size	= org.getInt("ckf_size");
			this.aes_key	= org.getString(AES_COLMN);
			this.update_time	= org.getString("update_time");
			// The stripped update_time is appended to the MD5 of the file name in create_filename,
			// so "a-b c:d" becomes "abcd". A new update_time gives a new local name, and the old
			// copy no longer counts as present.
			this.update_time	= this.update_time.Replace("-", string.Empty);
			this.update_time	= this.update_time.Replace(":", string.Empty);
			this.update_time	= this.update_time.Replace(" ", string.Empty);

			this.is_done	= false;
			this.is_skip	= false;
			this.is_exists_pack	= false;

			this.pack_order	= new Dictionary<string, int>();
		}
		
		/// <summary>
		/// A file can sit in several packs, each with its own position. For a repeated pack name
		/// the first order is kept and the call is only logged.
		/// </summary>
		public void addPackOrder(string pack_name, int order)
		{
			if (this.pack_order == null)	return;

			if (this.pack_order.ContainsKey(pack_name))
			{
				Debug.Log("already key! : "+pack_name);
				return;
			}
			this.pack_order.Add(pack_name, order);
		}
		/// <summary>
		/// Returns -1 for a pack that does not list the file, so sortFileOrder puts such files
		/// first.
		/// </summary>
		public int getPackOrder(string pack_name)
		{
			if (this.pack_order == null)	return -1;
			
			int order	= 0;
			if (!this.pack_order.TryGetValue(pack_name, out order))
				return -1;
			return order;
		}
	}

	/// <summary>
	/// state moves from Non to Loading in addSaveThread and threadCheckCoroutine, then to Done.
	/// files is sorted by pack_order, and SaveThread.run slices the response in that order, so it
	/// must match how the server joined the bytes.
	/// </summary>
	class DownloadPack
	{
		public enum eState
		{
			Non,
			Loading,
			Done,
		}

		public eState			state	= eState.Non;
		public string			pack_name;
		public List<DownloadFile>	files	= new List<DownloadFile>();

		public DownloadPack()
		{
			
		}
	}
#endregion

	// downloadを開始したか？
	public bool IsDownloadNow
	{
		get;
		private set;
	}

	/// <summary>
	/// Built by downloadFileList in dictionary order and walked by downloadAll.
	/// </summary>
	List<DownloadPack> now_packs_;
	/// <summary>
	/// True only after downloadFileList has kept at least one file that some pack lists, since
	/// files outside every pack are removed.
	/// </summary>
	public bool isExistsDownloadList()
	{
		return (file_list_sorted_array_ != null && file_list_sorted_array_.Count > 0);
	}

	// ファイルリスト
	Dictionary<string, DownloadFile>	file_list_sorted_array_;

	// data version
	static int	data_version;

	// progress
	static float	local_progress_rate_	= 0.0f;
	/// <summary>
	/// The local_ fields are what the gauge shows and Update advances them. The real_ fields are
	/// raised by onComplateDownloadOne on worker threads.
	/// </summary>
	static int		local_progress_num_	= 0;

	static float	real_progress_rate_	= 0.0f;	// 実際の進捗
	static int		real_progress_num_	= 0;

	/// <summary>
	/// Taking the larger value keeps the shown count from falling behind files that are really
	/// done.
	/// </summary>
	public static int NowDownloadCount
	{
		get
		{
			return Mathf.Max(real_progress_num_, local_progress_num_);
		}
	}
	public static float ProgressRate
	{
		get
		{
			return Mathf.Max(real_progress_rate_, local_progress_rate_);
		}
	}

	// これからダウンロードするファイルのリスト
	static List<DownloadFile>	download_list_reserve_;
	/// <summary>
	/// Returns the shared static list, which is null after downloadAll ends until
	/// calcNowDownloadFiles builds it again.
	/// </summary>
	public List<DownloadFile>	NowDownloadFiles
	{
		get
		{
			return download_list_reserve_;
		}
	}

	// 保存スレッドのプール
	static List<System.Threading.Thread>	save_thread_pool_;
	/// <summary>
	/// Start replaces the default 2 with one less than the processor count, at least 1 (four cores
	/// give 3). It caps how many packs download at once.
	/// </summary>
	static int	SAVE_THREAD_NUM_MAX	= 2;

	// ダウンロード中のパック名
	List<string>	now_downloading_packs_;

	// DocumentsPath
	static string	DocumentsPath	= null;

	// 定数
	private const float		CONNECT_TIME				= 0.2f;		// 接続時間テーブル秒（要調整）
	/// <summary>
	/// Used as bytes per second in calcDownloadTimeWifi; the 3G value is half this, so the same
	/// data is estimated at twice the time.
	/// </summary>
	private const float 	DOWNLOAD_TIME_WIFI			= 2.0f * 1000.0f * 1000.0f;	/// 一点測定値で出した（ダウンロードできたByteの量。のちの計算で1024で割る）
	private const float 	DOWNLOAD_TIME_3G			= 1.0f * 1000.0f * 1000.0f;	/// 一点測定値で出した（ダウンロードできたByteの量。のちの計算で1024で割る）
	private const float 	FILE_UNPACK_TIME_FACTER		= 1.5f;		/// 1024/8で圧縮ファイルの回答に掛かるファクター（unityで暮らす回答技）
	private const int	ONE_PACK_SIZE	= 3072000;		// 一つのパックサイズ
	private const int	ONE_PACK_SIZE_MAX	= 4096000;		// 一つのパックサイズ
	/// <summary>
	/// Used as files per connection in the time estimates: each full 200 files adds CONNECT_TIME.
	/// </summary>
	private const int	SUM_FILE_NUM	= 200;			// 一つのパックに含まれるファイル数
	/// <summary>
	/// Rows handled between frame yields, so long lists do not freeze a frame.
	/// </summary>
	private const int	CALC_DOWNLOAD_FILES_YIELD_COUNT	= 500;										// 進行 CalcNowDownloadFilesのyield間隔
	private const int	GENERATE_DOWNLOAD_FILE_INFO_YEALD_COUNT	= 300;									// 進行 指定ファイルをダウンロードリストへのyield間隔
	/// <summary>
	/// Update adds deltaTime times this, 0.00025 per second, so on its own the gauge would take
	/// about 3960 s to go from 0 to 0.99.
	/// </summary>
	private const float	LOCAL_GAUGE_SPEED	= 1.0f/4000.0f;

	/// <summary>
	/// JSON key of the per-file AES key that is passed to Aes.Decrypt, Encrypt2 and Decrypt2.
	/// </summary>
	private const string	AES_COLMN	= "key1";
	public const string		CARD_ATLAS_PATH = "Textures/Common/Card/Card/";
#region downloadAll
	// ダウンロード
	public static int	NowDownloadTotalCount { get; private set; }			// 今回のダウンロード件数
	/// <summary>
	/// Sum of size over saved files, capped at NowDownloadAllByte; NowDownloadAllByte is the sum of
	/// size over the reserve list.
	/// </summary>
	public static float	NowDownloadByte { get; private set; }				// 現在ダウンロードした数
	public static float	NowDownloadAllByte { get; private set; }			// 全ダウンロードサイズ

	/// <summary>
	/// Forces every counter to complete; called when there is nothing to download and at the end of
	/// downloadAll.
	/// </summary>
	public void setEndProgress()
	{
		real_progress_rate_ = local_progress_rate_ = 1.0f;
		real_progress_num_ = local_progress_num_ = NowDownloadTotalCount;
		NowDownloadByte		= NowDownloadAllByte;
	}
	/// <summary>
	/// Resets progress but leaves the totals from the last list build untouched.
	/// </summary>
	public void setStartProgress()
	{
		real_progress_rate_ = local_progress_rate_ = 0.0f;
		real_progress_num_ = local_progress_num_ = 0;
		NowDownloadByte		= 0.0f;
	}

	// ダウンロード時間の計算
	public static TimeSpan calcDownloadTimeWifi(int filesize, int filecount)
	{
		// filesize  サイズ合計
		// FileCount ファイル総数
		float dl_seconds = (((float)filesize/DOWNLOAD_TIME_WIFI) * FILE_UNPACK_TIME_FACTER) * 8.0f;
		// The file count is divided as integers before the cast. For 10,000,000 bytes and 1000
		// files: 10e6/2e6 = 5, times 1.5 times 8 = 60, plus 1000/200 = 5 times 0.2 = 1, giving 61
		// s. For 399 files the second term is only 0.2 s.
		dl_seconds	+= (float)(filecount / SUM_FILE_NUM) * CONNECT_TIME;
		Debug.Log("wifi --- "+filesize+":"+filecount+":"+dl_seconds);
		// The seconds are rounded up, so any estimate above zero shows at least one second.
		return new TimeSpan(0, 0, Mathf.CeilToInt(dl_seconds));
	}
	public static TimeSpan calcDownloadTime3G(int filesize, int filecount)
	{
		// filesize  サイズ合計
		// FileCount ファイル総数
		float dl_seconds = (((float)filesize/DOWNLOAD_TIME_3G) * FILE_UNPACK_TIME_FACTER) * 8.0f;
		// Same formula with half the rate: 10,000,000 bytes gives 5 times 2 = 10, times 1.5 times
		// 8 = 120 s before the per-connection time.
		dl_seconds	+= (float)(filecount / SUM_FILE_NUM) * CONNECT_TIME;
		Debug.Log("3G --- "+filesize+":"+filecount+":"+dl_seconds);
		return new TimeSpan(0, 0, Mathf.CeilToInt(dl_seconds));
	}

	// check
	private void OnDestroy()
	{
		// Both destroy and quit wait for workers so none keeps writing files after the component
		// is gone.
		stopThreads();
	}
	private void OnApplicationQuit()
	{
		stopThreads();
	}
	/// <summary>
	/// Waits for the worker threads to end so none keeps writing files after the component is gone.
	/// </summary>
	private void stopThreads()
	{
		if (save_thread_pool_ != null)
		{
			foreach(System.Threading.Thread itr in save_thread_pool_)
			{
				itr.Join();
			}
			// Empties the shared static pool so the next download starts with no finished threads
			// in it.
			save_thread_pool_.Clear();
		}
	}

	// バックグラウンドダウンロード再開だめ！
	void Start()
	{
		// create_filepath builds every local path from DocumentsPath, so isExistsLocal, saveFile
		// and _load depend on it being set here first.
		ResourceManager.DocumentsPath = SaveLoad.DocumentPath;

		SAVE_THREAD_NUM_MAX	= Mathf.Max(1, SystemInfo.processorCount - 1);
	}

	/// <summary>
	/// While downloading, each frame first lifts the shown rate to the real rate, then creeps it
	/// forward so the gauge moves between completions. It is held at 0.99 until setEndProgress
	/// shows completion.
	/// </summary>
	void Update()
	{
		if (IsDownloadNow)
		{
			if (real_progress_rate_ > local_progress_rate_)
			{
				local_progress_rate_	= real_progress_rate_;
			}
			if (real_progress_num_ > local_progress_num_)
			{
				local_progress_num_	= real_progress_num_;
			}

			local_progress_rate_ += Time.deltaTime * LOCAL_GAUGE_SPEED;
			if (local_progress_rate_ >= 1.0f)
			{
				local_progress_rate_	= 0.99f;
			}

			// The shown count follows the shown rate: with 200 files and a rate of 0.5 it shows
			// 100.
			local_progress_num_	= (int)Mathf.Lerp(0, NowDownloadTotalCount, local_progress_rate_);
		}
	}
#endregion

	// ファイルリストダウンロード
	public IEnumerator downloadFileList(bool isCreateReserveList)
	{
		// The request callback fills ret, and the loop below polls it each frame until the reply
		// arrives.
		WWW2	ret	= null;
		WWWManager.Instance.send(URL.DOWNLOAD_LIST, WWW2.eMode.Post, null, null, (w) =>
		{
			ret	= w;
		});

		while(ret == null)
		{
			yield return 0;
		}

		JsonDic	recvText	= new JsonDic(ret.text);
		JsonDic file_list	= recvText.getJsonDic("download_list");

		// Kept until downloadAll has finished every pack and only then passed to
		// WWWManager.setDataVersion.
		ResourceManager.data_version	= recvText.getInt("data_version");

		// 単一要素
		this.file_list_sorted_array_	= new Dictionary<string, DownloadFile>();
		// The file list is rebuilt on every call. A file name listed twice makes Dictionary.Add
		// throw, which ends the coroutine.
		int num_files	= file_list.getInt("num_results");
		JsonList array	= file_list.getJsonList("entry");
		for (int i = 0; i < num_files; i++)
		{
			DownloadFile file	= new DownloadFile(array.getJsonDic(i));
			this.file_list_sorted_array_.Add(file.filename, file);
			// Yields at i = 0, 300, 600 and so on, so the first row also costs a frame.
			if (i % GENERATE_DOWNLOAD_FILE_INFO_YEALD_COUNT == 0)
				yield return 0;
		}

		////////////////////////////////////////////////////

		// パック要素
		Dictionary<string, DownloadPack>	packs	= new Dictionary<string, DownloadPack>();
		file_list	= recvText.getJsonDic("pack_list");
		num_files	= file_list.getInt("num_results");
		array		= file_list.getJsonList("entry");
		// Each pack_list row ties one file name to a pack and a position. A pack is created the
		// first time its name is seen.
		for (int i = 0; i < num_files; i++)
		{
			JsonDic dic	= array.getJsonDic(i);
			string	filename	= dic.getString("filename");
			string	packname	= dic.getString("packname");
			int		pack_order	= dic.getInt("pack_order");

			DownloadPack	pack	= null;
			if (!packs.TryGetValue(packname, out pack))
			{
				pack	= new DownloadPack();
				pack.pack_name	= packname;
				packs.Add(packname, pack);
			}

			DownloadFile	file	= null;
			// Rows naming a file missing from download_list are skipped, but their pack is still
			// created; a pack left empty is marked Done in downloadAll.
			if (this.file_list_sorted_array_.TryGetValue(filename, out file))
			{
				file.addPackOrder(packname, pack_order);
				pack.files.Add(file);
				// A pack that gains any file is reset to Non so downloadAll will consider it.
				pack.state	= DownloadPack.eState.Non;
				file.is_exists_pack	= true;
			}
			
			if (i % GENERATE_DOWNLOAD_FILE_INFO_YEALD_COUNT == 0)
				yield return 0;
		}
		// The keys are copied first because removing from a dictionary while enumerating its Keys
		// throws.
		List<string>	keys	= new List<string>();
		foreach (string filename in this.file_list_sorted_array_.Keys)
		{
			keys.Add(filename);
		}
		foreach (string filename in keys)
		{
			// Files outside every pack are dropped, so isExistsLocal and loadLocal return false
			// for them.
			if (!this.file_list_sorted_array_[filename].is_exists_pack)
			{
				// すべてのサーバのファイルは入れないのでパックに存在しないものは除外
				this.file_list_sorted_array_.Remove(filename);
			}
		}
		// pack化されたものたちのファイルを並び替え
		foreach (DownloadPack pack in packs.Values)
		{
			// sortFileOrder reads the pack name from this field, so it must be set before each
			// Sort. If A has order 2 and B has order 0, A minus B gives 2, so B comes first.
			last_sort_pack_name_	= pack.pack_name;
			pack.files.Sort(sortFileOrder);
			
			int now_offset = 0;
			foreach (DownloadFile file in pack.files)
			{
				now_offset	+= file.ckf_size;
			}
		}

		this.now_packs_	= new List<DownloadPack>();
		foreach (DownloadPack pack in packs.Values)
		{
			this.now_packs_.Add(pack);
		}

		////////////////////////////////////////////
		


		// ダウンロードファイルのリスト
		if (isCreateReserveList)
		{
			// The list is nulled because calcNowDownloadFiles returns at once while a list exists.
			if (download_list_reserve_ != null)
			{
				download_list_reserve_.Clear();
			}
			download_list_reserve_	= null;
			yield return StartCoroutine(calcNowDownloadFiles());

			NowDownloadAllByte = 0.0f;
			NowDownloadTotalCount = 0;

			// Totals count only files still to download. They add size, not ckf_size, so
			// NowDownloadAllByte matches the bytes that onComplateDownloadOne adds.
			foreach(DownloadFile itr in download_list_reserve_)
			{
				NowDownloadAllByte += itr.size;
			}
			NowDownloadTotalCount = download_list_reserve_.Count;
		}
	}


	string	last_sort_pack_name_	= string.Empty;
	// 指定したパック名に合わせて優先度を設定して並び替え
	int	sortFileOrder(DownloadFile a, DownloadFile b)
	{
		// The difference of the two pack positions orders the files in ascending position.
		return a.getPackOrder(last_sort_pack_name_) - b.getPackOrder(last_sort_pack_name_);
	}

	/// <summary>
	/// Builds the reserve list once: files already on disk under their current name get is_skip
	/// true, the rest are queued. It yields every 500 files.
	/// </summary>
	public IEnumerator calcNowDownloadFiles()
	{
		if (!isExistsDownloadList())
			yield break;

		if (download_list_reserve_ != null) yield break;

		int	file_count	= 0;
		download_list_reserve_	= new List<DownloadFile>();
		foreach (DownloadFile file in file_list_sorted_array_.Values)
		{
			if (isExistsLocal(file))
			{
				file.is_skip	= true;
			}
			else
			{
				download_list_reserve_.Add(file);
				file.is_skip	= false;
			}
			
			file_count++;
			if (file_count % CALC_DOWNLOAD_FILES_YIELD_COUNT == 0)
				yield return 0;
		}
	}
	static void onStartDownloadOne(int count)
	{
	}
	/// <summary>
	/// Runs on a worker thread from saveFile after each write. With 40 files, the 10th completion
	/// sets the count to 10 and the rate to 0.25; both are capped at the totals.
	/// </summary>
	static void onComplateDownloadOne(DownloadFile file)
	{
		NowDownloadByte += file.size;
		real_progress_num_++;

		NowDownloadByte = Mathf.Min(NowDownloadByte, NowDownloadAllByte);
		real_progress_num_	= Mathf.Min(NowDownloadTotalCount, real_progress_num_);

		real_progress_rate_	= (float)real_progress_num_ / NowDownloadTotalCount;
	}


	public IEnumerator downloadAll(bool is_download_list)
	{
		// 初期化
		setStartProgress();

		////////////////////////////////////////////////////////////////////
		// start-list-download
		if(is_download_list || (!is_download_list && !this.isExistsDownloadList()))
		{
			// The list is fetched when the caller asks for it or when none is held yet.
			yield return StartCoroutine(downloadFileList(true));
		}
		// With no pack files, the method ends with the gauge shown as complete.
		if (!this.isExistsDownloadList())
		{
			setEndProgress();
			yield break;
		}
		// ファイルからダウンロードファイルのリストを取得
		if (download_list_reserve_ == null)
		{
			// Reuses a reserve list left by an earlier downloadFileList(true) or
			// calcNowDownloadFiles.
			yield return StartCoroutine(calcNowDownloadFiles());
		}

		/////////////////////////////////////////////////////////////////////////
		this.IsDownloadNow	= true;
		// A pack is marked Done up front when every file is is_skip, which includes empty packs,
		// so no thread is started for it.
		foreach (DownloadPack pack in now_packs_)
		{
			bool	is_skip_now	= true;
			foreach (DownloadFile file in pack.files)
			{
				if (!file.is_skip)
				{
					is_skip_now	= false;
					break;
				}
			}
			if (is_skip_now)
			{
				pack.state	= DownloadPack.eState.Done;
			}
		}

		// パックをダウンロード
		List<DownloadPack> packs = this.now_packs_;
		int pack_num	= packs.Count;
		if(save_thread_pool_ == null)
		{
			save_thread_pool_	= new List<System.Threading.Thread>();
		}
		if (now_downloading_packs_ == null)	now_downloading_packs_	= new List<string>();

		while(true)
		{
			if (pack_num <= 0)
			{
				break;
			}

				// addSaveThread starts threadCheckCoroutine, which adds the pack name to
				// now_downloading_packs_ before its first yield. The count therefore rises at
				// once, and the checks below stop this loop when the slots are full.
				for (int i = 0; i < pack_num; i++)
				{
					DownloadPack pack	= packs[i];
					if (pack.state == DownloadPack.eState.Non)
					{
						addSaveThread(ref pack, pack_num);
					}

					if (now_downloading_packs_.Count >= SAVE_THREAD_NUM_MAX)
					{
						break;
					}

					// Also stops once every pack is running, for lists with fewer packs than
					// slots.
					if (now_downloading_packs_.Count >= pack_num)
						break;
				}
			// The coroutine waits here while all worker slots are taken; threadCheckCoroutine
			// holds a slot from its signed URL request until its pack is done.
			while (now_downloading_packs_.Count >= SAVE_THREAD_NUM_MAX)
			{
				yield return 0;
			}

			// When there are no more packs than slots, for example 2 packs and 3 slots, this waits
			// until one of the running packs ends.
			while (now_downloading_packs_.Count >= pack_num)
			{
				yield return 0;
			}

			// 生存しているものがないならダウンロードを終了する
			bool	is_exists_loading	= false;
			foreach (DownloadPack pack in packs)
			{
				if (pack.state != DownloadPack.eState.Done)
				{
					is_exists_loading	= true;
				}
			}
			if (!is_exists_loading)
			{
				break;
			}

			yield return 0;
		}
		yield return 0;

		// The data version is committed only after all packs are Done.
		WWWManager.Instance.setDataVersion(data_version);

		// 処理が終了したらプログレス表示を0/0にします
		setEndProgress();
		// Nulling the list lets the next calcNowDownloadFiles compute it again.
		download_list_reserve_.Clear();
		download_list_reserve_	= null;

		IsDownloadNow	= false;
	}

	// スレッドを追加できるか？
	void addSaveThread(ref DownloadPack pack, int now_all_pack_num)
	{
		if (save_thread_pool_ == null)
		{
			save_thread_pool_	= new List<System.Threading.Thread>();
		}

		if (now_downloading_packs_.Count >= ResourceManager.SAVE_THREAD_NUM_MAX)
		{
			return;
		}

		if (now_downloading_packs_.Count >= now_all_pack_num)
		{
			return;
		}

		// Marks the pack Loading at once so the next pass of downloadAll's loop does not start it
		// again.
		pack.state = DownloadPack.eState.Loading;
		
		StartCoroutine(threadCheckCoroutine(pack));
		
		return;
	}


	// パックで指定されている複数ファイルのまとめダウンロード
	class SaveThread
	{
		public List<DownloadFile>	save_stack	= null;
		public string	signed_url	= null;
		public string pack_name	= null;

		public byte[]	response	= null;
		public byte[]	now_file_buf	= null;

		public void run()
		{			
			// response作成
			response	= null;
			now_file_buf	= null;
			System.Net.HttpWebRequest	req	= null;
			System.Net.HttpWebResponse	res	= null;
			System.IO.Stream	res_strm	= null;
			System.IO.MemoryStream	mem_strm	= null;
			try
			{
				// RelativeOrAbsolute lets the URL string be used as the server returned it.
				System.Uri	url	= new System.Uri(signed_url, System.UriKind.RelativeOrAbsolute);
				req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
				res = (System.Net.HttpWebResponse) req.GetResponse();
				res_strm = res.GetResponseStream();
				// A 10 KB buffer is read repeatedly and appended to the MemoryStream until Read
				// returns 0.
				now_file_buf = new byte[10 * 1024];
				mem_strm = new System.IO.MemoryStream(); // バッファ用
				/// 受信ループ
				while (true)
				{
					int recv_size = res_strm.Read(now_file_buf, 0, 10 * 1024);
					if (recv_size <= 0)
					{
						break;
					}
					mem_strm.Write(now_file_buf, 0, recv_size);
				}
				mem_strm.Dispose();
				mem_strm.Close();
				res_strm.Dispose();
				res_strm.Close();
				// MemoryStream.ToArray still returns the data after the stream is closed.
				response = mem_strm.ToArray();
				now_file_buf	= null;
				mem_strm	= null;
				res_strm	= null;
				res.Close();
				req	= null;
				res = null;
			}
			catch (System.Exception e)
			{
				// With response left null no file is marked is_skip, so threadCheckCoroutine
				// requests the pack again.
				Debug.LogWarning("[failed download!] "+signed_url+":"+e);
				response	= null;
			}

			// Cleanup for the exception path; after success these fields are already null and are
			// skipped.
			if (mem_strm != null)
			{
				mem_strm.Dispose();
				mem_strm.Close();
				mem_strm	= null;
			}
			if (res_strm != null)
			{
				res_strm.Dispose();
				res_strm.Close();
				res_strm	= null;
			}
			if (req != null)
			{
				req.Abort();
				req	= null;
			}
			if (res != null)
			{
				res.Close();
				res	= null;
			}
			now_file_buf	= null;

			// response通信自体が失敗しました
			if (response == null)
				return;
			
			// まとめてダウンロードしたresponseの中身を分割して保存
			int	file_size		= save_stack.Count;
			int	file_offset		= 0;
			int	save_offset		= 0;
			while (file_offset < file_size)
			{
				DownloadFile	file	= null;
				int		offset	= 0;
				try
				{
					file	= save_stack[file_offset++];
					offset	= save_offset;
					// The offset advances even for skipped files, since their bytes are still in
					// the response.
					save_offset	+= file.ckf_size;

					if (!file.is_skip)
					{
						now_file_buf = new byte[file.ckf_size];
						System.Array.Copy(response, offset, now_file_buf, 0, file.ckf_size);
						saveFile(file, now_file_buf);
						now_file_buf	= null;
					}
					// Marks the file handled so threadCheckCoroutine does not fetch the pack again
					// for it.
					file.is_skip	= true;
				}
				catch (System.Exception e)
				{
					Debug.LogWarning(	"[error]download thread error! : "		+ "\n"+
										"pack-name\t\t: "					+ pack_name		+ "\n"+
										"file-name\t\t: "					+ file.filename	+ "\n"+
										"order\t\t\t: "						+ file.getPackOrder(pack_name)	+ "\n"+
										"response-length\t: "				+ response.Length	+ "\n"+
										"now-offset\t\t: "					+ offset		+ "\n"+
										"file-cfk-size\t: "					+ file.ckf_size+ "\n"+
										e.ToString());
					// A file whose slice or save throws is also marked is_skip, so it is logged
					// but not retried with this pack.
					file.is_skip	= true;
				}

				System.Threading.Thread.Sleep(1);
			}

			response	= null;
			now_file_buf	= null;
		}
	}
	/// <summary>
	/// Holds one download slot for a pack. Each round requests a signed URL, runs SaveThread on a
	/// new thread, polls it each frame, and starts over while any file in the pack is still not
	/// is_skip.
	/// </summary>
	IEnumerator threadCheckCoroutine(DownloadPack pack)
	{
		pack.state = DownloadPack.eState.Loading;

		ResourceManager.SaveThread	thread	= new ResourceManager.SaveThread();
		if (now_downloading_packs_ == null)	now_downloading_packs_	= new List<string>();
		// A second coroutine for a pack already running returns at once and leaves the first to
		// finish it.
		if (now_downloading_packs_.Contains(pack.pack_name))
		{
			yield break;
		}
		// 同じパックのダウンロードは存在してはいけない
		now_downloading_packs_.Add(pack.pack_name);
		while(true)
		{
			Dictionary<string, string>	posts	= new Dictionary<string,string>();
			posts.Add("resource_name", pack.pack_name);
			// The extra post field is sent only when URL.IsDevelopServer is true.
			if (URL.IsDevelopServer)	posts.Add("ignore", "null");


			WWW2	ret	= null;
			WWWManager.Instance.send(URL.GET_SIGNED_URL, WWW2.eMode.Post, posts, null, (w) =>
			{
				ret	= w;
			});
			while(ret == null)
			{
				yield return 0;
			}
			
			////////////////////////////////////////////////////////
			// ダウンロードパックがDLしてきた情報をパース
			URLData[]	url_data	= null;
			string	signed_url_response	= ret.text;
			// When parsing fails the loop requests a new signed URL at once; the wait for the
			// reply is the only pause.
			if (!JsonParamBase.parce_basic<URLData>(out url_data, signed_url_response, "signed_url", false))
			{
				Debug.LogWarning("[failed!] get signed url : "+pack.pack_name);
				continue;
			}
			
			/////////////////////////////////////////////////////
			// スレッドを起動して直接ファイルに書き込みを行います。
			System.Threading.Thread		t	= null;
			try
			{
				thread.signed_url = url_data[0].signed_url;
				thread.save_stack	= pack.files;
				thread.pack_name	= pack.pack_name;
				t	= new System.Threading.Thread(new System.Threading.ThreadStart(thread.run));
				save_thread_pool_.Add(t);
				t.Start();
			}
			catch (System.Exception e)
			{
				Debug.LogWarning("thread except : "+e);
			}
			
			// Gives the thread one frame before polling starts.
			yield return 0;
			
			while (t.IsAlive)
			{
				yield return 0;
			}
			// The thread has already ended here, so Join returns at once.
			t.Join();
			// Drops the thread that OnDestroy would wait for.
			save_thread_pool_.Remove(t);

			// If any file in the pack is still not is_skip, as after a failed request, the whole
			// pack is fetched again with a new signed URL.
			bool	is_continue	= false;
			foreach (DownloadFile file in thread.save_stack)
			{
				if (!file.is_skip)
				{
					is_continue	= true;
					break;
				}
			}
			
			Libs.VeryLightGC();

			if (is_continue)
			{
				continue;
			}

			break;
		}

		// Frees the slot that downloadAll is waiting on and marks the pack finished.
		now_downloading_packs_.Remove(pack.pack_name);
		pack.state	= DownloadPack.eState.Done;


		thread	= null;
	}





	/// <summary>
	/// A file on disk that is not in the current list still returns false.
	/// </summary>
	public bool isExistsLocal(string filename)
	{
		if (!this.isExistsDownloadList())	return false;

		DownloadFile	file	= null;
		if (!this.file_list_sorted_array_.TryGetValue(filename, out file))	return false;

		return this.isExistsLocal(file);
	}
	/// <summary>
	/// Tests only the name built from the current update_time, so a copy saved under an older
	/// update_time counts as missing.
	/// </summary>
	bool isExistsLocal(DownloadFile file)
	{
		string path	= ResourceManager.create_filepath(file);
		return File.Exists(path);
	}

	// ローカルを読み出す（クラスのメンバを使っているので、非同期にするとまずいです）
	public static string	data	= null;
	/// <summary>
	/// result, data and bin are shared static outputs: callers must read them before the next
	/// loadLocal, and only from one thread at a time.
	/// </summary>
	public static bool		result	{ get; private set; }
	public static byte[]	bin	= null;
	/// <summary>
	/// Returns false early when no list exists, in which case result, data and bin keep the values
	/// from the last call.
	/// </summary>
	public bool loadLocal(string filename)
	{
		if (!this.isExistsDownloadList())	return false;

		ResourceManager.result	= false;
		ResourceManager.data	= null;
		ResourceManager.bin	= null;

		DownloadFile	file	= null;
		if (!this.file_list_sorted_array_.TryGetValue(filename, out file))
		{
			return false;
		}

		ResourceManager.bin	= null;
		
		// Writes the decoded text and raw bytes straight into the static data and bin fields.
		if (!this._load(file, out ResourceManager.data, out ResourceManager.bin))
		{
			return false;
		}

		ResourceManager.result	= true;

		return true;
	}

	/// <summary>
	/// Fetches the file list first when none is held, then does one loadLocal. Callers read result,
	/// data and bin after the coroutine ends.
	/// </summary>
	public IEnumerator load(string filename)
	{
		ResourceManager.result	= false;
		ResourceManager.data	= null;
		ResourceManager.bin	= null;
		
		// ファイルリストがなければ、ダウンロードしてくる
		if (!this.isExistsDownloadList())
		{
			yield return StartCoroutine(this.downloadFileList(true));
		}

		// compressリストがない。
		if (!this.isExistsDownloadList())		yield break;

		if (this.loadLocal(filename))
		{
			ResourceManager.result	= true;
			yield break;
		}
		ResourceManager.result	= false;
	}
	
	/// <summary>
	/// Reads a file written by saveFile: Decrypt2 with the file's key, cut to size, decode as
	/// UTF-8, then compare the MD5 with the listed hash.
	/// </summary>
	bool _load(DownloadFile file, out string dat, out byte[] bytes)
	{
		// ファイルがローカルにない
		string	path	= ResourceManager.create_filepath(file);
		if (!File.Exists(path))
		{
			dat	= null;
			bytes	= null;
			return false;
		}

		// 生データ
		bytes = Aes.Decrypt2(path, file.aes_key);
		if (bytes == null)
		{
			dat	= null;
			return false;
		}

		// 不要データを捨てる
		int	size		= file.size;
		// A size of 0 keeps the whole buffer. Otherwise extra bytes are dropped: 1040 decrypted
		// bytes with size 1030 keep the first 1030.
		if (size > 0)
		{
			System.Array.Resize<byte>(ref bytes, size);
		}

		// データを解凍する
		dat	= System.Text.Encoding.UTF8.GetString(bytes);
		if (dat == null)
		{
			return false;
		}

		// The hash is taken after cutting, the same way saveFile checked the bytes before writing
		// them, so a good file matches.
		string hash	= Libs.md5(bytes);
		if (hash != file.hash)
		{
			string errormsg = "ResourceManager::_load() : hash error.\n";
			errormsg += "file[filename] : " + file.filename + "\n";
			errormsg += "file[hash]     : " + file.hash     + "\n";
			errormsg += "new hash       : " + hash          + "\n";
			Debug.LogWarning(errormsg);
			return false;
		}

		return true;
	}

	// ファイルを更新して保存
	static void saveFile(DownloadFile file, byte[] now_data)
	{
		if (now_data == null)
		{
			throw new System.Exception("[download]unknown file!!"+file.filename);
		}

		file.is_done = false;

		onStartDownloadOne(1);

		byte[] bytes = now_data;

		// AESデータの解凍
		Aes.bUseAes	= true;
		byte[] decrypted_bytes = Aes.Decrypt(bytes, file.aes_key);
		if (decrypted_bytes == null)
		{
			throw new System.Exception("failed decrypt! : "+file.filename);
		}

		// Names containing unity3d are stored without gunzip; all others are expected to be gzip
		// data.
		if (file.filename.IndexOf("unity3d") < 0)
		{
			decrypted_bytes	= GZip.decompress(decrypted_bytes);
			if (decrypted_bytes == null)
			{
				throw new System.Exception("failed decompress gzip! : "+file.filename);
			}
		}

		// 不要データを捨てる
		int size	= file.size;
		if (size > 0)
		{
			System.Array.Resize<byte>(ref decrypted_bytes, size);
		}

		// データを解凍する
		string dat	= System.Text.Encoding.UTF8.GetString(decrypted_bytes);
		if (dat != null)
		{
			// 検証
			string hash	= Libs.md5(decrypted_bytes);
			if (hash != string.Empty && hash != file.hash)
			{
				string errormsg = "ResourceManager::_download() : hash error.\n";
				errormsg += "file[filename] : " + file.filename + "\n";
				errormsg += "file[hash]     : " + file.hash     + "\n";
				errormsg += "new hash       : " + hash          + "\n";
				throw new System.Exception(errormsg);
			}
		}
		

		// 古いファイルを削除します
		DirectoryInfo	dir_info	= new DirectoryInfo(DocumentsPath);
		FileInfo[]		infos		= dir_info.GetFiles(Libs.md5(file.filename) + "*");
		if (infos.Length > 0)
		{
			foreach (FileInfo info in infos)
			{
				if (File.Exists(info.FullName))
				{
					File.Delete(info.FullName);
				}
			}
		}

		// ファイルを保存して上書き
		if (decrypted_bytes != null)
		{
			string path	= ResourceManager.create_filepath(file);
			// Saved encrypted with the same per-file key that _load passes to Decrypt2.
			Aes.Encrypt2(decrypted_bytes, path, file.aes_key, false);
		}
		else
		{
			throw new System.Exception("not bytes exception!");
		}
		
		// Progress counts a file only after its write succeeds.
		ResourceManager.onComplateDownloadOne(file);

		file.is_done = true;
	}


	// ファイルパス作成
	static string create_filepath(DownloadFile file)
	{
		// Paths are flat under DocumentsPath, with no subfolders.
		return ResourceManager.DocumentsPath + "/" + ResourceManager.create_filename(file);
	}
	static string create_filename(DownloadFile file)
	{
		// The local name has no extension, so the same file with a new update_time gets a new
		// name.
		string filename	= Libs.md5(file.filename) + file.update_time;
		return filename;
	}


	// インスタンス
	static ResourceManager g_Inst = null;
	/// <summary>
	/// Searches the scene on each access until an instance is found, then caches it; it stays null
	/// if the scene has none.
	/// </summary>
	public static ResourceManager Instance
	{
		get
		{
			if (g_Inst == null)
			{
				g_Inst	= FindObjectOfType(typeof(ResourceManager)) as ResourceManager;
			}
			return g_Inst;
		}
	}

	// load/save
	static string[]	check_tex_extentions	= new string[]
	{
		".png",
		".PNG",
		".jpg",
		".JPG",
		".jpeg",
		".JPEG",
	};

	/// <summary>
	/// Tried in order by loadText; the first one that loadLocal finds wins.
	/// </summary>
	static string[]	check_byte_extentions	= new string[]
	{
		".txt",
		".TXT",
		".bytes",
		string.Empty,
	};





	/// <summary>
	/// Holds only one bundle at a time; loading another unloads this one.
	/// </summary>
	public static AssetBundle	LastAssetBundle { get; private set; }
	/// <summary>
	/// Passing true to Unload also destroys the objects already loaded from the bundle.
	/// </summary>
	public static void clearAssetBundle(bool is_delete_all)
	{
		if (LastAssetBundle != null)
		{
			LastAssetBundle.Unload(is_delete_all);
			LastAssetBundle	= null;
		}
	}
	public static void clearAssetBundleAll()
	{
	}

	/// <summary>
	/// Checks the file list entry for the name that createAssetBundlePath builds.
	/// </summary>
	public static bool isExistsAssetBundle(string path)
	{
		return isExistsFile(createAssetBundlePath(path));
	}
	public static bool isExistsFile(string path)
	{
		return ResourceManager.Instance.isExistsLocal(path);
	}

	public static IEnumerator loadAssetBundle(string path)
	{
		// 対象となるAssetBundleを事前に保持している参照からパスを比較して違うものだった場合、Unload。
		// もし前回と同じパスだった場合は同じオブジェクトを返します。
		ResourceManager.clearAssetBundle(false);

		// clearAssetBundle has just set LastAssetBundle to null, so this branch runs on every
		// call.
		if (LastAssetBundle == null)
		{
			string	name	= ResourceManager.createAssetBundlePath(path);
			if (ResourceManager.Instance.loadLocal(name))
			{
				// Reads the static bin set by loadLocal just above, before any other load can
				// replace it.
				AssetBundleCreateRequest	req	= AssetBundle.LoadFromMemoryAsync(ResourceManager.bin);
				while (!req.isDone)
				{
					yield return 0;
				}
				ResourceManager.LastAssetBundle	= req.assetBundle;
			}
		}
	}
	
	static string createAssetBundlePath(string path)
	{
		int last	= path.LastIndexOf("/");
		if (last >= 0)
		{
			// Substring keeps the slash: "a/b/card" becomes "/card", so the name looked up is
			// "/card.unity3d".
			path	= path.Substring(last);
		}

		return path + ".unity3d";
	}

	/// <summary>
	/// Tries Resources first. It then strips folders and any ___ suffix with calcFileName and tries
	/// the downloaded list with each entry of check_byte_extentions.
	/// </summary>
	public static string loadText(string path)
	{
		// ローカルから読む
		// そもそもリソース内にあるかどうか
		TextAsset content = Resources.Load(path, typeof(TextAsset)) as TextAsset;

		if (content != null)
			return content.text;

		if (content == null)
		{
			string	path_wo_ext	= ResourceManager.calcFileName(path);

			for (int i = 0; i < check_byte_extentions.Length; i++)
			{
				string	path_result	= path_wo_ext + check_byte_extentions[i];
				if (ResourceManager.Instance.loadLocal(path_result))
				{
					return ResourceManager.data;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Looks under GUI/ in Resources first, then falls back to loadTexture with the plain path.
	/// </summary>
	public static Texture2D loadTextureAtlas(string path)
	{
		// ローカル
		Texture2D content = Resources.Load("GUI/"+path, typeof(Texture2D)) as Texture2D;
		if (content == null)
		{
			// dl
			return loadTexture(path);
		}

		return content;
	}



	static Dictionary<string, Texture2D>		cache_texs_;

	/// <summary>
	/// Only drops the dictionary's references; Destroy is not called on the textures.
	/// </summary>
	public static void clearTextureCache()
	{
		if (cache_texs_ == null)	return;

		List<string>	remove_keys	= new List<string>();
		foreach (string key in cache_texs_.Keys)
		{
			remove_keys.Add(key);
		}
		foreach (string key in remove_keys)
		{
			cache_texs_[key]	= null;
			cache_texs_.Remove(key);
		}
		cache_texs_.Clear();
		cache_texs_	= null;
	}
	/// <summary>
	/// A cache hit by short name wins even over a texture found in Resources. Downloaded textures
	/// are cached; Resources ones are not cached but still get their wrap mode applied.
	/// </summary>
	public static Texture2D loadTexture(string path)
	{
		Texture2D texture = null;
		if (path == null)	return null;

		// ローカルから読む
		texture = Resources.Load(path, typeof(Texture2D)) as Texture2D;

		string	filename	= ResourceManager.calcFileName(path);

		if (cache_texs_ == null)	cache_texs_ = new Dictionary<string, Texture2D>();

		Texture2D	cached	= null;
		if (cache_texs_.TryGetValue(filename, out cached))
		{
			return cached;
		}


		if (texture == null)
		{
			for (int i = 0; i < check_tex_extentions.Length; i++)
			{
				string	path_result	= filename + check_tex_extentions[i];
				if (ResourceManager.Instance.loadLocal(path_result))
				{
					// Starts as a 1x1 texture that LoadImage resizes; if the bytes fail to load it
					// stays one white pixel.
					texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
					texture.name	= path_result;
					if (!texture.LoadImage(ResourceManager.bin))
					{
						texture.SetPixel(0, 0, Color.white);
					}

					applyTexMetaParam(texture, filename);

					cache_texs_.Add(filename, texture);

					break;
				}
			}
		}
		else
		{
			applyTexMetaParam(texture, filename);
		}

		return texture;
	}


	//スプライトキャッシュ
	static Dictionary<string, Texture2D>			cache_tex2d_;
	/// <summary>
	/// Keys differ by method: loadAtlasSprite stores "path/name", while loadSpriteByPath and the
	/// CreateSprite overloads store the name without extension.
	/// </summary>
	static Dictionary<string, Sprite>		cache_sprites_;

	/// <summary>
	/// Returns early when the sprite cache is null, in which case cache_tex2d_ is left as it is.
	/// </summary>
	public static void clearSpriteCache()
	{
		if (cache_sprites_ == null)	return;

		List<string>	remove_keys	= new List<string>();
		foreach (string key in cache_sprites_.Keys)
		{
			remove_keys.Add(key);
		}
		foreach (string key in remove_keys)
		{
			cache_sprites_[key]	= null;
			cache_sprites_.Remove(key);
		}
		cache_sprites_.Clear();
		cache_sprites_	= null;

		if (cache_tex2d_ == null)	return;

		remove_keys	= new List<string>();
		foreach (string key in cache_tex2d_.Keys)
		{
			remove_keys.Add(key);
		}
		foreach (string key in remove_keys)
		{
			cache_tex2d_[key]	= null;
			cache_tex2d_.Remove(key);
		}
		cache_tex2d_.Clear();
		cache_tex2d_	= null;
	}

	/// spritesheetのロード
	public static void loadAtlasSprite(string path)
	{
		if (path == null)	return;
		
		Sprite[] sprites = null;
		// もし直接アセットから取得したいならtypeof(Texture2D)
		if (cache_sprites_ == null)		cache_sprites_ = new Dictionary<string, Sprite>();
		
		sprites = Resources.LoadAll<Sprite>(path);
		foreach (Sprite sprite in sprites)
		{
			// The indexer overwrites, so loading the same sheet again replaces its entries without
			// throwing.
			cache_sprites_[path + "/" + sprite.name] = sprite;
		}
	}

	public static Sprite loadSpriteBySpriteName(string sprite_name)
	{
		return ResourceManager.loadSpriteBySpriteName(sprite_name, null);
	}
	/// <summary>
	/// A cache miss with a path loads from Resources. A cache miss with a null path makes the
	/// indexer throw KeyNotFoundException.
	/// </summary>
	public static Sprite loadSpriteBySpriteName(string sprite_name, string path)
	{
		if (sprite_name == null)	return null;
		if (cache_sprites_ == null)		cache_sprites_ = new Dictionary<string, Sprite>();
		
		if (!ResourceManager.cache_sprites_.ContainsKey(sprite_name) && path != null)
		{
			return loadSpriteByPath(sprite_name, path);
		}
		
		return ResourceManager.cache_sprites_[sprite_name];
	}

	/// <summary>
	/// Cached under the sprite's own name without extension, which may differ from sprite_name. Add
	/// throws if that key is already present.
	/// </summary>
	public static Sprite loadSpriteByPath(string sprite_name, string path)
	{
		Sprite sprite = null;
		// ResourceからSpriteをロード
		sprite = Resources.Load<Sprite> (path);
		if (cache_sprites_ == null)		cache_sprites_ = new Dictionary<string, Sprite>();
		if (sprite != null)
			cache_sprites_.Add(System.IO.Path.GetFileNameWithoutExtension(sprite.name),sprite);
		return sprite;
	}

	/// <summary>
	/// Only FileNotFoundException is caught; other open failures propagate to the caller.
	/// </summary>
	public static byte[] ReadPngFile(string path)  
	{  
		FileStream fileStream;  
		try
		{  
			fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);  
		}
		catch (FileNotFoundException)
		{  
			// ファイルが見つからなかった  
			return null;
		}

		// 指定したファイルをbinaryで開く  
		BinaryReader bin = new BinaryReader(fileStream);  
		// binのサイズでクソでかい配列を作る  
		byte[] values = bin.ReadBytes((int)bin.BaseStream.Length);  
		
		bin.Close();  
		return values;  
	}  

	/// 読み込んだpngをTexture2Dにぶち込んでくれるクソ便利メソッド  
	/// 必ずpngで読み込んでるくれるのでやめましょう
	public static Texture2D ReadPng(string path)  
	{  
		// まずはクソでかいバイナリを作る  
		byte[] values = ReadPngFile(path);  
		
		if (values == null)  
			return null;  
	
		// サイズを求める  
		int pos = 16;  
		// PNG stores width and height big-endian at bytes 16 to 23, after the signature and the
		// IHDR chunk header. Bytes 00 00 01 00 give 256. LoadImage then sets the final size
		// anyway.
		int width = 0;  
		for (int i=0; i < 4; i++)  
			width = width * 256 + values[pos++];  
		int height = 0;  
		for (int i=0; i < 4; i++)  
			height = height * 256 + values[pos++];  
		
		// 空のテクスチャを作る  
		Texture2D texture = new Texture2D(width,height);  
		
		// バイナリをそのままぶち込む  
		texture.LoadImage(values);  
		
		return texture;  
	}  
	
	/// 読み込んだpngをTexture2Dにぶち込んでくれるクソ便利メソッド  
	/// 必ずpngで読み込んでるくれるのでやめましょう
	public static Texture2D ReadPng(byte[] binary)  
	{  
		
		// まずはクソでかいバイナリを作る  
		byte[] values = binary;  
		
		if (values == null)  
			return null;  
	
		// サイズを求める  
		int pos = 16;  
		int width = 0;  
		for (int i=0; i < 4; i++)  
			width = width * 256 + values[pos++];  
		int height = 0;  
		for (int i=0; i < 4; i++)  
			height = height * 256 + values[pos++];  
		
		// 空のテクスチャを作る  
		Texture2D texture = new Texture2D(width,height);  
		
		// バイナリをそのままぶち込む  
		texture.LoadImage(values);  
		
		return texture;  
	}  

	// pngを読み込んでスプライトを生成する : 保存しない
	public static Sprite CreateSprite(string path)
	{
		// Pivot at the centre and 100 pixels per unit, the same as the other Sprite.Create calls
		// here.
		Texture2D tempTex = ReadPng(path);
		if (tempTex == null) return null;
		Sprite sprite = Sprite.Create(tempTex,new Rect(0,0,tempTex.width,tempTex.height),new Vector2(0.5f,0.5f),100);
		
		if (cache_sprites_ == null)		cache_sprites_ = new Dictionary<string, Sprite>();
		
		// Named after its file, as Sprite.Create leaves the name empty; a file made again replaces it.
		if (sprite != null)
		{
			sprite.name	= System.IO.Path.GetFileNameWithoutExtension(path);
			cache_sprites_[sprite.name] = sprite;
		}
		return sprite;
	}
	
	// pngを読み込んでSpriteを生成 : 保存する
	public static Sprite CreateSprite(string path, string name)
	{
		
		Texture2D tempTex = ReadPng(path);
		if (tempTex == null) return null;
		Sprite sprite = Sprite.Create(tempTex,new Rect(0,0,tempTex.width,tempTex.height),new Vector2(0.5f,0.5f),100);
		
		if (cache_sprites_ == null)		cache_sprites_ = new Dictionary<string, Sprite>();
		
		// The name is set before the null check, and Add throws if the file name is already
		// cached.
		sprite.name	= name;
		if (sprite != null)
			cache_sprites_.Add(System.IO.Path.GetFileNameWithoutExtension(sprite.name),sprite);
		return sprite;
	}
	

	/// ロードしたテクスチャをスプライトに変換>ここはローカル読み込みテスト用(未使用)
	public static IEnumerator LocalLoadSprite(string path, string name)
	{
		if (cache_sprites_ == null)		cache_sprites_ = new Dictionary<string, Sprite>();
		
		// An existing key skips the load. Texture bytes come from a TextAsset in Resources.
		if (cache_sprites_.ContainsKey(name))
		{
			yield break;
		}
		
		Texture2D texture = new Texture2D(1,1);
	
		TextAsset	txt = Resources.Load<TextAsset>(path);
		texture.LoadImage(txt.bytes);
		texture.filterMode = FilterMode.Point;
		
		if (texture == null)	yield break;
		
		Sprite createdSprite	= Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),new Vector2(0.5f,0.5f));
		
		if (cache_sprites_ == null)		cache_sprites_ = new Dictionary<string, Sprite>();
		
		createdSprite.name	= name;
		
		if (createdSprite != null)  cache_sprites_.Add(System.IO.Path.GetFileNameWithoutExtension(createdSprite.name),createdSprite);
	}

	/// ロードしたテクスチャをスプライトに変換>ここはローカル読み込みテスト用(未使用)
	public static IEnumerator ILoadTextureToSprite(string path)
	{	//指定したフォルダ内にあるのテクスチャをバイナリ版で読み込む
		if (cache_sprites_ == null)		cache_sprites_ = new Dictionary<string, Sprite>();
		Texture2D texture = new Texture2D(1,1);
	
		TextAsset[] txts	= null;
		
		txts = Resources.LoadAll<TextAsset>(path);
		foreach (TextAsset itr in txts)
		{
			// Each TextAsset is decoded as PNG and cached by asset name without extension; Add
			// throws when a later call meets a name already cached.
			texture = ReadPngToBinary(itr.bytes);
			texture.filterMode = FilterMode.Bilinear;
			if (cache_tex2d_ == null)		cache_tex2d_ = new Dictionary<string, Texture2D>();
			cache_tex2d_.Add(System.IO.Path.GetFileNameWithoutExtension(itr.name), texture);
		}

		yield break;
	}

	public static Sprite LoadTextureAndSpriteCreate(string path)
	{	//テクスチャ読み込み
		Texture2D texture = new Texture2D(1,1);
	
		TextAsset txt	 = null;
		txt = Resources.Load<TextAsset>(path);
		texture = ReadPngToBinary(txt.bytes);
		texture.filterMode = FilterMode.Bilinear;
		
		//スプライト作成
		Sprite	createdSprite	= Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),new Vector2(0.5f,0.5f),100);
		// Takes texture.name, which ReadPngToBinary does not set.
		createdSprite.name	= texture.name;

		texture = null;
		UnityEngine.Object.Destroy(texture);
		return createdSprite;
	}

	/// ロードしたテクスチャをスプライトに変換>ここはローカル読み込みテスト用(未使用)
	public static void LoadTextureToSprite(string path)
	{	//指定したフォルダ内にあるのテクスチャをバイナリ版で読み込む
		if (cache_sprites_ == null)		cache_sprites_ = new Dictionary<string, Sprite>();
		Texture2D texture = new Texture2D(1,1);
	
		TextAsset[] txts	= null;
		
		txts = Resources.LoadAll<TextAsset>(path);
		foreach (TextAsset itr in txts)
		{
			texture = ReadPngToBinary(itr.bytes);
			texture.filterMode = FilterMode.Bilinear;
			if (cache_tex2d_ == null)		cache_tex2d_ = new Dictionary<string, Texture2D>();
			cache_tex2d_.Add(System.IO.Path.GetFileNameWithoutExtension(itr.name), texture);
		}
	}

	/// Dictionaryからレンダリングするスプライトを作る
	public static Sprite CreateAndLoadSprite(string sprite_name)
	{
		if (cache_sprites_ == null)		cache_sprites_ = new Dictionary<string, Sprite>();
		if (cache_sprites_.ContainsKey(sprite_name))
		{
			return cache_sprites_[sprite_name];
		}
		
		// Needs cache_tex2d_ filled first by LoadTextureToSprite or ILoadTextureToSprite; a
		// missing key throws.
		Sprite sprite = Sprite.Create(cache_tex2d_[sprite_name], new Rect(0, 0, cache_tex2d_[sprite_name].width, cache_tex2d_[sprite_name].height),new Vector2(0.5f,0.5f),100);

		if (cache_sprites_ == null)		cache_sprites_ = new Dictionary<string, Sprite>();
		
		// Appending ".png" and stripping it again at the Add leaves the key equal to sprite_name.
		sprite.name	= sprite_name + ".png";
		if (sprite != null)
			cache_sprites_.Add(System.IO.Path.GetFileNameWithoutExtension(sprite.name),sprite);
		return sprite;
	}

	public static Texture2D ReadPngToBinary(byte[] readBinary)
	{	
		// まずはクソでかいバイナリを作る  
		byte[] values = readBinary;
		
		if (values == null)
			return null;
	
		// サイズを求める  
		int pos = 16;  
		int width = 0;  
		for (int i=0; i < 4; i++)  
			width = width * 256 + values[pos++];  
		int height = 0;  
		for (int i=0; i < 4; i++)  
			height = height * 256 + values[pos++];  
		
		// 空のテクスチャを作る  
		Texture2D texture = new Texture2D(width,height);  
		
		// バイナリをそのままぶち込む  
		texture.LoadImage(values);  
		
		return texture;  
	}

	/// テクスチャからスプライト生成してキャッシュセットするだけ
	public static void LoadSprites()
	{
		if (ResourceManager.Instance != null)
		{	
			// The same folder as CARD_ATLAS_PATH without its trailing slash, so keys look like
			// "Textures/Common/Card/Card/<sprite name>".
			loadAtlasSprite("Textures/Common/Card/Card");			
		}
	}

	// テクスチャのwrapやfilterなどをテキストデータで管理するための処理
	private const string	LAST_REMOVE_TEX_PARAMS_NAME	= "last_remove_asb_tex_params";
	private const string	FILE_SEPARATER		= "|";
	private const string	PARAM_SEPARATER	= ",";
	/// <summary>
	/// One sheet entry: a file name and the int value of a TextureWrapMode. Entries are written as
	/// "name,wrap" and joined with "|".
	/// </summary>
	public class TexMetaParam
	{
		// パラメータ解析の対象
		public enum eAlain
		{
			FileName,
			WRAP,
			MAX,
		}
		public string	filename;
		public int		wrap;
	}
	static Dictionary<string, TexMetaParam>	texture_rebind_datas_;
	/// <summary>
	/// For "a/b.png" with wrap value 1 the result is "b.png,1": fields are joined with "," and the
	/// trailing separator is cut off.
	/// </summary>
	static string serializeTexMetaParam(Texture2D tex, string filename)
	{
		string	ret	= string.Empty;
		for (int i = 0; i < (int)TexMetaParam.eAlain.MAX; i++)
		{
			string	dat	= string.Empty;
			switch((TexMetaParam.eAlain)i)
			{
			case TexMetaParam.eAlain.FileName:
				dat	+= ResourceManager.calcFileName(filename);
				break;
			case TexMetaParam.eAlain.WRAP:
				dat	+= ((int)tex.wrapMode).ToString();
				break;
			}
			dat	+= PARAM_SEPARATER;
			ret	+= dat;
		}
		ret	= ret.Substring(0, ret.Length - 1);
		return ret;
	}
	/// <summary>
	/// filename must have at least as many entries as tex, since both are indexed together.
	/// </summary>
	public static string serializeTexMetaParams(List<Texture2D> tex, List<string> filename)
	{
		// 引数異常
		if (tex.Count <= 0)
		{
			return string.Empty;
		}

		string	ret	= string.Empty;
		for (int i = 0; i < tex.Count; i++)
		{
			ret	+= serializeTexMetaParam(tex[i], filename[i]) + FILE_SEPARATER;
		}
		ret	= ret.Substring(0, ret.Length - 1);

		return ret;
	}
	
	/// <summary>
	/// The sheet name is built from id and read through loadText, so it may come from Resources or
	/// from a downloaded file.
	/// </summary>
	public static void loadingTexMetaParamsOfAssetBundle(int id)
	{
		string	param_list	= ResourceManager.loadText(createAssetBundleTexMetaParamSheetName(id));
		
		ResourceManager.loadingTexMetaParams(param_list);
	}
	/// <summary>
	/// Entries are split on "|" with empty ones dropped. For a repeated file name the first entry
	/// is kept.
	/// </summary>
	public static void loadingTexMetaParams(string param_list)
	{
		if (param_list == null)	return;
		if (ResourceManager.texture_rebind_datas_ == null)	ResourceManager.texture_rebind_datas_ = new Dictionary<string, TexMetaParam>();

		string[]	file_list	= param_list.Split(FILE_SEPARATER.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string line in file_list)
		{
			TexMetaParam	data	= ResourceManager.deserializeTexMetaParam(line);
			if(!ResourceManager.texture_rebind_datas_.ContainsKey(data.filename))
			{
				ResourceManager.texture_rebind_datas_.Add(data.filename, data);
			}
		}
	}
	/// <summary>
	/// For "b.png,1": the first pass takes "b.png" and keeps "1"; the second finds no comma and
	/// takes all of "1". The filename is stored as "b" and wrap as 1. A wrap that fails to parse
	/// stays 0.
	/// </summary>
	private static TexMetaParam	deserializeTexMetaParam(string dat)
	{
		TexMetaParam	ret	= new TexMetaParam();
		string	org	= dat;
		for (int i = 0; i < (int)TexMetaParam.eAlain.MAX; i++)
		{
			string	line	= string.Empty;
			int	index	= org.IndexOf(PARAM_SEPARATER);
			int	len	= index;
			if (len == -1)
			{
				len	= org.Length; // ここは上書きされるから、最後のパラメータを解析するときだけEndなのでこれでいいで
			}
			line	= org.Substring(0, len);
			if (index >= 0)
			{
				org	= org.Substring(len + 1); // + 1は区切り文字なので無視
			}

			switch((TexMetaParam.eAlain)i)
			{
			case TexMetaParam.eAlain.FileName:
				{
					ret.filename	= ResourceManager.calcFileNameNonExt(line);

				} break;
			case TexMetaParam.eAlain.WRAP:
				{
					int.TryParse(line, out ret.wrap);
				} break;
			}
		}

		return ret;
	}
	
	/// <summary>
	/// The lookup key is the short name from loadTexture, which matches only when that name equals
	/// the extension-free name stored by loadingTexMetaParams.
	/// </summary>
	private static void applyTexMetaParam(Texture2D tex, string filename)
	{
		TexMetaParam	meta	= null;
		if (texture_rebind_datas_ == null)	return;

		// ファイルにマッチした名前があるか？
		if (!texture_rebind_datas_.TryGetValue(filename, out meta))	return;
		
		tex.wrapMode	= (TextureWrapMode)meta.wrap;
	}

	// ファイル名計算
	private static string calcFileName(string path)
	{
		int index	= path.LastIndexOf("/");
		if (index >= 0)
		{
			path	= path.Substring(index + 1);
		}

		index	= path.LastIndexOf("\\");
		if (index >= 0)
		{
			path	= path.Substring(index + 1);
		}


		string	filename	= path;

		index	= filename.IndexOf("___");
		if (index > 0)
		{
			filename	= filename.Substring(0, index);
		}
		
		return filename;
	}
	/// <summary>
	/// Drops only the last extension: "b.png" becomes "b" and "a.b.png" becomes "a.b".
	/// </summary>
	private static string calcFileNameNonExt(string path)
	{
		string	filename	= calcFileName(path);

		int	index	= filename.LastIndexOf(".");
		if (index >= 0)
		{
			filename	= filename.Substring(0, index);
		}
		
		return filename;
	}

	public static string createAssetBundleTexMetaParamSheetName(int id)
	{
		// An id of 3 gives "last_remove_asb_tex_params3.txt".
		return LAST_REMOVE_TEX_PARAMS_NAME + id.ToString() + ".txt";
	}
}
