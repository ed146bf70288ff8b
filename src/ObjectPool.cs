/**
 * オブジェクトプール
 **/
using UnityEngine;
using System.Collections.Generic;

/** オブジェクトプールクラス */
public class ObjectPool<Type> where Type:Component
{
	/** コンストラクタ */
	public ObjectPool( int alloc_num ){
		// Without a prefab, each pooled object is a new empty GameObject with the component
		// attached.
		init( alloc_num, null );
	}

	public ObjectPool( int alloc_num, GameObject prefab ){
		init( alloc_num, prefab );
	}

	/* 所有配列 */
	List < Type > actives_;
	public List < Type > NowArray { get{ return actives_; } }
	/* 生成中のオブジェクト数 */
	public int	Count { get { return actives_.Count; } }

	/* 要素アクセス */
	public Type this[int i] { get { return actives_[i]; } }

	/* prefab */
	GameObject prefab_;
	
	/* inactive */
	List < Type > inactives_;
	
	/* デストラクタ */
	~ObjectPool(){
	}

	/** オブジェクト全削除 */
	public void release(){
		//有効オブジェクト
		if( actives_ != null ){
			for( int j = 0 ; j < actives_.Count ; j++ ){
				GameObject.Destroy( actives_[ j ].gameObject );
			}
			// Both lists end up null, so Count, Create and Clear throw until init builds them
			// again.
			actives_ = null;
		}

		//無効オブジェクト
		if( inactives_ != null ){
			for( int j = 0 ; j < inactives_.Count ; j++ ){
				GameObject.Destroy( inactives_[ j ].gameObject );
			}
			inactives_ = null;
		}
	}

	/** リソース確保(初期化) */
	void init( int num, GameObject prefab ){
		//データクリア
		release();

		//確保
		actives_ = new List<Type>( num );
		// All num objects start hidden in inactives_, so new ObjectPool(5) holds 5 hidden objects
		// with Count 0.
		inactives_ = new List<Type>( num );
		// allocate reads prefab_, so it must be set before the loop below.
		prefab_ = prefab;

		for( int j = 0 ; j < num ; j++ ){
			allocate();
		}
	}

	/* 拡張時確保 */
	void allocate(){
		GameObject object_;
		if ( prefab_ == null ) object_ = new GameObject();
		else object_ = Object.Instantiate( prefab_ ) as GameObject;

		Libs.SetActive( object_, false );

		inactives_.Add( Libs.attachComponent<Type>(object_) );
	}

	//すべて非表示に戻す
	public void Clear(){
		// Objects move front to back, so they keep their order at the end of inactives_.
		while( actives_.Count > 0 ){
			inactives_.Add(actives_[0]);
			Libs.SetActive( actives_[0].gameObject, false );
			actives_.RemoveAt(0);
		}
	}

	/** インスタンス生成 */
	public Type Create(){
        // An empty pool grows by one object instead of failing, and logs a warning.
        if (inactives_.Count <= 0)
        {
            allocate();
            Debug.LogWarning("[Warning!] Shortage ObjectPool : " + prefab_);
        }

		// Taking from the front of inactives_ and appending to actives_ keeps the indices of
		// earlier active objects unchanged.
		Type result = inactives_[ 0 ];
		inactives_.RemoveAt( 0 );
		actives_.Add( result );

        Libs.SetActive( result.gameObject, true );

		return result;
	}

	/* オブジェクトでリターン */
	public void Remove( Type o ){
		// Objects that are not active are ignored, so returning one twice does nothing.
		if ( actives_.Remove( o ) ){
			inactives_.Add( o );
			Libs.SetActive( o.gameObject, false );
		}
	}

	/** インスタンスを返却 */
	public void RemoveAt( int index ){
		// An index past the end is ignored, but a negative index reaches List and throws.
		if( actives_.Count <= index ) return;
		
		Type result = actives_[ index ];
		inactives_.Add( result );
		actives_.RemoveAt( index );

        Libs.SetActive( result.gameObject, false );
	}

}
