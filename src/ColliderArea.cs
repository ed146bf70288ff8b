/*
 * Every CheckTiming seconds, enables this object's collider only while its bounds intersect
 * CheckBounds shrunk by half the collider's size. When OnCheckCB is set, it also reports the same
 * test against CheckCBBounds.
 */
using UnityEngine;

public class ColliderArea : MonoBehaviour
{
	public delegate void OnCheck(bool isEnable);
	public Bounds CheckBounds;
	public OnCheck OnCheckCB;
	public Bounds CheckCBBounds;
	public float CheckTiming = 0.1f;

	private Collider[] check_colliders;
	private float last_check_time;

	void Awake()
	{
		initColliders();
	}
	
	public void initColliders()
	{		
		this.check_colliders = new Collider[1];
		this.check_colliders[0] = this.GetComponent<Collider>();
	}
	
	void Update ()
	{
		if(this.check_colliders != null) {
			float now_time = Time.time;
			// last_check_time starts at 0, so the first check runs once Time.time reaches
			// CheckTiming.
			if(now_time - this.last_check_time >= this.CheckTiming) {
				this.check();
				this.last_check_time = now_time;
			}
		}
	}
	
	public void check()
	{
		if(this.check_colliders != null) {
			foreach(Collider col in this.check_colliders) {
				if(col == null) {
					continue;
				}

				// A disabled collider's bounds are empty at the origin, so it is enabled to read its
				// real bounds before the decision below.
				col.enabled = true;
				Bounds col_b = col.bounds;
				// Example: a CheckBounds size of 10 with a collider size of 2 gives a test box of
				// size 9, pulling each face in by 0.5.
				Bounds b = new Bounds(this.CheckBounds.center, this.CheckBounds.size - (col_b.size * 0.5f));
				col.enabled = col_b.Intersects(b);
				
				if(this.OnCheckCB != null) {
					b = new Bounds(this.CheckCBBounds.center, this.CheckCBBounds.size - (col_b.size * 0.5f));
					this.OnCheckCB(col_b.Intersects(b));
				}
			}
		}
	}
}
