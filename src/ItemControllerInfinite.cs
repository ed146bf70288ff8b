/*
 * After InfiniteScroll setup, registers a handler that writes each recycled row's index into the
 * row's Item. It also lets the parent ScrollRect move without bounds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 無限スクロール テキスト表示を制御する例
/// </summary>
[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerInfinite : UIBehaviour, IInfiniteScrollSetup
{
	public void OnPostSetupItems()
	{
		GetComponent<InfiniteScroll>().onUpdateItem.AddListener(OnUpdateItem);
		GetComponentInParent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;
	}

	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		Item item = obj.GetComponentInChildren<Item>();
		item.UpdateItem(itemCount, 0);
	}
}
