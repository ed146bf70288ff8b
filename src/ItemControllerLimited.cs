/*
 * Limits an InfiniteScroll list to max rows. It sizes the content to hold them, makes the
 * ScrollRect spring back at its ends and hides rows outside the range.
 */
using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// 無限スクロールの移動範囲制限 テキスト表示を制御する例
/// </summary>
[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLimited : UIBehaviour, IInfiniteScrollSetup
{
	[Range(1, 999)]
	[SerializeField]
	private int max = 16;

	public void OnPostSetupItems()
	{
		var is2 = GetComponent<InfiniteScroll>();
		is2.onUpdateItem.AddListener(OnUpdateItem);
		GetComponentInParent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Elastic;

		var rect = GetComponent<RectTransform>();
		var size = rect.sizeDelta;
		// For example, ItemScale 40 and max 16 give a content height of 640.
		size.y = is2.ItemScale * max;
		rect.sizeDelta = size;
	}

	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		// With max 16, indices 0 to 15 are shown; index -1 and index 16 are hidden.
		if (itemCount < 0 || itemCount >= max)
		{
			obj.SetActive(false);
		}
		else
		{
			obj.SetActive(true);
			Item item = obj.GetComponentInChildren<Item>();
			item.UpdateItem(itemCount, 0);
		}
	}
}
