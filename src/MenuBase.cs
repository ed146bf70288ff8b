using UnityEngine;

/// <summary>
/// パネルスクリプトの基底クラス.
/// シーンマネージャがパネルのインスタンスにアタッチし、Awakeでパネルを取得する.
/// </summary>
public class MenuBase : MonoBehaviour
{
	/// <summary>
	/// このパネルのUGUIPanel（なければnull）.
	/// </summary>
	public UGUIPanel Panel
	{
		get;
		private set;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected virtual void Awake()
	{
		Panel = GetComponent<UGUIPanel>();
	}
}
