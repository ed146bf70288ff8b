/*
 * Builds a scrolling list from UGUI's ScrollRect, Mask and Image on one object, with children laid
 * out by a Horizontal or Vertical LayoutGroup. Setters and Unity callbacks only raise a reload
 * flag, and Update() then runs _reload() once. _reload() sets up the aspect-corrected background,
 * the scroll axis and scrollbar, the mask, and a content root carrying UGUIScrollListContentRoot,
 * whose ContentSizeFitter and layout group arrange the objects made by add(). The content position
 * recorded at the end of each rebuild is what IsTop, IsBottom and resetPosition compare against.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Assertions;

//##################################################
//
// UGUIのスクロールビュー
// https://docs.unity3d.com/ja/current/Manual/script-ScrollRect.html
//
//##################################################

[Serializable]
[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(CanvasRenderer))]
[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Mask))]
[RequireComponent(typeof(ScrollRect))]
[AddComponentMenu("UGUI/UGUIScrollList", 30)]
public class UGUIScrollList : MonoBehaviour
{
	// ScrollContent
	[SerializeField]
	public RectTransform ContentRoot;

	// 横方向か？
	[SerializeField]
	bool        is_horizontal_;
	/// <summary>
	/// The setter raises the reload flag only when the value changes, and the rebuild itself waits
	/// for the next Update(). RectSize, IsShowDebug and Scrollbar follow the same pattern.
	/// </summary>
	public bool IsHorizontal
	{
		get
		{
			return is_horizontal_;
		}
		set
		{
			if(is_horizontal_ != value){
				is_horizontal_ = value;
				reload();
			}
		}
	}

	// ビューポートのサイズ
	[SerializeField]
	Vector2 rectsize_;
	/// <summary>
	/// Base viewport size: _reload() scales it for the screen aspect and also hands it unchanged to
	/// the content root.
	/// </summary>
	public Vector2 RectSize
	{
		get
		{
			return rectsize_;
		}
		set
		{
			if(rectsize_ != value){
				rectsize_ = value;
				reload();
			}
		}
	}

	// RectTransform
	RectTransform rt_;
	public RectTransform RectTransform
	{
		get
		{
			if(rt_ == null)
				rt_ = GetComponent<RectTransform>();

			return rt_;
		}
	}

	// コンテンツ情報表示フラグ
	bool is_debug_;
	public bool IsShowDebug
	{
		get
		{
			return is_debug_;
		}
		set
		{
			if(is_debug_ != value){
				is_debug_ = value;
				reload();
			}
		}
	}

	// スクロールバー
	[SerializeField]
	Scrollbar scrollbar_;
	public Scrollbar Scrollbar
	{
		get
		{
			return scrollbar_;
		}
		set
		{
			if(scrollbar_ != value){
				scrollbar_ = value;
				reload();
			}
		}
	}

    /// <summary>
    /// Scroll offset along the active axis, with the vertical value being y negated. Returns 0
    /// until a rebuild has created content_root_.
    /// </summary>
    public float AnchoredPosition
    {
        get
        {
            if (content_root_ == null)
                return 0;

            return is_horizontal_ ? content_root_.RT.anchoredPosition.x : -content_root_.RT.anchoredPosition.y;
        }
    }

    public bool IsTop
    {
        get
        {
            if (content_root_ == null)
                return false;

            if (this.RectTransform == null)
                return false;

            var  pos = this.AnchoredPosition;

            if(is_horizontal_)
            {
                // The start edge allows a tolerance of 1.5 times the leading padding. For example,
                // start x 100, list anchored x 0 and left padding 10 make any pos up to 115 count
                // as the start.
                return pos <= this.start_root_position_.x - this.RectTransform.anchoredPosition.x + content_root_.Padding.left * 1.5f;
            }

            return  -pos <= this.start_root_position_.y - this.RectTransform.anchoredPosition.y + content_root_.Padding.top * 1.5f;
        }
    }

    public bool IsBottom
    {
        get
        {
            if (content_root_ == null)
                return false;

            var pos = this.AnchoredPosition;

            if(is_horizontal_)
            {
                // Bottom is the content length minus the start offset, less 1.5 times the trailing
                // padding. For example, content width 1000, start x 100, list anchored x 0 and
                // right padding 10 need a pos of at least 885.
                return pos >= (this.content_root_.RT.sizeDelta.x - this.start_root_position_.x +  this.RectTransform.anchoredPosition.x - content_root_.Padding.right * 1.5f);
            }

            return -pos >= (this.content_root_.RT.sizeDelta.y - this.start_root_position_.y +  this.RectTransform.anchoredPosition.y - content_root_.Padding.bottom * 1.5f);
        }
    }

	// リロード要求
	public void reload()
	{
		// Several requests in one frame collapse into a single rebuild in Update().
		this.is_reload_ = true;
	}

	// 追加
	public GameObject add(UnityEngine.Object prefab)
	{
		if(prefab == null)
			return null;

		if(items_ == null)
			items_ = new List<UGUIScrollListContent>();

		// 作ってみる
		var obj  = UnityEngine.Object.Instantiate(prefab) as GameObject;
		// The instance is parented under ContentRoot, where the content root's layout group
		// positions it; add() itself requests no rebuild.
		var item = obj.attachComponent<UGUIScrollListContent>();

		// 子にする
		Libs.bindTransform(ContentRoot, item.transform);

		// items_ holds only objects created by add(), so removeAt() and clear() ignore any other
		// children of ContentRoot.
		items_.Add(item);

		return obj;
	}

	// 削除 by gameobject
	public void remove(GameObject target)
	{
		if(target == null)
			return;

		remove(target.GetComponent<UGUIScrollListContent>());
	}

	// 削除 by content
	void remove(UGUIScrollListContent content)
	{
		if(items_ == null)
			return;

		items_.Remove(content);
		// The entry leaves items_ at once, while Unity destroys the object only at the end of the
		// frame.
		GameObject.Destroy(content.gameObject);
	}

	// 全削除
	public void clear()
	{
		if(items_ == null)
			return;

		// The count is taken first because each removeAt(0) shrinks the list; with 3 items, index
		// 0 is removed three times.
		int cnt = items_.Count;
		for(int i = 0; i < cnt; i++ ){
			removeAt(0);
		}
	}

	// 削除 by インデックス
	public void removeAt(int idx)
	{
		if(items_ == null)
			return;

		if(idx < 0 || idx >= items_.Count)
			return;

		var item = items_[idx];
		items_.RemoveAt(idx);
		if(item != null)
			GameObject.Destroy(item.gameObject);
	}

	// Update is called once per frame
	void Update ()
	{
		// リロードチェック
		if(is_reload_){
			// The flag is cleared after the rebuild. Update also runs in edit mode because of
			// ExecuteInEditMode.
			_reload();
			is_reload_ = false;
		}
	}

	UnityEngine.HideFlags getNowHideFlag()
	{
			// In debug mode the generated components stay visible in the inspector but cannot be
			// edited; otherwise they are hidden from it.
			return is_debug_ ? UnityEngine.HideFlags.NotEditable : UnityEngine.HideFlags.HideInInspector;
	}

	// リロード
	void _reload()
	{
		// モードによって隠し方を変える
		var flag = getNowHideFlag();

		var obj = this.gameObject;

		// background
		{
			var image = obj.attachComponent<Image>();
			image.color          = new UnityEngine.Color(1, 1, 1, 1);
			image.hideFlags      = flag;
			image.enabled        = true;
			image.fillCenter     = true;
			image.sprite         = UGUIManager.Instance != null ? UGUIManager.Instance.DefaultSprite : null;
			image.type           = Image.Type.Sliced;

			// mask用に幅を拡張する
			rt_ = obj.attachComponent<RectTransform>();

			// 解像度が違う場合はサイズを調整
			var size   = this.RectSize;
			var offset = Vector2.zero;
			var anchoredPosition = rt_.anchoredPosition;

			float screen_ratio = (float)Screen.width / (float)Screen.height;
			float std_screen_ratio =  Configs.BASE_RESOLUTION.x / Configs.BASE_RESOLUTION.y;

			if(this.IsHorizontal)
			{
				// Both branches yield the ratio difference itself, which is negative for a
				// narrower screen. For example, base ratio 1.5, screen 2.0 and RectSize.x 400 give
				// 0.5, so the width grows by 400 and offset.x is 200.
				float ndwidth = (screen_ratio - std_screen_ratio) < 0 ? Mathf.Min(screen_ratio - std_screen_ratio, 0.0f) :  Mathf.Max(screen_ratio - std_screen_ratio, 0.0f);
				size.x = size.x * ndwidth * 2;
				size.y = 0;

				// Moving right by half keeps the left edge, where the list starts, in place.
				offset.x = size.x * 0.5f;
			}
			else
			{
				// Here the difference is reversed, so a screen taller than the base gains height.
				// For example, base 0.75, screen 0.5 and RectSize.y 1000 give 0.25, adding 500
				// height with offset.y -250.
				float ndheight = (std_screen_ratio - screen_ratio) < 0 ? Mathf.Min((std_screen_ratio - screen_ratio), 0.0f) :  Mathf.Max((std_screen_ratio - screen_ratio), 0.0f); 
				size.x = 0;
                size.y = size.y * ndheight * 2;

                // Moving down by half keeps the top edge, where a vertical list starts, in place
                // around the centered pivot.
                offset.y = -size.y * 0.5f;
			}

			// The correction of the last rebuild is replaced, not added again.
			rt_.anchoredPosition += offset - aspect_offset_;
			rt_.sizeDelta += size - aspect_size_;
			// Keeping the applied values lets the next rebuild subtract them. For example, a width
			// correction of 400 followed by 300 changes sizeDelta by +400, then by -100.
			aspect_offset_ = offset;
			aspect_size_ = size;

			rt_.hideFlags = flag;
			rt_.anchorMin = new Vector2(0.5f, 0.5f);
			rt_.anchorMax = new Vector2(0.5f, 0.5f);
			rt_.pivot     = new Vector2(0.5f, 0.5f);
		}

		// ScrollRect
		{
			ugui_scroll_rect_ = obj.attachComponent<ScrollRect>();
			ugui_scroll_rect_.hideFlags = flag;
			// Only the active axis scrolls; the single scrollbar is bound to that axis and the
			// other slot is cleared.
			if(is_horizontal_){
				ugui_scroll_rect_.horizontal = true;
				ugui_scroll_rect_.vertical   = false;
				ugui_scroll_rect_.verticalScrollbar = null;
				ugui_scroll_rect_.horizontalScrollbar = scrollbar_;
			}else{
				ugui_scroll_rect_.horizontal = false;
				ugui_scroll_rect_.vertical   = true;
				ugui_scroll_rect_.verticalScrollbar = scrollbar_;
				ugui_scroll_rect_.horizontalScrollbar = null;
			}
		}

		// mask
		{
			var mask = obj.attachComponent<Mask>();
			// The mask clips children to the Image's shape without drawing the Image itself.
			mask.showMaskGraphic = false;
			mask.hideFlags = flag;
			mask.enabled = true;

			// スクロールに割り当てる
			if(ContentRoot == null){
				var content_obj = new GameObject("content_root");
				ContentRoot  = content_obj.attachComponent<RectTransform>();
				Libs.bindTransform(this.transform, ContentRoot);
			}
		}

		ugui_scroll_rect_.content = ContentRoot.GetComponent<RectTransform>();
        content_root_             = ContentRoot.gameObject.attachComponent<UGUIScrollListContentRoot>();
		content_root_.IsHorizontal = IsHorizontal;
		content_root_.RectSize     = RectSize;
		// Called explicitly because the setters above reload only on a change, so an unchanged
		// direction or size still rebuilds the layout group.
		content_root_.reload();

		// 中身も更新
		if(items_ != null){
			int ccnt = items_.Count;
			for(int i = 0; i < ccnt; i++ ){
				var item = items_[i];
				item.reload();
			}
		}

		// 状態をリセット
		if(ugui_scroll_rect_ != null){
			// Stops any inertia so a fling from before the rebuild does not carry on.
			ugui_scroll_rect_.StopMovement();
		}

        // 開始位置を取得
        if(ContentRoot != null)
        {
            // Jumps to the start only to read the content position there, then restores the
            // previous value in the same call: normalized 0 is the left end, 1 the top.
            float backup = 0.0f;

            if(IsHorizontal){
                backup =  ugui_scroll_rect_.horizontalNormalizedPosition;
                ugui_scroll_rect_.horizontalNormalizedPosition = 0.0f;
            }else{
                backup =  ugui_scroll_rect_.verticalNormalizedPosition;
                ugui_scroll_rect_.verticalNormalizedPosition = 1.0f;
            }

            // IsTop, IsBottom and resetPosition use this start position; before the first rebuild
            // it is zero.
            this.start_root_position_ = ContentRoot.anchoredPosition;

            // 元の位置に戻す
            if(IsHorizontal){
                ugui_scroll_rect_.horizontalNormalizedPosition = backup;
            }else{
                ugui_scroll_rect_.verticalNormalizedPosition = backup;
            }
        }
	}

	// ロード
	void Awake()
	{
		// 普通にリロードで
		reload();
	}

	// バリデート
	void OnValidate()
	{
		// Reload
		reload();
	}

	// 位置リセット
	public void resetPosition()
	{
		// Stops inertia first, so leftover velocity does not undo the snap back to the recorded
		// start.
		if(this.ugui_scroll_rect_) {
			ugui_scroll_rect_.StopMovement();
		}

		if(this.ContentRoot) {
			ContentRoot.anchoredPosition = this.start_root_position_;
		}
	}

	// リロードリクエスト
	bool is_reload_;

	// 中身コンテンツ
	List<UGUIScrollListContent> items_;

	// ビューポートの位置情報
	Rect list_rect;

	// リストの情報
	public Rect item_rect;

	// コンテンツの開始位置
	Vector3 start_root_position_;

	// 解像度補正で足した位置とサイズ（RectTransformと一緒に保存される）
	[SerializeField]
	Vector2 aspect_offset_;
	[SerializeField]
	Vector2 aspect_size_;

	// スクロールビュー
	ScrollRect ugui_scroll_rect_;

	// content root
	UGUIScrollListContentRoot content_root_;
}




//##################################################
//
// スクロールリスト内アイテムの補助クラス
//
// この中に一つ場所を占有するものをを格納する
//
//##################################################

[Serializable]
[RequireComponent(typeof(CanvasRenderer))]
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(LayoutElement))]
[ExecuteInEditMode]
public class UGUIScrollListContent : MonoBehaviour
{
	// UGUIのスクロールビューデータ
	public UGUIScrollListContentRoot ContentRoot;

	// レイアウター
	public LayoutElement LayoutElem;

	// RectTransform
	public RectTransform RectTransform
	{
		get
		{
			return gameObject.GetComponent<RectTransform>();
		}
	}

	/// <summary>
	/// Attaches the LayoutElement the parent layout group reads and finds the nearest
	/// UGUIScrollListContentRoot; GetComponentInParent also checks this object itself.
	/// </summary>
	public void reload()
	{
		// レイアウター
		LayoutElem  = gameObject.attachComponent<LayoutElement>();

		// scroll list
		var tr      = gameObject.GetComponent<RectTransform>();
		ContentRoot = tr.GetComponentInParent<UGUIScrollListContentRoot>();
	}

	// Method(event)
	void Awake()
	{
		// Reload
		reload();
	}

	void OnVaridate()
	{
		// Reload
		reload();
	}
}




//##################################################
//
// スクロールビューの子要素のデータクラス
//
// スクロール子にUGUIのLayoutコンポーネントを
// ぶら下げる構造なので、
// その辺を汲んでくれる補助情報。
//
//##################################################

[Serializable]
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(UnityEngine.UI.ContentSizeFitter))]
[ExecuteInEditMode]
public class UGUIScrollListContentRoot : MonoBehaviour
{
	// 横方向か？
	[SerializeField]
	bool        is_horizontal_;
	/// <summary>
	/// Unlike UGUIScrollList, the setters here rebuild immediately when the value changes.
	/// </summary>
	public bool IsHorizontal
	{
		get
		{
			return is_horizontal_;
		}
		set
		{
			if(is_horizontal_ != value){
				is_horizontal_ = value;
				reload();
			}
		}
	}

	// Layout用下地幅
	[SerializeField]
	RectOffset padding_;
	public RectOffset Padding
	{
		get
		{
			return padding_;
		}
		set
		{
			// Compares references, so changing fields of the same RectOffset instance does not
			// rebuild; only assigning a different instance does.
			if(padding_ != value){
				padding_ = value;
				reload();
			}
		}
	}

	// コンテンツのサイズ
	[SerializeField]
	Vector2 rectsize_;
	public Vector2 RectSize
	{
		get
		{
			return rectsize_;
		}
		set
		{
			if(rectsize_ != value){
				rectsize_ = value;
				reload();
			}
		}
	}

	//Propaty RectTransform
	public RectTransform RT
	{
		// Set only in Awake(), after reload(), and null until then. UGUIScrollList reads it in
		// AnchoredPosition, IsTop and IsBottom.
		get;
		private set;
	}

	UGUIScrollList list_;
	public UGUIScrollList List
	{
		get
		{
			return list_;
		}
	}
    

	public void reload()
	{
		// 情報の探索
		list_ = GetComponentInParent<UGUIScrollList>();

		// モードによって隠し方を変える
		var flag = list_ != null && list_.IsShowDebug ? UnityEngine.HideFlags.NotEditable : UnityEngine.HideFlags.HideInInspector;

		var tr = gameObject.attachComponent<RectTransform>();
		// RectSize sets the starting size. The ContentSizeFitter below then drives the scroll axis
		// to the children's minimum size and leaves the other axis at RectSize.
		tr.sizeDelta = RectSize;

		var fitter = gameObject.attachComponent<ContentSizeFitter>();
		fitter.hideFlags = flag;

		if(IsHorizontal){
			fitter.horizontalFit = ContentSizeFitter.FitMode.MinSize;
			fitter.verticalFit   = ContentSizeFitter.FitMode.Unconstrained;

			var group = GetComponent<UnityEngine.UI.VerticalLayoutGroup>();
			if(group != null)
				DestroyImmediate(group, false);

			var common = gameObject.attachComponent<UnityEngine.UI.HorizontalLayoutGroup>();
			common.childForceExpandWidth  = true;
			common.childForceExpandHeight = true;
			common.padding                = Padding;
			common.childAlignment         = TextAnchor.MiddleLeft;
			common.hideFlags              = flag;

			// A left-middle pivot makes the content grow to the right from its left edge.
			tr.pivot = new Vector2(0.0f, 0.5f);
		}else{
			fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
			fitter.verticalFit   = ContentSizeFitter.FitMode.MinSize;

			var hgroup = GetComponent<UnityEngine.UI.HorizontalLayoutGroup>();
			if(hgroup != null)
				DestroyImmediate(hgroup, false);

			var common = gameObject.attachComponent<UnityEngine.UI.VerticalLayoutGroup>();
			common.childForceExpandWidth  = true;
			common.childForceExpandHeight = true;
			common.padding                = Padding;
			common.childAlignment         = TextAnchor.UpperCenter;
			common.hideFlags              = flag;

			// A top-center pivot makes the content grow downward from its top edge.
			tr.pivot = new Vector2(0.5f, 1.0f);
		}
	}

    void Awake()
	{
		// 普通にリロードで
		reload();

		RT = GetComponent<RectTransform>();
	}

}
