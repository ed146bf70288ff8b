/*
 * Loads assets with Resources.Load, gives each one an integer key, and instantiates them as
 * children of this object. loadObject maps each resource name to a key in key_continer and stores
 * the asset under that key in loaded_objects. clearLoadedObject and clearLoadedObjects remove
 * entries from both dictionaries together. Callers keep the returned key and pass it to
 * getLoadedObject or instantiateObject. Entries loaded with is_cache true survive
 * clearLoadedObjects, which also runs when this object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;


//! ロードしたモノの入れ物
public class LoadObjectsHolder : MonoBehaviour {
	// 保存したモノ
	private struct LoadedObject{
		public Object obj;
		/// <summary>
		/// Resource name the entry was loaded under; clearLoadedObject uses it to remove the
		/// name-to-key mapping along with the entry.
		/// </summary>
		public string key;
		/// <summary>
		/// When true, clearLoadedObjects leaves this entry and its name mapping in place.
		/// </summary>
		public bool is_cache;
	}

	// 生成されたキー
	private int key_cnt = 0;

	// キー保存場所
	private Dictionary<string, int> key_continer = new Dictionary<string, int>();

	// 保存されているロードリスト
	private Dictionary<int, LoadedObject> loaded_objects = new Dictionary<int, LoadedObject>();

	//==================================================================
	// プライベート
	//==================================================================

	// ! キー生成
	private int genKey( string key ){
		int ret = 0;

		if( key_continer.TryGetValue( key, out ret ) == true ){
			return ret;
		}

		// New keys come from a counter that starts at 0 and only grows, so a cleared key is not
		// handed out again: loading "a" then "b" gives 0 and 1, and loading "a" again after
		// clearing it gives 2.
		ret = (key_cnt ++);
		return ret;
	}
	

	//==================================================================
	// パブリック
	//==================================================================

	//! 破棄
	void OnDestroy(){
		clearLoadedObjects();
	}

	//! オブジェクト取得
	public Object getLoadedObject( int key ){
		LoadedObject val;
		if( loaded_objects.TryGetValue( key, out val ) == true ){
			return val.obj;
		}
		return null;
	}
	//! ロードしたオブジェクトの解放
	public void clearLoadedObjects(){

		// The names are copied first because entries are removed from key_continer inside the
		// loop, which is not allowed while enumerating its Keys.
		List<string> rm_keys = new List<string>();
		foreach( string s in key_continer.Keys ){
			rm_keys.Add(s);
		}

		foreach( string s in rm_keys ){
			int key = key_continer[s];
			LoadedObject val = loaded_objects[key];
			val.obj = null;

			if( val.is_cache == false ){
				key_continer.Remove(s);
				loaded_objects.Remove( key );
			}
		}
	}

	//! 読み込んだオブジェクトの個別解放
	public bool clearLoadedObject( int key ){

		LoadedObject val;
		if( loaded_objects.TryGetValue( key, out val ) == true ){
			key_continer.Remove( val.key );
			loaded_objects.Remove( key );
			return true;
		}
		return false;
	}

	//! オブジェクトを読み込む
	protected int loadObject( string name, System.Type type, bool is_cache = false ){
		// If the name was loaded before, its existing key is returned without loading again, so a
		// different type or is_cache on later calls has no effect.
		int ret = -1;

		// すでに読み込んでいる
		if( key_continer.TryGetValue( name, out ret ) == true ){
			return ret;
		}

		Object load_obj = Resources.Load( name, type);

		if (load_obj == null) {
			Debug.LogWarning("[loadObject] can't load : "+name);
			// -1 marks a failed load; it never matches a stored key because keys start at 0.
			return -1;
		}

		LoadedObject val = new LoadedObject();
		val.obj = load_obj;
		val.key = name;
		val.is_cache = is_cache;

		ret = genKey( name );
		key_continer.Add( name, ret );
		loaded_objects.Add( ret, val );
		load_obj = null;
		return ret;
	}

	//! オブジェクトの生成
	protected GameObject instantiateObject( int key ){
		return instantiateObject( key, true, true );
	}

	//! オブジェクトの生成
	protected GameObject instantiateObject( int key, bool clear_local_transform, bool is_set_button_cb ){

		LoadedObject tmp;
		if( loaded_objects.TryGetValue( key, out tmp ) == false ){
			return null;
		}

		// The cast requires the stored asset to be a GameObject.
		GameObject obj = (GameObject)Instantiate( tmp.obj );

		
		// The copy's local values are saved before reparenting, so the else branch can restore
		// them. Setting transform.parent keeps the world position and changes the local values.
		Vector3 localPosition = obj.transform.localPosition;
		Quaternion localRotation = obj.transform.localRotation;
		Vector3 localScale = obj.transform.localScale;

		obj.transform.parent = this.transform;

		// Instantiate appends "(Clone)" to the name, so the asset's own name is put back.
		obj.name = tmp.obj.name;

		if (clear_local_transform) {
			Libs.clearLocalTransform(obj.transform);
		} else {
			obj.transform.localPosition = localPosition;
			obj.transform.localRotation = localRotation;
			obj.transform.localScale = localScale;
		}

		return obj;
	}

}
