using UnityEngine;

namespace Jalrinex {
	/**
	 * SE(Sound Effect)、BGM(Back Ground Music)を管理するクラス.
	 * @note summary BGMSE管理マネージャー.
	 * @note listclass
	 */
	public class JalrinexSoundManager {

		/// <summary>
		/// Two BGM actor slots alternate so the old track can fade out while the new one fades in.
		/// </summary>
		private const string BGM_ACTOR_1 = "jalrinex_actor_bgm_1";
		private const string BGM_ACTOR_2 = "jalrinex_actor_bgm_2";
		private const string SE_ACTOR_NAME = "jalrinex_actor_se";

		private int now_bgm_id_;
		private string last_bgm_actor_id_;

		private static JalrinexSoundManager instance_;

		public JalrinexSoundManager() {
		}

		/** Get instance */
		public static JalrinexSoundManager Instance() {
			if( instance_ == null )instance_ = new JalrinexSoundManager();
			return instance_;
		}
			
		/**
		 * BGM再生指示.
		 * @param [in] parent 制御ルーチン.
		 * @param [in] bgm_name bgm名.
		 * @param [in] fade_time fade時間.
		 * @param [in] volume 再生時の音量.
		 */
		public void playBGM(JalrinexRoutine parent, string bgm_name, float fade_time, float volume){

			// Replaying the BGM that is already playing only fades its volume and does not restart
			// it.
			if( Sound.Instance.isPlayingBGM( bgm_name ) )
			{
				Sound.Instance.setBGMVolumeFade( bgm_name, volume, fade_time );
				return;
			}

			string use_bgm_actor = BGM_ACTOR_1;
			++now_bgm_id_;
			// The slot toggles 1,0,1,0..., choosing BGM_ACTOR_1 on odd calls and BGM_ACTOR_2 on
			// even ones.
			now_bgm_id_ %= 2;
			if (now_bgm_id_ == 0) {
				use_bgm_actor = BGM_ACTOR_2;
			}
			JalrinexActorManager actor_manager = JalrinexActorManager.Instance();

			string actor_id = serializeSoundActorID(use_bgm_actor, bgm_name, (int)Sound.eCategory.BGM, true);
			JalrinexSoundActor last = actor_manager.getActor(parent, last_bgm_actor_id_) as JalrinexSoundActor;
			JalrinexSoundActor act = actor_manager.checkActor<JalrinexSoundActor>(parent, actor_id);
			act.setResourceByName(bgm_name);
			float start_volume = volume;
			if (last != null && last.isPlaying()) {
				if (fade_time > 0) {
					last.stackJalrinexActorCommand( JalrinexSoundActor.createFadeCommandArg( 0, fade_time, 0.0f ) );
					// The new track starts silent and fades in once the configured cross-fade wait
					// has elapsed.
					start_volume = 0;
					act.stackJalrinexActorCommand( JalrinexSoundActor.createFadeCommandArg( volume, fade_time, fade_time+JalrinexConfigs.SOUND_CROSSFADE_WAIT_TIME) ); 
				} else {

					last.stop();
				}
			} else if (fade_time > 0) {
				act.stackJalrinexActorCommand( JalrinexSoundActor.createFadeCommandArg( volume, fade_time, 0.0f ) );
			}
			act.play(start_volume);

			// Remembered so the next playBGM can fade this track out and stopBGM can delete it.
			last_bgm_actor_id_ = actor_id;
		}

		/**
		 * BGM停止指示.
		 * @param [in] caller 制御ルーチン.
		 */
		public void stopBGM(JalrinexRoutine caller) {
			JalrinexActorManager actor_manager = JalrinexActorManager.Instance();
			actor_manager.deleteActor(caller, last_bgm_actor_id_);
		}
		
		/**
		 * SE再生指示.
		 * @param [in] parent 制御ルーチン.
		 * @param [in] se_name se名.
		 * @param [in] volume 再生時の音量.
		 * @param [in] is_loop ループ設定.
		 */
		public void playSE(JalrinexRoutine parent, string se_name, float volume, bool is_loop ) {
			string actor_id = serializeSoundActorID(SE_ACTOR_NAME, se_name, (int)Sound.eCategory.SE, is_loop);
			JalrinexActorManager actor_manager = JalrinexActorManager.Instance();
			JalrinexSoundActor act = actor_manager.checkActor<JalrinexSoundActor>(parent, actor_id);
			act.setResourceByName(se_name);
			act.play(volume);

			// The actor is deleted at once; SE playback continues because release stops only BGM.
			actor_manager.deleteActor(parent, actor_id);
		}
		/**
		 * SE停止指示.
		 * @param [in] caller 制御ルーチン.
		 * @param [in] se_name seの名前.
		 */
		public void stopSE( JalrinexRoutine caller, string se_name ) {
			Sound.Instance.stopSE(se_name);
		}
		/**
		 * アクター識別IDの整列化を行います.
		 * @param [in] actor_name アクター名.
		 * @param [in] name 再生名.
		 * @param [in] category サウンドカテゴリ.
		 * @param [in] is_loop ループ指定.
		 * @return 整列化した文字列が返ります.
		 */
		public string serializeSoundActorID(string actor_name, string name, int category, bool is_loop ) {
			JalrinexStringBuilder builder = new JalrinexStringBuilder(actor_name)
				.Append(JalrinexSoundActor.ID_SEPARATOR);

			builder.Append(name).Append(JalrinexSoundActor.ID_SEPARATOR);
			builder.Append(category).Append(JalrinexSoundActor.ID_SEPARATOR);
			builder.Append(is_loop? "1" : "0").Append(JalrinexSoundActor.ID_SEPARATOR);
			return builder.ToString();
		}

		/**
		 * アクターID用の整列された文字列を読み込み、元のIDを返します.
		 * @param [in] actor_id アクターのID.
		 * @return 変換したIDが返ります.
		 */
		public string deserializeSoundActorID(string actor_id) {
			// Returns the part before the first '~'; an id with no '~' makes IndexOf return -1 and
			// Substring throw.
			return actor_id.Substring(0, actor_id.IndexOf(JalrinexSoundActor.ID_SEPARATOR) );
		}

		/**
		 * ノーマライズされたテキストのデータを元に再生成を行います.
		 * @param [in] type テキストのタイプ.
		 * @param [in] vs テキストのデータ.
		 * @return 生成に成功した場合はアクターのポインタが返ります、失敗した場合はnullが返ります.
		 */
		public JalrinexActor generateByNormalizeData(byte type, string[] vs) {
			// 2 is the type id JalrinexSoundActor.getTypeID returns.
			if(type != (byte)eJalrinexActorType.Sound) {
				return null;
			}
			return JalrinexActorManager.Instance().generateByNormalizeDataBase<JalrinexSoundActor>(vs);
		}
	}

}//namespace jalrinex
