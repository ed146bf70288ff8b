/* 
//------------------------------------------------------------------
// ステートーベースクラス
//
//  ステート処理は以下の機能を持つ.
//  ・開始メソッド
//  ・ステートへのメッセージ通知
//  ・親への通知
//------------------------------------------------------------------
*/
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public abstract class StateBase : RoutineBase{

	/// <summary>
	/// A subclass sets this true when done; StateSystem.Update then destroys the state.
	/// </summary>
	protected bool isActionEnd_;

	protected void Awake()
	{
		this.outCB_ = new List<OutStateMsgCB>();
	}

	protected void OnDestroy()
	{
		// endAction runs only in play mode.
		if ( Application.isPlaying )
		{
			endAction();
		}

		if (this.outCB_ != null)
		{
			this.outCB_.Clear();
			this.outCB_ = null;
		}
	}

	/// <summary> 状態の実行 </summary>
	protected abstract IEnumerator stateAction();

	/// <summary> 状態の終了 </summary>
	protected virtual void endAction(){}

	/// <summary> 状態への通知 </summary>
	public virtual void onRecvMessage(StateMessage msg){}
	
	
	public bool isActionEnd()
	{
		return isActionEnd_ ;
	}
	
	/// <summary> 状態の開始 </summary>
	public void startAction()
	{
		// Started by name so stopAction can stop it; an inactive object gets no coroutine.
		if(gameObject != null && Libs.GetActive(gameObject))
		{
			StartCoroutine("stateAction");
		}
	}	
	/// <summary> 状態の中断 </summary>
	public void stopAction()
	{
		if(gameObject != null && gameObject != null && Libs.GetActive(gameObject))
		{
			StopCoroutine("stateAction");
		}
	}

	/// <summary> 親クラスへの通知の登録を解除 </summary>
	public void unregistOutMsgCBAll()
	{
		if (this.outCB_ == null)
		{
			return;
		}

		this.outCB_.Clear();
	}

	/// <summary> 親クラスへの通知の登録 </summary>
	public void registerOutMsgCB(OutStateMsgCB cb)
	{
		if (this.outCB_ == null)
		{
			this.outCB_ = new List<OutStateMsgCB>();
		}

		this.outCB_.Add( cb );
	}
	
	/// <summary> 停止 </summary>
	public void pause()
	{
		// Deactivating the object also stops its coroutines, so resuming needs startAction, which
		// restarts stateAction from the beginning.
		Libs.SetActiveSelf(gameObject, false);
	}
	/// <summary> 再開 </summary>
	public void resume()
	{
		Libs.SetActiveSelf(gameObject, true);
	}
	
	public bool isPause()
	{
		return !Libs.GetActive(gameObject);
	}
	
	
	public delegate void OutStateMsgCB(StateMessage recvMsg);
	
	/// <summary> 状態へのメッセージ送信 </summary>
	protected void sendMessage(StateMessage msg)
	{
		// Goes to every state through StateSystem, the sender included.
		StateSystem.Instance.sendMessage(msg, this);
	}

	protected void sendOutMessage(StateMessage msg)
	{
		// Unlike sendMessage, this reaches only the callbacks registered with registerOutMsgCB.
		foreach(OutStateMsgCB cb in outCB_)
		{
			if (cb != null)
			{
				cb(msg);
			}
		}

	}

	protected List<OutStateMsgCB> outCB_;
}
