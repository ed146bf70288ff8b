/*
 * Keeps one Main across scene reloads: the first Awake registers itself, survives loads, creates
 * the state system and initializes the novel application, while any later copy destroys itself.
 * Start opens BootScene with a global fade, and Update drives the application each frame.
 */
using UnityEngine;
using Jalrinex;

/// <summary>
/// 起動コンポーネント.
/// シーンの再読み込みをまたいで残り、ステートシステムとJalrinexを生成して毎フレーム更新する.
/// </summary>
public class Main : MonoBehaviour
{
	public static Main Instance
	{
		get;
		private set;
	}

	/// <summary>
	/// 最初に開くシーン（インスペクタで設定）.
	/// </summary>
	public SceneBase.eScene BootScene = SceneBase.eScene.Logo;

	/// <summary>
	/// 全画面広告（インスペクタで設定）.
	/// </summary>
	public AdFullScreen ad_full_screen;

	JalrinexApplication_Game app_;

	void Awake()
	{
		// 二つ目は破棄する
		if(Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);

		StateSystem.createInstance();

		app_ = new JalrinexApplication_Game();
		app_.initialize();
	}

	void Start()
	{
		if(Instance != this)
		{
			return;
		}
		SceneBase.startNextScene(BootScene, FadeSystem.eType.Global);
	}

	void Update()
	{
		if(Instance != this)
		{
			return;
		}
		app_.update();
	}

	/// <summary>
	/// 入力の有効/無効を切り替える.
	/// </summary>
	public void setEnableInput(bool is_enable)
	{
		JalrinexInput.Instance().setEnable(is_enable);
	}
}
