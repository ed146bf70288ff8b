/*
 * Runs transitions between scenes, each a SceneBase subclass named "Scene_" plus an eScene name.
 * startNextScene launches the nextScene coroutine on CoroutinePlayer unless a transition is under
 * way or the scene is already the target. nextScene fades out, ends and destroys the current
 * scene, and reloads the active Unity scene. It then finds or creates the new scene object and
 * runs its load, optionally collects garbage, and fades in. Last it calls start and execute.
 * Static callbacks let other code hook each stage; camera and fade-root lookups are cached in
 * statics.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// シーン基底クラス
/// </summary>
public abstract class SceneBase : LoadObjectsHolder {
	/// <summary>
	/// シーン記号.
	/// </summary>
	public enum eScene {
		Logo,	// ロゴ
		GchLogo,// コラボロゴ
		Title,	// メインメニュー

		Gacha, // ガチャ
		Collection,//コレクション
		MiniGame,//ミニゲーム
		Test,//テスト
		MAX,
	};

	protected abstract IEnumerator load(); // シーンの読み込み
	protected abstract IEnumerator end(); // シーンの終了

	//継基底クラスで記述したい時はオーバーライド
	protected virtual void start(){}
	protected virtual IEnumerator execute(){yield break;}

	//---------------------------------------------------------
	// 関連オブジェクトを取得
	//---------------------------------------------------------
	private const float FadeTime = 0.15f;
	static private Transform menuRoot_;
	public static Transform MenuRoot{
		// The menu root is the menu camera's transform.
		get{ return MenuCamera.transform; }
	}
	
	static private Camera cam_menu_3d_;
	/// <summary> 3D表示カメラ" </summary>
	public static Camera Camera3D{
		get{
			// The tag lookup repeats on every get until a camera is found, then the cached one is
			// returned.
			if(cam_menu_3d_ == null){
				GameObject camera = GameObject.FindGameObjectWithTag("WorldCamera");
				if(camera != null){
					cam_menu_3d_ = camera.GetComponent<Camera>();
				}
			}
			return cam_menu_3d_;
		}
	}
	static private Camera cam_menu_2d_;
	/// <summary> 2D表示カメラ" </summary>
	public static Camera MenuCamera{
		get{
			if(cam_menu_2d_ == null){
				GameObject camera = GameObject.FindGameObjectWithTag("MenuCamera");
				if(camera != null){
					cam_menu_2d_ = camera.GetComponent<Camera>();
				}
			}
			return cam_menu_2d_;
		}
	}

	private static Transform fadeRoot_;
	public static Transform FadeRoot{
		get{
			if (fadeRoot_ == null)
			{
				// Looked up by name among the menu root's children and cached after the first hit.
				fadeRoot_ = MenuRoot.FindChild("global_fade_pos");
			}
			return fadeRoot_;
		}
	}
	//---------------------------------------------------------
	
	private static string nextName_ = " ";
	/// <summary>
	/// MAX stands for no scene yet, both here and in next_.
	/// </summary>
	static private eScene prev_ = eScene.MAX;
	static public eScene Prev
	{
		get{ return prev_;}
	}

	static private eScene next_ = eScene.MAX;
	static public eScene Next
	{
		get{ return next_;}
	}

	/// <summary> シーンを遷移中か </summary>
	static public bool IsTransitScene
	{
		get{ return isTransitScene_; }
		private set{ isTransitScene_ = value; }
	}

	/// <summary> 現在のシーン </summary>
	static public SceneBase NowScene
	{
		get; private set;
	}

	/// <summary> 次のシーンを呼び出す </summary>
	/// <param name="scene"> シーンの種類 </param>
	static public bool startNextScene(eScene scene, FadeSystem.eType fade_type)
	{
		return startNextScene(scene, fade_type, true);
	}
	/// <summary> 次のシーンを呼び出す </summary>
	/// <param name="scene"> シーンの種類 </param>
	static public bool startNextScene(eScene scene, FadeSystem.eType fade_type, bool isGC)	{
		
		// Refused while a transition runs, or when the scene is already the last requested target;
		// the caller sees false.
		if( !IsTransitScene
		 && Next != scene )
		{
			IsTransitScene = true;
			// コルーチン呼び出し
			nextSceneRoutine_ = CoroutinePlayer.Instance.StartCoroutine( nextScene(scene, fade_type, isGC) );
			return true;
		}
		return false;
	}

	/// <summary>
	/// 前のシーンが完了するまで待機して次シーンを呼び出す.
	/// </summary>
	static public IEnumerator startNextSceneForce(eScene scene, FadeSystem.eType fade_type)
	{
		// Defaults: BGM is stopped and garbage collection runs after loading.
		yield return CoroutinePlayer.Instance.StartCoroutine( startNextSceneForce(scene, fade_type,true,true) );
	}
	
	/// <summary>
	/// 前のシーンが完了するまで待機して次シーンを呼び出す.
	/// </summary>
	static public IEnumerator startNextSceneForce(eScene scene, FadeSystem.eType fade_type,bool isStopBGM)
	{
		yield return CoroutinePlayer.Instance.StartCoroutine( startNextSceneForce(scene, fade_type,isStopBGM,true) );
	}
	
	/// <summary>
	/// 前のシーンが完了するまで待機して次シーンを呼び出す.
	/// </summary>
	static public IEnumerator startNextSceneForce(eScene scene, FadeSystem.eType fade_type, bool isStopBGM, bool isGC)
	{
		// All running states are destroyed before the scene changes.
		StateSystem.Instance.stopStateAll();

		// When a transition is still in progress, it is stopped, and the scene it was leaving is
		// ended and destroyed here before the new transition starts, which then has no scene to end.
		if(nextSceneRoutine_ != null)
		{
			CoroutinePlayer.Instance.StopCoroutine( nextSceneRoutine_ );
		}
		if(IsTransitScene && prev_scene_ != null)
		{
			yield return CoroutinePlayer.Instance.StartCoroutine( prev_scene_.end() );
			GameObject.Destroy( prev_scene_.gameObject );
			NowScene = null;
		}
		if( Sound.Instance != null ){
			if(isStopBGM)
			{
				Sound.Instance.stopBGM();
			}
		}
		
		IsTransitScene = true;
		// コルーチン呼び出し
		nextSceneRoutine_ = CoroutinePlayer.Instance.StartCoroutine( nextScene(scene, fade_type, isGC) );
	}
	
	//シーン変更処理
	static private IEnumerator nextScene(eScene scene, FadeSystem.eType fade_type, bool isGC) {
		IsTransitScene = true;
		nextName_ = scene.ToString();

		// prev_ becomes the previous target, e.g. going Title → Gacha makes Prev Title and Next
		// Gacha.
		prev_ = next_;
		next_ = scene;
		SceneBase prev_scene = NowScene;
		
		// Kept in a static so startNextSceneForce can end this scene if this coroutine is stopped
		// partway.
		prev_scene_ = prev_scene;
		
		// No fade-out when fade_type is MAX, or when that fade's State is already FadeOut, i.e.
		// the screen is already covering or covered.
		if(  fade_type != FadeSystem.eType.MAX
		  && FadeSystem.Instance.getFade(fade_type).State != Fade.eState.FadeOut)
		{
			FadeSystem.Instance.setHiddenAll();
			FadeSystem.Instance.bindTrans(fade_type, FadeRoot);
			yield return CoroutinePlayer.Instance.StartCoroutine( FadeSystem.Instance.fadeOut(fade_type) );
		}

		// 今のシーンがnullでなければ終了処理
		if(prev_scene != null)
		{
			prev_scene.clearLoadedObjects();
			yield return prev_scene.StartCoroutine(prev_scene.end());

			// Checked again after the yield, as the scene object may have gone while end ran.
			if( prev_scene != null ){
				GameObject.Destroy( prev_scene.gameObject );
			}
		}

		if(OnSceneChangeStart != null)
		{
			OnSceneChangeStart();
		}
		// For example, eScene.Title gives "Scene_Title", which findSceneObject resolves as a type
		// name.
		string now_scene_name = "Scene_" + nextName_;

		yield return CoroutinePlayer.Instance.StartCoroutine( runScene(now_scene_name) );

		SceneBase next_scene = next_scene_tmp_;
		next_scene_tmp_ = null;

		// NowScene is set before load runs, so the new scene is current while it loads.
		NowScene = next_scene;
		if(NowLoadingCB != null)
		{
			// NowLoadingCB is called with true before loading and false once load and GC are done.
			NowLoadingCB(true);
		}

		yield return null;
		if(OnNextSceneAwake != null)
		{
			OnNextSceneAwake();
		}

		// nullでなければ初期化処理を実行する
		if(next_scene != null)
		{
			yield return next_scene.StartCoroutine(next_scene.load());
		}
		
		if(isGC)
		{
			yield return CoroutinePlayer.Instance.StartCoroutine( Libs.GC() );
		}

		if(NowLoadingCB != null)
		{
			NowLoadingCB(false);
		}
		
		if(OnNextSceneStart != null)
		{
			OnNextSceneStart();
		}

		if(fade_type != FadeSystem.eType.MAX)
		{
			// fadeIn is not awaited directly; the loop below polls isFade until it finishes.
			CoroutinePlayer.Instance.StartCoroutine( FadeSystem.Instance.fadeIn(fade_type) );
			while( FadeSystem.Instance.isFade(fade_type) )
			{
				yield return null;
			}
			FadeSystem.Instance.unBindTrans(fade_type, FadeRoot);
		}

		// Cleared before start and execute, so the new scene can request another transition from
		// them.
		IsTransitScene = false;

		// nullでなければ実行処理を開始する
		if(next_scene != null)
		{
			next_scene.start();
			next_scene.StartCoroutine(next_scene.execute());
		}
	}
	
	//指定したgameobjectを起動
	static private IEnumerator runScene(string scene_name) {
		// Reloads the current Unity scene, not one named after the eScene; the scene object comes
		// from findSceneObject.
		AsyncOperation op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		while( !op.isDone ) {
			yield return null;
		}
		next_scene_tmp_ = findSceneObject(scene_name);
	}
	//シーンオブジェクトを探して返す。
	static private SceneBase findSceneObject(string scene_name) {
		//名前空間からタイプを取得
		System.Type type = System.Type.GetType(scene_name);
		if(type == System.Type.Missing)
		{
			return null;
		}

		// アクティブなゲームオブジェクトを取得する
		SceneBase ret = UnityEngine.Object.FindObjectOfType(type) as SceneBase;
		
		//nullならゲームオブジェクトを作成する
		if(ret == null)
		{
			GameObject obj = new GameObject(scene_name);
			ret = obj.AddComponent(type) as SceneBase;
		}

		Libs.clearLocalTransform(ret.transform);
		
		return ret;
	}

	static public System.Action OnSceneChangeStart;
	static public System.Action OnNextSceneAwake;
	static public System.Action OnNextSceneStart;

	static public Libs.SetBoolCB NowLoadingCB;

	/// <summary>
	/// Passes the scene found by runScene back to nextScene, which reads and clears it.
	/// </summary>
	static SceneBase next_scene_tmp_ = null;
	static bool isTransitScene_;
	static SceneBase prev_scene_;
	static Coroutine nextSceneRoutine_;
	
	
	public static void bindMenuRoot(GameObject obj){
		bindMenuRoot2D(obj);
	}
	
	/// <summary>
	/// Strips the clone name and parents the object under MenuRoot.
	/// </summary>
	public static void bindMenuRoot2D(GameObject obj){
		Transform t = obj.transform;
		Libs.clearCloneName(t);
		Libs.bindTransform(SceneBase.MenuRoot, t);		
	}
}
