/*
 * Plays sound effects and background music by clip name, using clip lists set in the inspector.
 * Awake clamps the master volumes and builds name-keyed dictionaries from se_clip and bgm_clip. It
 * keeps the first instance as the static Instance and adds two BGM and ten SE AudioSources to this
 * object. An SE plays on an idle source or, failing that, on the source started longest ago.
 * Starting a BGM fades the current source out over BGM_FADE_TIME and plays the new track on the
 * other source, so the two alternate.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Sound : MonoBehaviour
{

	/// <summary>
	/// Sound category of a Jalrinex sound actor; the values are eJalrinexSoundCategory's.
	/// </summary>
	public enum eCategory
	{
		SE = (int)Jalrinex.eJalrinexSoundCategory.SE,
		BGM = (int)Jalrinex.eJalrinexSoundCategory.BGM,
	};

	/// <summary>
	/// Member names are used as BGM keys through ToString. getBGMData also uses a member's number
	/// as an index into bgm_clip.
	/// </summary>
	public enum eBGMRoot
	{
		bgm_001,
		bgm_002,

		Max,
	};

	
	/// <summary>
	/// Member names are used as SE clip keys. Invalid takes 0, so se_0001 is 1, se_1001 is 7 and
	/// title_call_00 is 14.
	/// </summary>
	public enum eSERoot
	{
		Invalid = 0,
		
		se_0001,
		se_0002,
		se_0003,
		se_0004,
		se_0005,
		se_0006,

		se_1001,
		se_1002,
		se_1003,
		se_1004,
		se_1005,
		se_1006,
		se_1007,

		title_call_00,
		title_call_01,
		title_call_02,
		title_call_03,
		title_call_04,
		title_call_05,
		title_call_06,

		Max,
	};
	
	/// <summary>
	/// A clip plus its own volume, which is multiplied by the master volume whenever the clip is
	/// played.
	/// </summary>
	[Serializable]
	public class Data
	{
		public AudioClip	clip;
		public float		volume =1.0f;
		
		public Data()
		{
			this.volume =1.0f;
		}
		public Data( AudioClip clip )
		{
			this.clip = clip;
			this.volume =1.0f;
		}
	};
	
	public List<Data> bgm_clip;
	public List<Data> se_clip;
	
	private Dictionary<string, Data>	bgm_clip_inner = null;
	
	[SerializeField]
	public 	float		SEMasterVolume = 1.0f;
	[SerializeField]
	public 	float		BGMMasterVolume = 1.0f;

	public 	static float		BGM_VOLUME_DEFAULT = 1.0f;
	
	/// <summary>
	/// Key of the most recently started BGM; Update uses it to look up the clip volume again.
	/// </summary>
	public 	string		LastPlayingBGM { get; private set; }
	
	const	int		BGM_SOURCE_NUM = 2;
	const	int		SE_SOURCE_NUM = 10;
	
	const	float	BGM_FADE_TIME = 1.0f;
	
	/// <summary>
	/// The two BGM sources take turns, and bgm_stop_routine holds the fade-out coroutine running on
	/// each one.
	/// </summary>
	AudioSource[]	bgm_audio = new AudioSource[BGM_SOURCE_NUM];
	Coroutine[]		bgm_stop_routine = new Coroutine[BGM_SOURCE_NUM];
	int				bgm_audio_index = 0;
	
	public AudioSource[] BGMClip
	{
		get{ return this.bgm_audio; }
	}

	AudioSource[]	se_audio = new AudioSource[SE_SOURCE_NUM];
	/// <summary>
	/// Time.time at which each SE source was last claimed, used to find the oldest one when none is
	/// idle.
	/// </summary>
	float[]			se_start_time = new float[SE_SOURCE_NUM];
	Dictionary<string, Data>	se_clip_inner = null;
	
	const	int		SE_PACK_START_ID = 80000;
	const	int		SE_PACK_END_ID = 80099;
	
	class PauseData
	{
		/// <summary>
		/// BGMAudioIndex -1 means there is no BGM to resume after a pause.
		/// </summary>
		public	float	BGMTime = 0.0f;
		public 	int		BGMAudioIndex = -1;
	};
	
	PauseData		pause_data = new PauseData();
	
	/// <summary>
	/// playSE(eSE) casts by number into eSERoot, so OK 1 plays se_0001 and Title_Call_00 14 plays
	/// title_call_00. Invalid -1 has no eSERoot name, so its key is "-1", the lookup fails and the
	/// call returns false.
	/// </summary>
	public enum eSE : int
	{
		OK = 1,
		
		Lever = 2,	// レバー
		Rare = 3,	// ゲームスタート：レア
		Normal = 4,	// ゲームスタート：普通
		Coin = 5,	// リールストップ
		Roulette = 6,
		Janken = 7,
		Pon = 8,		// じゃんけんシングル
		Aikode = 9,	// あいこで
		Sho = 10,		// しょ
		Fever = 11,
		Yappi = 12,
		Zuko = 13,

		Title_Call_00 = 14,
		Title_Call_01 = 15,
		Title_Call_02 = 16,
		Title_Call_03 = 17,
		Title_Call_04 = 18,
		Title_Call_05 = 19,
		Title_Call_06 = 20,
		
		Invalid = -1,
	};

	static Sound	instance = null;
	
	public static Sound Instance { get { return instance; } }
	
	void Awake()
	{
		this.SEMasterVolume = Mathf.Clamp01(this.SEMasterVolume);
		this.BGMMasterVolume = Mathf.Clamp01(this.BGMMasterVolume);
		
		// Dictionaries are built before the duplicate check, so a second Sound builds them too
		// before it is destroyed.
		setupAllDictionary();
		
		if( instance == null )
		{
			instance = this;
		}
		else
		{
			// Only this component is destroyed and the GameObject stays; the return skips adding
			// any AudioSources.
			GameObject.Destroy(this);
			return;
		}
		
		for(int i = 0;i < this.bgm_audio.Length;++i)
		{
			this.bgm_audio[i] = gameObject.AddComponent<AudioSource>();
		}
		
		for(int i = 0;i < this.se_audio.Length;++i)
		{
			this.se_audio[i] = gameObject.AddComponent<AudioSource>();
			// SE sources are kept from starting on their own; each one is only started by
			// playSEInner.
			this.se_audio[i].playOnAwake = false;
		}
	}
	
	// Use this for initialization
	void Start()
	{
	}

	void OnApplicationQuit()
	{
		
	}
	
	public void setupAllDictionary()
	{
		//SE
		this.se_clip_inner = new Dictionary<string, Data>();
		foreach (Data dat in this.se_clip)
		{
			if (dat.clip == null)
			{
				continue;
			}
			// Dictionary.Add throws if two list entries share a clip name; entries without a clip
			// are skipped.
			this.se_clip_inner.Add(dat.clip.name, dat);
		}

		//BGM
		this.bgm_clip_inner = new Dictionary<string, Data>();
		foreach( Data dat in this.bgm_clip )
		{
			if( dat.clip == null )
			{
				continue;
			}
			this.bgm_clip_inner.Add( dat.clip.name, dat );
		}
	}
	
	public void addSEDictionary( string key, Data value )
	{
		this.addDictionary( ref this.se_clip_inner, key, value );
	}
	
	public void addBGMDictionary( string key, Data value )
	{
		this.addDictionary( ref this.bgm_clip_inner, key, value );
	}
	
	public bool isAlreadyRegisterSE( string key )
	{
		return this.se_clip_inner.ContainsKey(key);
	}
	
	public bool isAlreadyRegisterBGM( string key )
	{
		return this.bgm_clip_inner.ContainsKey(key);
	}
	
	/// <summary>
	/// Creates the dictionary if it is null and ignores values without a clip. On a duplicate key
	/// the first value is kept, with no exception.
	/// </summary>
	private void addDictionary( ref Dictionary<string, Data> dict, string key, Data value )
	{
		if( dict == null )
		{
			dict = new Dictionary<string, Data>();
		}
		if( value.clip == null )
		{
			return;
		}
		
		if( !dict.ContainsKey( key ) )
		{
			dict.Add( key, value );
		}
	}
	
	public void removeBGMDictionary( string key )
	{
		this.removeDictionary( ref this.bgm_clip_inner, key );
	}
	
	public void removeSEDictionary( string key )
	{
		this.removeDictionary( ref this.se_clip_inner, key );
	}
	
	/// <summary>
	/// A null dictionary or a missing key does nothing.
	/// </summary>
	private void removeDictionary( ref Dictionary<string, Data> dict, string key )
	{
		if( dict == null )
		{
			return;
		}
		
		if( dict.ContainsKey( key ) )
		{
			dict.Remove( key );
		}
	}
	
	float prev_master_bgm_vol_ = 1.0f;
	
	// Update is called once per frame
	void Update()
	{
		// Reapplies the volume only in a frame where the master BGM volume has changed and a BGM
		// is loaded. The new volume is master × clip volume, so 0.5 × 0.8 gives 0.4; any
		// multiplier passed to playBGM is dropped.
		if (prev_master_bgm_vol_ != this.BGMMasterVolume && this.isPlayingBGM())
		{
			bgm_audio[this.bgm_audio_index].volume = this.BGMMasterVolume * this.bgm_clip_inner[ this.LastPlayingBGM ].volume;
		}

		prev_master_bgm_vol_ = this.BGMMasterVolume;
	}
	
	/// <summary>
	/// ゲーム全体BGM音量をセット
	/// </summary>
	/// <param name="volume">0.0f -- 1.0f</param>
	public void setBGMMasterVolume( float volume ){
		// Not clamped here; Update applies the new value to the current BGM on the next frame.
		this.BGMMasterVolume = volume;
	}
	
	/// <summary>
	/// ゲーム全体SE音量をセット
	/// </summary>
	/// <param name="volume">0.0f -- 1.0f</param>
	public void setSEMasterVolume( float volume ){
		// Not clamped; it only affects SEs started after this call.
		this.SEMasterVolume = volume;
	}
	
	/// <summary>
	/// 未使用の一番音量の小さいSEAudioSourceを取得
	/// </summary>
	/// <returns></returns>
	private AudioSource getUnusedAudioSourceSE()
	{
		AudioSource[] aud = this.se_audio;
		AudioSource res = null;
		
		// 未使用を優先して取得
		if( res == null )
		{
			// The first idle source wins, and its start time is stamped now.
			for( int i=0; i<aud.Length; ++i ){
				if( !aud[i].isPlaying ){
					res = aud[i];
					this.se_start_time[i] = Time.time;
					break;
				}
			}
		}
		
		// 見つからないので一番最初に鳴らしたのを探す
		if( res == null )
		{
			// Otherwise takes the smallest start time: with times 3.0, 1.5 and 2.0, index 1 is
			// reused. If no time is below now, index 0 is used.
			float min = Time.time;
			int idx = 0;
			for( int i=0; i<aud.Length; ++i ){
				if( se_start_time[i] < min ){
					min = se_start_time[i];
					idx = i;
				}
			}
			
			res = aud[idx];
			this.se_start_time[idx] = Time.time;
		}
		
		return res;
	}
	
	public void playSEIndex(int idx, bool bLoop)
	{
		// Indices outside 0 to Count-1 return without playing.
		if (this.se_clip_inner.Count <= idx || idx < 0)
		{
			return;
		}

		Data dat = getSEIndex(idx);
		if (dat == null)
		{
			return;
		}
		
		playSEInner(dat, bLoop);
	}

	public Data getSEIndex(int idx)
	{
		int num = 0;
		// The index counts positions in the dictionary's key enumeration, not in se_clip.
		foreach (string key in this.se_clip_inner.Keys)
		{
			if (num == idx)
			{
				return this.se_clip_inner[key];
			}
			num++;
		}
		return null;
	}

	/// <summary>
	/// SEを鳴らす
	/// </summary>
	/// <param name="name">名前</param>
	/// <param name="bLoop">ループ再生</param>
	public bool	playSE( string name, bool bLoop )
	{
		Data	dat = null;

		if( !this.se_clip_inner.TryGetValue( name, out dat ) )
		{
			return false;
		}
		
		playSEInner( dat, bLoop );
		return true;
	}
	
	/// <summary>
	/// SEを止める
	/// </summary>
	/// <param name="name">Name.</param>
	public void stopSE( string name )
	{
		Data	dat = null;

		if( !this.se_clip_inner.TryGetValue( name, out dat ) )
		{
			return;
		}
		
		// Stops and clears every source currently playing this clip, not only the first.
		for( int i=0; i<this.se_audio.Length; ++i )
		{
			if( this.se_audio[i].isPlaying && this.se_audio[i].clip == dat.clip )
			{
				this.se_audio[i].Stop();
				this.se_audio[i].clip = null;
			}
		}
	}

	public void stopSE()
	{
		for (int i = 0; i < this.se_audio.Length; ++i)
		{
			if (this.se_audio[i].isPlaying)
			{
				this.se_audio[i].Stop();
				this.se_audio[i].clip = null;
			}
		}
	}
	
	/// <summary>
	/// BGMを鳴らす
	/// </summary>
	/// <param name="name">名前</param>
	/// <param name="bLoop">ループ再生</param>
	/// <returns> BGMの長さを返す </returns>
	public float	playBGM( string name, bool bLoop )
	{
		return this.playBGM( name, bLoop, 1.0f );
	}
	public float	playBGM( string name, bool bLoop, float volume )
	{
		return this.playBGM( name, bLoop, volume, 0.0f, 0.0f );
	}
	public float	playBGM( string name, bool bLoop, float volume, float seek, float loop_start )
	{
		// The current BGM starts fading out before the name is looked up, so an unknown name still
		// stops the music and returns 0.
		this.stopBGM();
		
		Data	dat = null;

		if( !this.bgm_clip_inner.TryGetValue( name, out dat ) )
		{
			return 0.0f;
		}

		this.LastPlayingBGM = name;
		AudioSource au = this.bgm_audio[ this.bgm_audio_index ];
		// A fade-out still running on this source would clear the new track when it ends.
		if( this.bgm_stop_routine[ this.bgm_audio_index ] != null )
		{
			StopCoroutine( this.bgm_stop_routine[ this.bgm_audio_index ] );
		}
		
		au.clip = dat.clip;
		// A seek past the end is held at the clip length; for example, 200 on a 120-second clip
		// becomes 120.
		seek = Mathf.Clamp( seek, 0.0f, au.clip.length );
		au.time = seek;
		au.volume = this.getBGMVolume( name, volume );
		au.loop = bLoop;
		au.Play();

		// The return value is the clip's full length, whatever the seek.
		return au.clip.length;
	}
	
	public float getBGMVolume( string name, float volume )
	{
		Data dat = null;
		if( !this.bgm_clip_inner.TryGetValue( name, out dat ) )
		{
			return -1.0f;
		}
		
		// Clip volume × master × the caller's volume, so 0.8 × 0.5 × 1.0 gives 0.4; callers treat
		// the -1 returned for unknown names as a failure.
		return dat.volume * this.BGMMasterVolume * volume;
	}

	public IEnumerator setBGMVolumeFade( string name, float volume )
	{
		yield return StartCoroutine( setBGMVolumeFade(name,volume,BGM_FADE_TIME) );
	}
	public IEnumerator setBGMVolumeFade( string name, float volume, float fade_time )
	{
		float	v = this.getBGMVolume( name, volume );
		
		if( v < 0.0f )
		{
			yield break;
		}

		// iTween fades the current BGM source, and the wait lets a caller yield until the fade has
		// finished.
		iTween.AudioTo( gameObject, iTween.Hash( "audiosource", this.bgm_audio[ this.bgm_audio_index ]
											   , "volume", v
      										   , "time", fade_time ));
		yield return new WaitForSeconds(fade_time);
	}
	
	public void setBGMVolume( string bgm_name, float volume )
	{
		float	v = this.getBGMVolume( bgm_name, volume );
		
		if( v < 0.0f )
		{
			return;
		}

		// Applied to the current source whatever track it holds, with the volume worked out from
		// bgm_name.
		this.bgm_audio[ this.bgm_audio_index ].volume = v;
	}
	
	/// <summary>
	/// 現在流しているBGMを取得
	/// </summary>
	/// <returns>現在流しているBGM</returns>
	public AudioClip getPlayBGM(){
		return this.bgm_audio[ this.bgm_audio_index ].clip;
	}
	
	/// <summary>
	/// BGMを一時停止
	/// </summary>
	public void pauseBGM( bool b_pause )
	{
		if( b_pause )
		{
			this.bgm_audio[ this.bgm_audio_index ].Pause();
		}
		else
		{
			// Play resumes a paused source from where it stopped.
			this.bgm_audio[ this.bgm_audio_index ].Play();
		}
	}
	
	/// <summary>
	/// BGM停止
	/// </summary>
	public void stopBGM()
	{
		if( this.isPlayingBGM() )
		{
			// The fade-out keeps a reference to the old source, while the index moves to the other
			// source: 0 becomes 1, and 1 becomes 0.
			this.bgm_stop_routine[ this.bgm_audio_index ] = StartCoroutine(this.stopBGMCoroutine( this.bgm_audio[ this.bgm_audio_index ] ));
			this.bgm_audio_index = (this.bgm_audio_index+1) % this.bgm_audio.Length;
		}
	}

	private IEnumerator stopBGMCoroutine( AudioSource source )
	{
		iTween.AudioTo(gameObject, iTween.Hash("audiosource", source
		                                             		 , "volume", 0
		                                             		 , "time", BGM_FADE_TIME ));
		yield return new WaitForSeconds(BGM_FADE_TIME);
		// Clearing the clip after the fade is what makes isPlayingBGM report false for this
		// source.
		source.clip = null;
		source.Stop();
	}
	
	public float timeBGM()
	{
		return this.bgm_audio[ this.bgm_audio_index ].time;
	}
	
	public void setBGMTime( float time )
	{
		this.bgm_audio[ this.bgm_audio_index ].time = time;
	}
	
	public bool isPlayingSE()
	{
		for( int i=0; i<this.se_audio.Length; ++i )
		{
			if( this.se_audio[i].isPlaying )
			{
				return true;
			}
		}
		return false;
	}
	
	public bool isPlayingSE( string name )
	{
		// The indexer throws KeyNotFoundException for an unregistered name, whereas playSE returns
		// false.
		AudioClip clip = this.se_clip_inner[name].clip;
		for( int i=0; i<this.se_audio.Length; ++i )
		{
			if( this.se_audio[i].isPlaying && this.se_audio[i].clip == clip )
			{
				return true;
			}
		}
		return false;
	}
	
	public bool isPlayingBGM()
	{
		if( bgm_audio == null )
		{
			return false;
		}
		
		if(bgm_audio.Length < bgm_audio_index)
		{
			return false;
		}
		
		if(bgm_audio[ bgm_audio_index ] == null)
		{
			return false;
		}

		// A source counts as playing whenever it holds a clip, so a paused BGM still counts.
		if( bgm_audio[ bgm_audio_index ].clip != null) 
		{
			return true;
		}
		
		return false;
	}
	
	public bool isPlayingBGM( string name )
	{
		AudioClip clip = this.getPlayBGM();
		if( clip == null )
		{
			return false;
		}
		
		// Compares the clip's asset name, not the dictionary key, so a key added under another
		// name will not match.
		return clip.name == name;
	}
	
	private void playSEInner( Data dat , bool bLoop )
	{
		AudioSource au = this.getUnusedAudioSourceSE();
		if( au == null )
		{
			return;
		}
		
		// A reclaimed source is stopped first, which cuts off the oldest SE.
		au.Stop();
		au.clip = dat.clip;
		au.loop = bLoop;
		au.volume = this.SEMasterVolume*dat.volume;
		au.Play();
	}
	
	void OnApplicationPause(bool pause)
	{
		if(pause == true)
		{
		
			AudioClip au = this.getPlayBGM();
			this.pause_data.BGMAudioIndex = -1;
			if( au != null )
			{
				this.pause_data.BGMAudioIndex = this.bgm_audio_index;
				this.pause_data.BGMTime = this.bgm_audio[ this.pause_data.BGMAudioIndex ].time;
				// Stop resets the playback position, which is why the time was saved just before.
				this.bgm_audio[ this.pause_data.BGMAudioIndex ].Stop();

				// オーディオオブジェクトの破棄をかましてみる
				Libs.LightGC();
			}
		}
		else
		{
			if( this.pause_data.BGMAudioIndex != -1 )
			{
				// On resume, restores the saved position on the same source and restarts it, then
				// clears the marker so a second resume does nothing.
				this.bgm_audio[ this.pause_data.BGMAudioIndex ].time = this.pause_data.BGMTime;
				this.bgm_audio[ this.pause_data.BGMAudioIndex ].Play();
				this.pause_data.BGMAudioIndex = -1;
			}
		}
	}

	//	シンタックス対応
	public bool playSE(eSE num)
	{
		return this.playSE((eSERoot)num, false);
	}

	public bool playSE(eSERoot num)
	{
		return this.playSE(num, false);
	}

	public void playLoopSE(eSERoot num)
	{
		this.playSE(num, true);
	}

	public bool playSE(eSERoot num, bool bLoop)
	{
		// The member name, such as "se_0001", is the dictionary key.
		return this.playSE(num.ToString(), bLoop);
	}

	public bool isPlayingSE(eSERoot num)
	{
		return this.isPlayingSE(num.ToString());
	}

	public void stopSE(eSERoot se) { this.stopSE(se.ToString()); }
	
	//以下は互換性のために残してる
	public float	playBGM( eBGMRoot num ,bool b_loop)
	{
		return this.playBGM(num.ToString(),b_loop, 1.0f);
	}
	public float	playBGM( eBGMRoot num ,bool b_loop, float volume )
	{
		return this.playBGM(num.ToString(), b_loop, volume);
	}
	
	public void setFadeBGM(eBGMRoot num, float volume)
	{
		StartCoroutine(this.setBGMVolumeFade(num.ToString(), volume));
	}
	
	public void setBGMVolume(eBGMRoot num, float volume)
	{
		this.setBGMVolume(num.ToString(), volume);
	}
	
	public float getBGMVolume(eBGMRoot num)
	{
		return this.getBGMVolume(num.ToString(),1.0f);
	}

	public Data getBGMData(eBGMRoot bgm)
	{
		if (this.bgm_clip == null)
		{
			return null;
		}
		if ((int)bgm >= this.bgm_clip.Count || (int)bgm < 0)
		{
			return null;
		}
		// Uses the enum's number as a list index, so bgm_002 returns bgm_clip[1] whatever that
		// entry's clip is named.
		return this.bgm_clip[(int)bgm];
	}


	public bool isPlayingBGM(eBGMRoot bgm)
	{
		return this.isPlayingBGM(bgm.ToString());
	}

	public class BGMLoopData
	{
		public int idx;
		public 	bool is_loop;
		public	int	loop_start;
	};
}
