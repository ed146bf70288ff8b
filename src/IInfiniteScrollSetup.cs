using UnityEngine;

/// <summary>
/// インフィニットスクロールでよく使われる処理の部分的な定義.
/// </summary>
public interface IInfiniteScrollSetup
{
	/// <summary>
	/// アイテムの配置を行った後に呼ばれる.
	/// </summary>
	void OnPostSetupItems();

	/// <summary>
	/// アイテムを更新した時に呼ばれる.
	/// </summary>
	void OnUpdateItem(int itemCount, GameObject obj);
}
