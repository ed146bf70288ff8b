/*
 * On Awake, applies SortMode to this object's Camera, if it has one.
 */
using UnityEngine;

public class CameraSortMode : MonoBehaviour
{
	public TransparencySortMode SortMode;

	void Awake()
	{
		Camera c = GetComponent<Camera>();
		if(c != null) {
			c.transparencySortMode = this.SortMode;
		}
	}
}
