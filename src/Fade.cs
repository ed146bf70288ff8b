/*
 * Fades a UI Image or a renderer's material between its starting color and FadeColor, over
 * FadeTime seconds. Awake finds the target and records its color in startColor_. It looks first
 * for an Image on this object or a child, then for a Renderer on the object, and hides the object.
 * startFadeIn and startFadeOut set State and run startFade with alphas 1→0 or 0→1. startFade
 * stores the parameters in fields and waits for updateFade, which moves the color each frame and
 * writes the exact end color. fadedFade and clearFade stop any running fade and jump straight to
 * fully covered or fully clear.
 */
using UnityEngine;
using System.Collections;

public class Fade : MonoBehaviour
{
	public enum eState
	{
		Non,
		FadeIn,
		FadeOut,
	}

	public float FadeTime = 0.3f;
	public Color FadeColor = Color.black;
	/// <summary> FadeUIテクスチャを使用 </summary>
	[HideInInspector]
	public bool IsUseUITexture = false;

	/// <summary>
	/// Get the state.
	/// </summary>
	[HideInInspector]
	public eState State
	{
		get { return state_; }
	}

	private eState state_;

	/// <summary>
	/// Unity's Realtime Function
	/// </summary>
	void Awake()
	{
		// 初期化
		state_ = eState.Non;
		setupFadeObject();
	}

	/// <summary>
	/// Unity's Realtime Function
	/// </summary>
	void OnEnable(){}

	/// <summary>
	/// Unity's Realtime Function
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// Setup the fade object.
	/// </summary>
	private void setupFadeObject()
	{
		// Setup runs only while the target or material is missing, so a repeat call from
		// updateFade keeps what Awake found.
		if( fadeObject_ == null
		 || fadeMaterial_ == null )
		{
			fadeObject_ = this.gameObject;

			if( fadeObject_ )
			{

				// GetComponentInChildren also checks this object itself, so an Image anywhere here
				// wins over a Renderer.
				UnityEngine.UI.Image tex = fadeObject_.GetComponentInChildren<UnityEngine.UI.Image>( );
				
			IsUseUITexture = false;
				if( tex )
				{
					fadeMaterial_ = tex.material;
					tex_ = tex;
					IsUseUITexture = true;
					// This color is the base of every fade; FadeColor is the color it moves
					// toward.
					startColor_ = tex_.color;
				}
				else if( fadeObject_.GetComponent<Renderer>() )
				{
					// Writing to a sharedMaterial's color changes every renderer using that
					// material.
					fadeMaterial_ = fadeObject_.GetComponent<Renderer>().sharedMaterial;
					startColor_ = fadeMaterial_.color;
				}
				
				// 見えないようにしておく
				Libs.SetActive(fadeObject_, false);

			}
		}
	}

	/// <summary>
	/// Starts the fade.
	/// </summary>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	/// <param name="duration">Duration.</param>
	public IEnumerator startFade(float from, float to, float duration)
	{
		// オブジェクトが重複した際の処理
		StopCoroutine("updateFade");

		// パラメータをセット
		fromAlpha_ = from;
		toAlpha_ = to;
		fadeDuration_ = duration;
		// updateFade measures elapsed time from this, so it must be set before the coroutine
		// starts.
		startTime_ = Time.time;
		bFade_ = true;
		Libs.SetActive(fadeObject_, true);

		// Started by name so the string-based StopCoroutine calls here, in fadedFade and in
		// clearFade can stop it.
		yield return StartCoroutine("updateFade");

		// A fade ending at alpha 0 leaves the object inactive; one ending at 1 leaves it shown.
		if(to <= 0.0f && fadeObject_)
		{
			Libs.SetActive(fadeObject_, false);
		}
	}

	/// <summary>
	/// Jumps to fully covered: no animation, the color is set to exactly FadeColor and the object
	/// stays active.
	/// </summary>
	public void fadedFade()
	{
		bFade_ = false;
		// オブジェクトが重複した際の処理
		StopCoroutine("updateFade");

		// パラメータをセット
		if( IsUseUITexture )
		{
			if( tex_ )
			tex_.color = FadeColor;
		}else if( fadeMaterial_ ){
			fadeMaterial_.color = FadeColor;
		}
		if( fadeObject_ )
		{
			Libs.SetActive(fadeObject_, true);
		}
	}

	/// <summary>
	/// Jumps to fully clear: keeps the current RGB, zeroes alpha and hides the object.
	/// </summary>
	public void clearFade()
	{
		bFade_ = false;
		// オブジェクトが重複した際の処理
		StopCoroutine("updateFade");

		// パラメータをセット
		if( IsUseUITexture )
		{
			if( tex_ )
			{
				Color c = tex_.color;
				tex_.color = new Color( c.r, c.g, c.b, 0.0f);
			}
		}else if( fadeMaterial_ ){
			Color c = fadeMaterial_.color;
			fadeMaterial_.color = new Color( c.r, c.g, c.b, 0.0f);
		}
		if( fadeObject_)
		{
			Libs.SetActive(fadeObject_, false);
		}
	}

	/// <summary>
	/// Starts the fade in.
	/// </summary>
	/// <returns>The fade in.</returns>
	public IEnumerator startFadeIn()
	{
		// ステートを変更
		state_ = eState.FadeIn;

		// The object is activated before fading, as a fade may be requested while it is hidden.
		if( ! Libs.GetActive(this.gameObject) )
		{
			Libs.SetActive(this.gameObject, true);
		}

		// 裏画面を隠している状態からスタートする
		yield return CoroutinePlayer.Instance.StartCoroutine(startFade(1.0f, 0.0f, FadeTime));
	}

	/// <summary>
	/// Starts the fade out.
	/// </summary>
	/// <returns>The fade out.</returns>
	public IEnumerator startFadeOut()
	{
		// ステートを変更
		state_ = eState.FadeOut;

		if( ! Libs.GetActive(this.gameObject) )
		{
			Libs.SetActive(this.gameObject, true);
		}

		// 裏画面を表示状態からスタートする
		yield return CoroutinePlayer.Instance.StartCoroutine(startFade(0.0f, 1.0f, FadeTime));
	}

	/// <summary>
	/// 関わっているかどうか
	/// </summary>
	public bool isFade()
	{
		return bFade_;
	}

	/// <summary>
	/// Updates the fade.
	/// </summary>
	/// <returns>The fade.</returns>
	private IEnumerator updateFade()
	{
		if( fadeMaterial_ == null )
		{
			setupFadeObject();
		}

		if( fadeObject_ )
		{
			Libs.SetActive(fadeObject_, true);
		}
		bFade_ = true;
		
		// Each frame's color is MMath.lerpColor of startColor_ and FadeColor with weight t, where
		// t runs from fromAlpha_ to toAlpha_.
		Color startColor = startColor_;
		Color now = startColor;
		if( IsUseUITexture ){
			// すでに変化がないならば処理しない
			if(tex_.color == MMath.lerpColor(startColor, FadeColor, toAlpha_)){
				bFade_ = false;
				yield break;
			}
		}else
		{
			// すでに変化がないならば処理しない
			if(fadeMaterial_.color == MMath.lerpColor(startColor, FadeColor, toAlpha_)){
				bFade_ = false;
				yield break;
			}
		}

		// For example, a fade-out with FadeTime 0.3 at 0.15 s elapsed gives t = Lerp(0, 1, 0.5) =
		// 0.5. A zero duration skips the loop.
		while (Time.time - startTime_ < fadeDuration_)
		{
			float t = Mathf.Lerp(fromAlpha_, toAlpha_, (Time.time - startTime_) / fadeDuration_);
			now = MMath.lerpColor(startColor, FadeColor, t);

			if( IsUseUITexture )
			{
				tex_.color = now;
			}else{
				fadeMaterial_.color = now;
			}

			yield return null;
		}

		// 最後に終端の色に置き換える
		now = MMath.lerpColor(startColor, FadeColor, toAlpha_);
		if( IsUseUITexture )
		{
			tex_.color = now;
		}else{
			fadeMaterial_.color = now;
		}
		
		bFade_ = false;

		yield break;
	}
	
	private UnityEngine.GameObject fadeObject_;
	private UnityEngine.Material fadeMaterial_;

	private UnityEngine.UI.Image tex_;

	private Color startColor_;
	private float fromAlpha_;
	private float toAlpha_;
	private float fadeDuration_;
	private float startTime_;

	/// <summary>
	/// True only while updateFade is running; read by isFade.
	/// </summary>
	private bool bFade_;
}
