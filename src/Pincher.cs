/*
 * Reports pinch gestures and mouse-wheel scrolls through OnPinch as a screen position and a zoom
 * amount. For two touches, the amount is the change in scaled finger distance since the last
 * frame, and the center stays at the midpoint taken when a touch began. A wheel scroll sends the
 * pointer position and the axis value times 100.
 */
using UnityEngine;

public class Pincher : MonoBehaviour
{
	/// <summary>
	/// パラメータ変更イベント用
	/// </summary>
	public System.Action< Vector2, float > OnPinch;

	float getInterval()
	{
		var	scale = new Vector2(  Screen.width / Configs.BASE_RESOLUTION.x, Screen.height / Configs.BASE_RESOLUTION.y ); 
		
		var	touch0 = Input.touches[ 0 ].position;
		var	touch1 = Input.touches[ 1 ].position;
		touch0.x *= scale.x;
		touch0.y *= scale.y;
		touch1.x *= scale.x;
		touch1.y *= scale.y;

		return Vector2.Distance( touch0, touch1 );
	}

	float	interval_;
	Vector2	center_;
    void	Update()
	{
		//マルチタッチ
		if (Input.touchCount >= 2 )
		{
			// Resetting here makes the first frame of a new pinch report 0.
			if( Input.touches[ 0 ].phase == TouchPhase.Began || Input.touches[ 1 ].phase == TouchPhase.Began ){
				interval_ = getInterval();
				center_ = Input.touches[ 1 ].position - Input.touches[ 0 ].position;
				center_ = Input.touches[ 0 ].position + center_ * 0.5f;
			}
			
			var	now = getInterval();
			var wheel = now - interval_;
			
			if( OnPinch != null ) OnPinch( center_, wheel );
	
			interval_ = now;
		}else{
			// Zero when fewer than two fingers are down, so a stale distance is never reused.
			interval_ = 0.0f;
		}

		//マウスホイール
		var wheel_ = Input.GetAxis( "Mouse ScrollWheel" );
		if( Mathf.Abs( wheel_ ) > 0.0f && OnPinch != null ) OnPinch( Input.mousePosition, wheel_ * 100.0f );
	}

	float	prev_wheel_;
}
