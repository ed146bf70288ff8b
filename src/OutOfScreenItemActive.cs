/*
 * Each frame, this checks whether the object's position in the menu camera's viewport lies beyond
 * a 0.125 margin on any side, then deactivates or activates every collected child Item to match.
 * Children are gathered once in Start, and the camera assigned in the inspector is replaced by
 * SceneBase.MenuCamera at that point.
 */
using System.Collections.Generic;
using UnityEngine;

public class OutOfScreenItemActive : MonoBehaviour {
	public Camera _setCamera;		//!< 監視カメラ
	public UGUIScrollListContent content;


	// マージン
	private float margin = 0.125f;

	// 比較値
	private float negativeMargin, positiveMargin;

	// アイテム管理
	private List<Item> items;

	// Use this for initialization
	void Start () {
		// GetComponentsInChildren skips inactive objects by default, so Items already inactive at
		// Start are never tracked.
		items = new List<Item>();
		// child
		foreach (var child in GetComponentsInChildren<Item>())
		{
			items.Add(child);
		}
		// このカメラ
		// AppliBillboard.cs参照
		_setCamera = SceneBase.MenuCamera;
		// The visible range is (-0.125, 1.125) on both axes. For example, x = 1.1 counts as
		// inside, while x = 1.125 counts as outside because the bounds are exclusive.
		negativeMargin = 0 - margin;
		positiveMargin = 1 + margin;
	}
	
	// Update is called once per frame
	void Update () 
    {

		// 外部
		if (isOutOfScreen())
		{
			foreach (var item in items)
			{
				// SetActiveItem runs on every frame even when the state is unchanged, so each
				// Item's hit rect is reapplied every frame.
				item.SetActiveItem(false);
			}
		}
		// 内部
		else
		{
            foreach (var item in items)
			{
				// activeにする
				item.SetActiveItem(true);
			}
		}
		
	}
	
	private bool isOutOfScreen()
	{
		var screenPosition = _setCamera.WorldToViewportPoint(transform.position);
		// Replacing z has no effect on the result, since only x and y are tested.
		screenPosition.z = transform.position.z;
		if (screenPosition.x <= negativeMargin || screenPosition.x >= positiveMargin ||
			screenPosition.y <= negativeMargin || screenPosition.y >= positiveMargin)
		{
			return true;
		}
		return false;
	}
}
