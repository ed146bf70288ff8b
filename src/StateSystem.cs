/*
 * 
 * 
 * StateSystem
 * ・常駐するMonoBehaviourを監視し、指定されたStateを実行するように管理するマネージャ
 * ・Stateは処理の流れをメソッドとして書くことができる、マルチスレッドの簡易版かも知れない
 * 
 * 
 */
using UnityEngine;
using System.Collections.Generic;

/*-----------------------------------------*/
public class StateSystem : MonoBehaviour
{
	/*-----------------------------------------*/
	void Update()
	{
		// The scan restarts after each removal, since the list changes during foreach. All
		// finished states go in one frame.
		bool removed = true;
		while (removed)
		{
			removed = false;
			foreach (StateBase state in g_stateList) {
				if (state.isActionEnd() ){
					destroyState(state);
					removed = true;
					break;
				}
			}
		}
	}
	
	void OnDestroy()
	{
		stopStateAll();
		
		if( g_stateList != null )
		{
			g_stateList.Clear();
			g_stateList = null;
		}
	}
	
	/*-----------------------------------------*/
	public void runState(System.Type type)
	{
		// 既に存在するステートのリストを取得
		StateBase state = getState(type);
		
		
		// Only one state of each type exists; running it again only resumes it if it is paused,
		// starting its action again since pausing stopped it.
		if (state == null)
		{
			// 存在しなければ新規実行
			addState(type);
		}else
		{
			// 存在していたら再開
			if ( state.isPause() )
			{
				state.resume();
				state.startAction();
			}
		}
	}
	
	
	/*-----------------------------------------*/
	public void stopState(System.Type type)
	{
		StateBase state = getState(type);
		
		// 指定したステートが見つかれば破棄する
		if(state != null)
		{
			destroyState(state);
		}
	}
	
	/*----------------------------------------*/
	public void stopStateAll()
	{
		if( g_stateList == null )
		{
			return;
		}
		
		// destroyState removes the first entry each time, so the loop ends once the list is empty.
		while(g_stateList.Count > 0)
		{
			destroyState( g_stateList[0] );
		}		
	}
	
	/*-----------------------------------------*/
	public void pauseState(System.Type type)
	{
		StateBase state = getState(type);
		
		if ( state == null )
		{
			return;
		}
		
		// 指定したステートの処理を中断する
		state.pause();
	}

	/*-----------------------------------------*/
		/// イベントが終了して次に進んでよいかどうか
	public bool isEndState(System.Type type)
	{
		StateBase state = getState(type);
		
		if(state != null)
		{
			return state.isActionEnd();
		}		
	
		// A missing state counts as ended, so code waiting on a destroyed state can go on.
		return true;
	}
	
	/*-----------------------------------------*/
	// Stateを返す
	public StateBase getState(System.Type type)
	{
		if( g_stateList != null )
		{
			foreach(StateBase state in g_stateList)
			{
				// Matches the exact type only; a subclass of the requested type is not found.
				if(state.GetType() == type)
				{
					return state;
				}
			}
		}
		
		return null;
	}
	
	/*-----------------------------------------*/
	public void sendMessage(StateMessage msg, StateBase srcState)
	{
		// 送信元を情報に登録
		msg.srcState = srcState;
		
		// 全てのステートにメッセージを配送する
		// A copy, as a handler may run or stop states while the message goes round.
		foreach (StateBase state in g_stateList.ToArray())
		{
			state.onRecvMessage(msg);
		}
	}
	
	/*-----------------------------------------*/
	private List<StateBase> g_stateList = new List<StateBase>();
	
	/*-----------------------------------------*/
	void addState(System.Type type)
	{
		// ステートの実行用ゲームオブジェクト生成
		GameObject stateObj = new GameObject("StateObject");
		// If the added component isn't a StateBase, the as-cast gives null.
		StateBase state = stateObj.AddComponent(type) as StateBase;
		
		// 指定した型がなければ削除
		if (state == null)
		{
			Debug.LogWarning("[StateSystem] unknown state type  : " + type);
			Destroy(stateObj);
			stateObj = null;
			
			return;
		}
		
		// States live under the StateSystem object, which survives scene loads.
		stateObj.transform.parent = transform;
		
		// 実行対象としてリストに追加
		g_stateList.Add(state);

		state.startAction();
	}
	
	/*-----------------------------------------*/
	void destroyState(StateBase state)
	{
		// The coroutine is stopped before the list removal and the Destroy call.
		state.stopAction();
		
		g_stateList.Remove(state);
		Destroy(state.gameObject);
		state = null;
	}

	private static StateSystem _instance = null;
	public static StateSystem Instance{ get { return _instance; } }

	/// <summary>
	/// Creates the single manager once; Instance stays null until this is called.
	/// </summary>
	public static StateSystem createInstance()
	{
		if(_instance == null)
		{
			GameObject stateSystemObj = new GameObject(typeof(StateSystem).Name);
			_instance = Libs.attachComponent<StateSystem>(stateSystemObj);
			// Kept across scene loads, so states can outlive SceneBase transitions unless stopped.
			DontDestroyOnLoad(stateSystemObj);
		}
		return _instance;
	}
}
