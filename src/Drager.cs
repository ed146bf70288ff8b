/*
 * Reports mouse drags: while the left button is held, OnDraging receives the screen offset from
 * the press point whenever it exceeds MinDistance.
 */
using UnityEngine;

public class Drager : MonoBehaviour
{
	/// <summary>
	/// ドラッグを認識する最小の移動量
	/// </summary>
	public float MinDistance;

	public System.Action<Vector3> OnDraging;
	
	private Vector3 prev_touch_;
	public Vector3 StartTouchPos{ get { return prev_touch_; } }
	public Vector3 EndTouchPos{ get { return Input.mousePosition; } }
	
	void Update()
	{
		if( Input.GetMouseButtonDown(0) )
		{
			prev_touch_ = Input.mousePosition;
		}
		if( Input.GetMouseButton(0) )
		{
			// The offset is measured from where the press began, not from the last frame, so it
			// grows over the whole drag.
			var v = Input.mousePosition - prev_touch_;
			
			if(v.magnitude > MinDistance)
			{
				if(OnDraging != null) OnDraging( v );
			}
		}
	}
}
