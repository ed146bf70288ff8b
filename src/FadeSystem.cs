/*
 * Owns one screen-fade object per eType, created in Awake from a Resources prefab and parented
 * under SceneBase.MenuRoot, and forwards show, state and fade-in/out requests to it. Instance
 * falls back to searching the scene when no FadeSystem has registered itself. Each FadeInfo keeps
 * a list of transforms the fade can be attached to, and always attaches it to the most recently
 * added one. Unbinding removes a transform and falls back to defaultBindTrans when the list
 * becomes empty. fadeInfos is rebuilt in Awake, so the other methods depend on Awake having run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FadeSystem : MonoBehaviour
{
	public enum eType
	{
		Global = 0,
		MAX,
	};
	enum eMode
	{
		FadeIn = 0,
		FadeOut,
	}
	[System.Serializable]
	public class FadeInfo
	{
		[HideInInspector] public string Name;
		[HideInInspector] public Fade fade;
		public Transform defaultBindTrans;
		List<Transform> fadeTrans_ = new List<Transform>();
		
		public void addFadeTrans(Transform trans, bool isSetParent, bool isSetLocalPosition)
		{
			// A transform that is already listed is not added again, so re-binding it does not
			// make it the newest target.
			if(fadeTrans_.Contains( trans ) == false)
			{
				fadeTrans_.Add(trans);
			}
			
			updateFadeTrans( isSetParent, isSetLocalPosition);
		}
		
		public void removeFadeTrans(Transform trans)
		{
			if(fadeTrans_.Contains( trans ) == true)
			{
				fadeTrans_.Remove(trans);
			}

			// updateFadeTrans returns false when no target is left or the fade is gone; the fade
			// is then bound back to defaultBindTrans.
			if( !updateFadeTrans() ){
				addFadeTrans(defaultBindTrans, true, false);
			}
		}
		
		Transform getLastFadeTrans()
		{
			if(fadeTrans_.Count > 0)
			{
				return fadeTrans_[ fadeTrans_.Count-1 ];
			}
			return null;
		}
		
		bool updateFadeTrans(bool isSetParent = true, bool isSetLocalPosition = false)
		{
			if(fade != null && fade.gameObject != null)
			{
				var trans = getLastFadeTrans();
				if(trans){
					// An inactive target is switched on while the fade is attached and switched
					// off again afterwards, so its final active state is unchanged.
					bool isActive = false;
					if(trans != null){
						isActive = Libs.GetActive(trans.gameObject);
						if(!isActive){
							Libs.SetActive(trans.gameObject, true);
						}
					}
					Transform fade_trans = fade.transform;
					if(isSetParent){
						Libs.bindTransform(trans, fade_trans);
					}
					// The default target puts the fade at the origin. Another target has its local
					// position copied when that is asked for.
					if(trans == defaultBindTrans){
						fade_trans.localPosition = Vector3.zero;
					}else if(isSetLocalPosition){
						fade_trans.localPosition = trans.localPosition;
					}
					if(trans != null && !isActive){
						Libs.SetActive(trans.gameObject, false);
					}
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// One slot per eType value, indexed by (int)type. With only Global defined, the length is 1.
	/// </summary>
	[HideInInspector] public FadeInfo[] fadeInfos = new FadeInfo[ (int)eType.MAX ];

	/// <summary>
	/// Needs an entry for every eType below MAX, because Awake indexes it by type.
	/// </summary>
	static string[] FADE_PREFAB_PATH = new string[]{
		"Prefabs/Menu/fade",
	};
	static FadeSystem Instance_ = null;
	
	public  static bool IsInstance{
		get{
			return Instance_ != null;
		}
	}
	
	public static FadeSystem Instance{
		get{
			if( Instance_ == null ){
				Instance_ = FindObjectOfType(typeof(FadeSystem)) as FadeSystem;
				
				if( Instance_ == null )
				{
					Debug.LogWarning("Not Found FadeSystem  ");
				}
			}	
			return Instance_;
		}
	}

	void Awake(){
		// The first instance to wake becomes the shared instance, but every instance still builds
		// its own fade objects.
		if( Instance_==null ){
			Instance_ = this;
		}

		fadeInfos = new FadeInfo[(int)eType.MAX];
		for (int i = 0; i < (int)eType.MAX; i++) {
			fadeInfos[i] = new FadeInfo();
		}

		for( int i = 0; i < (int)eType.MAX; ++i )
		{
			var prefab = Resources.Load( FADE_PREFAB_PATH[i], typeof(GameObject));
			if( prefab )
			{
				var newObj = Instantiate( prefab ) as GameObject;
				fadeInfos[i].fade = Libs.attachComponent<Fade>(newObj);
			}
			else
			{
				Debug.LogWarning("Not Found "+ FADE_PREFAB_PATH[i] );
				continue;
			}
		
			if( fadeInfos[i].fade != null && fadeInfos[i].fade.gameObject != null )
			{
				// Fades start hidden until setShow or a fade call activates them.
				Libs.SetActive(fadeInfos[i].fade.gameObject, false);
			}
			Libs.bindTransform(SceneBase.MenuRoot, fadeInfos[i].fade.transform);
		}

	}

	bool is_app_quit_ = false;
	void OnApplicationQuit()
	{
		is_app_quit_ = true;
	}
	void OnDestroy(){
		// The fade objects are destroyed only when this component goes away outside application
		// quit; afterwards getFade returns null.
		if(!is_app_quit_){
			for (int i = 0; i < (int)eType.MAX; i++) {
				
				if( (fadeInfos[i] != null) && (fadeInfos[i].fade != null) ){
					
					GameObject.Destroy(fadeInfos[i].fade.gameObject);
				}
				fadeInfos[i] = null;
			}
			fadeInfos = null;
		}
	}

	public void bindTrans(eType type, Transform trans){
		FadeInfo fade_info = getFadeInfo(type);
		if( fade_info != null){
			fade_info.addFadeTrans(trans, true, false);
		}
	}
	
	public void bindTransNotParentSetting(eType type, Transform trans, bool isSetLocalPosition)
	{
		FadeInfo fade_info = getFadeInfo(type);
		if( fade_info != null){
			fade_info.addFadeTrans(trans, false, isSetLocalPosition);
		}
	}
	
	public void unBindTrans(eType type, Transform trans){
		FadeInfo fade_info = getFadeInfo(type);
		if( fade_info != null){
			fade_info.removeFadeTrans(trans);
		}
	}
	
	public void setHiddenAll(){
		
		for(int i = 0; i < (int)eType.MAX; ++i){
			setShow((eType)i, false);
		}
	}

	public void setShow( eType type, bool isShow ){
		
		Fade fade = getFade(type);
		
		if( fade )
		{
			Libs.SetActive(fade.gameObject, isShow);
		}
	}

	public bool isShow( eType type){
		
		Fade fade = getFade(type);
		
		if( fade ){
			return fade.gameObject.activeSelf;
		}
		return false;
	}

	public void faded( eType type){
		Fade fade = getFade(type);
		
		if( fade ){
			fade.fadedFade();
		}
	}

	public void clear( eType type){
		Fade fade = getFade(type);
		
		if( fade ){
			fade.clearFade();
		}
	}

	public Fade.eState getFadeState( eType type ){
		// Requires the fade for this type to exist; when getFade returns null, reading State
		// raises NullReferenceException.
		return getFade(type).State;
	}

	public IEnumerator fadeIn( eType type ){
		Fade fade = getFade(type);
		if( fade != null ){
			// StartCoroutine cannot run on an inactive GameObject, so the system's own object is
			// activated first. Callers can yield this enumerator to wait until the fade finishes.
			if(!Libs.GetActive(this.gameObject)){
				Libs.SetActive(this.gameObject, true);
			}
			yield return StartCoroutine(fade.startFadeIn());
		}
		yield break;
	}

	public IEnumerator fadeOut( eType type ){
		Fade fade = getFade(type);
		if( fade != null ){
			if(!Libs.GetActive(this.gameObject)){
				Libs.SetActive(this.gameObject, true);
			}
			yield return StartCoroutine(fade.startFadeOut());
		}
		yield break;
	}

	public bool isFade(eType type)
	{
		Fade fade = getFade(type);
		if( fade ){
			return fade.isFade();
		}
		return false;
	}

	public FadeInfo getFadeInfo( eType type ){
		// Unlike getFade, this does not check fadeInfos for null.
		return fadeInfos[ (int)type ];
	}

	public Fade getFade( eType type ){
		if(fadeInfos == null)
		{
			return null;
		}
		
		return fadeInfos[ (int)type ].fade;
	}

}
