/*
 * Keeps every actor in one dictionary and drives it. Each key is the parent routine's root name
 * plus the actor id. update advances each actor and deletes those whose update returns false. The
 * create, check and delete calls add or remove entries, and every removal releases the actor
 * first. The manager constructed last is the shared one returned by Instance. save joins each
 * actor's base64-encoded save text with separators, and load splits that text back and offers each
 * entry to the registered generator functions in order until one builds an actor.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jalrinex {
	/**
	* アクターの管理を行うクラス.
	* アクターの描画を行いたいのであれば、このクラスへ処理を登録することが推奨されています.
	* @note summary アクターマネージャー.
	* @note listclass
	*/
	public class JalrinexActorManager
	{
		/** actor container. */
		protected Dictionary<string, JalrinexActor> actors_;

		/** actor generator. */
		private List<JalrinexActorGenerateByNormalizeDataFunc> actor_generate_funcs_;

		/// <summary>
		/// Called with each actor that createActor builds, after the actor is initialized and
		/// stored; while it is null, nothing is called.
		/// </summary>
		private System.Action<JalrinexActor> OnCreateActorCB;

		/// <summary>
		/// Scratch list of keys whose actors finished during update, reused from frame to frame.
		/// </summary>
		private List<string> now_update_dead_reserve_;

		private static JalrinexActorManager instance_ = null;

		/** ctor. */
		public JalrinexActorManager() {
			// Every construction replaces the shared instance, so Instance returns the manager
			// built last, or null before any is built.
			instance_ = this;
			initialize();
		}

		/** Get instance */
		public static JalrinexActorManager Instance() {
			return instance_;
		}

		/** dtor. */
		~JalrinexActorManager() {
		}
		public void setActorCreateCallback(System.Action<JalrinexActor> cb){
			OnCreateActorCB = cb;
		}
		/// <summary>
		/// load tries these functions in registration order; the list is created on the first
		/// registration, so at least one must be registered before load runs.
		/// </summary>
		public void registerActorGenerateFunc(JalrinexActorGenerateByNormalizeDataFunc func)
		{
			if( actor_generate_funcs_ == null )
			{
				actor_generate_funcs_ = new List<JalrinexActorGenerateByNormalizeDataFunc>();
			}
			actor_generate_funcs_.Add( func );
		}

		/** アクター管理クラスを初期化します. */
		public void initialize() {
			if( actors_ == null ) {
				actors_ = new Dictionary<string, JalrinexActor>();
			}
		}

		/** アクター管理クラスを破棄します. */
		public void destroy() {
			// With actors_ set to null, update and releaseAll return early, and initialize must
			// run again before actors can be added or looked up.
			releaseAll();
			actors_ = null;
		}

		/** 各アクター毎に割り当てられたメモリを破棄します. */
		public void releaseAll() {
			if( actors_ != null ) {
				foreach(string key in actors_.Keys) {
					actors_[key].release();
				}
				actors_.Clear();
			}
		}

		/**
		 * 全ての管理アクター達の処理を行います.
		 * @param [in] delta  時間の進行量.
		 */
		public void update(long delta) {
			if( actors_ == null ) {
				return;
			}

                        if( now_update_dead_reserve_ == null )
                        {
                            now_update_dead_reserve_ = new List<string>( 10 );
                        }

			foreach(string key in actors_.Keys) {
				JalrinexActor p = actors_[key];
				if( !p.update(delta) ) {
                                        now_update_dead_reserve_.Add( key );
				}
			}
                        // Deletion waits until enumeration ends because the dictionary cannot
                        // change while its keys are being walked; each deletion releases the actor
                        // before removing it.
                        for( int i = 0 ; i < now_update_dead_reserve_.Count ; ++i )
                        {
                            _deleteActor( now_update_dead_reserve_[ i ] );
                        }
                       now_update_dead_reserve_.Clear();
		}
		public bool isRunningActorCommand(JalrinexRoutine routine,  string actor_id){
			JalrinexActor p = getActor(routine,actor_id);
			if( p == null )
			{
				return false;
			}

			return p.isRunningActorCommand();
		}
		public void stackJalrinexActorCommand(JalrinexRoutine routine,  string actor_id,JalrinexActorCommandArg arg){
			JalrinexActor p = getActor(routine,actor_id);
			if( p == null )
			{
				return;
			}
			p.stackJalrinexActorCommand(arg);
			// Runs the actor once with zero elapsed time so the new command takes effect at once;
			// the result is ignored, so the actor is not deleted here even if it reports it has
			// finished.
			p.update(0);
		}


		public void clearJalrinexActorCommand(JalrinexRoutine routine,string actor_id){
			JalrinexActor p = getActor(routine,actor_id);
			if( p == null )
			{
				return;
			}
			p.clearActorCommand();
		}
	/**
	 * 指定したIDのアクターを取得します.
	 * @param [in] routine 実行ルーチン.
	 * @param [in] actor_id 取得アクターID.
	 * @return  取得アクター.
	 */
		public JalrinexActor getActor(JalrinexRoutine routine, string actor_id) {
			JalrinexActor p = null;
			// A null routine gives the empty key; if no entry matches, p stays null and null is
			// returned.
			actors_.TryGetValue( createActorID(routine, actor_id), out p );
			return p;
		}

		/**
		 * 指定したスレッドに付随している全てのアクターを取得します.
		 * @param [in] routine 実行ルーチン.
		 * @return  取得アクター.
		 */
		public List<JalrinexActor> getRoutineActors(JalrinexRoutine routine) {
			List<JalrinexActor> routine_list = new List<JalrinexActor>();
			foreach(JalrinexActor p in actors_.Values) {
				// Reference comparison with each actor's own parent.
				if(p.getParent() == routine) {
					routine_list.Add(p);
				}
			}

			return routine_list;
		}

		/**
		 * 指定したタグを持ったアクターを全て取得します.
		 * @param [in] tag 検索タグ.
		 * @return  取得アクター.
		 */
		public List<JalrinexActor> findTagActors(int tag) {
			List<JalrinexActor> tag_actors = new List<JalrinexActor>();
			foreach(JalrinexActor p in actors_.Values) {
				if(p.getTag() == tag) {
					tag_actors.Add(p);
				}
			}

			return tag_actors;
		}

		

		/**
		 * 任意のアクターを生成します.
		 * @param [in] parent 親ルーチン.
		 * @param [in] actor_id 生成アクターの管理ID.
		 * @param [in] data アクターが持つリソースデータ.
		 * @param [in] is_override RequestIDが既に登録されている場合に上書きするか(trueでinsertを行う際に既に要素が登録されている場合は上書きを行う).
		 * @return  template.
		 */
		public T createActor<T>(JalrinexRoutine parent, string actor_id, JalrinexResource data, bool is_override) where T : JalrinexActor, new() {
			// An empty id is rejected with null before any key is built.
			if( actor_id == string.Empty ) {
				return null;
			}

			string id = createActorID(parent, actor_id);
			// With is_override an existing actor under the same key is released and replaced;
			// without it the existing actor stays and the call returns null.
			if(actors_.ContainsKey(id)) {
				if(is_override) {
					deleteActor(parent, actor_id);
				} else {
					return null;
				}
			}
			T actor = new T();
			// The actor is initialized with the root routine, not with parent itself.
			actor.initialize(parent.getRoot(), actor_id, data);
			actors_.Add(id, actor);

			if( OnCreateActorCB != null )
			{
				OnCreateActorCB( actor );
			}

			return actor;
		}

		/**
		 * 任意のアクターを生成します.
		 * @param [in] parent 親ルーチン.
		 * @param [in] actor_id 生成アクターの管理ID.
		 * @return 取得できなかった場合はnullが返ります.
		 */
		public T checkActor<T>(JalrinexRoutine parent, string actor_id) where T : JalrinexActor, new() {
			// The as cast also yields null when the stored actor has another type; createActor,
			// with override on, then replaces it with a new T that has no resource data.
			T actor = this.getActor(parent, actor_id) as T;
			if( actor == null ) {
				actor = this.createActor<T>(parent, actor_id, null, true);
				if( actor == null ) {
					return null;
				}
			}
			return actor;
		}

		/**
		 * 指定したアクターを削除し、関連したメモリリソースを解放します.
		 * @param [in] parent 親ルーチン.
		 * @param [in] actor_id 削除したいアクターのID.
		 */
		public void deleteActor(JalrinexRoutine parent, string actor_id) {
			string id = createActorID(parent, actor_id);
			_deleteActor( id );
		}

		/**
		 * 指定したアクターを削除し、関連したメモリリソースを解放します.
		 * 指定したスレッドの子供スレッドが持っているアクター全てが削除されます.
		 * @param [in] routine ルーチンツリーノード.
		 */
		public void deleteActorOfRoutine(JalrinexNode<JalrinexRoutine> routine) {
			// Deletes this node's actors first, then recurses depth-first into each child node.
			deleteActorOfRoutine(routine.dat);
			for(int i=0; i<routine.children.Count; i++) {
				deleteActorOfRoutine(routine.children[i]);
			}
		}

		/**
		 * 指定したアクターを削除し、関連したメモリリソースを解放します.
		 * 指定したスレッドの子供スレッドが持っているアクター全てが削除されます.
		 * @param [in] routine ルーチン.
		 */
		public void deleteActorOfRoutine(JalrinexRoutine routine) {
			// Walks a copy of the keys, so every matching actor can be removed.
			foreach(string key in new List<string>(actors_.Keys)) {
				if(actors_[key].getParent() != routine) {
					continue;
				}
				actors_[key].release();
				actors_.Remove(key);
			}
		}

		/**
		 * ロード用.
		 * @param [in] v セーブ文字列.
		 */
		public void load(string v) {
			string[] data = v.Split(JalrinexConfigs.SAVE_SEPARATOR);

			// save ends every entry with the separator, so the last split piece is the empty tail
			// and is skipped; e.g. "A<sep>B<sep>" splits into A, B and "". Empty pieces elsewhere
			// are skipped too.
			for(int i=0; i<data.Length-1; i++) {

				if(data[i].Length <= 0) {
					continue;
				}

				string vs = JalrinexLibs.base64Decode(data[i]);
				string[] vss = vs.Split(JalrinexConfigs.SAVE_SEPARATOR);

				// The first field is the actor type id; a generator returns null for types it does
				// not handle, so the first non-null result ends the search.
				byte type = JalrinexLibs.sToB(vss[0]);
				for( int j = 0 ; j < actor_generate_funcs_.Count ; ++j )
				{
					if( actor_generate_funcs_[j]( type, vss ) != null )
					{
						break;
					}
				}
			}
		}

		/**
		 * セーブ用.
		 * @return セーブ文字.
		 */
		public string save() {

			JalrinexStringBuilder builder = new JalrinexStringBuilder();
			// Entries follow dictionary enumeration order, and load rebuilds them in that same
			// order.
			foreach(string key in actors_.Keys) {
				JalrinexActor actor = actors_[key];
				string v = JalrinexLibs.base64Encode(actor.save());

				builder.Append(v);
				builder.Append(JalrinexConfigs.SAVE_SEPARATOR);
			}

			return builder.ToString();
		}

		/**
		 * ノーマライズされたテキストのデータを元に再生成を行います.
		 * @param [in] vs データ.
		 * @return 生成に成功した場合はアクターのポインタが返ります、失敗した場合はnullが返ります.
		 */
		public JalrinexActor generateByNormalizeDataBase<T>(string[] vs)where T : JalrinexActor, new() {
			JalrinexSystem system = JalrinexSystem.Instance();

			vs[1] = JalrinexLibs.base64Decode(vs[1]);
			JalrinexRoutine routine = system.getRoutine(vs[1]);
			if(routine == null) {
				// When the routine name no longer resolves, null is returned, and load goes on to
				// the next registered generator.
				return null;
			}

			vs[2] = JalrinexLibs.base64Decode(vs[2]);
			vs[3] = JalrinexLibs.base64Decode(vs[3]);

			JalrinexResourceManager res_manager = JalrinexResourceManager.Instance();
			res_manager.loadRequestNoSync(vs[3]);

			JalrinexActor actor = JalrinexActorManager.Instance().createActor<T>(
				routine, vs[2], res_manager.getResource(vs[3]), true
			);
			actor.load(vs);
			return actor;
		}

		/**
		 * 指定したアクターを削除し、関連したメモリリソースを解放します.
		 * @param [in] actor_id IDの文字列.
		 */
		private void _deleteActor(string actor_id) {
			JalrinexActor actor = null;
			// Unknown ids are ignored.
			if( actors_. TryGetValue( actor_id, out actor ) )
			{
				actors_[actor_id].release();
				actors_.Remove(actor_id);
			}
		}

		/**
		 * アクター用のユニークIDを作成する.
		 * @param [in] routine ルーチン.
		 * @param [in] request_name IDの文字列.
		 * @return アクターID.
		 */
		private string createActorID(JalrinexRoutine routine, string request_name) {
			if(routine == null) {
				return string.Empty;
			}
			// E.g. root routine "main" and request "bgm" give the key "main:bgm".
			return routine.getRoot().getName() + ":" + request_name;
		}

		/**
		 * デバッグ用、リソースの使用状況を出力します.
		 */
		public void dump() {
			JalrinexLibs.log("===================================");
			foreach(string key in actors_.Keys) {
				JalrinexLibs.log("ACT  : " + key);
			}
			JalrinexLibs.log("===================================");
		}

	}

}//namespace jalrinex
