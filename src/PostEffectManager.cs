/*
 * Maps effect ids to PostEffectBase subclasses and keeps at most one live instance per id on the
 * bound camera. Awake fills the type table through registerPostEffects. apply attaches the id's
 * component to the camera set by bindCamera and lets that component configure itself. remove calls
 * the effect's remove and queues it, and Update destroys queued effects once they report
 * isDestroyOK. Instance returns the manager whose Awake ran last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// ポストエフェクトのマネージャー
/// </summary>
public class PostEffectManager : MonoBehaviour
{
	private static PostEffectManager instance_ = null;

	public enum PostEffectID
	{
		Blur			= 0 ,		// ブラー
		Sepia			= 1 ,		// セピア
		Bloom			= 2 ,		// 高輝度
		Twirl			= 3 ,		// ねじり
		Noize			= 4 ,		// ノイズ
		Dash			= 5 ,		// ダッシュ
		FadeBlack		= 6 ,		// 画面暗転
		FadeWhite		= 7 ,		// 画面暗転2
		GodFlear		= 100 ,
		Kaizi			= 101 ,		// 画面回転
		Noize_low		= 102 ,		// ノイズ 2
		Noize_middle	= 103 ,		// ノイズ 3
		Noize_hi		= 104 ,		// ノイズ 4
		Parin			= 105 ,		// パリン
		RunTear			= 106 ,		// 敵の強攻撃前
		CloseTear		= 107 ,		// 敵の強攻撃中
		FireWorks		= 109 ,		// エフェクト準備
		Feather			= 114 ,		// 羽
		StunGun			= 116 ,		// スタンガン
		Smoke			= 118 ,		// 煙
		RunTearOtherStandby	= 119 ,	// 他プレイヤーの効果(溜めの部分)
		RunTearOther	= 120 ,		// 他プレイヤーの効果
		Splatter		= 126 ,		// 飛沫スプラッター
		Degital01		= 129 ,		// デジタルストリーム1
		Thunder			= 134 ,		// 雷
		NearCam_300		= 300 ,		// ブラカメラ 中央
		NearCam_301		= 301 ,		// ブラカメラ キャラ1
		NearCam_302		= 302 ,		// ブラカメラ キャラ2
		NearCam_303		= 303 ,		// ブラカメラ キャラ3
		Quake_200		= 200 ,		// クエイク 中央
		Quake_201		= 201 ,		// クエイク 中央
		Quake_210		= 210 ,		// クエイク 地震
		Quake_211		= 211 ,		// クエイク 地震
		Blur_400		= 400 ,		// ブラー 中央
		Blur_401		= 401 ,		// ブラー
		Color_R			= 1000,		// スクリーンカラー R
		Color_G			= 1001,		// スクリーンカラー G
		Color_B			= 1002,		// スクリーンカラー B
		Noize_berylow	= 2000 ,	// スーパーノイズ
		/// <summary>
		/// MAX follows 2000, so it equals 2001, and it has no registered type.
		/// </summary>
		MAX ,
	};

	private Camera target_camera_;
	/// <summary>
	/// Type table filled by registerPostEffects. Ids missing from it, such as FireWorks or Smoke,
	/// are reported as invalid by apply.
	/// </summary>
	private Dictionary< PostEffectID , System.Type > post_effects_types_;
	/// <summary>
	/// Live effects by id. An id is present from apply until remove.
	/// </summary>
	private Dictionary< PostEffectID , PostEffectBase > post_effects_;
	/// <summary>
	/// Created on the first remove. It holds removed effects until they are destroyed.
	/// </summary>
	private List< PostEffectBase > destroy_list_;

	public static PostEffectManager Instance
	{
		get
		{
			return instance_;
		}
	}

	private void Awake()
	{
		instance_ = this;
		this.post_effects_ = new Dictionary<PostEffectID, PostEffectBase>( 10 );
		this.post_effects_types_ = new Dictionary<PostEffectID, System.Type>( 10 );
		this.registerPostEffects();
	}
	private void Update()
	{
		if( destroy_list_ != null )
		{
			// Steps i back after RemoveAt so the element that slides into slot i is not skipped.
			for( int i = 0 ; i < destroy_list_.Count ; i++ )
			{
				PostEffectBase effect = destroy_list_[i];
				if( effect.isDestroyOK() )
				{
					destroy_list_.RemoveAt( i );
					// DestroyImmediate removes the component at once, while Destroy would wait
					// until the end of the frame.
					DestroyImmediate( effect );
					i--;
				}
			}
		}
	}

	/**
	 * ターゲットとなるカメラ設定
	 */
	public void bindCamera( Camera cam )
	{
		target_camera_ = cam;
	}

	/**
	 * ポストエフェクトを展開する
	 */
	public void apply( PostEffectID id )
	{
		this.applyInner( id );
	}


	/**
	 * 内部実装用
	 */
	private void applyInner( PostEffectID id )
	{
		// bindCamera has to be called first. Without a camera, apply only logs a warning.
		if( target_camera_ == null )
		{
			Debug.LogWarning( "[Error!][PostEffect] not found target cam" );
			return;
		}

		PostEffectBase effect = null;
		// Applying an id that is already live does nothing; its apply is not run again.
		if( this.post_effects_.TryGetValue( id , out effect ) )
		{
			return;
		}

		System.Type type = null;
		if( ! this.post_effects_types_.TryGetValue( id , out type ) )
		{
			Debug.LogWarning( "[Error!][PostEffect] invalid id : " + id );
			return;
		}

		PostEffectBase post_effect = Libs.attachComponent( type , target_camera_.gameObject ) as PostEffectBase;
		post_effect.apply( target_camera_, id );
		this.post_effects_.Add( id , post_effect );
	}

	/**
	 * 指定のポストエフェクトを消す
	 */
	public void remove( PostEffectID id )
	{
		PostEffectBase effect = null;
		if( ! this.post_effects_.TryGetValue( id , out effect ) )
		{
			return;
		}
		if( this.destroy_list_ == null )
		{
			this.destroy_list_ = new List<PostEffectBase>();
		}

		effect.remove();
		this.destroy_list_.Add( effect );
		this.post_effects_.Remove( id );

		// Runs the cleanup pass right away. The base remove sets the flag, so an effect that calls
		// it is destroyed within this call.
		this.Update();
	}

	/**
	 * 全てのポストエフェクトを消す
	 */
	public void removeAll()
	{
		// Keys are copied first because remove deletes from post_effects_, and changing a
		// Dictionary while enumerating it throws.
		PostEffectID[] ids = new PostEffectID[post_effects_.Count];
		int index = 0;
		foreach( PostEffectID id in this.post_effects_.Keys )
		{
			ids[index] = id;
			index++;
		}
		for( int i = 0 ; i < index ; i++ )
		{
			remove( ids[i] );
		}
	}

	/**
	 * 今展開中のポストエフェクト
	 */
	public List< PostEffectBase > getNowApplyingEffects()
	{
		// Returns a copy, so callers can remove effects while walking it.
		List< PostEffectBase > list = new List<PostEffectBase>( this.post_effects_.Count );
		foreach( PostEffectBase effect in this.post_effects_.Values )
		{
			list.Add( effect );
		}
		return list;
	}

	/**
	 * IDから展開中のポストエフェクトを取得
	 */
	public PostEffectBase getPostEffect( PostEffectID id )
	{
		PostEffectBase effect;
		if( ! this.post_effects_.TryGetValue( id , out effect ) )
		{
			return null;
		}
		return effect;
	}


	/*
	 * ポストエフェクトのクラスタイプを登録
	 */
	private void registerClassType(  PostEffectID id , System.Type type )
	{
		// The first type registered for an id wins and later ones are ignored, so calling
		// registerPostEffects again changes nothing.
		if( this.post_effects_types_.ContainsKey( id ) )
		{
			return;
		}
		post_effects_types_.Add( id , type );
	}

	/**
	 * 管理するポストエフェクトの登録
	 */
	public void registerPostEffects()
	{
		registerClassType( PostEffectID.Blur , typeof( PostEffect_Blur ) );
		registerClassType( PostEffectID.Sepia , typeof( PostEffect_Sepia ) );
		registerClassType( PostEffectID.Bloom , typeof( PostEffect_Bloom ) );
		registerClassType( PostEffectID.Twirl , typeof( PostEffect_Twirl ) );
		registerClassType( PostEffectID.Noize , typeof( PostEffect_Noize ) );
		registerClassType( PostEffectID.Dash , typeof( PostEffect_Dash ) );
		// Both fade ids use the same class and differ only in the id passed to apply.
		registerClassType( PostEffectID.FadeBlack , typeof( PostEffect_Fade ) );
		registerClassType( PostEffectID.FadeWhite , typeof( PostEffect_Fade ) );
		registerClassType( PostEffectID.GodFlear , typeof( PostEffect_GodFlear ) );
		registerClassType( PostEffectID.Kaizi , typeof( PostEffect_Kaizi ) );
		registerClassType( PostEffectID.Noize_low , typeof( PostEffect_Noize1 ) );
		registerClassType( PostEffectID.Noize_middle , typeof( PostEffect_Noize2 ) );
		registerClassType( PostEffectID.Noize_hi , typeof( PostEffect_Noize3 ) );
		registerClassType( PostEffectID.Noize_berylow , typeof( PostEffect_Noize4 ) );
		registerClassType( PostEffectID.Parin , typeof( PostEffect_Parin ) );
		registerClassType( PostEffectID.RunTear , typeof( PostEffect_RunTear ) );
		registerClassType( PostEffectID.CloseTear , typeof( PostEffect_CloseTear ) );
		registerClassType( PostEffectID.RunTearOther , typeof( PostEffect_RunTearOther ) );
		registerClassType( PostEffectID.StunGun , typeof( PostEffect_StunGun ) );
		registerClassType( PostEffectID.Splatter , typeof( PostEffect_Splatter ) );
		registerClassType( PostEffectID.Blur_400 , typeof( PostEffect_Blur400 ) );
		registerClassType( PostEffectID.Blur_401 , typeof( PostEffect_Blur401 ) );
		registerClassType( PostEffectID.NearCam_300 , typeof( PostEffect_NearCameraCenter ) );
		registerClassType( PostEffectID.NearCam_301 , typeof( PostEffect_NearCameraChara1 ) );
		registerClassType( PostEffectID.NearCam_302 , typeof( PostEffect_NearCameraChara2 ) );
		registerClassType( PostEffectID.NearCam_303 , typeof( PostEffect_NearCameraChara3 ) );
		registerClassType( PostEffectID.Quake_200 , typeof( PostEffect_Quake_200 ) );
		registerClassType( PostEffectID.Quake_201 , typeof( PostEffect_Quake_201 ) );
		registerClassType( PostEffectID.Quake_210 , typeof( PostEffect_Quake_210 ) );
		registerClassType( PostEffectID.Quake_211 , typeof( PostEffect_Quake_211 ) );
		registerClassType( PostEffectID.Thunder , typeof( PostEffect_Thunder ) );
		registerClassType( PostEffectID.Color_R , typeof( PostEffect_ScreenColor_R ) );
		registerClassType( PostEffectID.Color_G , typeof( PostEffect_ScreenColor_G ) );
		registerClassType( PostEffectID.Color_B , typeof( PostEffect_ScreenColor_B ) );
	}
}
