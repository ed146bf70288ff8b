using UnityEngine;


/// <summary>
/// シーンマネージャーのベースクラス
/// </summary>
public abstract class SceneManagerBase<T> : Singleton<T>
	where T : MonoBehaviour, new() {
	/// <summary>
	/// シーマネにひもづいた、ネストされてるステートのTypeのリスト
	/// </summary>
	protected System.Type[] states_;
	/// <summary>
	/// 直前のステート
	/// </summary>
	protected int prevState_;
	/// <summary>
	/// 現在のステート
	/// </summary>
	protected int nowState_;
	/// <summary>
	/// 現在のステートのコンポーネント
	/// </summary>
	protected StateBase stateComponent_;
	/// <summary>
	/// シーマネにひもづいた、ネストされてるゲームオブジェクトを格納するテーブル
	/// </summary>
	protected PanelData[] panels_;

	/// <summary>
	/// 現在のステートを取得します。
	/// </summary>
	public int NowState{
		get{return this.nowState_;}
	}


	/// <summary>
	/// シーマネの終了処理
	/// </summary>
	protected override void OnDestroy() {
		// Each manager tears down its own states and panels when it is destroyed, even without an
		// explicit end call.
		end();

		base.OnDestroy ();
	}

	/// <summary>
	/// シーマネの終了処理
	/// </summary>
	public virtual void end() {
		// シーマネに連鎖しているステートをすべて終了させる
		if( StateSystem.Instance != null && !SceneBase.IsTransitScene ) {
			StateSystem.Instance.stopStateAll();
		}

		// プレハブの各要素をクリアする
		if (panels_ != null)
		{
			foreach (PanelData data in panels_)
			{
				if (data == null)
					continue;
				data.prefab = null;
				// ゲームオブジェクトとして残ってたら削除
				if (data.panel != null)
					DestroyImmediate(data.panel);
				data.panel = null;
			}
			for (int i = 0; i < panels_.Length; i++)
				panels_[i] = null;
			panels_ = null;
		}
	}

	/// <summary>
	/// ベースのセットアップ
	/// </summary>
	protected void setupBase( int panel_num, int state_num ) {
		// ステート管理テーブル
		states_ = new System.Type[state_num];
		// パネルは基本的に計算して求められないため、テーブルを作って、お手製プレハブ要素管理テーブルを初期化する
		panels_	= new PanelData[panel_num];
	}
	/// <summary>
	/// ステート管理テーブルにお手製ステートを追加する
	/// </summary>
	/// <param name="state_id">ステートのID</param>
	/// <param name="type">ステートのタイプ</param>
	protected void setStateType( int state_id, System.Type type ) {
		states_[state_id] = type;
	}
	/// <summary>
	/// プレハブ要素管理テーブルにお手製ステートを入れる
	/// </summary>
	/// <param name="panel_id">パネルのID</param>
	/// <param name="obj">該当ステートにあたるプレハブ</param>
	public void setPanel( int panel_id, GameObject obj ) {
		// Ignored after end has cleared the table, so a late call does nothing.
		if( panels_ == null ) return;
		if( panels_[panel_id] == null )
			panels_[panel_id] = new PanelData();
		panels_[panel_id].prefab = obj;
	}
	/// <summary>
	/// プレハブ要素管理テーブルからゲームオブジェクトを取得する
	/// </summary>
	/// <returns>ゲームオブジェクト</returns>
	/// <param name="panel_id">取得したいパネルのID</param>
	public GameObject getPanel( int panel_id ) {
		// Only this getter checks the range; a valid id whose slot was never set still throws when
		// read.
		if (panels_.Length <= panel_id || panel_id < 0) {
			Debug.LogWarning ("Panel Index Over. : " + panel_id);
			return null;
		}
		return panels_[panel_id].panel;
	}

	/// <summary>
	/// ステート変更
	/// </summary>
	/// <returns>チェンジしたステートのハンドル</returns>
	/// <param name="reqState">チェンジしたいステートのID</param>
	public StateBase changeState(int reqState) {
		return changeState (reqState, false);
	}
	/// <summary>
	/// ステート変更
	/// </summary>
	/// <returns>チェンジしたステートのハンドル</returns>
	/// <param name="reqState">チェンジしたいステートのID</param>
	/// <param name="isParallelRun">同時実行かどうか</param>
	public StateBase changeState(int reqState, bool isParallelRun) {
		// prevState_ is updated even when reqState equals the current state.
		this.prevState_ = this.nowState_;
		this.nowState_ = reqState;
		StateSystem system = StateSystem.Instance;

		// ステート変更時のステートの処理
		if (isParallelRun == false) {
			// A normal change stops every running state; a parallel change only pauses the
			// previous one and keeps it for a later resume.
			system.stopStateAll();
		} else {
			system.pauseState(this.states_[prevState_]);
		}
		system.runState(this.states_[reqState]);
		
		// ステートのハンドル取得
		stateComponent_ = system.getState(this.states_[reqState]);

		return stateComponent_;
	}

	/// <summary>
	/// プレハブ要素管理テーブルのアクティブ状態変更
	/// </summary>
	/// <returns>MenuBaseのコンポーネントのハンドル</returns>
	/// <param name="panel">プレハブ要素のID</param>
	/// <param name="isActive">アクティブにするか、インアクティブにするか</param>
	public MenuBase setActivePanel(int panel, bool isActive) {
		return setActivePanel(panel, isActive, false);
	}
	/// <summary>
	/// プレハブ要素管理テーブルのアクティブ状態変更
	/// </summary>
	/// <returns>MenuBaseのコンポーネントのハンドル</returns>
	/// <param name="panel">プレハブ要素のID</param>
	/// <param name="isActive">アクティブにするか、インアクティブにするか</param>
	/// <param name="isImmediate">すべて終了後に消すかどうか	(購入メニューはイレギュラー)</param>
	public MenuBase setActivePanel(int panel, bool isActive, bool isImmediate) {
		// Returns null when the panel is deactivated or is not registered.
		MenuBase menu = null;
		// panels_が生成されてない場合
		if(panels_ == null)
			return null;
		// panel_が要素として入ってない場合
		if (panels_[panel] == null)
			return null;

		// アクティブにする場合
		if (isActive) {
			// 一応非アクティブにする前提でパネルを処理する
			setActivePanel (panel, false, true);
			// Runs on the prefab, before it is instantiated, so changes made here are carried into
			// the new copy.
			preAttachPanelComponent( panel, isActive, panels_[panel].prefab );
			// パネルのエンティティ化
			panels_[panel].panel = Object.Instantiate (panels_ [panel].prefab) as GameObject;
			// エンティティをレンダリングの対象に登録
			SceneBase.bindMenuRoot (panels_ [panel].panel);
			// エンティティにコンポーネントアタッチ
			menu = attachPanelComponent (panel, isActive, panels_ [panel].panel);
			// アクティブにする
			Libs.SetActive(panels_ [panel].panel, true);
			// Startメソッドの呼び出し
			panels_ [panel].panel.SendMessage("OnStartActive", SendMessageOptions.DontRequireReceiver);
			// Panelコンポーネント取得(あれば呼び出す)
			UGUIPanel pan = panels_ [panel].panel.GetComponent<UGUIPanel> ();
			if (pan != null) {
				// Scaling is applied only after the panel is bound and active.
				pan.apply (Configs.BASE_RESOLUTION);
			}

		// アクティブでない場合
		} else if( panels_[panel].panel != null ) {
			// すぐに消すとき
			if( isImmediate )
				Object.DestroyImmediate( panels_[panel].panel );
			else
				Object.Destroy( panels_[panel].panel );
			panels_ [panel].panel = null;
		}
		return menu;
	}

	// パネルにコンポーネントをアタッチする
	protected abstract MenuBase attachPanelComponent(int panel, bool isActive, GameObject panelObj);

	// パネルにコンポーネントをアタッチする“前”の処理
	protected virtual void preAttachPanelComponent(int panel, bool isActive, GameObject panelObj) {}

	/// <summary>
	/// シーマネで使うプレハブ要素を管理するクラス
	/// </summary>
	protected class PanelData
	{
		public GameObject prefab;
		/// <summary>
		/// null while the panel is inactive.
		/// </summary>
		public GameObject panel;	// プレハブ要素をGameObject化したものを入れる
	}
}
