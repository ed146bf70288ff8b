using UnityEngine;

namespace Jalrinex {
	/**
	 * サウンドアクター.
	 * @note summary サウンドアクター.
	 * @note listclass
	 */
	public class JalrinexSoundActor : JalrinexActor 
	{

		/** BGMの音量操作処理. */
		public const short CMD_SOUND_VOL_FADE = 2000;
		/// <summary>
		/// Separates the fields of a sound actor id: name, sound id, category, loop flag.
		/// </summary>
		public const char ID_SEPARATOR = '~';

		/** デフォルト音量. */
		public const float DEFAULT_VOLUME = 1.0f;

		private string sound_id_;
		private int category_;
		private bool is_loop_;
		private float init_volume_;

		/** ctor. */
		public JalrinexSoundActor() {
		}

		//JalrinexActor
		//-----------------------------------------------------------
		/** getColor　実装なし. */
		public override byte[] getColor() { return new byte[4]; }
		/** getRotateZ　実装なし. */
		public override int getRotateZ() { return 0; }
		/** getX　実装なし. */
		public override int getX() { return 0; }
		/** getY　実装なし. */
		public override int getY() { return 0; }
		/** getW　実装なし. */
		public override int getW() { return 0; }
		/** getH　実装なし. */
		public override int getH() { return 0; }
		/** getOrgW　実装なし. */
		public override int getOrgW() { return 0; }
		/** getOrgH　実装なし. */
		public override int getOrgH() { return 0; }
		/** setPosition　実装なし. */
		public override void setPosition(int x, int y) {}
		/** setRotateZ　実装なし. */
		public override void setRotateZ(int rotate) {}
		/** setScale　実装なし. */
		public override void setScale(int w, int h) {}
		/** setColor　実装なし. */
		public override void setColor(byte r, byte g, byte b, byte a) {}
		/** getCollisionRect　実装なし. */
		public override int[] getCollisionRect() {return new int[4]; }
		/** getTypeID　実装なし. */
		public override byte getTypeID() { return (byte)eJalrinexActorType.Sound; }
		/** setPivot　実装なし. */
		public override void setPivot(float x, float y) {}
		/** getPivotX　処理なし. */
		public override float getPivotX() { return 0.0f; }
		/** getPivotY　処理なし. */
		public override float getPivotY() { return 0.0f; }
		/** setSortLayer　処理なし. */
		public override void setSortLayer(int sort_layer) {}
		/** getSortLayer　処理なし. */
		public override int getSortLayer() { return 0; }

		/** setActive　実装なし. */
		public override void setActive( bool is_active ) {}

		/** isActive　実装なし. */
		public override bool isActive() { return true; }

		/*
		 * フェード指示コマンドを生成します.
		 * @param [in] volume 設定ボリューム.
		 * @param [in] fade_time fade時間.
		 * @param [in] wait_time hold時間.
		 * @return 生成したコマンド．
		 */
		public static JalrinexActorCommandArg createFadeCommandArg(float volume, float fade_time, float wait_time) {
			JalrinexActorCommandArg arg = new JalrinexActorCommandArg();
			arg.cmd = -1;
			arg.time = JalrinexLibs.secToMS( fade_time );
			arg.wait_time = JalrinexLibs.secToMS( wait_time ) ;
			arg.arg1 = JalrinexInternalLibs.fToI(volume);
			// Volume is stored as an integer in arg1 through fToI and converted back with iToF in
			// updateCommand.
			arg.cmd = CMD_SOUND_VOL_FADE;
			return arg;
		}

		//-----------------------------------------------------------
		/**
		 * 初期化処理.
		 * @param [in] parent 親スレッド.
		 * @param [in] id アクターに割り当てられたID.
		 * @param [in] data bgmのデータ.
		 */
		public override void initialize(JalrinexRoutine parent, string id, JalrinexResource data) {
			base.initialize(parent, id, data);
			if(id == null) {
				return;
			}
			// The id must have at least four '~'-separated fields as serializeSoundActorID builds
			// them, e.g. "jalrinex_actor_se~click~<cat>~0~"; fewer fields throw here.
			string[] parse_data_bunch = id.Split(ID_SEPARATOR);

			sound_id_ = parse_data_bunch[1];
			// A non-numeric category leaves category_ at 0.
			int.TryParse( parse_data_bunch[2], out category_ );
			is_loop_ = parse_data_bunch[3] == "1";
		}

		/**
		 * 再生します.
		 * @param [in] volume 再生時の時点の音量.
		 */
		public void play(float volume) {
			init_volume_ = volume;
			switch(category_) {
				case (int)Sound.eCategory.BGM: {
					if(resource_ != null && !Sound.Instance.isAlreadyRegisterBGM(sound_id_)) {
						Sound.Data d = new Sound.Data();
						d.clip = resource_.res as AudioClip;
						// BGM clips are registered at full volume; the playing level comes from
						// init_volume_ passed to playBGM.
						d.volume = 1.0f;
						Sound.Instance.addBGMDictionary(sound_id_, d);
					}

					float wait_time = 0;

					// A return of 0 or less means the BGM id was not accepted.
					float listen_vol = Sound.Instance.playBGM(sound_id_, is_loop_, init_volume_, 0, wait_time);
					//無効なボリュームなら 0 が返ります 
					if( listen_vol <= 0 )
					{
						getParent().corecmd_put_error_log("[sound actor error] invalid bgm id ---> [ " + sound_id_ + " ]" );
					}
				}
				break;
				case (int)Sound.eCategory.SE: {
					if(resource_ != null && !Sound.Instance.isAlreadyRegisterSE(sound_id_)) {
						Sound.Data d = new Sound.Data();
						d.clip = resource_.res as AudioClip;
						// Unlike BGM, the SE volume is stored in the registered data, so later
						// plays of the same id keep the first volume.
						d.volume = volume;
						Sound.Instance.addSEDictionary(sound_id_, d);
					}

					if( !Sound.Instance.playSE(sound_id_, is_loop_) )
					{
						getParent().corecmd_put_error_log("[sound actor error] invalid se id ---> [ " + sound_id_ + " ]" );
					}

				}
				break;
				default: {
					getParent().corecmd_put_error_log("[invalid sound category] --> " + id_);
				}break;
			}
		}

		public void setVolume(float volume){
			// Sound sets the playing BGM's volume, so only the actor whose track that is sets it.
			if (category_ == (int)Sound.eCategory.BGM && isPlaying()) { 
				Sound.Instance.setBGMVolume(sound_id_, volume);
			}
		}

		public bool isPlaying() {
			switch(category_) {
				case (int)Sound.eCategory.BGM: {
					return Sound.Instance.isPlayingBGM(sound_id_);
				}
				case (int)Sound.eCategory.SE: {
					return Sound.Instance.isPlayingSE(sound_id_);
				}
			}

			return false;
		}

		public float getVolume() {
			switch(category_) {
				case (int)Sound.eCategory.BGM: {
					// A track that is not playing yet starts from silence.
					return isPlaying() ? Sound.Instance.getBGMVolume(sound_id_,1) : 0;
				}
				case (int)Sound.eCategory.SE: {
					// SE volume is not tracked, so a fade on an SE always starts from 1.0.
					return 1.0f;
				}
			}
			return 0;
		}

		/**
		 * 破棄.
		 * 再生中であれば、音声は停止されます.
		 */
		public override void release() {
			// Only BGM is stopped on release; SEs keep playing, which lets playSE delete its actor
			// right after starting the sound.
			if(category_ == (int)Sound.eCategory.BGM) {
				stop();
			}
			base.release();
		}

		/**
		 * 停止.
		 */
		public void stop() {
			switch(category_) {
				case (int)Sound.eCategory.BGM: {
					// Sound stops the playing BGM, which may already be another actor's track.
					if(isPlaying()) {
						Sound.Instance.stopBGM();
					}
				}break;
				case (int)Sound.eCategory.SE: {
					Sound.Instance.stopSE(sound_id_);
				}break;
			}
		}

		/**
		 * アクターコマンドを生成します.
		 * @param [in] arg コマンド引数.
		 * @return 生成されたコマンド.
		 */
		protected override JalrinexActorCommand generateActorCommand(JalrinexActorCommandArg arg) {
			JalrinexActorCommand cmd = base.generateActorCommand(arg);

			switch(cmd.cmd) {
				case CMD_SOUND_VOL_FADE: {
					// The fade's starting volume is captured when the command is created, so a
					// fade always begins from the current level.
					cmd.parg1 = JalrinexInternalLibs.fToI( getVolume() );
				}break;
			}

			return cmd;
		}

		/**
		 * 状態を更新します.
		 * @param [in] cmd 指示コマンド.
		 * @param [in] t 時間(0.0～1.0).
		 */
		protected override void updateCommand(JalrinexActorCommand cmd, float t) {
			base.updateCommand(cmd, t);

			float vol;

			switch(cmd.cmd) {
				case CMD_SOUND_VOL_FADE: {
					// Linear fade: from 1.0 to 0.0, t=0.25 gives 0.75.
					vol = JalrinexLibs.lerp( JalrinexInternalLibs.iToF(cmd.parg1), JalrinexInternalLibs.iToF(cmd.arg1), t);
					setVolume(vol);

					// Reaching zero stops the BGM while it is still the one playing; a track replaced
					// by a new one is faded out by Sound itself.
					if(vol <= 0.0f) {
						stop();
					}
				}break;
			}
		}
	}

}//namespace jalrinex
