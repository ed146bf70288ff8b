/*
 * Keeps the world position inside bind_scale, a rectangle centred on its x and y whose extent is
 * multiplied by the lossy scale. LateUpdate clamps the position after the frame's movement. The
 * editor draws the same rectangle as a wire box once Awake has cached the transform.
 */
using UnityEngine;

public class BindPosition : MonoBehaviour
{
	public Rect bind_scale;

	private Transform tr;
	
	[HideInInspector]
	public Vector3 lossy;

	// Use this for initialization
	void Awake ()
	{
		this.tr = transform;
	}

	void OnDrawGizmos()
	{
		if(this.tr != null) {
			this.lossy = this.tr.lossyScale;

			Gizmos.DrawWireCube	(
				new Vector3(this.bind_scale.x * this.lossy.x, this.bind_scale.y * this.lossy.y),
				new Vector3(this.bind_scale.width * this.lossy.x, this.bind_scale.height * this.lossy.y, 0.0f));

		}
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		this.lossy = this.tr.lossyScale;
		Vector3 pos = this.tr.position;

		float x_min = this.bind_scale.x * this.lossy.x - this.bind_scale.width * 0.5f * this.lossy.x;
		float x_max = this.bind_scale.x * this.lossy.x + this.bind_scale.width * 0.5f * this.lossy.x;

		float y_min = this.bind_scale.y * this.lossy.y - this.bind_scale.height * 0.5f * this.lossy.y;
		float y_max = this.bind_scale.y * this.lossy.y + this.bind_scale.height * 0.5f * this.lossy.y;

		// Writes back only when some axis is outside the range, but then clamps both axes.
		// Example: x=0, width=10 and lossy x=2 give the range -10..10.
		if(pos.x < x_min || pos.x > x_max) {
			pos.x = Mathf.Clamp(pos.x, x_min, x_max);
			pos.y = Mathf.Clamp(pos.y, y_min, y_max);
			this.tr.position = pos;
		} else if(pos.y < y_min || pos.y > y_max) {
			pos.x = Mathf.Clamp(pos.x, x_min, x_max);
			pos.y = Mathf.Clamp(pos.y, y_min, y_max);
			this.tr.position = pos;
		}
	}
}
