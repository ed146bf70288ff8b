using UnityEngine;

public abstract class PlayEventBase : MonoBehaviour
{
	public enum	eEvent
	{
		Show,
		Hidden,
	}//end enum eEvent

	/// <summary>
	/// Runs on every activation, so Show can fire many times.
	/// </summary>
	void OnEnable()
	{
		OnEvent( eEvent.Show );
	}

	void OnDisable()
	{
		OnEvent( eEvent.Hidden );
	}

	/// <summary>
	/// 出現、消滅のイベント通知
	/// </summary>
	/// <param name="id">通知イベント番号</param>
	protected abstract void OnEvent( eEvent id );
}//end class PlayEventBase
