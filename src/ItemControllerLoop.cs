/*
 * Once InfiniteScroll setup is done, switches the parent ScrollRect to unrestricted movement and
 * records that setup has finished.
 */
using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// 無限スクロールループ版 テキスト表示を制御する例
/// </summary>
[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLoop : UIBehaviour, IInfiniteScrollSetup
{
	bool isSetuped = false;

	public void OnPostSetupItems()
	{
		GetComponentInParent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;
		isSetuped = true;
	}

	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		// Rows are filled only while setup is unfinished; after the flag is set, each call returns
		// at once.
		if (isSetuped)
		{
			return;
		}

		Item item = obj.GetComponentInChildren<Item>();
		item.UpdateItem(itemCount, 0);
	}
}
