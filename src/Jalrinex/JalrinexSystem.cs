/*
 * Holds the interpreter state: loaded scripts keyed by generated IDs, trees of running routines, a
 * command table filled by command holders, global variables, and pools for commands and variables.
 * load parses and registers a script, and run starts it as a new root routine tree. update then
 * visits every routine of each tree in pre-order and releases any whose update returns false.
 * callCommand dispatches a command by name and returns it to the pool. The static helpers reach
 * this state through the shared instance, and saveNormalizeData and loadNormalizeData write out
 * and rebuild actors, routines, globals and novel state in a fixed section order.
 */
using System.Collections.Generic;
using System;
namespace Jalrinex
{
	public class JalrinexSystem
	{
		private const int ALLOC_SCRIPT_SIZE = 50;			// スクリプトの確保サイズ
		private const int ALLOC_MAX_COMMAND_INFO_SIZE = 2000;		// コマンドインフォの確保サイズ

		/// <summary>
		/// Static, so it is shared by every system. initialize and releaseAll reset it, and
		/// genNewID pre-increments it, so the first ID issued after a reset is 1.
		/// </summary>
		private static int g_gen_script_id_;				// 生成するスクリプトのID
		/// <summary>
		/// Static and not reset by initialize or releaseAll; _runRoutine increments it once for
		/// each routine created, and run and _runRoutine use it to build routine names.
		/// </summary>
		private static int g_routine_idx_;					// ルーチンのインデックス

		private float now_load_message_speed_;				// デフォルトのメッセージ表示スピード
		/// <summary>
		/// Running total of command infos passed to registerCommand.
		/// </summary>
		private int now_cmd_num_;							// コマンドの数

		private Dictionary<int, JalrinexScript> load_scripts_;	// スクリプトのリスト
		/// <summary>
		/// Each entry is the root node of one tree; child routines exist only inside their parent's
		/// node.
		/// </summary>
		private List<JalrinexNode<JalrinexRoutine>> routine_trees_;			// ルーチンのリスト

		private Dictionary<string, JalrinexDataCommandInfo> command_infos_;		// コマンドインフォのリスト
		private List<JalrinexCommandsHolderBase> commands_holders_;				// コマンドホルダーのリスト

		private Dictionary<string, JalrinexVariable> global_variables_;		// グローバルな変数

		private JalrinexPool<JalrinexVariable> variable_pool_;		// 変数のプール
		private JalrinexPool<JalrinexCommand> commands_pool_;			// コマンドのプール

		/// <summary>
		/// Called with the script name when a root routine is released.
		/// </summary>
		private Action<string> on_end_script_cb_;

		//-----------------------------------------------------------------------
		// コンストラクタ
		public JalrinexSystem ()
		{
			// Only the first system constructed becomes the shared instance; later ones still
			// initialize their own state, but the static helpers keep using the first.
			if (instance_ == null) {
				instance_ = this;
			}
			initialize ();
		}

		// インスタンス
		private static JalrinexSystem instance_ = null;

		public static JalrinexSystem Instance ()
		{
			// Null until a system has been constructed, and again after the shared system is
			// finalized.
			return instance_;
		}

		// コアのコマンド一覧を登録
		private void registerCommandsCore ()
		{
			// The holder list is created anew here, so every initialize call drops holders
			// registered earlier and registers only the core holder again.
			commands_holders_ = new List<JalrinexCommandsHolderBase> (ALLOC_SCRIPT_SIZE);				// コマンドホルダーの確保
			registerCommandsHolder (new JalrinexCommandsHolderCore ());
		}

		//-----------------------------------------------------------------------
		// デストラクタ
		~JalrinexSystem ()
		{
			// Clears the shared instance only when this system is it.
			if (instance_ == this) {
				instance_ = null;
			}
		}

		//-----------------------------------------------------------------------
		// 初期化
		public void initialize ()
		{
			// 必ず使うリストを初期化
			load_scripts_ = new Dictionary<int, JalrinexScript> (ALLOC_SCRIPT_SIZE);						// スクリプトリスト生成
			// command_infos_ is created anew, so every initialize call drops the command table
			// before registerCommandsCore fills it again.
			command_infos_ = new Dictionary<string, JalrinexDataCommandInfo> (ALLOC_MAX_COMMAND_INFO_SIZE);	// コマンドインフォのリスト生成
			routine_trees_ = new List<JalrinexNode<JalrinexRoutine>> (JalrinexConfigs.STACK_ROUTINE_SIZE_MAX);					// スタックのリスト
			g_gen_script_id_ = 0;
			now_cmd_num_ = 0;
			now_load_message_speed_ = JalrinexConfigs.DEFAULT_MESSAGE_SPEED;

			registerCommandsCore ();

			// 必ず使う変数とプールを確保
			global_variables_ = new Dictionary<string, JalrinexVariable> (100);											// グローバル変数の確保
			variable_pool_ = new JalrinexPool<JalrinexVariable> (ALLOC_MAX_COMMAND_INFO_SIZE);								// 変数の確保	
			commands_pool_ = new JalrinexPool<JalrinexCommand> (ALLOC_MAX_COMMAND_INFO_SIZE);								// コマンドの確保
		}

		//-----------------------------------------------------------------------
		// 削除
		public void destroy ()
		{
			releaseAll ();
		}

		/// <summary>
		/// Releases every loaded script with its routines, then empties the globals and both pools.
		/// The command table and holders are kept, and the script ID counter restarts so the next
		/// load gets ID 1.
		/// </summary>
		public void releaseAll ()
		{
			g_gen_script_id_ = 0;

			// スクリプトの解放
			if (load_scripts_ != null) {
				int cnt = 0;
				// The values are copied out first because release removes each script from
				// load_scripts_, which would break enumeration of the dictionary.
				JalrinexScript[] rels = new JalrinexScript[load_scripts_.Count];
				foreach (JalrinexScript scr in load_scripts_.Values) {
					rels [cnt++] = scr;
				}
				for (int i = 0; i < cnt; i++) {
					release (rels [i].getID ());
				}
			}

			// グローバル変数の解放
			if (global_variables_ != null) {
				global_variables_.Clear ();
			}

			// 変数のプールを解放
			if (variable_pool_ != null) {
				variable_pool_.Clear ();
			}

			// コマンドのプールを解放
			if (commands_pool_ != null) {
				commands_pool_.Clear ();
			}	
		}

		//-----------------------------------------------------------------------
		// アプリのコマンドを追加する
		public void registerCommandsHolder (JalrinexCommandsHolderBase new_holder)
		{
			// The holder is stored before its registerCommands is invoked.
			commands_holders_.Add (new_holder);		// ホルダーを追加					
			new_holder.registerCommands ();			// 追加したホルダーのコマンドの登録を行う
		}

		// コマンドの登録
		public void registerCommand (JalrinexDataCommandInfo[] command_infos, int command_info_num)
		{
			// Only the first command_info_num entries are read. Dictionary.Add throws on a name
			// that is already registered, which leaves the entries added before it in place and
			// skips the count update.
			for (int i = 0; i < command_info_num; i++) {
				command_infos_.Add (command_infos [i].command_name, command_infos [i]);
			}
			now_cmd_num_ += command_info_num;
		}

		// デフォルトのメッセージ表示スピード
		public void setLoadMessageSpeedDefault (float speed)
		{
			now_load_message_speed_ = speed;
		}

		public float getLoadMessageSpeedDefault ()
		{
			return now_load_message_speed_;
		}

		public void setEndScriptCB (Action<string> cb)
		{
			on_end_script_cb_ = cb;
		}

		//-----------------------------------------------------------------------
		// 一つのコマンドを実行
		public void callCommand (JalrinexCommand cmd)
		{
			// Both an unknown name and a null name are logged through the calling routine. Every
			// path that has a command ends in _deleteCommand, including a known command whose func
			// is null.
			if (cmd == null) {
				return;
			}

			JalrinexDataCommandInfo cmd_info;
			// The as-cast yields null when the caller is not a JalrinexRoutine; that value is
			// passed on unchanged.
			JalrinexRoutine invoker = cmd.caller as JalrinexRoutine;

			if (cmd.command_name == null || command_infos_.TryGetValue (cmd.command_name, out cmd_info) == false) {
				invoker.corecmd_put_error_log ("[error] : invalid command : " + cmd.command_name + " : " + cmd.arg1);
				_deleteCommand (cmd);
				return;
			}

			if (cmd_info.func != null)
				cmd_info.func (invoker, cmd);
			_deleteCommand (cmd);
			return;
		}

		// 一つのスクリプトファイルを読み込んでコンテッキスト、コマンドを生成する
		public int load (string script_data, string script_name)
		{
			// A name that is already loaded returns its existing ID, and script_data is then
			// ignored.
			JalrinexScript tmp = getScript (script_name);		
			if (tmp != null) {
				return tmp.getID ();
			}

			// The ID is issued before parsing, so a failed parse still uses it up. Example: with
			// scripts 1 and 2 loaded, a failed load takes 3 and returns -1, and the next success
			// gets 4.
			int new_data_id = genNewID ();													// データIDを発行
			JalrinexScript new_script = new JalrinexScript (new_data_id, script_name);				// 一つのスクリプトを生成

			// スクリプトをロード
			if (new_script.load (script_data) == false) {
				JalrinexLibs.error ("[ERROR!] unknown script ----> : " + script_name);
				return -1;
			}

			// 読み込んだスクリプトを登録
			load_scripts_.Add (new_data_id, new_script);

			return new_data_id;
		}

		// スクリプトを取得する
		public JalrinexScript getScript (string script_name)
		{
			// Linear scan over the loaded scripts; the first script whose name matches is
			// returned, or null.
			foreach (JalrinexScript var in load_scripts_.Values) {
				if (var.getName () == script_name) {
					return var;
				}
			}
			return null;
		}

		public JalrinexScript getScript (int id)
		{
			// Linear scan over the keys; it gives the same result as a direct key lookup, with
			// null for an unknown ID.
			foreach (int key in load_scripts_.Keys) {
				if (key == id) {
					return load_scripts_ [key];
				}
			}
			return null;
		}

		// スクリプトを開放する
		public void release (int script_id)
		{
			JalrinexScript target_scr = null;
			if (load_scripts_.TryGetValue (script_id, out target_scr) == false) {
				return;
			}

			// Walks every tree and stops each routine, including nested children, that runs this
			// script before the script itself is released. A copy is walked, because releasing a
			// root removes it from routine_trees_.
			foreach (JalrinexNode<JalrinexRoutine> routine in routine_trees_.ToArray ()) {
				_releaseRoutineOfScript (script_id, routine);
			}

			// The script is released only after every routine using it has been stopped.
			target_scr.release ();
			load_scripts_.Remove (script_id);
		}

		private void _releaseRoutineOfScript (int script_id, JalrinexNode<JalrinexRoutine> routine)
		{
			// On a match, _releaseRoutine releases the whole subtree and clears the child list, so
			// the loop below then finds no children to visit.
			if (routine.dat.getScript ().getID () == script_id) {
				_releaseRoutine (routine);
			}

			// A copy again, because releasing a child removes it from its parent's children.
			foreach (JalrinexNode<JalrinexRoutine> child in routine.children.ToArray ()) {
				_releaseRoutineOfScript (script_id, child);
			}			
		}


		// スクリプトのインタープリタを起動する
		public string run (int id)
		{
			// Returns the new root routine's name, or null for an unknown ID. The routine starts
			// at index 0 as the COMMAND type and has no caller to put to sleep.
			JalrinexScript target_script = null;
			if (load_scripts_.TryGetValue (id, out target_script)) {
				// A root name comes from the counter, which advances for every routine started.
				return _runRoutine (target_script, null, 0, JalrinexRoutine.COMMAND, "root" + g_routine_idx_);
			}
			return null;
		}

		//-----------------------------------------------------------------------
		// 更新
		public void update (long delta)
		{
			// Each tree is walked in pre-order, so a caller is updated before the routines it
			// started.
			for (int i = 0; i < routine_trees_.Count; i++) {
				routine_trees_ [i].action ((r) => {
					updateRoutineTree (r , delta);
				} , JalrinexNode<JalrinexRoutine>.eScanMode.Linner);
			}
		}

		private void updateRoutineTree (JalrinexNode<JalrinexRoutine> node , float delta)
		{
			// delta is scaled by 0.001 before it reaches the routine; for example, 16 becomes
			// 0.016. A false result releases the routine together with its whole subtree.
			bool ret = node.dat.update (delta * 0.001f);	// 現時点では必ず実行

			if (ret == false) {
				_releaseRoutine (node);
			}
		}

		// ルーチンを強制で止める
		public void forceStopRoutine (string routine_id)
		{
			// Looks the name up across all trees and releases that routine's node and everything
			// below it.
			_releaseRoutine (getRoutine (routine_id).getNode ());
		}


		//-----------------------------------------------------------------------
		// グローバル変数の登録
		public void setGlobalVariable (string name , string o)
		{
			// The text is typed by _createVariable, which returns null only when no shared system
			// exists; in that case nothing is stored.
			JalrinexVariable val = _createVariable (name, o);
			setGlobalVariable (name , val);
		}

		public void setGlobalVariable (string name , JalrinexVariable val)
		{
			// A null value is ignored; an existing name is overwritten with the new variable.
			if (val == null) {
				return;
			}
			if (global_variables_.ContainsKey (name)) {
				global_variables_ [name] = val;
			} else {
				global_variables_.Add (name, val);
			}
		}

		public JalrinexVariable getGlobalVariable (string name)
		{
			JalrinexVariable val = null;
			// TryGetValue leaves val null when the name is absent, so an unknown global yields
			// null.
			global_variables_.TryGetValue (name, out val);
			return val;
		}

		// ルーチンを止める
		public void releaseRoutine (string routine_name)
		{
			// Trees are searched in order, and the loop stops at the first tree that contains the
			// name. With duplicate names, only the first match in tree order and pre-order is
			// released.
			for (int i = 0; i < routine_trees_.Count; i++) {
				bool ret = _releaseRoutine (routine_trees_ [i], routine_name);
				if (ret == true) {
					break;
				}
			}
		}

		// セーブデータの正規化
		// スクリプト名
		// 変数名 ＝ 値
		// 変数名 ＝ 値
		// 変数名 ＝ 値
		public string saveNormalizeData ()
		{
			// Writes four sections: actors, routines, globals and novel state. Each is base64
			// encoded and followed by the separator, so indexes 0 to 3 line up with the split in
			// loadNormalizeData.
			JalrinexStringBuilder ret_val = new JalrinexStringBuilder ();

			// アクターの情報
			ret_val.Append (JalrinexLibs.base64Encode (JalrinexActorManager.Instance ().save ())).Append (JalrinexConfigs.SAVE_SEPARATOR);
			
			// ルーチンツリーの情報
			{
											// ルーチンツリー
				JalrinexStringBuilder tmp_strb = new JalrinexStringBuilder ();
				for (int i = 0; i < routine_trees_.Count; i++) {
					// Routines are written in pre-order, so each caller's record comes before the
					// records of the routines it started; on reload the caller then exists when
					// its children are rebuilt.
					routine_trees_ [i].action ((r) => {
						tmp_strb.Append (r.dat.save ()).Append (JalrinexConfigs.SAVE_SEPARATOR);
					} , JalrinexNode<JalrinexRoutine>.eScanMode.Linner);
				}
				ret_val.Append (JalrinexLibs.base64Encode (tmp_strb.ToString ())).Append (JalrinexConfigs.SAVE_SEPARATOR);
			}

			// グローバル変数の情報
			{
				JalrinexStringBuilder tmp_strb = new JalrinexStringBuilder ();
				foreach (JalrinexVariable value in global_variables_.Values) {
					tmp_strb.Append (_saveVariable (value)).Append (JalrinexConfigs.SAVE_SEPARATOR);					
				}
				ret_val.Append (JalrinexLibs.base64Encode (tmp_strb.ToString ())).Append (JalrinexConfigs.SAVE_SEPARATOR);
			}

			// ノベルのページ/ボタン待ちの情報
			ret_val.Append (JalrinexLibs.base64Encode (JalrinexNovelManager.Instance ().save ())).Append (JalrinexConfigs.SAVE_SEPARATOR);

			return ret_val.ToString ();
		}

		// セーブデータのロード
		public void loadNormalizeData (string v)
		{
			// Everything is released first, and each section is then rebuilt from its index in the
			// split string.
			JalrinexResourceManager res_mgr = JalrinexResourceManager.Instance ();
			JalrinexActorManager act_mgr = JalrinexActorManager.Instance ();

			// 全ての情報を解放
			this.releaseAll ();
			res_mgr.releaseAll ();
			act_mgr.releaseAll ();

			string[] datas = v.Split (JalrinexConfigs.SAVE_SEPARATOR);
			
			// グローバル変数の読み込み
			if (datas [2].Length > 0) {
				// No routines exist at this point, so _loadVariable finds no owner, and every
				// record becomes a plain variable typed from its saved text.
				string g_val = JalrinexLibs.base64Decode (datas [2]);
				string[] g_vals = g_val.Split (JalrinexConfigs.SAVE_SEPARATOR);
				for (int i = 0; i < g_vals.Length; i++) {
					if (g_vals [i].Length <= 0) {
						continue;
					}
					JalrinexVariable gval = _loadVariable (g_vals [i]);
					// Add throws if the save holds the same global name twice.
					global_variables_.Add (gval.name, gval);
				}
			}

			// スクリプトの読み込み
			if (datas [1].Length > 0) {
				string routines_data = JalrinexLibs.base64Decode (datas [1]);
				string[] routines_datas = routines_data.Split (JalrinexConfigs.SAVE_SEPARATOR);
				for (int i = 0; i < routines_datas.Length; i++) {
					if (routines_datas [i].Length <= 0) {
						continue;
					}
					// Each routine record is itself base64 encoded. Its fields are script name,
					// routine name, caller name, start index and routine type, and the whole split
					// array is later handed to the routine's load.
					routines_datas [i] = JalrinexLibs.base64Decode (routines_datas [i]);
					string[] routine_datas = routines_datas [i].Split (JalrinexConfigs.SAVE_SEPARATOR);

					string scr_name = routine_datas [0];
					string routine_name = routine_datas [1];
					string caller_name = routine_datas [2];
					string start_id = routine_datas [3];
					string routine_type = routine_datas [4];

					res_mgr.loadRequestNoSync (scr_name);
					JalrinexResource res = res_mgr.getResource (scr_name);
					if (res == null) {
						continue;
					}

					// load returns the existing ID when the script is already loaded, so several
					// routines of one script share a single script entry.
					int tmp_scr = load (res.res as string, scr_name);
					JalrinexScript scr = getScript (tmp_scr);
					if (scr == null) {
						continue;
					}
					// An empty or unknown caller name gives null, which makes the routine a new
					// root tree; otherwise it is attached under the caller restored from an
					// earlier record.
					JalrinexRoutine parent = getRoutine (caller_name);
					_runRoutine (scr, parent , JalrinexLibs.sToI (start_id), JalrinexLibs.sToI (routine_type), routine_name);							

					JalrinexRoutine rou = getRoutine (routine_name);
					if (rou == null) {
						continue;
					}
					rou.load (routine_datas);
				}
			}

			// アクターの読み込み					
			if (datas [0].Length > 0) {
				// Actors are restored after the routines have been rebuilt.
				act_mgr.load (JalrinexLibs.base64Decode (datas [0]));
			}

			// ノベルの待ちの読み込み（待っているルーチンを新しいものに渡し直す）
			JalrinexNovelManager.Instance ().load (JalrinexLibs.base64Decode (datas [3]));
		}

		//-----------------------------------------------------------------------
		// プライベートメソッド
		//-----------------------------------------------------------------------

		//-----------------------------------------------------------------------
		// 新規IDの発行
		private int genNewID ()
		{
			// Pre-increment: after a reset to 0, the first ID returned is 1.
			return ++g_gen_script_id_;
		}

		// ルーチンの実行 
		public string _runRoutine (JalrinexScript script, JalrinexRoutine call_stack, int start_index, int routine_type, string routine_name)
		{
			// 名前が指定されていない場合は自動で割り当てる
			if (routine_name == string.Empty) {
				// Only the empty string is replaced, not null. Example: with the counter at 7 the
				// name becomes _inner7, and the increment below moves the counter to 8.
				routine_name = "_inner" + g_routine_idx_;
			}

			// 作成したルーチンを追加
			JalrinexRoutine new_routine = new JalrinexRoutine (call_stack , script, start_index, now_load_message_speed_ ,routine_type);
			// Without a caller the routine starts a new root tree; with one it becomes a child of
			// the caller's node.
			JalrinexNode<JalrinexRoutine> new_node = null;
			if (call_stack == null) {
				new_node = new JalrinexNode<JalrinexRoutine> (routine_name, new_routine);
				routine_trees_.Add (new_node);
			} else {
				new_node = call_stack.getNode ().addChildren (routine_name, new_routine);
			}
			g_routine_idx_++;
			// The routine is linked to its node so it can later reach its own place in the tree.
			new_routine.setNode (new_node);

			if (call_stack != null) {
				// A COMMAND child puts its caller to SLEEP until _releaseRoutine sets the caller
				// to FINISH; a SCRIPT child leaves the caller's state unchanged.
				switch(routine_type){
				case JalrinexRoutine.COMMAND:
					call_stack.setState (JalrinexRoutine.SLEEP);					
					break;

				case JalrinexRoutine.SCRIPT:
					break;
				}
			}			

			return routine_name;
		}

		// ルーチンを止める
		//ルーチンを止める
		public bool _releaseRoutine (JalrinexNode<JalrinexRoutine> root, string routine_name)
		{
			// サーチしてあればツリーから削除、解放
			JalrinexNode<JalrinexRoutine> to_delt = root.findChildren (routine_name);
			// findChildren also matches the root itself, so a root name releases the whole tree.
			// Returns true only when something was released.
			if (to_delt != null) {
				_releaseRoutine (to_delt);
				return true;
			}
			return false;
		}

		// ルーチン（セリフコマンド以外）の停止。解放はしない
		public void _stopRoutine (JalrinexNode<JalrinexRoutine> root , string routine_name)
		{
			JalrinexNode<JalrinexRoutine> to_stop = root.findChildren (routine_name);
			if (to_stop != null) {
				// Only the state changes; the node stays in its tree and nothing is released.
				to_stop.dat.setState (JalrinexRoutine.STOP);
			}
		}

		/// <summary>
		/// A root releases the resources of the actors tied to it and deletes those actors; a child
		/// detaches from its caller. Every routine in the subtree is then released in pre-order,
		/// the node is stopped and cleared, and the end-script callback fires for roots only.
		/// </summary>
		public void _releaseRoutine (JalrinexNode<JalrinexRoutine> routine)
		{
			if (routine == null) {
				return;
			}

			JalrinexNode<JalrinexRoutine> call_stack = routine.parent;
			int routine_type = routine.dat.getRoutineType ();
			string ret = null;

			// ルートであったら、リストから削除
			if (call_stack == null) {
				ret = routine.dat.getScript ().getName ();
				// そして、管理対象のアクターがいたら解放していく
				List<JalrinexActor> actors = JalrinexActorManager.Instance ().getRoutineActors (routine.dat);
				for (int i = 0; i < actors.Count; i++) {
					JalrinexResource res = actors [i].getResource ();
					if (res == null) {
						continue;
					}
					JalrinexResourceManager.Instance ().releaseResource (res.res_name);
				}
				JalrinexActorManager.Instance ().deleteActorOfRoutine (routine);
			} else {
				call_stack.removeChildren (routine);
				switch (routine_type) {
				case JalrinexRoutine.COMMAND:
					// The counterpart of the SLEEP set in _runRoutine, so the caller learns that
					// its COMMAND child ended.
					call_stack.dat.setState (JalrinexRoutine.FINISH);
					break;

				case JalrinexRoutine.SCRIPT:					
					break;
				}
			}
			// For a child node nothing is found, so this only takes effect for roots.
			routine_trees_.Remove (routine);
	
			// メモリの解放
			if (routine_trees_.Count <= 0) {
				global_variables_.Clear ();		// グローバル変数を解放
			}
										// 下層階層の解放
			routine.action ((r) => {
				r.dat.release ();
			} , JalrinexNode<JalrinexRoutine>.eScanMode.Linner);
			
			routine.dat.setState (JalrinexRoutine.STOP);
			routine.clear ();
			routine = null;

			if (on_end_script_cb_ != null && ret != null) {
				
				on_end_script_cb_ (ret);
			}
			return;
		}

		//-----------------------------------------------------------------------
		// 空のコマンドを生成する
		public static JalrinexCommand _createEmptyCommand ()
		{
			// Returns null when no shared system exists. The pooled command is cleaned before its
			// delete handlers are bound, so it can later return itself and its variables to the
			// pools.
			JalrinexCommand ret = null;
			JalrinexSystem system = JalrinexSystem.Instance ();
			
			if (system != null) {
				ret = system.commands_pool_.Create ();			// まずは、欠片を作成
				ret.release ();									// コマンドをクリーンに
				
				ret.onDelete = _deleteCommand;					// 削除ハンドラの登録
				ret.onDeleteVariable = _deleteVariable;
			}
			
			return ret;
		}

		// 空のコマンドを削除する
		public static void _deleteCommand (JalrinexCommand cmd)
		{
			if (cmd == null) {
				return;
			}

			JalrinexSystem system = JalrinexSystem.Instance ();
			if (system != null) {
				// The command is released before it leaves the pool; nothing happens when no
				// shared system exists.
				cmd.release ();
				system.commands_pool_.Remove (cmd);
				cmd = null;
			}
		}

		// 変数を削除
		public static void _deleteVariable (JalrinexVariable variable)
		{		
			if (variable == null) {
				return;
			}
			
			JalrinexSystem system = JalrinexSystem.Instance ();
			if (system != null) {	
				// Same order as for commands: release first, then removal from the pool.
				variable.release ();
				system.variable_pool_.Remove (variable);
				variable = null;
			}
		}

		// 変数のコピーを作成
		public static JalrinexVariable _copyVariable (JalrinexVariable src)
		{
			JalrinexSystem system = JalrinexSystem.Instance ();
			JalrinexVariable ret = null;

			if (system != null) {
				// Returns null when no shared system exists; otherwise the copy lives in a fresh
				// pooled variable.
				ret = system.variable_pool_.Create ();
				JalrinexVariable.copy (src, ref ret);
			}
			return ret;
		}

		// 変数を生成
		public static JalrinexVariable _createVariable (string name, string o)
		{
			// Typing order: int, then float, then the configured true and false words compared in
			// lower case, and finally a plain string. Examples: "12" gives int 12, "1.5" gives
			// float 1.5, and text that matches no rule is stored as a string. The result has no
			// owner and returns itself to the pool on delete.
			JalrinexSystem system = JalrinexSystem.Instance ();
			if (system == null) {
				return null;
			}

			JalrinexVariable ret = system.variable_pool_.Create ();
			ret.name = name;
			ret.owner = null;
			ret.onDelete = _deleteVariable;		// 削除ハンドラ
			ret.type = JalrinexVariable.DAT_TYPE_NULL;
			int i = 0;

			// 整数判定
			if (int.TryParse (o, out i)) {
				ret.type = JalrinexVariable.DAT_TYPE_INT;
				ret.dat_i = i;
			} else {
				float f = 0f;
				if (float.TryParse (o, out f)) {
					ret.type = JalrinexVariable.DAT_TYPE_FLOAT;
					ret.dat_f = f;
				} else {
					string val = o.ToString ();
					string lower = val.ToLower ();
					int is_bool = 0;
					// ブール判定用
					if (is_bool == 0) {
						for (int j = 0; j < JalrinexConfigs.BOOL_TRUE.Length; j++) {
							if (JalrinexConfigs.BOOL_TRUE [j] != lower) {
								continue;
							}
							is_bool = 1;
							break;
						}
					}
					if (is_bool == 0) {
						for (int j = 0; j < JalrinexConfigs.BOOL_FALSE.Length; j++) {
							if (JalrinexConfigs.BOOL_FALSE [j] != lower) {
								continue;
							}
							is_bool = 2;
							break;
						}
					}

					switch (is_bool) {
					// 整数でも float でも、ブールでもない
					case 0:
						ret.type = JalrinexVariable.DAT_TYPE_STR;
						ret.dat_s = val;
						break;
					// true のブール
					case 1:
						ret.type = JalrinexVariable.DAT_TYPE_BOOL;
						ret.dat_b = true;
						break;
					// faluse のブール
					case 2:
						ret.type = JalrinexVariable.DAT_TYPE_BOOL;
						ret.dat_b = false;
						break;
					}
				}
			}

			if (ret.type == JalrinexVariable.DAT_TYPE_NULL) {
				JalrinexLibs.error ("!!!!! unknown variable !!!!! ---> " + name + " : " + o);
			}
			return ret;
		}

		// 変数を計算
		public JalrinexVariable _calcVariableSimple (JalrinexRoutine caller, string target_val_name, string operation, string val)
		{
			// The target is the caller's variable of that name, changed in place for = and
			// arithmetic. If undefined, it is a new variable typed from the name's own text.
			JalrinexVariable to = caller.getVariable (target_val_name);
			
			// to_tmp keeps the left operand, because the comparison cases replace to with a fresh
			// result variable.
			JalrinexVariable to_tmp = to;
			bool before_ban = false;
			if (to == null) {
				before_ban = true;
				// An undefined target is typed from its own name, so "5 + 1" uses 5 as the left
				// value.
				to = _createVariable (target_val_name, target_val_name);
				to_tmp = to;
			}
		
			// Bools count as strings here, so any bool operand makes + concatenate text, and it
			// makes -, /, *, <, <=, > and >= log an error.
			bool to_is_string = ((to.type == JalrinexVariable.DAT_TYPE_STR) || (to.type == JalrinexVariable.DAT_TYPE_BOOL));	// 演算する値が文字列かどうか

			// The right side is a variable of the caller when the name exists; otherwise it is the
			// literal typed by _createVariable.
			JalrinexVariable from = caller.getVariable (val);
			if (from == null) {
				from = _createVariable ("calc_tmp", val);
			}

			bool from_is_string = ((from.type == JalrinexVariable.DAT_TYPE_STR) || (from.type == JalrinexVariable.DAT_TYPE_BOOL));

			switch (operation) {
			case "=":
				JalrinexVariable.copy (from, ref to);
				to.name = target_val_name;	// NOTE : nameが上書きされるので設定
				break;
			case "+":
				if (to_is_string || from_is_string) {		// 文字列を足しているかどうか
					to.dat_s = to_tmp.toString () + from.toString ();
					to.type = JalrinexVariable.DAT_TYPE_STR;
				} else {
					// The left side's type decides between int and float arithmetic. Example: x
					// holding int 3 with + and "4" leaves x as int 7.
					if (to_tmp.type == JalrinexVariable.DAT_TYPE_INT) {
						to.dat_i = to_tmp.toInt () + from.toInt ();
					} else {
						to.dat_f = to_tmp.toFloat () + from.toFloat ();
					}
				}
				break;
			case "-":
				if (to_is_string || from_is_string) {
					// 変数がない
					if (before_ban == true) {
						caller.corecmd_put_error_log ("[Calc Error] : not define variable --> " + target_val_name);
					} else {
						caller.corecmd_put_error_log ("[Calc Error] : invalid operation " + target_val_name + " " + operation + " " + val);
					}
				} else {
					if (to_tmp.type == JalrinexVariable.DAT_TYPE_INT) {
						to.dat_i = to_tmp.toInt () - from.toInt ();
					} else {
						to.dat_f = to_tmp.toFloat () - from.toFloat ();
					}
				}
				break;
			case "/":
				if (to_is_string || from_is_string) {
					// 変数がない
					if (before_ban == true) {
						caller.corecmd_put_error_log ("[Calc Error] : not define variable --> " + target_val_name);
					} else {
						caller.corecmd_put_error_log ("[Calc Error] : invalid operation " + target_val_name + " " + operation + " " + val);
					}
				} else {
					// Integer division by zero throws and is logged here, which leaves to
					// unchanged; float division by zero throws nothing and stores infinity or NaN.
					try {
						if (to_tmp.type == JalrinexVariable.DAT_TYPE_INT) {
							to.dat_i = to_tmp.toInt () / from.toInt ();
						} else {
							to.dat_f = to_tmp.toFloat () / from.toFloat ();
						}
					} catch (System.Exception e) {
						JalrinexLibs.error (e.ToString ());
					}
				}
				break;
			case "*":
				if (to_is_string || from_is_string) {
					// 変数がない
					if (before_ban == true) {
						caller.corecmd_put_error_log ("[Calc Error] : not define variable --> " + target_val_name);
					} else {
						caller.corecmd_put_error_log ("[Calc Error] : invalid operation " + target_val_name + " " + operation + " " + val);
					}
				} else {
					if (to.type == JalrinexVariable.DAT_TYPE_INT) {
						to.dat_i = to_tmp.toInt () * from.toInt ();
					} else {
						to.dat_f = to_tmp.toFloat () * from.toFloat ();
					}
				}
				break;

			case ">=":
				// Comparisons return a new unnamed variable and leave the caller's variable as it
				// was. Example: x = 3 with >= and "2" returns true. With a string operand, the
				// error is logged and the new variable comes back with its initial value.
				to = _createVariable (string.Empty, "off");
				if (to_is_string || from_is_string) {
					if (before_ban == true) {
						caller.corecmd_put_error_log ("[Calc Error] : not define variable --> " + target_val_name);
					} else {
						caller.corecmd_put_error_log ("[Calc Error] : invalid operation " + target_val_name + " " + operation + " " + val);
					}
				} else {
					if (to_tmp.type == JalrinexVariable.DAT_TYPE_INT) {
						to.dat_b = to_tmp.toInt () >= from.toInt ();
					} else {
						to.dat_b = to_tmp.toFloat () >= from.toFloat ();
					}
				}
				break;
			case ">":
				to = _createVariable (string.Empty, "False");
				if (to_is_string || from_is_string) {
					if (before_ban == true) {
						caller.corecmd_put_error_log ("[Calc Error] : not define variable --> " + target_val_name);
					} else {
						caller.corecmd_put_error_log ("[Calc Error] : invalid operation " + target_val_name + " " + operation + " " + val);
					}
				} else {
					if (to_tmp.type == JalrinexVariable.DAT_TYPE_INT) {
						to.dat_b = to_tmp.toInt () > from.toInt ();
					} else {
						to.dat_b = to_tmp.toFloat () > from.toFloat ();
					}
				}
				break;
			case "<=":
				to = _createVariable (string.Empty, "False");
				if (to_is_string || from_is_string) {
					if (before_ban == true) {
						caller.corecmd_put_error_log ("[Calc Error] : not define variable --> " + target_val_name);
					} else {
						caller.corecmd_put_error_log ("[Calc Error] : invalid operation " + target_val_name + " " + operation + " " + val);
					}
				} else {
					if (to_tmp.type == JalrinexVariable.DAT_TYPE_INT) {
						to.dat_b = to_tmp.toInt () <= from.toInt ();
					} else {
						to.dat_b = to_tmp.toFloat () <= from.toFloat ();
					}
				}
				break;
			case "<":
				to = _createVariable (string.Empty, "False");
				if (to_is_string || from_is_string) {
					if (before_ban == true) {
						caller.corecmd_put_error_log ("[Calc Error] : not define variable --> " + target_val_name);
					} else {
						caller.corecmd_put_error_log ("[Calc Error] : invalid operation " + target_val_name + " " + operation + " " + val);
					}
				} else {
					if (to_tmp.type == JalrinexVariable.DAT_TYPE_INT) {
						to.dat_b = to_tmp.toInt () < from.toInt ();
					} else {
						to.dat_b = to_tmp.toFloat () < from.toFloat ();
					}
				}
				break;
			case "==":
				to = _createVariable (string.Empty, "False");
				if (to_is_string || from_is_string) {
					// When either side is a string or bool, equality compares the two values' text
					// forms.
					to.dat_b = to_tmp.toString () == from.toString ();
				} else {
					if (to_tmp.type == JalrinexVariable.DAT_TYPE_INT) {			
						to.dat_b = to_tmp.toInt () == from.toInt ();
					} else {
						to.dat_b = to_tmp.toFloat () == from.toFloat ();
					}
				}
				break;

			default:
				// An unknown operator is logged, and to is returned unchanged.
				caller.corecmd_put_error_log ("[Calc Error] : invalid operation { " + operation + " } ---> " + target_val_name + " " + operation + " " + val);
				break;
			}
			return to;
		}

		// すべてのルーチンから一致する名前のルーチンを取得する
		public JalrinexRoutine getRoutine (string routine_name)
		{
			// Trees are searched in order, each in pre-order; the first routine with the name is
			// returned, or null when none matches or no tree list exists yet.
			if (routine_trees_ == null) {
				return null;
			}
			for (int i = 0; i < routine_trees_.Count; i++) {
				JalrinexNode<JalrinexRoutine> rou = routine_trees_ [i].findChildren (routine_name);
				if (rou != null) {
					return rou.dat;
				}
			}
			return null;
		}

		// 変数をセーブ
		// 呼び出し元ルーチン名
		// 変数名
		// 値
		public string _saveVariable (JalrinexVariable val)
		{
			JalrinexStringBuilder ret_val = new JalrinexStringBuilder ();
			// Save record: owner routine name, or empty when global, then the name and the value
			// as text, so reload types the value again through _createVariable.
			ret_val.Append (val.owner != null ? val.owner.getNode ().name : string.Empty).Append (JalrinexConfigs.SAVE_SEPARATOR);
			ret_val.Append (val.name).Append (JalrinexConfigs.SAVE_SEPARATOR);
			ret_val.Append (val.toString ()).Append (JalrinexConfigs.SAVE_SEPARATOR);
			// The record is base64 encoded as a whole, and _loadVariable decodes it before
			// splitting it into its three fields.
			return JalrinexLibs.base64Encode (ret_val.ToString ());
		}

		// 変数をロード
		public JalrinexVariable _loadVariable (string v)
		{
			v = JalrinexLibs.base64Decode (v);
			string[] splits = v.Split (JalrinexConfigs.SAVE_SEPARATOR);
			// スコープ無しの場合は無視する	
			JalrinexRoutine rot = getRoutine (splits [0]);
			// An empty or unknown owner gives a plain variable typed from the saved text;
			// otherwise the value is assigned with = through that routine's own variable lookup.
			if (rot == null) {
				return _createVariable (splits [1], splits [2]);
			}
			return _calcVariableSimple (rot, splits [1], "=", splits [2]);
		}
	}
	// ->end class JalrinexSystem
}
// ->end namespace Jalrinex
