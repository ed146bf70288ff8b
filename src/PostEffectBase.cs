/*
 * Base for post effects that the manager attaches to a camera. apply records the camera and id,
 * and attaches a component of type effect_type_ to the camera's GameObject as core_ if a subclass
 * set that type first. remove destroys core_ and sets the flag that the manager reads through
 * isDestroyOK before it destroys this component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// ポストエフェクトのベースクラス
/// </summary>
[ExecuteInEditMode()]
public class PostEffectBase : MonoBehaviour
{
	/**
	 * 展開中のエフェクト
	 */
	public PostEffectManager.PostEffectID ID{ private set; get; }

	protected System.Type effect_type_;
	protected Component core_;
	protected Camera target_;
	protected bool is_destroy_ok_ = false;

	public bool IsApply = false;

	public virtual void apply( Camera target , PostEffectManager.PostEffectID id )
	{
		if( target == null )
		{
			// nullで指定されたらgameobjectにあるカメラに付ける
			target = this.GetComponent<Camera>();
		}
		target_ = target;
		ID = id;

		// If effect_type_ is left null, nothing is attached.
		if( effect_type_ != null )
		{
			core_ = Libs.attachComponent( effect_type_ , target.gameObject );
		}
	}
	public virtual void remove()
	{
		if( core_ != null )
		{
			Destroy( core_ );
			core_ = null;
		}

		this.target_ = null;
		is_destroy_ok_ = true;

	}
	public bool isDestroyOK()
	{
		return is_destroy_ok_;
	}

	public virtual void setParam( string param_name , float value )
	{
	}

	public virtual void setParam( string param_name , bool value )
	{
	}

	public virtual void setParam( string param_name , Texture2D value )
	{
	}


	/**
	 * 更新
	 */
	public virtual void Update()
	{
		// Setting IsApply, for example from the inspector in edit mode, applies with a null
		// camera, so the Camera on this object is used.
		if( IsApply )
		{
			apply( null , ID );
			IsApply = false;
		}
	}
}
